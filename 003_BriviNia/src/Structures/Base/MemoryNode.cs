using System.Collections.Generic;

namespace BriviNia.Structures.Base
{
   /// <summary>
   /// Класс, представляющий из себя звено в дереве
   /// </summary>
   public class MemoryNode
   {
      /// <summary>
      /// Тип звена
      /// </summary>
      private MemoryStructure.NodeType _nodeType;
      /// <summary>
      /// Дочерние звенья
      /// </summary>
      private List<MemoryNode> _childNodes;
      /// <summary>
      /// Параметры данного звена
      /// </summary>
      private Dictionary<MemoryStructure.NodeParameter, string> _nodeParameters;

      public MemoryStructure.NodeType NodeType
      {
         get { return _nodeType; }
         set { _nodeType = value; }
      }

      public List<MemoryNode> ChildNodes
      {
         get { return _childNodes; }
         set { _childNodes = value; }
      }

      public Dictionary<MemoryStructure.NodeParameter, string> NodeParameters
      {
         get { return _nodeParameters; }
         set { _nodeParameters = value; }
      }

      public MemoryNode()
      {
         _nodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
         _childNodes = new List<MemoryNode>();
      }
   }
}
