/*
 * Lets the user tie each customer node of a parsed memory structure to a customer record read from
 * a local SQLite database. ShowBindgingClientDialog collects the customer nodes into
 * clientBindingPair rows. BindClients then opens windowBindingClients on the dispatcher, and the
 * window loads the database customers through IzytronReader into a combo list with a blank first
 * entry. In interactive mode the user picks a customer or types text for each row; in silent mode
 * a JSON file supplies the texts. After the window closes, the choices are written back into the
 * node parameters of the structure the caller passed by ref.
 */
using BriviNia.Structures.Base;
using Helpers;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Runtime;
using System.Windows;

namespace NortaTia.Factories.BindingClientFromIzytron
{
    /// <summary>
    /// One row of the binding window: a customer node from the structure, located by its index in
    /// MemoryNodes, with the user's choice stored in bindToClient or IndetificatorCombotText.
    /// </summary>
    public class clientBindingPair
    {
        public int index { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Display text, e.g. Name "North" with ID "12" gives "North (12)". With no ID it is just
        /// the name, and with neither it is empty.
        /// </summary>
        public string newClientToString
        {
            get
            {
                if (string.IsNullOrEmpty(ID) && string.IsNullOrEmpty(Name))
                {
                    return "";
                }
                else if (string.IsNullOrEmpty(ID))
                {
                    return Name;
                }
                else
                {
                    return Name + " (" + ID + ")";
                }
            }
        }
        public string IndetificatorCombotText { get; set; }
        public IzytronClient bindToClient { get; set; }
    }

    /// <summary>
    /// A customer row from the database: Guid holds the ID column, ID holds Designation2 and Name
    /// holds Designation.
    /// </summary>
    public class IzytronClient
    {
        public string Guid;
        public string ID;
        public string Name;
        /// <summary>
        /// Same format as clientBindingPair.newClientToString; the blank entry inserted at the top
        /// of the combo list has empty text.
        /// </summary>
        public string Text
        {
            get
            {
                if (string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(ID))
                {
                    return "";
                }
                else if (string.IsNullOrEmpty(ID))
                {
                    return Name;
                }
                else
                {
                    return Name + " (" + ID + ")";
                }
            }
        }
    }
    public class IzytronReader
    {
        private string ConnectionString(string fileName)
        {
            // Opened read-only, so this reader never modifies the database. Off Windows the UTF-16
            // calls are left out: the package's Linux SQLite.Interop measures UTF-16 text with a
            // 4-byte wchar_t and garbles the column names; UTF-8 reads the same data.
            string utf16 = Environment.OSVersion.Platform == PlatformID.Win32NT ? "UseUTF16Encoding=True;" : "";
            return "Data Source=" + fileName + ";Version=3;" + utf16 + "Read Only=True;";
        }

        /// <summary>
        /// Fixed location under the machine-wide application data folder: an organisation folder,
        /// then "IZYTRON.IQ", then the database file name.
        /// </summary>
        private string GenerateFilePath()
        {
            string environmentFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string orgName = "Dranelor-Fenvanex";
            char separator = System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.Combine(environmentFolder, orgName + separator + "IZYTRON.IQ", "IZYTRON.IQ_DB.sqlite");
        }

