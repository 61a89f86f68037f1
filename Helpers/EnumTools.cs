/*
 * Holds two small helpers: a generic enum parser that works by name, and a DataTable extension
 * that moves chosen columns to the front.
 */
using System;
using System.Data;

namespace Helpers
{
    public static class EnumTools
    {
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }
    }

    public static class DataTableExtensions
    {
        /// <summary>
        /// Puts the named columns first, in the given order.
        /// </summary>
        public static void SetColumnsOrder(this DataTable table, params string[] columnNames)
        {
            int ordinal = 0;
            foreach (string name in columnNames)
            {
                if (table.Columns.Contains(name))
                {
                    // Names not in the table are skipped and take no position; columns A,B,C
                    // ordered with C,X,A become C,A,B.
                    table.Columns[name].SetOrdinal(ordinal++);
                }
            }
        }
    }
}
