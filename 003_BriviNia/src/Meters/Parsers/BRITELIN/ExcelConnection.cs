/*
 * Opens and closes one OLE DB connection to an Excel workbook; EstablishExcelConnection must run
 * before Connection is used or disposed.
 */
using System.Data.OleDb;

namespace BriviNia.Meters.Parsers.BRITELIN
{
    public class ExcelConnection
    {

        public OleDbConnection Connection { get; private set; }

        public void EstablishExcelConnection(string path)
        {
            // HDR=Yes takes the first row as column names; IMEX=1 reads mixed-type columns as
            // text.
            string connectionString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
            Connection = new OleDbConnection(connectionString);
            Connection.Open();
        }

        public void DisablishExcelConnection()
        {
            this.Connection.Close();
            this.Connection.Dispose();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }


    }
}