        /// <summary>
        /// Returns the customers not marked deleted. It returns null when the file is missing, the
        /// connection doesn't open, no rows are found or an exception occurs, so it never returns
        /// an empty array.
        /// </summary>
        public NortaTia.Factories.BindingClientFromIzytron.IzytronClient[] LoadAllClients()
        {
            List<NortaTia.Factories.BindingClientFromIzytron.IzytronClient> clients = new List<NortaTia.Factories.BindingClientFromIzytron.IzytronClient>();
            SQLiteConnection con = null;
            SQLiteDataReader reader = null;
            try
            {
                string dbFilePath = GenerateFilePath();
                Logger.LogText("Cyletix data base path: " + dbFilePath);
                if(dbFilePath == null)
                {
                    return null;
                }
                // A missing database is not treated as an error: the caller treats null as having
                // no customers.
                if (!System.IO.File.Exists(dbFilePath))
                {
                    return null;
                }
                
                con = new SQLiteConnection(ConnectionString(dbFilePath), parseViaFramework: true);
                con.Open();
                if (con.State != System.Data.ConnectionState.Open)
                {
                    return null;
                }

                // Only rows with Deleted equal to 0 are read, and the three columns are mapped
                // into the fields as described on IzytronClient.
                SQLiteCommand cmd = new SQLiteCommand("SELECT `ID`,`Designation`,`Designation2` FROM `Customer` WHERE `Deleted`=0", con);
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    var client = new IzytronClient();
                    // Null column values arrive as DBNull, whose ToString gives an empty string,
                    // so the fields of a read row are never null.
                    client.Guid = reader["ID"].ToString();
                    client.ID = reader["Designation2"].ToString();
                    client.Name = reader["Designation"].ToString();
                    clients.Add(client);
                }
                reader.Close();
                con.Close();
                con.Dispose();
                con = null;
                GC.Collect();

                // With zero rows the method skips this return and reaches the final return null.
                if (clients.Count > 0)
                {
                    Logger.LogText("Cyletix data base found clients: " + clients.Count);
                    return clients.ToArray();
                }
            }
            catch (Exception ex)
            {
                // The reader and connection are closed here too, so a failure midway still
                // releases them; the error is only logged.
                Logger.LogText("Cyletix data base exception: " + ex.Message);
                if(reader != null)
                {
                    reader.Close();
                }
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
                GC.Collect();
            }
            return null;
        }
    }


    public partial class windowBindingClients : Window
    {
        public string BackgroundPath { get; private set; } = AppDomain.CurrentDomain.BaseDirectory + "//Images//MyScreenBackground.png";
        public string NextButtonText { get; private set; } = LanguageManager.Lang.ReadString("NEXT_BUTTON_TEXT");
        public string CancelButtonText { get; private set; } = LanguageManager.Lang.ReadString("CANCEL");
        public string InfoLabelText { get; private set; } = LanguageManager.Lang.ReadString("ClientBindingLabelInfo");


        public ObservableCollection<NortaTia.Factories.BindingClientFromIzytron.clientBindingPair> ClientsList { get; set; } = new ObservableCollection<NortaTia.Factories.BindingClientFromIzytron.clientBindingPair>();

        /// <summary>
        /// Limits the window to the bounds of the screen found from its handle, minus 100 pixels in
        /// height and 200 in width; e.g. a 1920x1080 screen gives at most 1720x980.
        /// </summary>
        public windowBindingClients()
        {
            InitializeComponent();
            var currentScreen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            MaxHeight = currentScreen.Bounds.Height - 100;
            MaxWidth = currentScreen.Bounds.Width - 200;
        }

        /// <summary>
        /// Returns 0 on success, 304 when the silent-mode JSON path names a missing file, 300 when
        /// reading or deserializing that file throws, 303 when deserialization yields null, and 2
        /// when building or applying the binding throws. Outside silent mode, or with no JSON path,
        /// an empty BindingClients is passed on and never read.
        /// </summary>
        public static int ShowBindgingClientDialog(ref MemoryStructure strusture, bool silentMode = false)
        {
            NortaTia.View.BindingClients clientBindingFromFile = new NortaTia.View.BindingClients();
            try
            {
                if (silentMode)
                {
                    if (!string.IsNullOrEmpty(NortaTia.App.autoTaskToRun.JsonFilePath))
                    {
                        if (!File.Exists(NortaTia.App.autoTaskToRun.JsonFilePath))
                        {
                            return 304;
                        }
                        using (StreamReader r = new StreamReader(NortaTia.App.autoTaskToRun.JsonFilePath))
                        {
                            // JSON text such as "null" deserializes to null, which the next block
                            // turns into code 303.
                            clientBindingFromFile = JsonConvert.DeserializeObject<NortaTia.View.BindingClients>(r.ReadToEnd());
                        }
                    }
                }
            }
            catch (Exception)
            {
                Console.Error.WriteLine("Can't open Json file!");
                return 300;
            }

            try
            {
                if (clientBindingFromFile == null)
                {
                    return 303;
                }
                List<NortaTia.Factories.BindingClientFromIzytron.clientBindingPair> clientsToBind = new List<NortaTia.Factories.BindingClientFromIzytron.clientBindingPair>();
                var unknownCustomerString = LanguageManager.Lang.ReadString("UNASSIGNED_MEASUREMENT");
                // The list holds one row per customer node, in node order; an empty list still
                // opens the window in interactive mode.
                FillBindingList(ref clientsToBind, strusture, unknownCustomerString);
                BindClients(clientsToBind, silentMode, strusture, unknownCustomerString, clientBindingFromFile);
                return 0;
            }
            catch (Exception ex)
            {
                Logger.LogText("windowBindingClients.ShowBindgingClientDialog:" + ex.Message);
            }
            return 2;
        }

