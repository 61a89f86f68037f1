/*
 * Pairs a TreeConfig with a NodeTree that holds the data, and passes the TREE memory type to the
 * base constructor.
 */
using BriviNia.Structures.Base;
using BriviNia.Meters;

namespace BriviNia.Structures
{
   /// <summary>
   /// Класс структуры дерева
   /// </summary>
   public class TreeStructure : MemoryStructure
   {
      /// <summary>
      /// Конфигурация структуры
      /// </summary>
      private TreeConfig _Config;
      /// <summary>
      /// Сама структура
      /// </summary>
      private NodeTree _structure;
      public TreeConfig Config
      {
         get { return _Config; }
         set { _Config = value; }
      }
      public NodeTree Structure
      {
         get { return _structure; }
         set { _structure = value; }
      }
      /// <summary>
      /// Only the config is stored here, so Structure stays null until it is assigned.
      /// </summary>
      public TreeStructure(TreeConfig config) : base(MemoryType.TREE)
      {
         _Config=config;
      }
   }
}
