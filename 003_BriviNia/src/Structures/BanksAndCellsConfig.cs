/*
 * Describes a bank-and-cell memory layout for a meter model: start indices, bank and cell counts,
 * and one CellRange per bank. The constructor lets MetersXmlHandler fill the settings from the
 * model, then adds a full range for each bank. FirstAvailableBank and LastAvailableBank report
 * which banks have a range other than 0 to 0.
 */
using System.Collections.Generic;
using BriviNia.Structures.Base;
using BriviNia.Meters;
using static BriviNia.Meters.Meter; 

namespace BriviNia.Structures
{
   /// <summary>
   /// Конфигурационный класс, хранит в себе информацию о конфигурации структуры
   /// </summary>
   public class BanksAndCellsConfig : StructureConfig
   {
      /// <summary>
      /// Стартовый индекс для получения тарифов
      /// </summary>
      private int _userStartIndex;
      /// <summary>
      /// Стартовый индекс для получения протоколов
      /// </summary>
      private int _protocolStartIndex;
      /// <summary>
      ///  количество банков
      /// </summary>
      private int _numberOfBanks;
      /// <summary>
      /// Количество ячеек в банке
      /// </summary>
      private int _numberOfCellsInBank;
      /// <summary>
      /// Область ячеек (первая и последняя) для каждого банка 
      /// </summary>
      private List<CellRange> _cellRanges;

      public int UserStartIndex
      {
         get { return _userStartIndex; }
         set { _userStartIndex = value; }
      }

      internal int ProtocolStartIndex
      {
         get { return _protocolStartIndex; }
         set { _protocolStartIndex = value; }
      }

      public int NumberOfBanks
      {
         get { return _numberOfBanks; }
         set { _numberOfBanks = value; }
      }

      public int NumberOfCellsInBank
      {
         get { return _numberOfCellsInBank; }
         set { _numberOfCellsInBank = value; }
      }

      public List<CellRange> CellRanges
      {
         get { return _cellRanges; }
         set { _cellRanges = value; }
      }

      internal int FirstAvailableBank
      {
         get
         {
            // Returns the index of the first range that is not 0 to 0: ranges
            // [(0,0),(0,15),(0,15)] give 1. Falls back to 0 when no range qualifies or the list is
            // empty.
            for (int i = 0; i < _cellRanges.Count; i++)
            {
               if ((_cellRanges[i].FirstCellInBank != 0) || (_cellRanges[i].LastCellInBank != 0))
               {
                  return i;
               }
            }
            return 0;
         }
      }

      internal int LastAvailableBank
      {
         get
         {
            // Scans from the end for the last range that is not 0 to 0: ranges
            // [(0,15),(0,15),(0,0)] give 1. With no qualifying range it returns _numberOfBanks
            // rather than an index taken from the list.
            for (int i = _cellRanges.Count - 1; i >= 0; i--)
            {
               if ((_cellRanges[i].FirstCellInBank != 0) ||
                  (_cellRanges[i].LastCellInBank != 0))
               {
                  return i;
               }
            }
            return _numberOfBanks;
         }
      }

      public BanksAndCellsConfig(MeterModel model):base(MemoryStructure.MemoryType.BANKSANDCELLS) 
      {
         _cellRanges = new List<CellRange>();
         MetersXmlHandler handler = new MetersXmlHandler();
         // The handler receives this instance before the loop, so the loop uses the bank and cell
         // counts as that call leaves them.
         handler.InitializeBankAndCellsConfig(model, this);
         for (int i = 0; i < _numberOfBanks; i++)
         {
            // Each bank starts out spanning cells 0 through count-1, so 16 cells gives 0 to 15. A
            // bank count of zero adds nothing, and a one-cell bank gets 0 to 0, which the
            // available-bank properties treat as empty.
            _cellRanges.Add(new CellRange(0, _numberOfCellsInBank-1));
         }
      }
   }
}