        /// <summary>
        /// Adds a row for each node of type Customer and keeps its position i, so BindClients can
        /// write back to that node. A node without Customer_Name gets the unassigned label as its
        /// name and no ID.
        /// </summary>
        private static void FillBindingList(ref List<NortaTia.Factories.BindingClientFromIzytron.clientBindingPair> list, BriviNia.Structures.Base.MemoryStructure strusture, string customerName)
        {
            for (int i = 0; i < strusture.MemoryNodes.Count; i++)
            {
                if (strusture.MemoryNodes[i].NodeType == BriviNia.Structures.Base.MemoryStructure.NodeType.Customer)
                {
                    NortaTia.Factories.BindingClientFromIzytron.clientBindingPair objectToAdd = new NortaTia.Factories.BindingClientFromIzytron.clientBindingPair();
                    objectToAdd.index = i;
                    if (strusture.MemoryNodes[i].NodeParameters.ContainsKey(BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Name))
                    {
                        objectToAdd.Name = strusture.MemoryNodes[i].NodeParameters[BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Name];
                        // When only the designation exists, it is copied into Customer_Id so the
                        // node always carries both and ID shows the same text as Name.
                        if (!strusture.MemoryNodes[i].NodeParameters.ContainsKey(BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Id))
                        {
                            // This write happens before the window opens, so it remains even if
                            // the user later cancels.
                            strusture.MemoryNodes[i].NodeParameters.Add(BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Id, strusture.MemoryNodes[i].NodeParameters[BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Name]);
                        }
                        objectToAdd.ID = strusture.MemoryNodes[i].NodeParameters[BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Id];
                    }
                    else
                    {
                        objectToAdd.Name = customerName;
                    }
                    list.Add(objectToAdd);
                }
            }
        }

