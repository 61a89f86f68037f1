/*
 * Reads the first sheet of an Excel workbook through OLE DB and turns its rows into a
 * MemoryStructure tree of customers and the nodes beneath them. retriveColumnList opens the file,
 * reads the header names of the first table and keeps them in columnDictionary. ParseFile reopens
 * the file and walks every row with a data reader. Guided by column bindings, it builds one
 * customer per distinct customer ID, with devices, medical devices, buildings or machine groups
 * under it, and installation elements under those groups. Both paths open with
 * EstablishXLSConnection, close with DisablishXLSConnection and record their outcome in LastError,
 * which callers should check because ParseFile can return a partly filled tree after an error.
 */
namespace BriviNia.Meters.Parsers.XLS
{
    using Structures.Base;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;

    /// <summary>
    /// Holds one workbook path and parses it on demand; each public call opens its own connection
    /// and closes it before returning.
    /// </summary>
    public class XLSParser
    {
        /// <summary>
        /// Result codes kept in LastError. Within this class only OK, OpenError and CriticalError
        /// are assigned, and OK, as the first member, is also the value LastError holds before any
        /// call.
        /// </summary>
        public enum XLSErrors
        {
            OK,
            SaveError,
            CriticalError,
            OpenError,
            // Codes and message keys ("XLSErrors_" + name) of the 004 file imports.
            FILE_NOT_FOUND,
            OBJECT_NOT_EXIST,
            VALUE_NOT_CORRECT,
            InputFileOpenError,
            InputFileFormatError,
            OutputFileWriteError,
            FileExistSKIP,
            XLSError
        }
        /// <summary>
        /// Workbook path set once by the constructor and reused for every connection this instance
        /// opens; its extension decides which OLE DB provider is used.
        /// </summary>
        private string _filePath = "";
        /// <summary>
        /// Header names from the last column read. It starts as an empty list, not null, so
        /// ParseFile rereads the headers only when an earlier retriveColumnList call stored null
        /// after a failure.
        /// </summary>
        private List<string> columnDictionary = new List<string>();

        /// <summary>
        /// Only stores the path; nothing is opened until a public method runs.
        /// </summary>
        public XLSParser(string filePath)
        {
            this._filePath = filePath;
        }

