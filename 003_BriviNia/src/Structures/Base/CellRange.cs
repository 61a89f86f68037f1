/*
 * Holds a mutable first and last cell index for one bank. BanksAndCellsConfig treats a range of 0
 * to 0 as a bank without available cells.
 */
namespace BriviNia.Structures.Base
{
   public class CellRange
   {
      private int _firstCellInBank;
      private int _lastCellInBank;
      public int FirstCellInBank
      {
         get { return _firstCellInBank; }
         set { _firstCellInBank = value; }
      }
      public int LastCellInBank
      {
         get { return _lastCellInBank; }
         set { _lastCellInBank = value; }
      }
      public CellRange(int firstCell, int lastCell)
      {
         _firstCellInBank = firstCell;
         _lastCellInBank = lastCell;
      }
   }
}