        private static void BindClients(List<NortaTia.Factories.BindingClientFromIzytron.clientBindingPair> list, bool silentMode, BriviNia.Structures.Base.MemoryStructure strusture, string customerName, NortaTia.View.BindingClients dataToBind)
        {
            // Invoke runs the window on the UI thread and waits, so the structure is already
            // updated when ShowBindgingClientDialog returns 0.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
            {
                windowBindingClients bindingClientView = new windowBindingClients();
                // InitialiseData returns true on both of its paths, so this block always runs.
                if (bindingClientView.InitialiseData(list.ToArray()))
                {
                    // The window binds to itself once its lists are filled, so the item controls show them.
                    bindingClientView.DataContext = bindingClientView;
                    bindingClientView.WindowStyle = WindowStyle.None;
                    bindingClientView.WindowState = WindowState.Normal;
                    bindingClientView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    bindingClientView.ResizeMode = ResizeMode.NoResize;
                    if (silentMode)
                    {
                        // Silent mode shows no window: the combo texts are filled from JSON and
                        // applied directly by the loop below.
                        FillComboWithJsonData(bindingClientView, dataToBind, customerName);
                    }
                    else
                    {
                        // Blocks until Next or Cancel. Cancel sets ClientsList to null, so the
                        // loop below is skipped and no choices are written.
                        bindingClientView.ShowDialog();
                    }
                    if (bindingClientView.ClientsList != null)
                    {
                        foreach (var item in bindingClientView.ClientsList)
                        {
                            // With no database customer chosen, free text typed into the combo box
                            // becomes Customer_Id; an empty text leaves the node unchanged.
                            if (item.bindToClient == null)
                            {
                                if (!string.IsNullOrEmpty(item.IndetificatorCombotText))
                                {
                                    strusture.MemoryNodes[item.index].NodeParameters[BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Id] = item.IndetificatorCombotText;
                                }
                            }
                            else
                            {
                                // The blank first entry of the combo list has neither ID nor Name,
                                // so choosing it writes nothing, and any typed text for that row
                                // is ignored as well.
                                if (!string.IsNullOrEmpty(item.bindToClient.ID) || !string.IsNullOrEmpty(item.bindToClient.Name))
                                {
                                    // The indexer adds or replaces the key. A chosen customer's
                                    // database Guid is always stored, while ID and Name are
                                    // replaced only when the chosen name differs from the
                                    // unassigned label.
                                    strusture.MemoryNodes[item.index].NodeParameters[BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Guid] = item.bindToClient.Guid;
                                    if (item.bindToClient.Name != customerName)
                                    {
                                        strusture.MemoryNodes[item.index].NodeParameters[BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Id] = item.bindToClient.ID;
                                        strusture.MemoryNodes[item.index].NodeParameters[BriviNia.Structures.Base.MemoryStructure.NodeParameter.Customer_Name] = item.bindToClient.Name;
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Silent mode only fills the combo text, so the values become Customer_Id text, never a
        /// database binding.
        /// </summary>
        private static void FillComboWithJsonData(windowBindingClients bindingClientView, NortaTia.View.BindingClients dataToBind, string unknown)
        {
            if (dataToBind.ClientBinding == null)
            {
                return;
            }
            for (int i = 0; i < bindingClientView.ClientsList.Count; i++)
            {
                foreach (KeyValuePair<string, string> data in dataToBind.ClientBinding)
                {
                    // A key matches a row by its ID, and the key "Unknown" matches every row named
                    // with the unassigned label. E.g. ClientBinding {"12": "North"} sets the combo
                    // text of the row with ID "12" to "North", which BindClients then writes as
                    // Customer_Id. If several keys match one row, the last one wins.
                    if (data.Key == bindingClientView.ClientsList[i].ID || (bindingClientView.ClientsList[i].Name == unknown && data.Key == "Unknown"))
                    {
                        bindingClientView.ClientsList[i].IndetificatorCombotText = data.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Fills ClientsList from the given rows and loads the database customers. An empty
        /// IzytronClient is inserted at position 0 on both paths, so the combo list always starts
        /// with a blank choice, even when the database yields no customers.
        /// </summary>
        public bool InitialiseData(NortaTia.Factories.BindingClientFromIzytron.clientBindingPair[] newClientList)
        {
            IzytronReader reader = new IzytronReader();
            ClientsList = new ObservableCollection<NortaTia.Factories.BindingClientFromIzytron.clientBindingPair>(newClientList);
            var data = reader.LoadAllClients();
            if(data == null || data.Length == 0)
            {
                IzytronClientsList = new ObservableCollection<NortaTia.Factories.BindingClientFromIzytron.IzytronClient>();
                IzytronClientsList.Insert(0, new IzytronClient());
                return true;
            }
            IzytronClientsList = new ObservableCollection<NortaTia.Factories.BindingClientFromIzytron.IzytronClient>(data);
            IzytronClientsList.Insert(0, new IzytronClient());

            return true;
        }

        public ObservableCollection<IzytronClient> IzytronClientsList { get; set; }

        /// <summary>
        /// Read from the language manager on each access.
        /// </summary>
        public string Description
        {
            get
            {
                return LanguageManager.Lang.ReadString("ASSIGN_CUSTOMER_DIALOG_DESCRIPTION");
            }
        }

        public string TitleWindows
        {
            get
            {
                return LanguageManager.Lang.ReadString("ASSIGN_CUSTOMER_DIALOG_TITLE");
            }
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            // Closes with ClientsList intact, so BindClients applies the choices.
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing and dropping the list makes BindClients write nothing.
            ClientsList.Clear();
            ClientsList = null;
            Close();
        }
    }
}
