/*
 * Reads a spreadsheet export of electrical test results over OLE DB and turns its rows into a
 * MemoryStructure tree of customers or properties, devices, test sequences and result nodes.
 * ParseFile opens the connection inherited from ExcelConnection, lets ParseDocument walk one
 * worksheet row by row, and then closes the connection. The first sheet row is read as headers,
 * and each later row is mapped cell by cell through GetColumnHeaderEnumeration and classified
 * through GetRowType. Customer and property rows start new top-level nodes, and device rows attach
 * below the latest of them, with device, sequence and result nodes returned by a
 * SecutestS2BRITELINParser. Label lines from the additional-information cell become node
 * parameters through the three Parse...Information helpers.
 */
using BriviNia.Meters.Parsers.BRITELIN;
using BriviNia.Structures.Base;
using Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
namespace BriviNia.Meters.Parsers.BRITELIN
{
    /// <summary>
    /// Connection and the open and close calls come from ExcelConnection. The fields LastTestDate,
    /// DeciType and liststring are instance state that ParseDocument reads and writes from row to
    /// row, so every call on the same instance shares them.
    /// </summary>
    public class BRITELINParser : ExcelConnection
    {
        #region Enums
        /// <summary>
        /// Column kinds are chosen per cell from the header text of that cell's position, and
        /// ParseDocument switches on them to pick the local variable the cell fills. Default marks
        /// a header that has no mapping.
        /// </summary>
        private enum BRITELIN_XLS_COLUMN_TYPES
        {
            Default = -1,
            ID = 0,
            Nazwa = 1,
            Typ = 2,
            DodatkoweInformacje = 3,
            DataBadania = 4,
            Wynik = 5,
            UzytyMiernik = 6,
            NumerSeryjny = 7,
            Pomiarowiec = 8,
            TestType = 9,
            NazwaTestu = 10,
            WynikiPomiaru = 11,
            Limit = 12,
            Norma = 13,
            VisualInspectionResult1 = 14,
            VisualInspectionResult2 = 15,
            VisualInspectionResult3 = 16,
            VisualInspectionResult4 = 17,
            VisualInspectionResult5 = 18,
            FunctionalTest1 = 19,
            FunctionalTest2 = 20,
            FunctionalTest3 = 21,
            FunctionalTest4 = 22,
            FunctionalTest5 = 23
        }
        /// <summary>
        /// Row kinds come from the row's Typ cell. ParseDocument sorts them into three groups:
        /// customer rows, device-like rows that carry a test result, and location rows that become
        /// Property nodes. Default (no Typ value) builds nothing.
        /// </summary>
        private enum BRITELIN_XLS_ROW_TYPE
        {
            Default = -1,
            Klient = 0,
            Urządzenie = 1,
            Uziemienie = 2,
            Property = 3,
            Obiekt = 4,
            Plane = 5,
            Pomieszczenie = 6,
            Tablica_rozdzielcza = 7,
            Punkt_pomiarowy = 8,
            RCD = 9,
            Obwód = 10,
        }
        #endregion
        /// <summary>
        /// Date of the test sequence opened last for the current device. A device row whose date
        /// differs from it opens a new sequence. It is a field, so its value carries over into
        /// later ParseDocument calls on this instance. DateTime.MinValue means no date has been
        /// seen yet.
        /// </summary>
        private DateTime LastTestDate = DateTime.MinValue;
        /// <summary>
        /// This is the value after the first colon in the row's additional-information cell, cut at
        /// the first line break. It is empty for a row whose cell is empty.
        /// </summary>
        private string DeciType { get; set; }
        /// <summary>
        /// Holds the split lines of the row's additional-information cell. It is empty for a row
        /// whose cell is empty, except on a further row of the same device, which keeps the
        /// device's lines.
        /// </summary>
        private List<string> liststring;
        /// <summary>
        /// Returns the filled tree. When anything throws, it logs the message to standard error and
        /// to Logger and returns null. This covers a path that does not exist, a date cell that
        /// Convert cannot parse, and a duplicate label line in an information cell.
        /// </summary>
        public MemoryStructure ParseFile(string filePath)
        {
            try
            {
                EstablishExcelConnection(filePath);
                // The connection opened on the line above must stay open for the whole walk,
                // because ParseDocument queries it directly.
                MemoryStructure britelinFile = ParseDocument();
                DisablishExcelConnection();
                return britelinFile;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("BRITELINParser:ParseFile exception:" + ex.Message);
                Logger.LogText("BRITELINParser.ParseFile:" + ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Needs an open Connection, so it must run through ParseFile or after
        /// EstablishExcelConnection. Row order matters throughout: headers come first, each device
        /// hangs under the customer or property row above it, and consecutive rows with the same ID
        /// and date share one test sequence.
        /// </summary>
        public MemoryStructure ParseDocument()
        {
            var excelRowNumber = 0;
            MemoryStructure outputStructure = new MemoryStructure();
            // Asks the provider for the workbook's tables. With this provider, each worksheet is
            // listed as a table whose name is usable in a select statement.
            DataTable worksheets = Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            // Only the table listed last is queried, and other sheets are ignored. With no tables,
            // Rows.Count - 1 is -1, the indexer throws, and ParseFile returns null.
            string SingleWorksheet = @"select * from [" + worksheets.Rows[worksheets.Rows.Count - 1]["TABLE_NAME"] + "]";
            // Header mode ends at the end of the first row, or earlier at its first empty cell.
            // Headers after a gap in the first row are never recorded, so their columns cannot be
            // read.
            var isColumnHeaderRead = true;
            // Maps the zero-based cell position in the first row to that cell's header text. Data
            // rows look up their cells here by position.
            var columnHeaders = new Dictionary<int, string>();
            // Counts plain "Resultaat" headers. Once one has been seen, a later "Resultaat" is
            // renamed so it maps to the measured-value column instead of the result column.
            var resultCount = 0;
            using (OleDbCommand cmd = new OleDbCommand(SingleWorksheet, Connection))
            {
                // Rows arrive in sheet order. The connection string uses HDR=NO, so the header row
                // comes back as the first ordinary row.
                using (OleDbDataReader r = cmd.ExecuteReader())
                {
                    // The last customer or property node read. Devices attach to it, so a device
                    // row before any customer or property row throws.
                    MemoryNode customerNode = null;
                    // Device that the current run of rows with one ID belongs to. It changes only
                    // when a device row brings a different ID.
                    MemoryNode deviceNode = null;
                    // Current test sequence under deviceNode. Each device row adds its one result
                    // node here, after deciding whether a new sequence is needed.
                    MemoryNode testsequenceNode = null;
                    // ID of the device that deviceNode was built for. A device row whose ID
                    // differs starts a new device.
                    var lastDeviceID = string.Empty;
                    try
                    {
                        while (r.Read())
                        {
                            excelRowNumber++;
                            // Cell position used in data rows. It advances for every cell, empty
                            // or not, so it always equals index when a header is looked up.
                            var columnIndex = 0;
                            // Stays Default when the row has no Typ value, and such a row adds
                            // nothing to the tree. This is how the header row is passed over.
                            BRITELIN_XLS_ROW_TYPE rowType = BRITELIN_XLS_ROW_TYPE.Default;
                            string ID, columnValue, result, numerSeryjny;
                            ID = columnValue = result = numerSeryjny = string.Empty;
                            // Without a date cell this stays new DateTime(), which equals
                            // DateTime.MinValue.
                            DateTime skrajnieLewyDzien; skrajnieLewyDzien = new DateTime();
                            var dodatkowePolaUrzadzenia = string.Empty;
                            var uzytyMiernik = string.Empty;
                            var pomiarowcy = string.Empty;
                            var NazwaTestu = string.Empty;
                            var limit = string.Empty;
                            var WynikiPomiaru = string.Empty;
                            var norma = string.Empty;
                            // Holds only the visual-inspection cells that parse as true.
                            List<bool> visualResults = new List<bool>();
                            // Functional values in the order their columns appear in the row.
                            List<Node> functionalTestList = new List<Node>();
                            // A row with an empty additional-information cell has no lines and no
                            // type of its own; a further row of the same device keeps its lines.
                            var previousLines = liststring;
                            liststring = new List<string>();
                            DeciType = string.Empty;
                            // FieldCount is the sheet's column count, so every row is walked over
                            // the same number of cells, empty ones included.
                            for (int index = 0; index < r.FieldCount; index++)
                            {
                                var columns = r[index];
                                // An empty cell ends header mode for good and is otherwise
                                // skipped. In a data row it only advances columnIndex, so the
                                // field it would have filled keeps its reset value.
                                if (columns is DBNull)
                                {
                                    isColumnHeaderRead = false;
                                    columnIndex++;
                                    continue;
                                }
                                if (isColumnHeaderRead)
                                {
                                    // The second "Resultaat" becomes "Resultaat2", the measured
                                    // value. Two identical header texts map to the same column
                                    // type, and the later value wins for the row.
                                    if (resultCount.Equals(1) && Convert.ToString(columns).Equals("Resultaat"))
                                    {
                                        // The renamed text is stored instead of the original, so
                                        // GetColumnHeaderEnumeration sees "Resultaat2". For
                                        // headers "Resultaat", "Resultaat", the first maps to
                                        // Wynik and the second to WynikiPomiaru.
                                        columns = "Resultaat2";
                                    }
                                    if (Convert.ToString(columns).Equals("Resultaat"))
                                    {
                                        resultCount++;
                                    }
                                    // Keyed by cell position. Positions are unique within the row,
                                    // so this Add cannot collide.
                                    columnHeaders.Add(index, Convert.ToString(columns));
                                }
                                else
                                {
                                    // A header missing from the mapping gives Default, so its column
                                    // is not read.
                                    BRITELIN_XLS_COLUMN_TYPES columnType = GetColumnHeaderEnumeration(columnHeaders[columnIndex]);
                                    // Each case copies the cell as text into the matching local.
                                    // If two columns map to the same kind, the one further right
                                    // wins.
                                    switch (columnType)
                                    {
                                        case BRITELIN_XLS_COLUMN_TYPES.ID:
                                            ID = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.Nazwa:
                                            columnValue = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.Typ:
                                            // Any text that GetRowType does not know gives Klient,
                                            // so an unknown Typ value makes the row a customer.
                                            rowType = GetRowType(Convert.ToString(columns));
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.DodatkoweInformacje:
                                            // Splitting is on '\n' only, so a cell with "\r\n"
                                            // breaks leaves '\r' at the end of each line. The
                                            // customer and device helpers keep it in their values.
                                            string[] lines = Convert.ToString(columns).Split('\n');
                                            // Replaces the empty list set at row start. Later
                                            // steps of this row read these lines through the
                                            // field.
                                            liststring = new List<string>(lines);
                                            // The five fields are split out but never used. A
                                            // line without a colon gives null.
                                            if (lines.Length == 5)
                                            {
                                                var adres = lines[0].Split(':').ElementAtOrDefault(1);
                                                var miasto = lines[1].Split(':').ElementAtOrDefault(1);
                                                var kod = lines[2].Split(':').ElementAtOrDefault(1);
                                                var email = lines[3].Split(':').ElementAtOrDefault(1);
                                                var phone = lines[4].Split(':').ElementAtOrDefault(1);
                                            }
                                            // This keeps only the text between the first and
                                            // second colon, including any following line labels.
                                            // For example, "Address: Main 1\nCity: X" gives " Main
                                            // 1\nCity". A cell without a colon gives "".
                                            dodatkowePolaUrzadzenia = Convert.ToString(columns).Split(':').ElementAtOrDefault(1) ?? string.Empty;
                                            // The first line of that text becomes the row's type
                                            // value. In the example above, " Main 1" is kept with
                                            // its leading space.
                                            DeciType = dodatkowePolaUrzadzenia.Split('\n')[0];
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.DataBadania:
                                            // With ImportMixedTypes=Text the cell can arrive as a
                                            // string, and Convert.ToDateTime parses it with the
                                            // current culture. Text that does not parse throws,
                                            // and the whole file fails.
                                            skrajnieLewyDzien = Convert.ToDateTime(columns);
                                            // Seeds LastTestDate only while it still holds
                                            // MinValue. After that, only the device logic below
                                            // moves it.
                                            if (LastTestDate == DateTime.MinValue)
                                            {
                                                LastTestDate = skrajnieLewyDzien;
                                            }
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.Wynik:
                                            result = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.UzytyMiernik:
                                            uzytyMiernik = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.NumerSeryjny:
                                            numerSeryjny = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.Pomiarowiec:
                                            pomiarowcy = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.NazwaTestu:
                                            NazwaTestu = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.WynikiPomiaru:
                                            WynikiPomiaru = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.Limit:
                                            limit = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.Norma:
                                            norma = Convert.ToString(columns);
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult1:
                                        case BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult2:
                                        case BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult3:
                                        case BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult4:
                                        case BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult5:
                                            bool newvisualresult;
                                            // TryParse accepts only "True" or "False" in any
                                            // letter case. Any other text, such as "1" or "Yes",
                                            // leaves newvisualresult false.
                                            bool.TryParse(columns.ToString(), out newvisualresult);
                                            // False cells are dropped. For example, cells True,
                                            // False, True give a list of two true entries, so the
                                            // count of true cells is all that reaches
                                            // ParseVisualInspection.
                                            if (newvisualresult)
                                            {
                                                visualResults.Add(newvisualresult);
                                            }                                            
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.FunctionalTest1:
                                            // Functional test values are stored as given; their
                                            // passed flag is set from the row's result once the
                                            // row is read. Each column carries a fixed unit and
                                            // result identifier.
                                            functionalTestList.Add(new Node { value = columns.ToString(), passed = "True", unit = "W", resultid = "PSI_ST_FKT_I", resultno = "3174" });
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.FunctionalTest2:
                                            functionalTestList.Add(new Node { value = columns.ToString(), passed = "True", unit = "", resultid = "PSI_ST_FKT_P", resultno = "3172" });
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.FunctionalTest3:
                                            functionalTestList.Add(new Node { value = columns.ToString(), passed = "True", unit = "A", resultid = "PSI_ST_FKT_LF", resultno = "3173" });
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.FunctionalTest4:
                                            functionalTestList.Add(new Node { value = columns.ToString(), passed = "True", unit = "Wh", resultid = "PSI_ST_FKT_W", resultno = "3175" });
                                            break;
                                        case BRITELIN_XLS_COLUMN_TYPES.FunctionalTest5:
                                            functionalTestList.Add(new Node { value = columns.ToString(), passed = "True", unit = "s", resultid = "PSI_ST_FKT_t", resultno = "3176" });
                                            break;
                                    }
                                    // Only data cells advance columnIndex here. Header mode stores
                                    // by index directly.
                                    columnIndex++;
                                }
                            }
                            // From here on every row is data. A header row without empty cells
                            // leaves rowType at Default, so the switch below builds nothing for
                            // it.
                            isColumnHeaderRead = false;
                            switch (rowType)
                            {
                                // Builds a top-level customer node and makes it the parent for the
                                // device rows that follow.
                                case BRITELIN_XLS_ROW_TYPE.Klient:
                                    // Each recognized label line becomes a parameter. A label
                                    // missing from the cell gives an empty string in the
                                    // parameters below.
                                    var customerAdditionalDict = ParseCustomerInformation(liststring);
                                    MemoryNode customerNodemod = new MemoryNode();
                                    customerNodemod.NodeType = MemoryStructure.NodeType.Customer;
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, columnValue);
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, ID);
                                    // The customer node also carries the first-line type value
                                    // under Device_Type.
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Type, DeciType);
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, customerAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Customer_Zip) ? customerAdditionalDict[MemoryStructure.NodeParameter.Customer_Zip] : "");
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_City, customerAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Customer_City) ? customerAdditionalDict[MemoryStructure.NodeParameter.Customer_City] : "");
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, customerAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Customer_Street) ? customerAdditionalDict[MemoryStructure.NodeParameter.Customer_Street] : "");
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Phone, customerAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Customer_Phone) ? customerAdditionalDict[MemoryStructure.NodeParameter.Customer_Phone] : "");
                                    customerNodemod.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Mail, customerAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Customer_Mail) ? customerAdditionalDict[MemoryStructure.NodeParameter.Customer_Mail] : "");
                                    outputStructure.MemoryNodes.Add(customerNodemod);
                                    customerNode = customerNodemod;
                                    break;
                                case BRITELIN_XLS_ROW_TYPE.Urządzenie:
                                case BRITELIN_XLS_ROW_TYPE.Uziemienie:
                                case BRITELIN_XLS_ROW_TYPE.Tablica_rozdzielcza:
                                case BRITELIN_XLS_ROW_TYPE.Punkt_pomiarowy:
                                case BRITELIN_XLS_ROW_TYPE.RCD:
                                case BRITELIN_XLS_ROW_TYPE.Obwód:
                                    // A fresh helper is created for every device row. It returns
                                    // the device, sequence and result nodes from the values passed
                                    // to it.
                                    BaseBRITELINParser parser = new SecutestS2BRITELINParser();
                                    // Example: if rows A (with info) and A (info cell empty)
                                    // follow each other, the second row parses A's saved lines
                                    // again instead of an empty list. A different ID with an empty
                                    // cell gets no lines.
                                    if (liststring.Count == 0 && ID.Equals(lastDeviceID))
                                    {
                                        liststring = previousLines;
                                    }
                                    // The parsed labels are used only when a new device or a new
                                    // sequence is built. Protection class goes into each sequence.
                                    var deviceAdditionalDict = ParseDeviceInformation(liststring);
                                    // IDs are compared only with the row just before, so a device
                                    // ID that reappears after another device becomes a second
                                    // device node.
                                    if (!ID.Equals(lastDeviceID))
                                    {
                                        lastDeviceID = ID;
                                        // Each missing label passes an empty string. Serial
                                        // number, information, manufacturer and testing interval
                                        // all come from the label lines, not from separate
                                        // columns.
                                        deviceNode = parser.ParseDeviceNode(columnValue, ID, DeciType,
                                        deviceAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Device_SerialNumber) ? deviceAdditionalDict[MemoryStructure.NodeParameter.Device_SerialNumber] : "",
                                        deviceAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Device_Information) ? deviceAdditionalDict[MemoryStructure.NodeParameter.Device_Information] : "",
                                        deviceAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Device_Manufacturer) ? deviceAdditionalDict[MemoryStructure.NodeParameter.Device_Manufacturer] : "",
                                        deviceAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.Device_TestingInterval) ? deviceAdditionalDict[MemoryStructure.NodeParameter.Device_TestingInterval] : "");
                                        // The device attaches to the customer or property read
                                        // last before it.
                                        customerNode.ChildNodes.Add(deviceNode);
                                        // The date reaches the sequence as text, formatted in the
                                        // current culture.
                                        testsequenceNode = parser.ParseTestNode(Convert.ToString(skrajnieLewyDzien), result,
                                        deviceAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.TestSequence_ProtectionClass) ? deviceAdditionalDict[MemoryStructure.NodeParameter.TestSequence_ProtectionClass] : "",
                                        norma, pomiarowcy);
                                        deviceNode.ChildNodes.Add(testsequenceNode);
                                        // Storing the date here keeps the check below from opening
                                        // a second sequence for this same row.
                                        LastTestDate = skrajnieLewyDzien;
                                    }
                                    // Same device with a new date opens another sequence. Example:
                                    // rows (A, D1), (A, D1), (A, D2) give one device with two
                                    // sequences, the first holding two results and the second one.
                                    if (!skrajnieLewyDzien.Equals(LastTestDate))
                                    {
                                        testsequenceNode = parser.ParseTestNode(Convert.ToString(skrajnieLewyDzien), result,
                                       deviceAdditionalDict.ContainsKey(MemoryStructure.NodeParameter.TestSequence_ProtectionClass) ? deviceAdditionalDict[MemoryStructure.NodeParameter.TestSequence_ProtectionClass] : "",
                                        norma, pomiarowcy);
                                        deviceNode.ChildNodes.Add(testsequenceNode);
                                        LastTestDate = skrajnieLewyDzien;
                                    }
                                    // Exact, case-sensitive test names choose the kind of result
                                    // node. Any other name, including an empty one, becomes a
                                    // measurement.
                                    if (NazwaTestu == "FunctionalTest")
                                    {
                                        // All functional values share the row's verdict. Each
                                        // passed flag becomes "True" only when ParseEvaluation of
                                        // the result gives PASS, and "False" otherwise.
                                        functionalTestList.ForEach(node => node.passed = (parser.ParseEvaluation(result) == MemoryStructure.Evaluate.PASS).ToString());
                                        MemoryNode judgementNode = parser.parseFunctionalTest(functionalTestList);
                                        testsequenceNode.ChildNodes.Add(judgementNode);
                                    }
                                    else if (NazwaTestu == "VisualInspection")
                                    {
                                        // The row result goes along with the list of true visual
                                        // cells.
                                        MemoryNode judgementNode = parser.ParseVisualInspection(visualResults,result);
                                        testsequenceNode.ChildNodes.Add(judgementNode);
                                    }
                                    else
                                    {
                                        // Test name, measured value, limit and result are passed
                                        // as read, with empty strings where their cells were
                                        // empty.
                                        MemoryNode measurementNode = parser.ParseMeasurementNode(NazwaTestu, WynikiPomiaru, limit, result);
                                        testsequenceNode.ChildNodes.Add(measurementNode);
                                    }
                                    break;
                                // All four location kinds become Property nodes. Like a customer,
                                // each becomes the parent for the devices that follow.
                                case BRITELIN_XLS_ROW_TYPE.Property:
                                case BRITELIN_XLS_ROW_TYPE.Obiekt:
                                case BRITELIN_XLS_ROW_TYPE.Plane:
                                case BRITELIN_XLS_ROW_TYPE.Pomieszczenie:
                                    {
                                        // This reads every line of the row's cell.
                                        var additionalInformationDict = ParseObjectInformation(string.Join("\n", liststring));
                                        MemoryNode memoryNode = new MemoryNode();
                                        memoryNode = ConstructMemoryNode(MemoryStructure.NodeType.Property, ID, columnValue, additionalInformationDict);
                                        // Added at top level, not under the customer or property
                                        // above it.
                                        outputStructure.MemoryNodes.Add(memoryNode);
                                        customerNode = memoryNode;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return outputStructure;
        }
        /// <summary>
        /// Fills the id and name, then address, city and zip from the dictionary, with empty
        /// strings for missing keys. The parameter keys are always the property ones, whatever
        /// nodeType is given. ContainsKey needs a non-null dictionary, and ParseDocument always
        /// passes one.
        /// </summary>
        MemoryNode ConstructMemoryNode(MemoryStructure.NodeType nodeType, string ID, string name, Dictionary<MemoryStructure.NodeParameter, string> additionalInformations = null)
        {
            return new MemoryNode
            {
                NodeType = nodeType,
                NodeParameters =
                {
                    {MemoryStructure.NodeParameter.Property_Id, ID},
                    {MemoryStructure.NodeParameter.Property_Name, name},
                    {MemoryStructure.NodeParameter.Property_Address, additionalInformations.ContainsKey(MemoryStructure.NodeParameter.Property_Address) ? additionalInformations[MemoryStructure.NodeParameter.Property_Address] : "" },
                    {MemoryStructure.NodeParameter.Property_City, additionalInformations.ContainsKey(MemoryStructure.NodeParameter.Property_City) ? additionalInformations[MemoryStructure.NodeParameter.Property_City] : "" },
                    {MemoryStructure.NodeParameter.Property_Zip, additionalInformations.ContainsKey(MemoryStructure.NodeParameter.Property_Zip) ? additionalInformations[MemoryStructure.NodeParameter.Property_Zip] : "" }
                }
            };
        }

        /// <summary>
        /// Matches the Typ cell exactly and case-sensitively against Polish, English, German and
        /// Dutch texts. Property, Plane and RCD have a single spelling each. Any other text,
        /// including an empty string, gives Klient.
        /// </summary>
        BRITELIN_XLS_ROW_TYPE GetRowType(string value)
        {
            switch (value)
            {
                case "Klient":
                case "Customer":
                case "Kunde"://Germany
                case "Klant"://Netherlands
                    return BRITELIN_XLS_ROW_TYPE.Klient;
                case "Urządzenie":
                case "Appliance":
                case "Gerät/Prüfling"://Germany
                case "Apparaat/Te testen apparaat"://Netherlands
                    return BRITELIN_XLS_ROW_TYPE.Urządzenie;
                case "Uziemienie":
                case "Grounding":
                case "Erdung"://Germany
                case "Aarding"://Netherlands
                    return BRITELIN_XLS_ROW_TYPE.Uziemienie;
                case "Property":
                    return BRITELIN_XLS_ROW_TYPE.Property;
                case "Obiekt":
                case "Object":
                case "Objekt"://Germany
                    return BRITELIN_XLS_ROW_TYPE.Obiekt;
                case "Plane":
                    return BRITELIN_XLS_ROW_TYPE.Plane;
                case "Pomieszczenie":
                case "Room":
                case "Raum"://Germany
                case "Ruimte"://Netherlands
                    return BRITELIN_XLS_ROW_TYPE.Pomieszczenie;
                case "Tablica rozdzielcza":
                case "Switch box":
                case "Verteiler":
                case "Verdeler":
                    return BRITELIN_XLS_ROW_TYPE.Tablica_rozdzielcza;
                case "Punkt pomiarowy":
                case "Test point":
                case "Messpunkt":
                case "Meetpunt":
                    return BRITELIN_XLS_ROW_TYPE.Punkt_pomiarowy;
                case "RCD":
                    return BRITELIN_XLS_ROW_TYPE.RCD;
                case "Obwód":
                case "Circuit":
                case "Stromkreis": //Germany
                case "Stroomkring": //Netherlands
                    return BRITELIN_XLS_ROW_TYPE.Obwód;
                default:
                    return BRITELIN_XLS_ROW_TYPE.Klient;
            }
        }

        /// <summary>
        /// Matching is exact. An unmatched header maps to Default, which no column case reads.
        /// "Resultaat2" exists only because the constructor of the header list renames the second
        /// Dutch result column.
        /// </summary>
        BRITELIN_XLS_COLUMN_TYPES GetColumnHeaderEnumeration(string columnHeader)
        {
            // Each case lists the header texts that fill one field. Several languages share a
            // case, so a sheet in any of them fills the same locals.
            switch (columnHeader)
            {
                case "ID":
                    return BRITELIN_XLS_COLUMN_TYPES.ID;
                case "Nazwa":
                case "Name":
                case "Naam": //Netherlands
                    return BRITELIN_XLS_COLUMN_TYPES.Nazwa;
                case "Typ":
                case "Type":
                    return BRITELIN_XLS_COLUMN_TYPES.Typ;
                case "Dodatkowe informacje":
                case "Additional information":
                case "Zusätzliche Informationen"://Germany
                case "Extra informatie"://Netherlands
                    return BRITELIN_XLS_COLUMN_TYPES.DodatkoweInformacje;
                // All four texts here fill the date field, so the cells under any of them must
                // parse as dates.
                case "Data badania":
                case "Test evaluation":
                case "Prüfungen":
                case "Tests":
                    return BRITELIN_XLS_COLUMN_TYPES.DataBadania;
                case "Wynik":
                case "Result":
                case "Ergebnis": //Germany
                case "Resultaat"://Netherlands
                    return BRITELIN_XLS_COLUMN_TYPES.Wynik;
                case "Użyty miernik":
                case "Used test instruments":
                case "Prüfgerät":
                case "Testapparaat":
                    return BRITELIN_XLS_COLUMN_TYPES.UzytyMiernik;
                case "Numer seryjny":
                case "Serial No.":
                case "Seriennummer":
                case "Serienummer":
                    return BRITELIN_XLS_COLUMN_TYPES.NumerSeryjny;
                case "Pomiarowcy":
                case "Inspectors":
                case "Inspektoren":
                case "Inspecteurs"://Netherlands
                    return BRITELIN_XLS_COLUMN_TYPES.Pomiarowiec;
                case "Test type":
                    return BRITELIN_XLS_COLUMN_TYPES.TestType;
                case "Nazwa testu":
                case "Test name":
                case "Prüfungsname"://Germany
                case "Testnaam"://Netherlands
                    return BRITELIN_XLS_COLUMN_TYPES.NazwaTestu;
                case "Wyniki pomiarów":
                case "Test results":
                case "Prüfergebnis"://Germany
                case "Resultaat2":
                    return BRITELIN_XLS_COLUMN_TYPES.WynikiPomiaru;
                case "Limit":
                    return BRITELIN_XLS_COLUMN_TYPES.Limit;
                case "Norma":
                    return BRITELIN_XLS_COLUMN_TYPES.Norma;
                // The visual and functional columns are matched by fixed codes that are the same
                // in every language.
                case "POM_WO_SZBZ":
                    return BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult1;
                case "POM_WO_OIEUBZ":
                    return BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult2;
                case "POM_WO_SIBZ":
                    return BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult3;
                case "POM_WO_SPWOGBZ":
                    return BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult4;
                case "POM_WO_IKOWPOT":
                    return BRITELIN_XLS_COLUMN_TYPES.VisualInspectionResult5;
                case "POM_MW_PMAX":
                    return BRITELIN_XLS_COLUMN_TYPES.FunctionalTest1;
                case "POM_MW_PF":
                    return BRITELIN_XLS_COLUMN_TYPES.FunctionalTest2;
                case "POM_MW_IMAX":
                    return BRITELIN_XLS_COLUMN_TYPES.FunctionalTest3;
                case "POM_MW_ZE":
                    return BRITELIN_XLS_COLUMN_TYPES.FunctionalTest4;
                case "POM_MW_T":
                    return BRITELIN_XLS_COLUMN_TYPES.FunctionalTest5;
                default:
                    return BRITELIN_XLS_COLUMN_TYPES.Default;
            }
        }
        /// <summary>
        /// Checks every line against the labels in a fixed order. The first label contained in a
        /// line wins, and that label plus one space is removed. Example: "Miasto: X" gives
        /// Customer_City "X", while "Miasto:X" keeps its label because the removed text includes
        /// the space. Lines with no known label are ignored.
        /// </summary>
        Dictionary<MemoryStructure.NodeParameter, string> ParseCustomerInformation(List<string> addidionatlInformationRows)
        {
            var returnValue = new Dictionary<MemoryStructure.NodeParameter, string>();
            if (addidionatlInformationRows.Count > 0)
            {
                for (int i = 0; i < addidionatlInformationRows.Count; i++)
                {
                    // Contains matches anywhere in the line, so a label inside a longer line still
                    // matches. Two lines that fill the same parameter make Dictionary.Add throw,
                    // and the whole file fails.
                    if (addidionatlInformationRows[i].Contains("Adres:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Street, addidionatlInformationRows[i].Replace("Adres: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Address:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Street, addidionatlInformationRows[i].Replace("Address: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Adresse:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Street, addidionatlInformationRows[i].Replace("Adresse: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Kod-pocztowy:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Zip, addidionatlInformationRows[i].Replace("Kod-pocztowy: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Postcode:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Zip, addidionatlInformationRows[i].Replace("Postcode: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Postleitzahl:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Zip, addidionatlInformationRows[i].Replace("Postleitzahl: ", ""));
                    }                    
                    else if (addidionatlInformationRows[i].Contains("Post code:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Zip, addidionatlInformationRows[i].Replace("Post code: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Miasto:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_City, addidionatlInformationRows[i].Replace("Miasto: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("City:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_City, addidionatlInformationRows[i].Replace("City: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Plaats:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_City, addidionatlInformationRows[i].Replace("Plaats: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("TRE_Value4:"))
                    {
                        // These two labels are taken as they stand and fill phone and mail.
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Phone, addidionatlInformationRows[i].Replace("TRE_Value4: ", ""));
                    }
                    else if(addidionatlInformationRows[i].Contains("TRE_Value5:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Customer_Mail, addidionatlInformationRows[i].Replace("TRE_Value5: ", ""));
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Uses the same scheme as ParseCustomerInformation: first matching label wins, the label
        /// and one space are removed, duplicates throw, and unknown lines are ignored. Values can
        /// keep a trailing '\r' from the caller's split.
        /// </summary>
        Dictionary<MemoryStructure.NodeParameter, string> ParseDeviceInformation(List<string> addidionatlInformationRows)
        {
            var returnValue = new Dictionary<MemoryStructure.NodeParameter, string>();
            if (addidionatlInformationRows.Count > 0)
            {
                for (int i = 0; i < addidionatlInformationRows.Count; i++)
                {
                    if (addidionatlInformationRows[i].Contains("Napięcie nominalne:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Machine_NominalCurrent, addidionatlInformationRows[i].Replace("Napięcie nominalne: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Nr. seryjny:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_SerialNumber, addidionatlInformationRows[i].Replace("Nr. seryjny: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Serial no.:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_SerialNumber, addidionatlInformationRows[i].Replace("Serial no.: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Serienummer:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_SerialNumber, addidionatlInformationRows[i].Replace("Serienummer: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Producent:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Manufacturer, addidionatlInformationRows[i].Replace("Producent: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Manufacturer:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Manufacturer, addidionatlInformationRows[i].Replace("Manufacturer: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Hersteller:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Manufacturer, addidionatlInformationRows[i].Replace("Hersteller: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Fabrikant:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Manufacturer, addidionatlInformationRows[i].Replace("Fabrikant: ", ""));
                    }                    
                    else if (addidionatlInformationRows[i].Contains("Klasa bezpieczeństwa:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, addidionatlInformationRows[i].Replace("Klasa bezpieczeństwa: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Protection class:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, addidionatlInformationRows[i].Replace("Protection class: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Schutzklasse:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, addidionatlInformationRows[i].Replace("Schutzklasse: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Beschermingsklasse:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, addidionatlInformationRows[i].Replace("Beschermingsklasse: ", ""));
                    }                    
                    else if (addidionatlInformationRows[i].Contains("Opis:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Comment, addidionatlInformationRows[i].Replace("Opis: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Description:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Comment, addidionatlInformationRows[i].Replace("Description: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Bemerkung:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Comment, addidionatlInformationRows[i].Replace("Bemerkung: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Beschrijving:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_Comment, addidionatlInformationRows[i].Replace("Beschrijving: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Offset: "))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Device_TestingInterval, addidionatlInformationRows[i].Replace("Offset: ", ""));
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Takes one string, drops every '\r' and splits on '\n', so a "\r\n" cell gives clean
        /// values here. Null or empty text gives an empty dictionary. Labels, match order and
        /// duplicate behaviour follow ParseCustomerInformation, but only address, zip and city are
        /// read.
        /// </summary>
        Dictionary<MemoryStructure.NodeParameter, string> ParseObjectInformation(string additionalInformations)
        {
            var returnValue = new Dictionary<MemoryStructure.NodeParameter, string>();
            if (!string.IsNullOrEmpty(additionalInformations))
            {
                var addidionatlInformationRows = new List<string>(additionalInformations.Replace("\r", "").Split('\n'));
                for (int i = 0; i < addidionatlInformationRows.Count; i++)
                {
                    if (addidionatlInformationRows[i].Contains("Adres:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_Address, addidionatlInformationRows[i].Replace("Adres: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Address:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_Address, addidionatlInformationRows[i].Replace("Address: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Adresse:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_Address, addidionatlInformationRows[i].Replace("Adresse: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Kod-pocztowy:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_Zip, addidionatlInformationRows[i].Replace("Kod-pocztowy: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Post code:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_Zip, addidionatlInformationRows[i].Replace("Post code: ", ""));
                    }                                       
                    else if (addidionatlInformationRows[i].Contains("Postleitzahl:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_Zip, addidionatlInformationRows[i].Replace("Postleitzahl: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Postcode:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_Zip, addidionatlInformationRows[i].Replace("Postcode: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Miasto:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_City, addidionatlInformationRows[i].Replace("Miasto: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("City:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_City, addidionatlInformationRows[i].Replace("City: ", ""));
                    }
                    else if (addidionatlInformationRows[i].Contains("Plaats:"))
                    {
                        returnValue.Add(MemoryStructure.NodeParameter.Property_City, addidionatlInformationRows[i].Replace("Plaats: ", ""));
                    }
                }
            }
            return returnValue;
        }
    }
}
