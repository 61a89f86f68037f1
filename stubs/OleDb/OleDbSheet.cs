// Stand-in for the OLE DB Excel provider (see OleDbConnection.cs): one worksheet read into memory,
// with its column names from row one (HDR=YES) or F1, F2, ... (HDR=NO).
using System.Collections.Generic;
using System.Globalization;

namespace System.Data.OleDb
{
    internal class OleDbSheet
    {
        public OleDbSheet(string name, List<object[]> rows, int width, bool headerRow)
        {
            bool plain = name.Length > 0;
            foreach (char c in name)
            {
                plain &= char.IsLetterOrDigit(c) || c == '_';
            }
            TableName = plain ? name + "$" : "'" + name + "$'";
            Columns = new string[width];
            Rows = new List<object[]>();
            for (int r = 0; r < rows.Count; r++)
            {
                object[] row = new object[width];
                for (int i = 0; i < width; i++)
                {
                    row[i] = i < rows[r].Length ? rows[r][i] : DBNull.Value;
                }
                if (r == 0 && headerRow)
                {
                    for (int i = 0; i < width; i++)
                    {
                        Columns[i] = row[i] is DBNull ? null : (string)row[i];
                    }
                    continue;
                }
                Rows.Add(row);
            }
            HashSet<string> used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < width; i++)
            {
                string column = string.IsNullOrEmpty(Columns[i]) ? "F" + (i + 1).ToString(CultureInfo.InvariantCulture) : Columns[i];
                string unique = column;
                for (int n = 1; !used.Add(unique); n++)
                {
                    unique = column + n.ToString(CultureInfo.InvariantCulture);
                }
                Columns[i] = unique;
            }
        }

        public string TableName { get; private set; }

        public string[] Columns { get; private set; }

        public List<object[]> Rows { get; private set; }
    }
}
