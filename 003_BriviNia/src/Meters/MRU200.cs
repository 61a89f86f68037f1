/*
 * Reads an MRU200 meter's stored measurements over a serial or Bluetooth link, one request and
 * reply at a time. Each reply handler detaches itself, attaches the next handler and sends the
 * next request. A search sends a version request and succeeds if the reply parses. A structure
 * read first asks ten banks for their last used cell. For each used cell it then fetches a 32-byte
 * record from the results file and a 4-byte date from the date file, each as a header reply
 * followed by a content request sized by the header's chunk count. Records collect in ten per-bank
 * lists shared with the bank and cell counters, and are finally turned into a node tree. A config
 * read walks the same banks through the banks counter and then starts a structure read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BriviNia.Structures;
using BriviNia.Structures.Base;
using System.Runtime;
using System.Runtime.InteropServices;

using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using Microsoft.VisualBasic;
using System.Threading;

using static BriviNia.Structures.Base.ResultSet;

namespace BriviNia.Meters
{
    /// <summary>
    /// Handlers on SearchObject.DataManager share the counters, byte buffers and per-bank lists
    /// below as instance fields, so reads must not overlap; ReadStructure2 and
    /// RetrieveStructureConfig return early while _isOperationInProgress is set.
    /// </summary>
    internal class MRU200 : Meter
    {
        private MRU200CommandBuilder _builder;
        /// <summary>
        /// Checked by RaiseCommunicationError to report an error as Aborted; cleared when a read
        /// finishes and after an error is raised.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure created for the current read; GetData adds the ten bank lists to it when all
        /// cells are done.
        /// </summary>
        private MemoryStructure _currentStructure;
        /// <summary>
        /// Memory type last passed to RetrieveStructureConfig.
        /// </summary>
        MemoryStructure.MemoryType structType;
        private static bool flag = false;
        /// <summary>
        /// Config filled by the config read; ReadConfig writes each bank's last used cell into it
        /// before reporting it.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Sum of the last cell numbers of the queued banks, used as the denominator of the
        /// progress percentage.
        /// </summary>
        int progress;

        /// <summary>
        /// Results file, read in 32-byte records with one slot per bank cell.
        /// </summary>
        private string _pathToResultsFile = "A2:/Measures/measures.arch";
        private string _pathToMetadataFile = "A2:/Measures/.metadata";
        /// <summary>
        /// File read by GetSerial for the serial number.
        /// </summary>
        private string _pathToSerialFile = "A0:/serial.arch";
        /// <summary>
        /// Date file, read in 4-byte entries with the same slot numbering as the results file.
        /// </summary>
        private string _pathToMeasDate = "A2:/Measures/measdate.arch";
        /// <summary>
        /// Numbers (1 to 10) of the banks that have at least one used cell, in ascending order.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Two entries per queued bank: index BankCount*2 is its first cell and BankCount*2+1 its
        /// last, so ranges (0,5) and (0,3) give [0,5,0,3].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();
        int BankCount; // iterator for list to track that in program we reading, first bank or second bank or any other
        int CellsCount; // iterator for cells in bank
        /// <summary>
        /// Count of cell requests issued so far; divided by progress to report a percentage.
        /// </summary>
        int progressBar;
        private MemoryStructure _structure;
        /// <summary>
        /// Header fields of the last file reply; chunksCount fixes how many bytes the content reply
        /// must total.
        /// </summary>
        uint fileSize;
        ushort chunksCount;
        /// <summary>
        /// End offset of the current cell's slot in the file being read; requests start
        /// RESULT_SET_SIZE or 4 bytes before it.
        /// </summary>
        int expectedDataCount = 0;

        /// <summary>
        /// One list per bank, Result0 for bank 1 up to Result9 for bank 10, with one ResultSet per
        /// cell read in cell order, empty cells included.
        /// </summary>
        private List<ResultSet> Result0 = new List<ResultSet>();
        private List<ResultSet> Result1 = new List<ResultSet>();
        private List<ResultSet> Result2 = new List<ResultSet>();
        private List<ResultSet> Result3 = new List<ResultSet>();
        private List<ResultSet> Result4 = new List<ResultSet>();
        private List<ResultSet> Result5 = new List<ResultSet>();
        private List<ResultSet> Result6 = new List<ResultSet>();
        private List<ResultSet> Result7 = new List<ResultSet>();
        private List<ResultSet> Result8 = new List<ResultSet>();
        private List<ResultSet> Result9 = new List<ResultSet>();
        /// <summary>
        /// Buffers that collect the results reply (data) and the date reply (date) across frames;
        /// both are cleared before the next cell.
        /// </summary>
        List<byte> data = new List<byte>();
        List<byte> date = new List<byte>();


        /// <summary>
        /// True until Serial has consumed the header frame of the serial file reply.
        /// </summary>
        bool first=true;
        static int RESULT_SET_SIZE = 32; // size in header, shows how much one ResultSet in the file measures.arch
        static int HEADER_SIZE = 16; // bytes in header file


        /// <summary>
        /// Collects the serial file content frames until 142 bytes are in.
        /// </summary>
        List<byte> serialname = new List<byte>();
       
        /// <summary>
        /// Bank number (1 to 10) that ReadConfig requests next; reaching 11 ends the config read.
        /// </summary>
        int banks = 1;
        /// <summary>
        /// Last used cell per bank from the config read, in bank order, taken from the first byte
        /// of each reply.
        /// </summary>
        List<byte> LastInBank = new List<byte>();

        /// <summary>
        /// Config rebuilt by the correction pass of ReadStructure, one range per bank starting at
        /// cell 0.
        /// </summary>
        private BanksAndCellsConfig _config = new BanksAndCellsConfig(MeterModel.MRU200);
        /// <summary>
        /// Zero-based index of the bank being requested in the correction pass; the bank number
        /// sent is this plus 1.
        /// </summary>
        private int _currentBankIndicator;
        /// <summary>
        /// Last index the correction pass requests, so banks 1 to 10 are asked for.
        /// </summary>
        private int _maxBanksIndicator = 9;

        /// <summary>
        /// Codes are numbered by position from 0 for STATUS_OK, which makes STATUS_COUNT 21, the
        /// number of codes before it.
        /// </summary>
        public enum DOSStatus
        {
            STATUS_OK,
            STATUS_BUSY,
            STATUS_INVALIDARGUMENT,
            STATUS_NOTFOUND,
            STATUS_ALREADYEXISTS,
            STATUS_READONLYFS,
            STATUS_MAXLIMIT,
            STATUS_NOTAFILE,
            STATUS_NOTADIRECTORY,
            STATUS_CRCERROR,
            STATUS_INTEGRITYERROR,
            STATUS_NOMEMORY,
            STATUS_NOTSET,
            STATUS_INUSE,
            STATUS_IOERROR,
            STATUS_NODISKSPACE,
            STATUS_NOTOPEN,
            STATUS_TOOBIG,
            STATUS_NOTEMPTY,
            STATUS_ACCESSDENIED,
            STATUS_OBJECTREADONLY,
            STATUS_COUNT
        }

    

    /// <summary>
    /// Sets the model, a default PIN code, and the MRU200 command builder and parser used by the
    /// reads below.
    /// </summary>
    public MRU200()
        {
            _model = MeterModel.MRU200;
            _basicInformation.PinCode = "123";
            _builder = new MRU200CommandBuilder();
            _parser = new MRU200Parser();
            
        }

        /// <summary>
        /// Sends the version request; the reply or an error ends the search through the handlers
        /// below.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);

            // If the connection cannot be started, the search ends with a serial port error before
            // any handler is attached.
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            // Each of these two handlers detaches both, so whichever fires first ends the search
            // and the other no longer runs.
            SearchObject.DataManager.DataFrameReceived += OnDataFrameReceivedStep1;
            SearchObject.DataManager.CommunicationErrorOccured += OnSearchCommunicationError;
            SearchObject.DataManager.Send(_builder.VersionFrame());
        }

        private void OnSearchCommunicationError(object sender, FetcherCommunicationErrorEventArgs e)
        {

            // Detaches both search handlers before stopping the link and reporting a failed
            // search.
            SearchObject.DataManager.CommunicationErrorOccured -= OnSearchCommunicationError;
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep1;

            SearchObject.DataManager.StopCommunication();

            RaiseSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(false));
        }
        private void OnDataFrameReceivedStep1(object sender, FetcherDataReceivedEventArgs e)
        {            
            

            // The parser's result replaces the stored basic information; a null result makes the
            // search report failure below.
            _basicInformation = _parser.ParseVersionFrame(e.Data);

            
            // Handlers are detached and the link stopped before the result is raised, so no later
            // frame reaches this handler.
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep1;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSearchCommunicationError;

            SearchObject.DataManager.StopCommunication();

            

            if (_basicInformation != null)
            {
                RaiseSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(true));
                return;
            }
            RaiseSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(false));
        }
        /// <summary>
        /// Ends like step 1, but success depends on basic information already being set rather than
        /// on parsing this reply.
        /// </summary>
        private void OnDataFrameReceivedStep2(object sender, FetcherDataReceivedEventArgs e)
        {

            var sn = System.Text.Encoding.UTF8.GetString(e.Data);

            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep2;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSearchCommunicationError;

            SearchObject.DataManager.StopCommunication();

            if (_basicInformation != null)
            {
                RaiseSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(true));
                return;
            }


            RaiseSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(false));
        }



        private void ReadStructure2(StructureConfig structureConfig)

        {

            _structure = new MemoryStructure(); 

            ProgramLog.LogError("Meter model:  " + _model.ToString());

            // Returns without raising any event while another operation is running.
            if (_isOperationInProgress)

            {

                return;

            }


            // Only the banks-and-cells layout is handled; any other memory type throws.
            if (structureConfig.MemoryType != MemoryStructure.MemoryType.BANKSANDCELLS)

            {

                throw new NotImplementedException();

            }


            // A fresh structure plus cleared lists and counters keep results of an earlier read
            // out of this one.
            _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)structureConfig);

            List_Banks.Clear();
            List_CellsInBank.Clear();
            Result0.Clear(); Result1.Clear(); Result2.Clear(); Result3.Clear(); Result4.Clear();
            Result5.Clear(); Result6.Clear(); Result7.Clear(); Result8.Clear(); Result9.Clear();
            BankCount = 0;
            CellsCount = 0;
            progress = 0;
            progressBar = 0;


            // Queues only banks whose last cell is above 0, with the bank number being the range
            // index plus 1. Ranges (0,5), (0,0), (0,3) give List_Banks [1,3], List_CellsInBank
            // [0,5,0,3] and progress 8.
            for (int b = 0; b < ((BanksAndCellsConfig)structureConfig).CellRanges.Count; b++) // fill in the list pairs of banks and cells
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                if (((BanksAndCellsConfig)structureConfig).CellRanges[b].LastCellInBank > 0)
                {
                    List_Banks.Add(b + 1); // list of banks (1-10)
                    List_CellsInBank.Add(((BanksAndCellsConfig)structureConfig).CellRanges[b].FirstCellInBank); // list of first cells (1-99)
                    List_CellsInBank.Add(((BanksAndCellsConfig)structureConfig).CellRanges[b].LastCellInBank); // list of last cells (1 - 99)
                    progress += ((BanksAndCellsConfig)structureConfig).CellRanges[b].LastCellInBank;
                }
            }

            if (List_CellsInBank.Count != 0)
            {
                // GetData increments CellsCount before using it, so this starts one below the
                // first cell. First cell 4 gives 3, and the first read is cell 4. A first cell of
                // 0 starts at 0, so the first read is cell 1.
                if (List_CellsInBank[0] == 0)
                {
                    CellsCount = List_CellsInBank[0]; 
                }
                else
                {
                    CellsCount = List_CellsInBank[0] - 1; 
                }
            }

            // With no used cells, the read ends at once with the empty structure. This is also why
            // progress is above 0 whenever GetData runs.
            if (List_Banks.Count == 0)
            {
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            } // if nothing in the meter

            else if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
            {
                // Restarts the link from a stopped state and detaches the error handler before
                // attaching it, so it is attached once; then the cell loop starts.
                _isOperationInProgress = true;

                SearchObject.Initialize(_model);
                SearchObject.DataManager.StopCommunication();

                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                SearchObject.DataManager.StartCommunication();


                GetData();

            }
            else
            {
                // Other interfaces end the read with the empty structure.
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }

        public override void ReadStructure()
        {
            // The error handler is subscribed here and again in ReadStructure2, which detaches it
            // first, so it stays attached once.
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

            // The correction pass starts at bank 1; its last reply calls ReadStructure2.
            _currentBankIndicator = 0;
            CorrectBanksAndCellsConfigAndReadStructure();
        }

        private void GetData()
        {
            // loop for reading all measured data
            // Bank - 1, Cell - 1...1000 // Bank - 2, Cell - 1...1000 // Bank - 3, Cell...
            // each read operation takes time, return to the function "DataFrameReceived"
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)((double)progressBar / (double)progress * 100d)));
            // Progress is reported before the counter advances, so the first report is 0; progress
            // 20 and progressBar 5 give 25.
            progressBar++;
            CellsCount++;

            if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
            {
                if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1]) // iterator for reading all cells in one bank (cell)
                {
                    ProgramLog.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);

                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount); // function which gets the position of cell in file measures.arch
                    // The request starts one record before the slot end. Bank 2, cell 3 gives 16 +
                    // (99 + 3) * 32 = 3280, so 32 bytes are read from offset 3248.
                    var command = _builder.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                    SearchObject.DataManager.Send(command); // send command to the meter
                } // if next cells 
                else if (BankCount + 1 < List_Banks.Count) // if we have more banks and should check the next one
                {


                    // The next bank starts directly at its first cell, or at cell 1 when that is
                    // 0, because this call's increment has already been applied.
                    BankCount++; // change Bank
                    if (List_CellsInBank[BankCount * 2] != 0) // if first cell in the bank not 0
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    }
                    ProgramLog.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount); // function which gets the position of cell in file measures.arch
                    var command = _builder.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                    SearchObject.DataManager.Send(command); // send command to the meter
                }
                else // if we don't have other cells and banks
                {
                    // When all cells are done, the link stops, handlers detach and the ten bank
                    // lists are added in bank order, so a list's index is its bank number minus 1.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result0);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result1);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result2);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result3);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result4);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result5);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result6);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result7);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result8);
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result9);


                    // Flags are cleared before the finished event, so ReadStructure2 no longer
                    // returns early for a listener that starts another read.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;

                    var structure = ((BanksAndCellsStructure)_currentStructure);
                    var structuredData = structure.Structure;
                    MemoryStructure memoryStructure = new MemoryStructure();

                    // Builds one Customer root. Each ResultSet, empty cells included, becomes its
                    // own Ground, TestSequence and Test chain under it, so bank boundaries are not
                    // kept in the tree.
                    var containerNode = new MemoryNode { ChildNodes = new List<MemoryNode>(), NodeType = MemoryStructure.NodeType.Customer };

                    foreach (var bank in structuredData)
                    {
                        foreach (var measurementResult in bank)
                        {
                            var groundNode = new MemoryNode { ChildNodes = new List<MemoryNode>(), NodeType = MemoryStructure.NodeType.Ground };

                            var testSequenceNode = new MemoryNode { ChildNodes = new List<MemoryNode>(), NodeType = MemoryStructure.NodeType.TestSequence };
                            var testNode = new TestMemoryNode { MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>(), NodeType = MemoryStructure.NodeType.Test };

                            foreach (var result in measurementResult.Results)
                            {
                                // A result whose identifier name contains "TIME" sets the sequence
                                // time, except the impulse pulse time, which is measured. The value
                                // "function" marks the test type. Everything else is a measured
                                // value, and a repeated identifier in one set would make Add throw.
                                if (result.Identificator.ToString().Contains("TIME") && result.Identificator != MemoryStructure.ResultIdentificator.RE_IMPACT_PULSE_TIME)
                                {
                                    // A later TIME result in the same set replaces this
                                    // dictionary, so the last one wins.
                                    testSequenceNode.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>
                                        {
                                            {MemoryStructure.NodeParameter.TestSequence_Time, result.Value}
                                        };
                                }
                                else if (result.Value == "function")
                                {
                                    // The identifier of the result whose value is "function" picks
                                    // the test type through toTestType.
                                    testNode.TestType = toTestType(result.Identificator);
                                }
                                else
                                {
                                    testNode.MeasurementResults.Add(result.Identificator, result.Value);

                                }
                            }

                            testSequenceNode.ChildNodes.Add(testNode);
                            groundNode.ChildNodes.Add(testSequenceNode);
                            containerNode.ChildNodes.Add(groundNode);
                        }
                    }

                    memoryStructure.MemoryNodes.Add(containerNode);
                    // Listeners receive this tree, not _currentStructure.
                    RaiseStructureReadingFinished(this, new StructureReadEventArgs(memoryStructure));
                }
            }
        }
        /// <summary>
        /// RE_IMPACT and RE both map to RE; any identifier not listed gives Unknown.
        /// </summary>
        private MemoryStructure.TestType toTestType(MemoryStructure.ResultIdentificator idn)
        {
            switch (idn)
            {
                case MemoryStructure.ResultIdentificator.RCONT:
                    return MemoryStructure.TestType.RCONT;
                case MemoryStructure.ResultIdentificator.RESISTIVITY:
                    return MemoryStructure.TestType.RE_RHO;
                case MemoryStructure.ResultIdentificator.RE_IMPACT:
                case MemoryStructure.ResultIdentificator.RE:
                    return MemoryStructure.TestType.RE;
                default:
                    return MemoryStructure.TestType.Unknown;
            }
        }
        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            // Frames not starting with bytes 83 and 0 are ignored, and the handler stays attached
            // to wait for the header.
            if (e.Data[0] != 83 || e.Data[1] != 0)
            {
                return ;
            }
                            

            System.Threading.Thread.Sleep(20);
            // Header fields are a 32-bit file size at offset 2 and a 16-bit chunk count at offset
            // 6; the chunk count sets the content size checked in DataFrameReceived and GetDate.
            fileSize = BitConverter.ToUInt32(e.Data, 2);
            chunksCount = BitConverter.ToUInt16(e.Data, 6);


            if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth) // if serial port or Bluetooth
            {
                // Swapping handlers here sends the content frames that follow only to
                // DataFrameReceived.
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived; // remove handler, return after GetCommand, OnRetrieveContentCellsDataFrameReceived, DataReceived
                SearchObject.DataManager.DataFrameReceived += DataFrameReceived;

                SearchObject.DataManager.Send(_builder.GetMetaData(chunksCount)); // send command to meter to get file with results

            }

        }
        private void DataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            // Frames are appended until the total matches exactly; chunksCount 1 needs 142 bytes
            // and chunksCount 2 needs 274.
            data.AddRange(e.Data);

            if (data.Count != (chunksCount * 132) + 10)
            {
                return;
            } // waiting for all data from the file

            ProgramLog.LogError(data.ToArray());


            // A record of all zero bytes counts as an empty cell, and no date is requested for it.
            if (!Empty(data.ToArray()))

            {

                // ask for date considering sizes of serialnumber and device type
                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived -= DataFrameReceived; // second time ask for date
                    SearchObject.DataManager.DataFrameReceived += GetDate;
                    System.Threading.Thread.Sleep(20);
                    // The date slot uses the same numbering with 4-byte entries. Bank 1, cell 1
                    // gives 16 + 1 * 4 = 20, so 4 bytes are read from offset 16.
                    expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount); // get position in the file with the date,
                                                                                                     // command line send (4 bytes for date)

                    var command = _builder.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), (uint)4);
                    SearchObject.DataManager.Send(command); // send command for receiving date
                }

            } 
            else // if no results (zero byte array), add an empty ResultSet
            {
                
                    // An empty cell still adds a blank ResultSet to its bank's list, so list
                    // positions follow the cells read; banks 1 to 10 map to Result0 to Result9.
                    switch (List_Banks[BankCount])
                    {


                        case 1: Result0.Add(new ResultSet()); break;
                        case 2: Result1.Add(new ResultSet()); break;
                        case 3: Result2.Add(new ResultSet()); break;
                        case 4: Result3.Add(new ResultSet()); break;
                        case 5: Result4.Add(new ResultSet()); break;
                        case 6: Result5.Add(new ResultSet()); break;
                        case 7: Result6.Add(new ResultSet()); break;
                        case 8: Result7.Add(new ResultSet()); break;
                        case 9: Result8.Add(new ResultSet()); break;
                        case 10: Result9.Add(new ResultSet()); break;


                    }
                

                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                }
                // Buffers are cleared before GetData so the next cell starts from empty buffers;
                // GetData attaches the header handler again.
                Thread.Sleep(20);
                date.Clear();
                data.Clear();
                GetData();
            } // return to function GetData, continue reading other cells
        }
        private void GetDate(object sender, FetcherDataReceivedEventArgs e)
        {
            // date of measurements function
            date.AddRange(e.Data);
           
            // The date reply opens with a 10-byte header frame beginning 83, 0. It is discarded,
            // and the content is requested with chunksCount from the results header, which is not
            // read again here.
            if (date.Count == 10 && e.Data[0]==83 && e.Data[1] == 0)
            {
                System.Threading.Thread.Sleep(20);
                date.Clear();
                var com = _builder.GetMetaData(chunksCount);
                if (SearchObject.Type != InterfaceType.SerialPort && SearchObject.Type != InterfaceType.Bluetooth)
                {
                    return;
                }
                SearchObject.DataManager.Send(com);
                return;

            } // for head of the received data




            // Content is complete at chunksCount * 132 + 10 bytes, the same total as the results
            // reply.
            if (date.Count != (chunksCount * 132) + 10) // waiting for all the data
            {
                return;
            }

            ProgramLog.LogError(date.ToArray());

            MRU200Parser Par = new MRU200Parser();
            // The date is a 32-bit value at offset 5 of the date buffer, the same payload offset
            // used by Empty and by the record copy below.
            var datetime = Par.ParseDate(BitConverter.ToUInt32(date.ToArray(), 5)); // get the date

            byte[] current = new byte[RESULT_SET_SIZE];

            // Takes the 32-byte record from offset 5 of the buffer filled by DataFrameReceived,
            // the bytes Empty found non-zero.
            Array.Copy(data.ToArray(), 5, current, 0, RESULT_SET_SIZE);







            switch (List_Banks[BankCount]) // send parse date and get the ResultSet in MemoryStructure Result List<ResultSet>
                                           // ResultSet -> Result -> ResultIdentificator
                                           // ResultSet -> Result -> identifycator: value
            {

                // Each record is parsed with the serial number and software version from
                // BasicInformation and the date above.
                case 1: Result0.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 2: Result1.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 3: Result2.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 4: Result3.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 5: Result4.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 6: Result5.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 7: Result6.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 8: Result7.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 9: Result8.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;
                case 10: Result9.Add(Par.ParseData(current, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datetime)); break;


            }

            System.Threading.Thread.Sleep(20);

            date.Clear();
            data.Clear();

            if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth) 
            {
                SearchObject.DataManager.DataFrameReceived -= GetDate;
                SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
            }

            GetData(); // return to the function GetData and continue reading
        }

        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            ProgramLog.LogError("Meter model:  " + _model.ToString());

            structType = structureType;

            // Returns without an event while another operation runs; any type other than banks and
            // cells then throws NotSupportedException.
            if (_isOperationInProgress)
            {
                return;
            }

            if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                throw new NotSupportedException();
            }

            // Only a serial port runs the bank read; other interfaces report whatever config is
            // stored at once.
            if (SearchObject.Type == InterfaceType.SerialPort)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                // A new config and the error handler are set up before ReadConfig, which fills the
                // config and raises the finished event after bank 10.
                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU200);
                _isOperationInProgress = true;

                SearchObject.Initialize(MeterModel.MRU200);

                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                ReadConfig();
            }
            else
            {
                InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentReadingConfig));
            }
        }
        private void GetVersion()
        {
            ProgramLog.LogError("OR1 Enable:  " + _model.ToString());
        }
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            ProgramLog.LogError(e.Data);
            // Reads fixed positions of the ASCII reply: characters 0 to 5 are the name, 7 to 10
            // the software version and 11 the board version. A reply shorter than 12 characters
            // makes Substring throw.
            var file = System.Text.Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = file.Substring(0, 6);
            _basicInformation.SoftwareVersion = file.Substring(7, 4);
            _basicInformation.BoardVer = file.Substring(11, 1);
            ReadConfig();
        }

        private void GetSerial()
        {
            // Serial handles both the header frame and the content frames of this request.
            SearchObject.DataManager.DataFrameReceived += Serial;
            SearchObject.DataManager.Send(_builder.Pobierz(_pathToSerialFile, 0, 0)); // it should send you back header file with serial number in description (ascii)
        }
        private void Serial(object sender, FetcherDataReceivedEventArgs e)
        {
            serialname.AddRange(e.Data);
            // The first frame is the file header; it is discarded after its chunk count is read,
            // and the content is requested.
            if (first == true)
            {
                System.Threading.Thread.Sleep(20);
                serialname.Clear();
                first = false;
                fileSize = BitConverter.ToUInt32(e.Data, 2);
                chunksCount = BitConverter.ToUInt16(e.Data, 6);


                SearchObject.DataManager.Send(_builder.GetMetaData(chunksCount)); // send GetCommand to meter


            }
            else
            {
                // Content is taken at exactly 142 bytes, the total a one-chunk reply has (1 * 132
                // + 10).
                if (serialname.Count != 142)
                {
                    return;
                }
                SearchObject.DataManager.DataFrameReceived -= Serial;
                // The serial number is the six ASCII characters from offset 5, the same payload
                // offset the record readers use.
                BasicInformation.SerialNumber = System.Text.Encoding.ASCII.GetString(serialname.ToArray()).Substring(5, 6);
                System.Threading.Thread.Sleep(20);
                ReadConfig();
                
            }
        }
        private void ReadConfig() // here get data about banks and max cells in that bank
        {
            // On interfaces other than a serial port this returns at once, so the config read only
            // advances there.
            if (SearchObject.Type != InterfaceType.SerialPort)
            {
                return;
            }
            // Banks are counted from 1 to 10. OnRetrieveStructureConfigDataFrameReceived raises
            // the counter and calls this again, and at 11 it then starts ReadStructure.
            if (banks <= 10)
            {
                ProgramLog.LogError("Read Config: Bank - " + banks);
                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                DataFrame streamPackage = _builder.LastCellInBank(banks); // build GetCommand from LastCell earlier, depends on OnRetrieveStructureConfigDataFrameReceived function
                SearchObject.DataManager.Timeout(2000); // send GetCommand to meter
                SearchObject.DataManager.Send(streamPackage);
            }
            else
            {
                // After bank 10, the link stops, the busy flag clears and the handlers detach; the
                // collected last cells are then copied into the config before it is reported.
                SearchObject.DataManager.StopCommunication();

                _isOperationInProgress = false;

                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;


                // LastInBank[i] goes to the range of bank i + 1; ranges beyond the collected count
                // are left unchanged.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i]; // for each Bank set the last used cell
                }

                var args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }
        }

        private void CorrectBanksAndCellsConfigAndReadStructure()
        {
            // If the link cannot start, a connection-lost error is raised and no request is sent.
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                return;
            }

            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigForCorrection;
            // Requests bank 1 first; OnRetrieveStructureConfigForCorrection requests the rest one
            // reply at a time.
            DataFrame streamPackage = _builder.LastCellInBank(_currentBankIndicator + 1);
            SearchObject.DataManager.Timeout(2000);
            SearchObject.DataManager.Send(streamPackage);
        }

        private void OnRetrieveStructureConfigForCorrection(object sender, FetcherDataReceivedEventArgs e)
        {
            ProgramLog.LogError("Bank: " + (_currentBankIndicator + 1) + " " + "UsedMemorySize: " + e.Data[0]);
            // Each reply's first byte becomes the last cell of a range starting at 0, which
            // ReadStructure2 reads from cell 1 up to that byte. A byte of 0 leaves the bank out of
            // the read.
            _config.CellRanges[_currentBankIndicator] = new CellRange(0, e.Data[0]);

            // Requests continue until index 9, so ten replies (banks 1 to 10) are collected before
            // ReadStructure2 runs.
            if (_maxBanksIndicator != _currentBankIndicator)
            {
                 _currentBankIndicator++;
                DataFrame streamPackage = _builder.LastCellInBank(_currentBankIndicator + 1);
                SearchObject.DataManager.Timeout(2000);
                SearchObject.DataManager.Send(streamPackage);
                return;
            }



            // The link is stopped here and restarted by ReadStructure2.
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigForCorrection;
            ReadStructure2(_config);
        }

        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {


            ProgramLog.LogError(e.Data);
            // On interfaces other than OR1 the handler detaches after each reply, and ReadConfig
            // attaches it again with the next request.
            if (SearchObject.Type != InterfaceType.OR1)
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }

            // The first reply byte is the bank's last used cell.
            LastInBank.Add(e.Data[0]);
            flag = true;
            banks++;
            System.Threading.Thread.Sleep(20);
            // ReadConfig runs before this check, so at 11 it has already reported the config;
            // ReadStructure then starts a full read.
            ReadConfig();
            if (banks == 11)
            {
                ReadStructure();
            }
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // Any communication error during these reads is reported as a lost connection.
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // Detaches the error handler and the config, record, date and serial data handlers,
            // then stops the link and clears the busy flag before raising the error, so a new
            // operation can start from the error handler.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived; // remove handlers in dll if have
            SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= Serial;
            SearchObject.DataManager.DataFrameReceived -= GetDate;

            SearchObject.DataManager.StopCommunication();

            _isOperationInProgress = false;

            InvokeOperationError(this, new OperationErrorEventArgs(errorType));

            _isMarkedForAbort = false;
        }

        private int GetExpectedDataCount(int bank, int cell)
        {
            // Gives the end offset of a cell's 32-byte record: a 16-byte header, then 99 slots per
            // bank. Bank 1, cell 99 gives 3184 and bank 2, cell 1 gives 3216, so banks follow each
            // other with no gap.
            return HEADER_SIZE + (99 * (bank - 1) + cell) * RESULT_SET_SIZE;
        } // position in .arch file

        private int GetExpectedMeasDataCount(int bank, int cell)
        {
            // Uses the same slot numbering with 4-byte entries; bank 2, cell 1 gives 16 + 100 * 4
            // = 416.
            return HEADER_SIZE + (99 * (bank - 1) + cell) * 4;
        } // the same for date

        private bool Empty(Byte[] data)
        {
            byte[] current = new byte[RESULT_SET_SIZE];

            // Checks the 32 record bytes at offset 5 of the assembled reply; a buffer under 37
            // bytes makes Array.Copy throw.
            Array.Copy(data, 5, current, 0, RESULT_SET_SIZE);
            for (int i = 0; i < current.Length; i++)
            {
                if (current[i] != 0)
                {
                    return false;
                }
            }

            return true;
        } // if the data zero return true
    }
}
