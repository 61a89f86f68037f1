// Stand-in for the OLE DB Excel provider (System.Data.OleDb with Microsoft.Jet.OLEDB.4.0 /
// Microsoft.ACE.OLEDB.12.0), which exists only on Windows. Compiled into 003_BriviNia only where
// OLE DB is missing; it holds just the members XLSParser and ExcelConnection/BRITELINParser call and
// hands the reading of the workbook on to ExcelDataReader.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using ExcelDataReader;

namespace System.Data.OleDb
{
    /// <summary>
    /// A workbook opened through the connection string's Data Source. Open reads every sheet into
    /// memory as text; HDR in the Extended Properties decides whether row one gives the column names.
    /// </summary>
    public class OleDbConnection : IDisposable
    {
        private readonly string _dataSource;
        private readonly bool _headerRow = true;
        private readonly List<OleDbSheet> _sheets = new List<OleDbSheet>();

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object value;
            if (builder.TryGetValue("Data Source", out value))
            {
                _dataSource = Convert.ToString(value);
            }
            if (builder.TryGetValue("Extended Properties", out value))
            {
                foreach (string property in Convert.ToString(value).Split(';'))
                {
                    string[] pair = property.Split('=');
                    if (pair.Length == 2 && pair[0].Trim().Equals("HDR", StringComparison.OrdinalIgnoreCase))
                    {
                        _headerRow = !pair[1].Trim().Equals("NO", StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
        }

        public ConnectionState State { get; private set; } = ConnectionState.Closed;

        public void Open()
        {
            using (FileStream stream = File.Open(_dataSource, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                _sheets.Clear();
                do
                {
                    List<object[]> rows = new List<object[]>();
                    int width = 0;
                    while (reader.Read())
                    {
                        // The sheet's used range (FieldCount) gives the width, as the provider's
                        // does, so formatted but empty cells at the end of a row read as DBNull.
                        width = Math.Max(width, reader.FieldCount);
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            object cell = reader.GetValue(i);
                            // Values come back as text, as with IMEX=1/ImportMixedTypes=Text; an empty
                            // cell is DBNull.
                            row[i] = cell == null ? (object)DBNull.Value : Convert.ToString(cell, CultureInfo.CurrentCulture);
                        }
                        rows.Add(row);
                    }
                    _sheets.Add(new OleDbSheet(reader.Name, rows, width, _headerRow));
                }
                while (reader.NextResult());
            }
            State = ConnectionState.Open;
        }

        /// <summary>
        /// The sheet list: one row per worksheet, TABLE_NAME as "Name$" (quoted when the name holds
        /// other than letters, digits or '_'), in name order as the provider lists them.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable table = new DataTable("Tables");
            table.Columns.Add("TABLE_CATALOG");
            table.Columns.Add("TABLE_SCHEMA");
            table.Columns.Add("TABLE_NAME");
            table.Columns.Add("TABLE_TYPE");
            List<string> names = new List<string>();
            foreach (OleDbSheet sheet in _sheets)
            {
                names.Add(sheet.TableName);
            }
            names.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string name in names)
            {
                table.Rows.Add(DBNull.Value, DBNull.Value, name, "TABLE");
            }
            return table;
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        internal OleDbSheet FindSheet(string tableName)
        {
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            foreach (OleDbSheet sheet in _sheets)
            {
                if (sheet.TableName.Equals(tableName, StringComparison.OrdinalIgnoreCase)
                    || sheet.TableName.Trim('\'').Equals(tableName.Trim('\''), StringComparison.OrdinalIgnoreCase))
                {
                    return sheet;
                }
            }
            throw new InvalidOperationException("'" + tableName + "' is not a valid name of a table in " + _dataSource + ".");
        }

        public void Close()
        {
            _sheets.Clear();
            State = ConnectionState.Closed;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }
}
