/*
 * Checks that IzytronReader.LoadAllClients returns null when no database file exists, and that
 * once a SQLite Customer table is written at the fixed path it returns only the rows whose Deleted
 * value is 0. Any existing database is moved aside first, and the finally block deletes the test
 * file and moves the saved one back. The null check has to run before the database file is
 * created.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using NortaTia.Factories.BindingClientFromIzytron;
using Xunit;

namespace NortaTia.Tests.CustomerBinding
{
    public class IzytronReaderTests
    {
        /// <summary>
        /// The local database lies where the program looks for it (CommonApplicationData); a file
        /// already there is moved aside for the test and put back afterwards.
        /// </summary>
        private static readonly string DatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dranelor-Fenvanex", "IZYTRON.IQ", "IZYTRON.IQ_DB.sqlite");

        [Fact]
        public void ReadsTheCustomersNotDeletedAndNothingWithoutADatabase()
        {
            // File.Move throws if the destination already exists, so a saved file left behind by
            // an interrupted run makes this test fail before it starts.
            string saved = DatabasePath + ".test-saved";
            bool hadDatabase = File.Exists(DatabasePath);
            if (hadDatabase)
            {
                File.Move(DatabasePath, saved);
            }
            try
            {
                Assert.Null(new IzytronReader().LoadAllClients());

                // CreateDirectory does nothing when the folders already exist.
                Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + DatabasePath + ";Version=3;"))
                {
                    connection.Open();
                    new SQLiteCommand("CREATE TABLE Customer (ID TEXT, Designation TEXT, Designation2 TEXT, Deleted INTEGER)", connection).ExecuteNonQuery();
                    SQLiteCommand insert = new SQLiteCommand("INSERT INTO Customer VALUES (@id, @designation, @designation2, @deleted)", connection);
                    foreach (object[] row in new[]
                    {
                        new object[] { "7d1c0a52-1111-4c2e-9a4b-000000000001", "Acme Works", "K-100", 0 },
                        new object[] { "7d1c0a52-1111-4c2e-9a4b-000000000002", "Old Mill", "K-150", 1 },
                        new object[] { "7d1c0a52-1111-4c2e-9a4b-000000000003", "Borough Hall", "", 0 },
                    })
                    {
                        // The same command is reused for every row, so clearing stops each row
                        // from adding a second set of parameters with the same names.
                        insert.Parameters.Clear();
                        insert.Parameters.AddWithValue("@id", row[0]);
                        insert.Parameters.AddWithValue("@designation", row[1]);
                        insert.Parameters.AddWithValue("@designation2", row[2]);
                        insert.Parameters.AddWithValue("@deleted", row[3]);
                        insert.ExecuteNonQuery();
                    }
                }

                IzytronClient[] clients = new IzytronReader().LoadAllClients();

                // Sorting makes the check independent of row order. The second row (Deleted = 1)
                // is missing. An empty Designation2 gives the bare name, while "K-100" is appended
                // in parentheses.
                Assert.Equal(new[] { "Acme Works (K-100)", "Borough Hall" }, clients.Select(c => c.Text).OrderBy(t => t).ToArray());
                Assert.Equal("7d1c0a52-1111-4c2e-9a4b-000000000001", clients.Single(c => c.Name == "Acme Works").Guid);
            }
            finally
            {
                // File.Delete does not throw when the file is absent, so cleanup also works if
                // creation failed.
                File.Delete(DatabasePath);
                if (hadDatabase)
                {
                    File.Move(saved, DatabasePath);
                }
            }
        }
    }
}
