// Stand-in for the OLE DB Excel provider (see OleDbConnection.cs): "select [top n] * from [sheet$]"
// run as a reader or through an adapter into a DataTable.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    public class OleDbCommand : IDisposable
    {
        private static readonly Regex SelectAll = new Regex(@"^\s*select\s+(top\s+(\d+)\s+)?\*\s+from\s+\[(.+)\]\s*$", RegexOptions.IgnoreCase);

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public OleDbConnection Connection { get; set; }

        public OleDbDataReader ExecuteReader()
        {
            Match match = SelectAll.Match(CommandText ?? "");
            // Only a select of all columns, with an optional top n, is understood; other SQL
            // throws here, where the real command hands any statement to the provider.
            if (!match.Success)
            {
                throw new NotSupportedException("Only \"select [top n] * from [sheet$]\" is supported: " + CommandText);
            }
            OleDbSheet sheet = Connection.FindSheet(match.Groups[3].Value);
            List<object[]> rows = sheet.Rows;
            if (match.Groups[2].Success)
            {
                rows = rows.GetRange(0, Math.Min(rows.Count, int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)));
            }
            return new OleDbDataReader(sheet.Columns, rows);
        }

        public void Dispose()
        {
        }
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand _command;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            _command = selectCommand;
        }

        /// <summary>
        /// Adds the sheet's columns to the table and one table row per sheet row; returns the row count.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            // Unlike DbDataAdapter.Fill, which opens a closed connection and closes it again, this
            // stub needs the connection open already, or FindSheet throws.
            using (OleDbDataReader reader = _command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (!dataTable.Columns.Contains(reader.GetName(i)))
                    {
                        dataTable.Columns.Add(reader.GetName(i), typeof(string));
                    }
                }
                int count = 0;
                while (reader.Read())
                {
                    DataRow row = dataTable.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader[i];
                    }
                    dataTable.Rows.Add(row);
                    count++;
                }
                return count;
            }
        }
    }

    public class OleDbDataReader : IDisposable
    {
        private readonly string[] _columns;
        private readonly List<object[]> _rows;
        private int _current = -1;

        internal OleDbDataReader(string[] columns, List<object[]> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public int FieldCount
        {
            get { return _columns.Length; }
        }

        public object this[int ordinal]
        {
            get { return _rows[_current][ordinal]; }
        }

        public bool Read()
        {
            if (_current < _rows.Count)
            {
                _current++;
            }
            return _current < _rows.Count;
        }

        public string GetName(int ordinal)
        {
            return _columns[ordinal];
        }

        /// <summary>
        /// Column names compare without regard to case; a name the sheet lacks throws.
        /// </summary>
        public int GetOrdinal(string name)
        {
            for (int i = 0; i < _columns.Length; i++)
            {
                if (string.Equals(_columns[i], name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            throw new IndexOutOfRangeException(name);
        }

        public void Close()
        {
            // After Close, Read here just returns false, whereas a closed ADO.NET data reader
            // throws InvalidOperationException.
            _current = _rows.Count;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
