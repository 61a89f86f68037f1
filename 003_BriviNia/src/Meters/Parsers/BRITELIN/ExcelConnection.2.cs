/*
 * Holds one OLE DB connection to a workbook for the spreadsheet parsers. EstablishExcelConnection
 * opens it and DisablishExcelConnection closes it, and subclasses run their queries in between.
 */
using Helpers;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;

namespace BriviNia.Meters.Parsers.BRITELIN
{
    public class ExcelConnection
    {
        #region Excel Connection
        /// <summary>
        /// {0} takes the file path. HDR=NO returns the header row as an ordinary row. IMEX=1 with
        /// ImportMixedTypes=Text reads mixed columns as text.
        /// </summary>
        protected string connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 12.0;IMEX=1;HDR=NO;TypeGuessRows=0;ImportMixedTypes=Text'";
        protected OleDbConnection Connection;

        /// <summary>
        /// Throws when the path does not exist. Otherwise it replaces Connection with a newly
        /// opened one.
        /// </summary>
        protected void EstablishExcelConnection(string filePath)
        {
            if (File.Exists(filePath))
            {
                var stringToConnect = string.Format(connectionString,
                filePath);
                Connection = new OleDbConnection(stringToConnect);
                Connection.Open();
            }
            else
            {
                throw new Exception("Musisz najpierw wybrać plik!");
            }
        }
        protected void DisablishExcelConnection()
        {
            Connection.Close();
            Connection.Dispose();
        }

        protected Dictionary<string, string> GetExcelWorksheets()
        {
            var result = new Dictionary<string, string>();
            using (OleDbCommand cmd = new OleDbCommand("select * from [Raport$]", Connection))
            {
                using (OleDbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                    }
                }
            }
            return result;
        }
        #endregion

    }
}
