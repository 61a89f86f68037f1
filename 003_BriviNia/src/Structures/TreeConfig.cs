using BriviNia.Structures.Base;
using BriviNia.Meters;
using static BriviNia.Meters.Meter;

namespace BriviNia.Structures
{
   /// <summary>
   /// Класс конфигурации структуры дерева 
   /// </summary>
   public class TreeConfig : StructureConfig
   {
      /// <summary>
      /// Дерево, описывающее конфигурацию текущей структуры
      /// </summary>
      private NodeTree _config;

      public NodeTree Config
      {
         get { return _config; }
         set { _config = value; }
      }

      /// <summary>
      /// Конструктор 
      /// </summary>
      /// <param name="model"></param>
      public TreeConfig(MeterModel model)
         : base(MemoryStructure.MemoryType.TREE)
      {
      }
   }
}
