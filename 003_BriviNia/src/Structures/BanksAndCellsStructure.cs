/*
 * Pairs a BanksAndCellsConfig with the stored data, held as a list of lists of ResultSet, and
 * passes the BANKSANDCELLS memory type to the base constructor.
 */
using System.Collections.Generic;
using BriviNia.Structures.Base;

namespace BriviNia.Structures
{
   /// <summary>
   /// Класс структуры банков и ячеек
   /// </summary>
   public class BanksAndCellsStructure : MemoryStructure
   {
      /// <summary>
      /// Конфигурация структуры
      /// </summary>
      private BanksAndCellsConfig _config;
      /// <summary>
      /// Непосредственно сама структура
      /// </summary>
      private List<List<ResultSet>> _structure;

      public BanksAndCellsConfig Config
      {
         get { return _config; }
         set { _config = value; }
      }

      public BanksAndCellsStructure(BanksAndCellsConfig config) : base(MemoryType.BANKSANDCELLS)
      {
         // The outer list starts empty. Nothing here sizes it from the config's bank count.
         _structure = new List<List<ResultSet>>();
         _config = config;        
      }

      public List<List<ResultSet>> Structure
      {
         get { return _structure; }
         set { _structure = value; }
      }
   }
}