        /// <summary>
        /// Opens the workbook, takes the first table the provider's schema lists, and fills a
        /// DataTable with at most one row, so only its column names matter; with HDR=YES in the
        /// connection string those names come from the sheet's header row. Returns the names in
        /// column order, or null with LastError set when opening fails or any step throws, for
        /// example when the schema lists no table and Rows[0] is out of range.
        /// </summary>
        private List<string> getColumnDictionary()
        {
            try
            {
                List<string> list = new List<string>();
                // On failure EstablishXLSConnection has already logged the cause; this method only
                // maps it to OpenError.
                if (!this.EstablishXLSConnection(this._filePath))
                {
                    this.LastError = XLSErrors.OpenError;
                    return null;
                }
                if (this.Connection.State != ConnectionState.Open)
                {
                    this.LastError = XLSErrors.OpenError;
                }
                DataTable table = new DataTable();
                // The restriction array filters the schema to entries of type TABLE, and the order
                // of the returned rows decides which sheet counts as first.
                DataTable oleDbSchemaTable = this.Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                using (OleDbCommand command = this.Connection.CreateCommand())
                {
                    // The name is wrapped in square brackets so that sheet names with spaces or
                    // the trailing "$" that Excel sheets carry through OLE DB still form a valid
                    // identifier.
                    command.CommandText = "SELECT TOP 1 * FROM [" + oleDbSchemaTable.Rows[0]["TABLE_NAME"].ToString() + "] ";
                    OleDbDataAdapter adapter = new OleDbDataAdapter(command);
                    adapter.Fill(table);
                }
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    list.Add(table.Columns[i].ColumnName);
                }
                // Success resets LastError to OK and releases the workbook before the names are
                // returned.
                this.LastError = XLSErrors.OK;
                this.DisablishXLSConnection();
                return list;
            }
            catch(Exception e)
            {
                // Any exception, including one from Fill or the schema lookup, ends here: the
                // method logs it under the retriveColumnList label and returns null.
                this.LastError = XLSErrors.CriticalError;
                ProgramLog.LogError("XLSParser.retriveColumnList: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Public entry for reading headers. It stores the result in columnDictionary, which
        /// ParseFile checks later, and hands out a separate array, so callers cannot change the
        /// stored list through it. Returns null when the read failed, and LastError then says why.
        /// </summary>
        public string[] retriveColumnList()
        {
            try
            {
                this.columnDictionary = this.getColumnDictionary();
                // A null here also leaves columnDictionary null, which makes the next ParseFile
                // call try the header read again.
                if (this.columnDictionary == null)
                {
                    return null;
                }
                List<string> list = new List<string>();
                foreach (string str in this.columnDictionary)
                {
                    list.Add(str);
                }
                return list.ToArray();
            }
            catch(Exception e)
            {
                this.LastError = XLSErrors.CriticalError;
                ProgramLog.LogError("XLSParser.retriveColumnList: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the text of the named column in the current row. A null or empty column name,
        /// meaning the property is not bound, yields defaultValue. A bound column whose cell is
        /// empty comes back as DBNull, whose ToString gives "", so the caller sees an empty string
        /// rather than the default; the Parse methods rely on that to reject rows with blank key
        /// cells.
        /// </summary>
        private string ReadValue(OleDbDataReader reader, string columnName, string defaultValue)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return defaultValue;
            }
            int ordinal = reader.GetOrdinal(columnName);
            if (ordinal > -1)
            {
                object value = reader[ordinal];
                if (value != null)
                {
                    return value.ToString();
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Builds a Customer node from the client bindings of one row. The name falls back to
        /// "Client" when no name column is bound, and the ID falls back to that name, so with no ID
        /// column bound, rows are grouped by name: two rows named "North" share one customer.
        /// Returns null, which makes ParseFile skip the row, when a bound name or ID cell is blank.
        /// </summary>
        private MemoryNode ParseClient(NortaTia.View.XLSImport.ResultBindins bindings, OleDbDataReader reader)
        {
            MemoryNode node = new MemoryNode
            {
                NodeType = MemoryStructure.NodeType.Customer
            };
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, this.ReadValue(reader, bindings.getClientBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.CustomerDesignatio), "Client"));
            if (string.IsNullOrEmpty(node.NodeParameters[MemoryStructure.NodeParameter.Customer_Name]))
            {
                return null;
            }
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, this.ReadValue(reader, bindings.getClientBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.CustomerID), node.NodeParameters[MemoryStructure.NodeParameter.Customer_Name]));
            if (string.IsNullOrEmpty(node.NodeParameters[MemoryStructure.NodeParameter.Customer_Id]))
            {
                return null;
            }
            // Address and contact fields are optional and default to "", so they never cause a row
            // to be rejected.
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, this.ReadValue(reader, bindings.getClientBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.PostalCode), ""));
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_City, this.ReadValue(reader, bindings.getClientBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.City), ""));
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, this.ReadValue(reader, bindings.getClientBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.Street), ""));
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Phone, this.ReadValue(reader, bindings.getClientBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.Phone), ""));
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Mail, this.ReadValue(reader, bindings.getClientBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.Emai), ""));
            return node;
        }

        /// <summary>
        /// Builds a Building node from the installation bindings. The name defaults to "Building"
        /// and the ID to a new GUID on each call, so when no ID column is bound every row gets a
        /// distinct ID and ParseFile creates a new building per row instead of grouping rows.
        /// Returns null only when a bound name or ID cell is blank.
        /// </summary>
        private MemoryNode ParseBuilding(NortaTia.View.XLSImport.ResultBindins bindings, OleDbDataReader reader)
        {
            MemoryNode node = new MemoryNode
            {
                NodeType = MemoryStructure.NodeType.Building
            };
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, this.ReadValue(reader, bindings.getInstallationBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.InstallationName), "Building"));
            if (string.IsNullOrEmpty(node.NodeParameters[MemoryStructure.NodeParameter.Building_Name]))
            {
                return null;
            }
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, this.ReadValue(reader, bindings.getInstallationBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.InstallationID), Guid.NewGuid().ToString()));
            if (string.IsNullOrEmpty(node.NodeParameters[MemoryStructure.NodeParameter.Building_Id]))
            {
                return null;
            }
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Remark, this.ReadValue(reader, bindings.getInstallationBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.InstallationDescription), ""));
            return node;
        }

        /// <summary>
        /// Reads the same installation binding columns with the same defaults as ParseBuilding,
        /// including the "Building" name, but produces a Machine node with Machine_ keys; ParseFile
        /// uses it as the group node for machines.
        /// </summary>
        private MemoryNode ParseBuildingAsMachines(NortaTia.View.XLSImport.ResultBindins bindings, OleDbDataReader reader)
        {
            MemoryNode node = new MemoryNode
            {
                NodeType = MemoryStructure.NodeType.Machine
            };
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Name, this.ReadValue(reader, bindings.getInstallationBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.InstallationName), "Building"));
            if (string.IsNullOrEmpty(node.NodeParameters[MemoryStructure.NodeParameter.Machine_Name]))
            {
                return null;
            }
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Id, this.ReadValue(reader, bindings.getInstallationBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.InstallationID), Guid.NewGuid().ToString()));
            if (string.IsNullOrEmpty(node.NodeParameters[MemoryStructure.NodeParameter.Machine_Id]))
            {
                return null;
            }
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Remark, this.ReadValue(reader, bindings.getInstallationBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.InstallationDescription), ""));
            return node;
        }

        /// <summary>
        /// Builds a Device node from the device bindings with no blank-cell check, so a row with
        /// empty cells still yields a device with empty fields. The name defaults to "Device" and
        /// the ID to a fresh GUID, so unbound IDs never collide between rows.
        /// </summary>
        private MemoryNode ParseDevice(NortaTia.View.XLSImport.ResultBindins bindings, OleDbDataReader reader)
        {
            return new MemoryNode { NodeType = MemoryStructure.NodeType.Device, NodeParameters = { { 
                MemoryStructure.NodeParameter.Device_Name, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceDesignation), "Device") }, { 
                MemoryStructure.NodeParameter.Device_Id, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceID), Guid.NewGuid().ToString()) }, { 
                MemoryStructure.NodeParameter.Device_SerialNumber, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceSerialNumber), "") }, { 
                MemoryStructure.NodeParameter.Device_Type, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceType), "") }, { 
                MemoryStructure.NodeParameter.Device_Information, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceComment), "") }, { 
                MemoryStructure.NodeParameter.Device_Manufacturer, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceManufacturer), "") }, { 
                MemoryStructure.NodeParameter.Device_CostCentre, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceCostCenter), "") }, { 
                MemoryStructure.NodeParameter.Device_Department, 
                this.ReadValue(reader, bindings.getDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceDepartment), "") } } };
        }

        /// <summary>
        /// Same layout as ParseDevice and keyed with the same Device_ parameters, but it reads
        /// columns through the medical device bindings and tags the node as MedicalDevice.
        /// </summary>
        private MemoryNode ParseMedicalDevice(NortaTia.View.XLSImport.ResultBindins bindings, OleDbDataReader reader)
        {
            return new MemoryNode { NodeType = MemoryStructure.NodeType.MedicalDevice, NodeParameters = { { 
                MemoryStructure.NodeParameter.Device_Name, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceDesignation), "Device") }, { 
                MemoryStructure.NodeParameter.Device_Id, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceID), Guid.NewGuid().ToString()) }, { 
                MemoryStructure.NodeParameter.Device_SerialNumber, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceSerialNumber), "") }, { 
                MemoryStructure.NodeParameter.Device_Type, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceType), "") }, { 
                MemoryStructure.NodeParameter.Device_Information, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceComment), "") }, { 
                MemoryStructure.NodeParameter.Device_Manufacturer, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceManufacturer), "") }, { 
                MemoryStructure.NodeParameter.Device_CostCentre, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceCostCenter), "") }, { 
                MemoryStructure.NodeParameter.Device_Department, 
                this.ReadValue(reader, bindings.getMedicalDeviceBinding_CloumnMapped(NortaTia.View.XLSImport.BindProperty.DeviceDepartment), "") } } };
        }

        /// <summary>
        /// Turns one row into an installation element or machine node; ParseFile passes either the
        /// installation element or the machine binding array. The text in the column bound to
        /// InstallationsElementsType is looked up in InstallationType. Text not in the dictionary,
        /// including a blank cell or an unbound column that yields "", makes the method return
        /// null, and the row then adds no element. The ID defaults to a new GUID and the name to
        /// "".
        /// </summary>
        private MemoryNode ParseInstallationElementsOrMachines(NortaTia.View.XLSImport.BindPair[] bindings, Dictionary<string, NortaTia.View.XLSImport.InstallationElementsTypes> InstallationType, OleDbDataReader reader)
        {
            MemoryNode node = new MemoryNode();
            string key = this.ReadValue(reader, this.GetColumnMapped(bindings, NortaTia.View.XLSImport.BindProperty.InstallationsElementsType), "");
            // The lookup uses the dictionary's own comparer, so whether "RCD" and "rcd" match
            // depends on how InstallationType was built.
            if (!InstallationType.ContainsKey(key))
            {
                return null;
            }
            string id = this.ReadValue(reader, this.GetColumnMapped(bindings, NortaTia.View.XLSImport.BindProperty.InstallationsElementsID), Guid.NewGuid().ToString());
            string name = this.ReadValue(reader, this.GetColumnMapped(bindings, NortaTia.View.XLSImport.BindProperty.InstallationElementsName), "");
            // Each element type sets its node type and its own ID and name keys; no other cells of
            // the row are read.
            switch (InstallationType[key])
            {
                // Circuits get fixed conductor and protection values stored as text, since no
                // binding is read for them.
                case NortaTia.View.XLSImport.InstallationElementsTypes.Circuit:
                    node.NodeType = MemoryStructure.NodeType.Circuit;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, name);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, "NYM-J");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, "3");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, "1.5 mm^2");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, "B");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NominalCurrent, "16A");
                    break;

                case NortaTia.View.XLSImport.InstallationElementsTypes.ElectricalCabinet:
                    node.NodeType = MemoryStructure.NodeType.DistributionCabinet;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Name, name);
                    break;

                case NortaTia.View.XLSImport.InstallationElementsTypes.Equipment:
                    node.NodeType = MemoryStructure.NodeType.ElectricalEquipment;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Name, name);
                    break;

                case NortaTia.View.XLSImport.InstallationElementsTypes.GroundElectrode:
                    node.NodeType = MemoryStructure.NodeType.Ground;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Name, name);
                    break;

                case NortaTia.View.XLSImport.InstallationElementsTypes.GroundingBusbar:
                    node.NodeType = MemoryStructure.NodeType.EpBusBar;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.EpBusBar_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.EpBusBar_Name, name);
                    break;

                // A grounding circuit becomes an ordinary Circuit node with only the conductor
                // type and cross-section defaults, so later code cannot tell it apart from a
                // circuit by node type alone.
                case NortaTia.View.XLSImport.InstallationElementsTypes.GroundingCircuit:
                    node.NodeType = MemoryStructure.NodeType.Circuit;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, name);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, "1.5 mm^2");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, "NYM-J");
                    break;

                case NortaTia.View.XLSImport.InstallationElementsTypes.IMD:
                    node.NodeType = MemoryStructure.NodeType.IMD;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.IMD_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.IMD_Name, name);
                    break;

                // An Installation element becomes a Building node added beneath the current
                // parent, giving a building nested inside a building or machine group.
                case NortaTia.View.XLSImport.InstallationElementsTypes.Installation:
                    node.NodeType = MemoryStructure.NodeType.Building;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, name);
                    break;

                case NortaTia.View.XLSImport.InstallationElementsTypes.MeasuringPoint:
                    node.NodeType = MemoryStructure.NodeType.MeasuringPoint;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.MeasuringPoint_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.MeasuringPoint_Name, name);
                    break;

                // RCD and RCM nodes receive fixed rating values as text in the same way as
                // circuits.
                case NortaTia.View.XLSImport.InstallationElementsTypes.RCD:
                    node.NodeType = MemoryStructure.NodeType.RCD;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Name, name);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Type, "RCD");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalFaultCurrent, "30 mA");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Characteristic, "A");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalCurrent, "25 A");
                    break;

                case NortaTia.View.XLSImport.InstallationElementsTypes.RCM:
                    node.NodeType = MemoryStructure.NodeType.RCM;
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_Id, id);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_Name, name);
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_NominalCurrent, "25 A");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_Characteristic, "A");
                    node.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_NominalFaultCurrent, "30 mA");
                    break;

                // Any element type not listed above yields null, so the row adds nothing.
                default:
                    return null;
            }
            return node;
        }

        /// <summary>
        /// Finds the column mapped to a property by linear scan. The first pair with that property
        /// wins, and null means unbound, which ReadValue turns into its default.
        /// </summary>
        private string GetColumnMapped(NortaTia.View.XLSImport.BindPair[] bindingArray, NortaTia.View.XLSImport.BindProperty findProperty)
        {
            for (int i = 0; i < bindingArray.Length; i++)
            {
                if (bindingArray[i].Property == findProperty)
                {
                    return bindingArray[i].ColumnMaped;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only the top-level nodes of the structure for a customer with this ID,
        /// comparing strings exactly and case-sensitively. ParseFile uses it to merge rows for a
        /// customer that are not adjacent: for IDs A, B, A the third row is attached to the A node
        /// from the first row.
        /// </summary>
        private MemoryNode FindClient(MemoryStructure structure, string id)
        {
            for (int i = 0; i < structure.MemoryNodes.Count; i++)
            {
                if ((structure.MemoryNodes[i].NodeType == MemoryStructure.NodeType.Customer) && (structure.MemoryNodes[i].NodeParameters[MemoryStructure.NodeParameter.Customer_Id] == id))
                {
                    return structure.MemoryNodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only the direct children of a customer for a building with this ID, so
        /// buildings are unique per customer, while the same ID under two customers gives two
        /// nodes.
        /// </summary>
        private MemoryNode FindBuildingInCurrentClient(MemoryNode client, string id)
        {
            for (int i = 0; i < client.ChildNodes.Count; i++)
            {
                if ((client.ChildNodes[i].NodeType == MemoryStructure.NodeType.Building) && (client.ChildNodes[i].NodeParameters[MemoryStructure.NodeParameter.Building_Id] == id))
                {
                    return client.ChildNodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Like FindBuildingInCurrentClient, but matches Machine group nodes by Machine_Id.
        /// </summary>
        private MemoryNode FindBuildingAsMachineInCurrentClient(MemoryNode client, string id)
        {
            for (int i = 0; i < client.ChildNodes.Count; i++)
            {
                if ((client.ChildNodes[i].NodeType == MemoryStructure.NodeType.Machine) && (client.ChildNodes[i].NodeParameters[MemoryStructure.NodeParameter.Machine_Id] == id))
                {
                    return client.ChildNodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Parses every row of the first table into a new MemoryStructure, skipping rows whose
        /// customer cells are blank. For each row the first binding set that is non-null and
        /// non-empty decides what goes under the customer, in this order: devices, medical devices,
        /// installation elements, machines. Returns null only when the file cannot be opened or
        /// LastError is not OK before reading; after an exception while reading, it returns the
        /// nodes built so far with LastError set to CriticalError.
        /// </summary>
        public MemoryStructure ParseFile(NortaTia.View.XLSImport.ResultBindins bindings)
        {
            // A failure in this header read sets LastError, which stops the parse at the check
            // below.
            if (this.columnDictionary == null)
            {
                this.columnDictionary = this.getColumnDictionary();
            }
            if (!this.EstablishXLSConnection(this._filePath))
            {
                this.LastError = XLSErrors.OpenError;
                return null;
            }
            MemoryStructure structure = new MemoryStructure();
            // Same first-table choice as getColumnDictionary, so both read the same sheet.
            object tableName = this.Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" }).Rows[0]["TABLE_NAME"];
            string cmdText = "SELECT * FROM [" + ((tableName != null) ? tableName.ToString() : null) + "]";
            // LastError here still holds the outcome of the header read or of an earlier call on
            // this instance; any non-OK value closes the just-opened connection and returns null
            // before any row is read.
            if (this.LastError != XLSErrors.OK)
            {
                this.DisablishXLSConnection();
                return null;
            }
            OleDbCommand command = new OleDbCommand(cmdText, this.Connection);
            OleDbDataReader reader = null;
            try
            {
                // currentClient and currentParent cache the nodes used by the previous row, so
                // runs of rows with the same customer and building avoid a search. currentParent
                // always belongs to currentClient, because it is cleared whenever the customer
                // changes.
                MemoryNode currentClient = null;
                MemoryNode currentParent = null;
                DataTable dataTable = new DataTable();
                OleDbDataAdapter adapter = new OleDbDataAdapter(command);
                adapter.Fill(dataTable);
                // The reader runs the query again and supplies the rows one by one; ReadValue
                // reads the current row through it.
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // A row with a blank bound customer name or ID gives null and is skipped
                    // entirely, since every other node hangs under a customer.
                    MemoryNode client = this.ParseClient(bindings, reader);
                    if (client != null)
                    {
                        // When the ID differs from the previous row's, the cached parent is
                        // dropped and the customer is looked up among those already added. Only a
                        // new ID adds the parsed node; otherwise the existing node is kept and
                        // this row's address and contact cells are discarded.
                        if ((currentClient == null) || (currentClient.NodeParameters[MemoryStructure.NodeParameter.Customer_Id] != client.NodeParameters[MemoryStructure.NodeParameter.Customer_Id]))
                        {
                            currentParent = null;
                            currentClient = this.FindClient(structure, client.NodeParameters[MemoryStructure.NodeParameter.Customer_Id]);
                            if (currentClient == null)
                            {
                                structure.MemoryNodes.Add(client);
                                currentClient = client;
                            }
                        }
                        // Devices go straight under the customer, one per row, with no grouping or
                        // duplicate check by device ID.
                        if ((bindings.DeviceBinding != null) && (bindings.DeviceBinding.Length > 0))
                        {
                            MemoryNode device = this.ParseDevice(bindings, reader);
                            if (device != null)
                            {
                                currentClient.ChildNodes.Add(device);
                            }
                        }
                        else if ((bindings.MedicalDeviceBinding != null) && (bindings.MedicalDeviceBinding.Length > 0))
                        {
                            MemoryNode medicalDevice = this.ParseMedicalDevice(bindings, reader);
                            if (medicalDevice != null)
                            {
                                currentClient.ChildNodes.Add(medicalDevice);
                            }
                        }
                        else if ((bindings.InstallationElementsBinding != null) && (bindings.InstallationElementsBinding.Length > 0))
                        {
                            MemoryNode element;
                            // With installation bindings, each row names its building, and the
                            // element is placed under that building, which is created the first
                            // time its ID appears within the customer.
                            if ((bindings.InstallationBindings != null) && (bindings.InstallationBindings.Length > 0))
                            {
                                MemoryNode building = this.ParseBuilding(bindings, reader);
                                if (building == null)
                                {
                                    // A blank bound building name or ID skips the whole row, so
                                    // its element is not added either.
                                    continue;
                                }
                                if ((currentParent == null) || (currentParent.NodeParameters[MemoryStructure.NodeParameter.Building_Id] != building.NodeParameters[MemoryStructure.NodeParameter.Building_Id]))
                                {
                                    currentParent = null;
                                    currentParent = this.FindBuildingInCurrentClient(currentClient, building.NodeParameters[MemoryStructure.NodeParameter.Building_Id]);
                                    if (currentParent == null)
                                    {
                                        currentClient.ChildNodes.Add(building);
                                        currentParent = building;
                                    }
                                }
                            }
                            else if (currentParent == null)
                            {
                                // Without installation bindings, all elements of a customer share
                                // one parent: the customer's first child if it has one, whatever
                                // its type, or else a placeholder Building with a fresh GUID and
                                // the name "Building", added on the customer's first row.
                                if (currentClient.ChildNodes.Count > 0)
                                {
                                    currentParent = currentClient.ChildNodes[0];
                                }
                                else
                                {
                                    currentParent = new MemoryNode();
                                    currentParent.NodeType = MemoryStructure.NodeType.Building;
                                    currentParent.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, Guid.NewGuid().ToString());
                                    currentParent.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, "Building");
                                    currentClient.ChildNodes.Add(currentParent);
                                }
                            }
                            // The element goes under currentParent. A null result from unknown
                            // type text leaves the element out, though a building created for this
                            // row stays.
                            element = this.ParseInstallationElementsOrMachines(bindings.InstallationElementsBinding, bindings.InstallationType, reader);
                            if (element != null)
                            {
                                currentParent.ChildNodes.Add(element);
                            }
                        }
                        else if ((bindings.MachinesBinding != null) && (bindings.MachinesBinding.Length > 0))
                        {
                            MemoryNode machine;
                            // Machines follow the installation element path, but the group nodes
                            // are Machine nodes built from the installation bindings, and the
                            // placeholder is named "Machines".
                            if ((bindings.InstallationBindings != null) && (bindings.InstallationBindings.Length > 0))
                            {
                                MemoryNode machineGroup = this.ParseBuildingAsMachines(bindings, reader);
                                if (machineGroup == null)
                                {
                                    continue;
                                }
                                if ((currentParent == null) || (currentParent.NodeParameters[MemoryStructure.NodeParameter.Machine_Id] != machineGroup.NodeParameters[MemoryStructure.NodeParameter.Machine_Name]))
                                {
                                    currentParent = null;
                                    currentParent = this.FindBuildingAsMachineInCurrentClient(currentClient, machineGroup.NodeParameters[MemoryStructure.NodeParameter.Machine_Id]);
                                    if (currentParent == null)
                                    {
                                        currentClient.ChildNodes.Add(machineGroup);
                                        currentParent = machineGroup;
                                    }
                                }
                            }
                            else if (currentParent == null)
                            {
                                if (currentClient.ChildNodes.Count > 0)
                                {
                                    currentParent = currentClient.ChildNodes[0];
                                }
                                else
                                {
                                    currentParent = new MemoryNode();
                                    currentParent.NodeType = MemoryStructure.NodeType.Machine;
                                    currentParent.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Id, Guid.NewGuid().ToString());
                                    currentParent.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Name, "Machines");
                                    currentClient.ChildNodes.Add(currentParent);
                                }
                            }
                            machine = this.ParseInstallationElementsOrMachines(bindings.MachinesBinding, bindings.InstallationType, reader);
                            if (machine != null)
                            {
                                currentParent.ChildNodes.Add(machine);
                            }
                        }
                    }
                }
                // OK is set only when every row was read without an exception.
                this.LastError = XLSErrors.OK;
            }
            catch(Exception e)
            {
                // The exception is logged and the partly built structure is still returned below,
                // so callers must check LastError to tell a complete parse from an interrupted
                // one.
                this.LastError = XLSErrors.CriticalError;
                ProgramLog.LogError("XLSParser.ParseFile: " + e.Message);
            }
            // The reader is closed on both the success and the error path before the connection is
            // released.
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
            this.DisablishXLSConnection();
            return structure;
        }

        /// <summary>
        /// Opens Connection for the given path and returns whether it succeeded, choosing the
        /// provider from the extension: Jet 4.0 for ".xls" and ACE 12.0 for ".xlsx". The comparison
        /// is case-sensitive, so a path ending in ".XLSX" returns false without opening anything.
        /// It does not set LastError; callers map false to OpenError. Exceptions from Open, such as
        /// a missing file or provider, are logged and give false.
        /// </summary>
        public bool EstablishXLSConnection(string path)
        {
            try
            {
                string connectionString = "";
                if (System.IO.Path.GetExtension(path) == ".xls")
                {
                    // HDR=YES makes the first sheet row supply the column names that the bindings
                    // refer to, and IMEX=1 with ImportMixedTypes=Text asks the driver to read
                    // mixed-type columns as text.
                    connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Extended Properties=\"Excel 8.0;HDR=YES; IMEX=1;TypeGuessRows=0;ImportMixedTypes=Text\"";
                }
                else
                {
                    if (System.IO.Path.GetExtension(path) != ".xlsx")
                    {
                        return false;
                    }
                    connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Extended Properties=\"Excel 12.0;HDR=YES;IMEX=1\"";
                }
                this.Connection = new OleDbConnection(connectionString);
                this.Connection.Open();
                return true;
            }
            catch(Exception e)
            {
                ProgramLog.LogError("XLSParser.EstablishXLSConnection: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Closes and disposes Connection, then forces a garbage collection and waits for pending
        /// finalizers before returning. Connection must have been set by an earlier open; on a
        /// fresh instance it is null and this call throws.
        /// </summary>
        public void DisablishXLSConnection()
        {
            this.Connection.Close();
            this.Connection.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Outcome of the latest operation; it starts as OK, the enum's first member, and only this
        /// class can set it.
        /// </summary>
        public XLSErrors LastError { get; private set; }

        /// <summary>
        /// Connection of the current or most recent open; each EstablishXLSConnection call replaces
        /// it, and DisablishXLSConnection disposes it.
        /// </summary>
        public OleDbConnection Connection { get; private set; }
    }
}
