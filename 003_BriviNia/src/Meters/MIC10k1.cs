using System;
using System.Collections.Generic;
using System.Text;
using BriviNia.Structures.Base;
using BriviNia.Structures;
using BriviNia.Meters.MIC.MIC10k1;
using BriviNia.CommunicationHandlers;
using System.Threading;
using BriviNia.CommunicationHandlers.SDS;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.MeterDetection;
using BriviNia.Meters.Exceptions;
using System.Collections.Specialized;
	
namespace BriviNia.Meters
{
    /// <summary>
    /// Operations share instance fields, so two operations running on one instance at once would
    /// overwrite each other's reader, paths and tree. ReadStructure and RetrieveStructureConfig
    /// check _isOperationInProgress before they start.
    /// </summary>
    class MIC10k1:Meter
    {
        /// <summary>
        /// Page reader and writer used for every page access. ReadStructure, SendStructure,
        /// RetrieveStructureConfig and the page-writing helpers other than GenerateRoot each assign
        /// a new one. SearchMeasNode and RaiseCommunicationError close it.
        /// </summary>
        SDSver2Raw raw;
        StructureConfig _currentReadingConfig;
        /// <summary>
        /// Cleared by SearchMeasNode and RaiseCommunicationError when an operation ends.
        /// </summary>
        private bool _isMarkedForAbort; 
        MemoryStructure _currentStructure;
        MemoryStructure.MemoryType structType;
        /// <summary>
        /// Page number of the newest root found by SearchTreeRoot. 500 is its result when no root
        /// is found, a value outside the 0–255 range it scans.
        /// </summary>
        uint PageRootNr;
        /// <summary>
        /// Pages that SendStructure may write to. GenerateFreePage builds the list and later steps
        /// narrow it. GenerateEntry and GenerateTreeIdxLeaf remove each page they take, so no page
        /// is handed out twice.
        /// </summary>
        List<UInt32> FreePage;
        /// <summary>
        /// Decoded root of the most recent tree read, including the flat AllEntry list that
        /// GenerateConfig walks.
        /// </summary>
        TreeRoot RootTree;
        Node Node;
        /// <summary>
        /// Tree parsed by GenerateConfig. GetMeas, SearchMeasNode and ReadStructure read it and add
        /// measurements to it.
        /// </summary>
        NodeTree TreeNode;
        /// <summary>
        /// One list of page numbers per logger file, filled by GetLoggerStructure and passed to the
        /// parser with each measurement. Empty lists are not stored, so an index here need not
        /// match the logger's number.
        /// </summary>
        List<List<uint>> LoggerStruct = new List<List<uint>>();
        /// <summary>
        /// Created by RetrieveStructureConfig on the Bluetooth path and reused by
        /// GetLoggerStructure to read files over the same link.
        /// </summary>
        BluetoothComand BluetoothComand;
        MemoryStructure _structure = null;
        Dictionary<int, int> elementChild;
        MemoryNode mem;

        

        /// <summary>
        /// Numerator for the progress percentage. It starts at 1 and only GetData increments it.
        /// </summary>
        int MeasCount = 1;

        /// <summary>
        /// Measurement entries read since the last node in GenerateConfig. They are handed to the
        /// next object, sub-object or unknown node.
        /// </summary>
        List<Enrty> Meas_Entry = new List<Enrty>();

        /// <summary>
        /// Stack of the IDs of parent nodes that are still open while GenerateConfig walks the
        /// entries.
        /// </summary>
        List<int> id_parent = new List<int>();

        /// <summary>
        /// ID of the customer whose measurement halves GenerateConfig is currently counting.
        /// </summary>
        int id_klient = 0;

        /// <summary>
        /// Measurement halves counted for the current customer in GenerateConfig. GetMeas reuses it
        /// as the total for progress.
        /// </summary>
        int countMeas = 0;

        /// <summary>
        /// Measurement entries seen so far in GenerateConfig. It is subtracted from the entry index
        /// to give node IDs.
        /// </summary>
        int CountMeasAll = 0;

        /// <summary>
        /// Byte offsets of the five customer text fields (name, city, zip code, address, attention)
        /// in a customer page. Each offset is the previous one plus the matching ClientSize, e.g. 4
        /// + 74 = 78, so GenerateCustomer can write the fields back to back from offset 4.
        /// </summary>
        int[] ClientOffset = {4, 78 , 116, 131, 205};

        /// <summary>
        /// Field lengths in bytes, paired by index with ClientOffset. They add up to 275, so the
        /// fields end at offset 279.
        /// </summary>
        int[] ClientSize = {74, 38, 15, 74, 74};

        /// <summary>
        /// Set by GetDisc. pathA[0] is where the logger index file is looked up and is passed to
        /// the parser; pathB[0] is the disc whose pages hold the tree, its measurements and the
        /// root ring.
        /// </summary>
        List<string> pathA;
        List<string> pathB;

        /// <summary>
        /// Files of the disc when they are not read through the SDS driver (disc images).
        /// </summary>
        SDSver2File _fileSource;

        /// <summary>
        /// Sets only the model and parser. The read and send methods later use
        /// _basicInformation.Disc, which OnDataFrameReceivedStep1 fills from the version frame
        /// during a search.
        /// </summary>
        public MIC10k1()
        {
            this._model = MeterModel.MIC10k1;
            this._parser = new MIC10k1Parser();
        }

        #region SearchEvent

        /// <summary>
        /// Ends a search on a transport error. Both handlers are detached before communication
        /// stops, so no later frame or error reaches this instance; then the search is reported as
        /// failed.
        /// </summary>
        void OnSearchCommunicationError(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= OnSearchCommunicationError;
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep1;
            SearchObject.DataManager.StopCommunication();
            this.RaiseSearchFinished(this, new SearchFinishedEventArgs(false));

        }

        /// <summary>
        /// Handles the first frame of a search. The parser turns it into the basic information,
        /// including the Disc string that GetDisc needs later. The handler detaches itself so it
        /// runs once, and the search succeeds only when parsing gives a non-null result.
        /// </summary>
        void OnDataFrameReceivedStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            this._basicInformation = _parser.ParseVersionFrame(e.Data);
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep1;
            SearchObject.DataManager.StopCommunication();
            if (this._basicInformation != null)
            {
                this.RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
                this.RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        #endregion

        #region ReadStructure

        /// <summary>
        /// Reads the tree config, measurements and structure in one pass on the calling thread,
        /// then raises StructureReadingFinished. If no tree root is found (PageRootNr 500), it
        /// reports file not found, as the config read does. Any exception is reported as a
        /// Bluetooth error or as file not found, depending on the interface.
        /// </summary>
        public override void ReadStructure()
        {
            // This config is built only to check the memory type; a second TreeConfig is built
            // below for the actual read.
            StructureConfig conf = new TreeConfig(MeterModel.MIC10k1);
            // When another operation is running or the config is not a tree, nothing happens and
            // no event is raised.
            if (!_isOperationInProgress && conf.MemoryType == MemoryStructure.MemoryType.TREE)
            {
                try
                {
                    // GetDisc must run before SearchTreeRoot, because every page read below goes
                    // through pathB[0].
                    GetDisc(this._basicInformation.Disc);
                    raw = new SDSver2Raw();
                    _currentReadingConfig = new TreeConfig(MeterModel.MIC10k1);
                    // The newest root is searched for on each call, since every SendStructure
                    // writes a new root into the next slot.
                    PageRootNr = SearchTreeRoot();
                    ProgramLog.LogError("Config Tree: PageRoot = " + PageRootNr.ToString());
                    if (PageRootNr != 500)
                    {
                        // GenerateTreeRoot also reads the index-leaf pages through raw, so raw
                        // must be open on the same disc.
                        RootTree = GenerateTreeRoot(raw.ReadPage(pathB[0], (UInt32)PageRootNr));
                        TreeNode = GenerateConfig(RootTree);
                        ((TreeConfig)_currentReadingConfig).Config = TreeNode;
                        ConfigRetrievedEventArgs ea = new ConfigRetrievedEventArgs(_currentReadingConfig);
                    }
                    else
                    {
                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.FileNotFound);
                        return;
                    }
                    // This must be a TreeStructure, because SearchMeasNode casts _currentStructure
                    // to store the tree together with its measurements.
                    _currentStructure = new TreeStructure((TreeConfig)_currentReadingConfig);
                    _isOperationInProgress = true;
                    // GetMeas loads every measurement into TreeNode.Results[...].Value. It also
                    // clears _isOperationInProgress and closes raw before the memory tree is built
                    // below.
                    GetMeas();
                    MemoryNode customers = new MemoryNode();
                    customers.ChildNodes = new List<MemoryNode>();
                    customers.NodeType = MemoryStructure.NodeType.Customer;
                    MemoryStructure structure = new MemoryStructure();
                    // Only customers with at least one measurement become Building nodes.
                    // FindChild adds their descendants by matching IDparent against the customer's
                    // ID.
                    for (int i = 0; i < TreeNode.Results.Count; ++i)
                    {
                        if (TreeNode.Results[i].Typ == TreeNodeType.Customer && TreeNode.Results[i].MeasCount != 0)
                        {
                            MemoryNode building = new MemoryNode();
                            building.NodeType = MemoryStructure.NodeType.Building;
                            building.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
                            building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, TreeNode.Results[i].Name);
                            elementChild = new Dictionary<int, int>();
                            mem = new MemoryNode();
                            building.ChildNodes = new List<MemoryNode>();
                            FindChild(TreeNode.Results[i].ID, 0, TreeNode.Results, building.ChildNodes);
                            customers.ChildNodes.Add(building);
                        }
                    }
                    structure.MemoryNodes.Add(customers);
                    // The TreeStructure set above is replaced by this plain MemoryStructure, and
                    // that is what the event carries.
                    _currentStructure = structure;
                    _currentStructure.MemoryNodes = structure.MemoryNodes;
                    StructureReadEventArgs ea1 = new StructureReadEventArgs(structure);
                    RaiseStructureReadingFinished(this, ea1);
                }
                catch (Exception)
                {
                    // Errors from every step above end here. Only the interface type decides the
                    // reported error, so a parse failure over Bluetooth is also reported as a
                    // Bluetooth error.
                    if (this.SearchObject.Type == InterfaceType.Bluetooth)
                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.BluetoothError);
                    else
                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.FileNotFound);
                }
            }
        }

        /// <summary>
        /// Reads the tree and its measurements from pages and files given by the caller instead of
        /// the SDS driver, e.g. from disc images. Null when the disc holds no tree root.
        /// </summary>
        internal TreeStructure ReadTree(SDSver2Raw pages, SDSver2File files)
        {
            // _basicInformation.Disc still supplies the paths, so the caller's readers are
            // addressed with pathA[0] and pathB[0].
            GetDisc(this._basicInformation.Disc);
            raw = pages;
            // Used by GetLoggerStructure in place of a new SDSver2File, except on the Bluetooth
            // interface.
            _fileSource = files;
            _currentReadingConfig = new TreeConfig(MeterModel.MIC10k1);
            PageRootNr = SearchTreeRoot();
            if (PageRootNr == 500)
            {
                return null;
            }
            RootTree = GenerateTreeRoot(raw.ReadPage(pathB[0], PageRootNr));
            TreeNode = GenerateConfig(RootTree);
            ((TreeConfig)_currentReadingConfig).Config = TreeNode;
            _currentStructure = new TreeStructure((TreeConfig)_currentReadingConfig);
            // Through SearchMeasNode, GetMeas closes raw when it finishes and clears the
            // in-progress and abort flags.
            GetMeas();
            return (TreeStructure)_currentStructure;
        }

        /// <summary>
        /// Appends to memory one node for each element whose IDparent equals id, then recurses on
        /// that element's ID, so the result mirrors the NodeTree. Each child starts as a Room. If
        /// the element holds result sets it becomes a Device, and each ResultSet adds one Test node
        /// with one MeasuringPoint per Result. Child rooms come before the Test nodes because the
        /// recursion runs first. Each call scans the whole list, so the cost grows with elements
        /// times nodes.
        /// </summary>
        void FindChild(int id, int parentid, List<Node> element, List<MemoryNode> memory)
        {
            for (int i = 0; i < element.Count; ++i)
            {
                if (element[i].IDparent == id)
                {
                    MemoryNode child = new MemoryNode();
                    child.NodeType = MemoryStructure.NodeType.Room;
                    child.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
                    child.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Name, element[i].Name);
                    child.ChildNodes = new List<MemoryNode>();
                    FindChild(element[i].ID, id, element, child.ChildNodes);
                    if (element[i].Value.Count != 0)
                    {
                        child.NodeType = MemoryStructure.NodeType.Device;
                        foreach (ResultSet resultset in element[i].Value)
                        {
                            MemoryNode test = new MemoryNode();
                            test.NodeType = MemoryStructure.NodeType.Test;
                            test.ChildNodes = new List<MemoryNode>();
                            foreach (Result res in resultset.Results)
                            {
                                MemoryNode meas = new MemoryNode();
                                meas.NodeType = MemoryStructure.NodeType.MeasuringPoint;
                                meas.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
                                meas.NodeParameters.Add(MemoryStructure.NodeParameter.MeasuringPoint_Id, res.ValueReal.ToString());
                                meas.NodeParameters.Add(MemoryStructure.NodeParameter.MeasuringPoint_Name, res.Identificator.ToString());
                                meas.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, res.Value.ToString());
                                test.ChildNodes.Add(meas);
                            }
                            child.ChildNodes.Add(test);
                        }
                    }
                    memory.Add(child);
                }
            }
        }

        /// <summary>
        /// Sums MeasCount over every customer into countMeas, the total that SearchMeasNode and
        /// GetData divide by for progress. countMeas is added to rather than set; GenerateConfig
        /// zeroes it at its start and again after storing a customer's count.
        /// </summary>
        void GetMeas()
        {
            CountMeasAll = 0;
            for (int i = 0; i < TreeNode.Results.Count; i++)
            {
                if (TreeNode.Results[i].Typ == TreeNodeType.Customer)
                {
                    countMeas += TreeNode.Results[i].MeasCount;
                }
            }
            ProgramLog.LogError("Read Tree: NumberMeas = " + countMeas.ToString());
            SearchMeasNode(countMeas);
        }

        /// <summary>
        /// Reads the logger index file "&lt;first disc&gt;.bagel" and splits its page chain into
        /// one page list per logger file, which becomes LoggerStruct. Over Bluetooth it first fills
        /// in a missing serial number from 6 bytes at offset 16 of the serial file. Only a file of
        /// exactly 48056 bytes that starts with "REGA" is used. In any other case LoggerStruct is
        /// left empty.
        /// </summary>
        void GetLoggerStructure()
        {
            // Cleared first, so a call that finds no usable index file leaves no lists from an
            // earlier read.
            LoggerStruct.Clear();
            SDSver2File SDSfile = null;
            if (this.SearchObject.Type == InterfaceType.Bluetooth)
            {
                if (this.BluetoothComand != null)
                {
                    SDSfile = new BTver2File();
                    SDSfile.ADDSearchobject(this.BluetoothComand);
                    if (_basicInformation.SerialNumber == null)
                    {
                        string path = "A0:/Serial/Serial.arch";
                        byte[] temp = SDSfile.ReadBytes(path, 16, 6);
                        _basicInformation.SerialNumber = Encoding.ASCII.GetString(temp);
                    }
                }
            }
            else
                SDSfile = _fileSource ?? new SDSver2File();
            // The index file sits at the first A-disc path. For example, pathA[0] "X0:/" gives
            // "X0:/.bagel".
            string stuktura_logger = this.pathA[0] + ".bagel";
            byte[] structure = SDSfile.ReadAllBytes(stuktura_logger);
            // The disc is closed as soon as the bytes are read. Everything below works on the
            // in-memory copy.
            SDSfile.CloseDisc();
            if (structure != null && structure.Length == 48056 &&
                structure[0] == (byte)'R' &&
                structure[1] == (byte)'E' &&
                structure[2] == (byte)'G' &&
                structure[3] == (byte)'A')
            {
                // After a 32-byte header, each page has an 8-byte record at 32 + page * 8 that
                // holds four 16-bit links. The start record is read from 0x28, which is that
                // formula for page 1. Its link at +6 starts the walk, and its link at +4 names the
                // page where the walk ends.
                List<BagelPage> bagelPage = new List<BagelPage>();
                BagelPage p;
                BagelPage first = new BagelPage();
                first.RegistrationPrev = BitConverter.ToUInt16(structure, 0x28);
                first.RegistrationNext = BitConverter.ToUInt16(structure, 0x2A);
                first.RecordPrev = BitConverter.ToUInt16(structure, 0x2C);
                first.RecordNext = BitConverter.ToUInt16(structure, 0x2E);
                bool stop = false;
                int offset = 0;
                // Walks the chain by the +6 link of each record and adds one BagelPage per visited
                // page, up to and including the end page. Example: if record 1 links +6 to page 7,
                // record 7 links to page 9, and record 1's +4 link is 9, the list is pages 7 then
                // 9.
                do
                {
                    if (offset == 0)
                        offset = (int)first.RecordNext;
                    else
                        offset = BitConverter.ToUInt16(structure, 32 + offset * 8 + 6);
                    p = new BagelPage();
                    p.Page = (UInt32)offset;
                    p.RegistrationPrev = BitConverter.ToUInt16(structure, 32 + offset * 8);
                    p.RegistrationNext = BitConverter.ToUInt16(structure, 32 + offset * 8 + 2);
                    p.RecordNext = BitConverter.ToUInt16(structure, 32 + offset * 8 + 4);
                    p.RecordPrev = BitConverter.ToUInt16(structure, 32 + offset * 8 + 6);
                    bagelPage.Add(p);
                    if(offset == first.RecordPrev)
                        stop = true;
                }while(!stop);
                List<int> LoggerFiles = new List<int>();
                // Header bytes 28 and 30 hold the number of logger files and the expected chain
                // length. A chain of a different length leaves LoggerFiles empty, so no lists are
                // built.
                int CountLogger = BitConverter.ToUInt16(structure, 28);
                int jointfile = BitConverter.ToUInt16(structure, 30);
                if (jointfile == bagelPage.Count)
                {
                    // Follows the registration links, starting from the start record's +2 link.
                    // Each step turns a page number into its position in the chain, so LoggerFiles
                    // holds the chain index of each logger file's first page.
                    UInt32 index = first.RegistrationNext;
                    for (int i = 0; i < CountLogger; ++i)
                    {
                        LoggerFiles.Add(FindIndex(bagelPage, index));
                        index = bagelPage[LoggerFiles[LoggerFiles.Count - 1]].RegistrationNext;
                    }
                }
                if (LoggerFiles.Count == CountLogger)
                {
                    // Each logger file owns the chain pages after its first page, up to the next
                    // file's first page; the last file runs to the end of the chain. Example: a
                    // chain of 6 pages with LoggerFiles [0, 3] gives indices 1–2 to the first file
                    // and 4–5 to the second. The first page of each file (j == 0) is left out.
                    for (int i = 0; i < LoggerFiles.Count; ++i)
                    {
                        List<uint> tmp = new List<uint>();
                        if (i == LoggerFiles.Count - 1)
                        {
                            for (int j = 0; j < bagelPage.Count - LoggerFiles[i]; ++j)
                            {
                                if (j != 0)
                                    tmp.Add(bagelPage[LoggerFiles[i] + j].Page);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < LoggerFiles[i + 1] - LoggerFiles[i]; ++j)
                            {
                                if (j != 0)
                                    tmp.Add(bagelPage[LoggerFiles[i] + j].Page);
                            }
                        }
                        // A file with no pages after its first one gets no list.
                        if (tmp.Count != 0)
                        {
                            LoggerStruct.Add(tmp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drives the measurement read: progress 0, the logger lists, GetData for each node that
        /// holds measurement entries, then progress 100. Percentages in between are reported only
        /// below 100, so 100 is sent once, at the end. It also stores TreeNode in the TreeStructure
        /// and ends the operation by clearing both flags and closing raw, which ReadStructure and
        /// ReadTree rely on.
        /// </summary>
        void SearchMeasNode(int Count)
        {
            this.InvokeOperationProgress(this, new OperationProgressEventArgs(0));
            GetLoggerStructure();
            for (int i = 0; i < TreeNode.Results.Count; i++)
            {
                if (TreeNode.Results[i].MeasEntry.Count != 0)
                {
                    // Uses MeasCount as it stands before this node's measurements are read. For
                    // example, MeasCount 5 of Count 20 reports 25.
                    float progres = ((float)MeasCount / (float)Count) * 100;
                    if ((int)progres < 100)
                        this.InvokeOperationProgress(this, new OperationProgressEventArgs((int)progres));
                    // The parsed result sets are appended to Value, which FindChild later turns
                    // into Test nodes.
                    TreeNode.Results[i].Value.AddRange(GetData(TreeNode.Results[i], Count));
                }
            }
            this.InvokeOperationProgress(this, new OperationProgressEventArgs(100));
            ((TreeStructure)_currentStructure).Structure = TreeNode;
            _isMarkedForAbort = false;
            _isOperationInProgress = false;
            if (raw != null)
                raw.CloseDisc();
        }

        /// <summary>
        /// Reads a node's measurement entries four at a time. Each group of four pages is one
        /// measurement for MIC10k1Parser.ParseData, which also receives pathA[0], the logger page
        /// lists and the raw reader. MeasEntry must hold a multiple of four entries; otherwise the
        /// i+1 to i+3 lookups run past the end and the List indexer throws.
        /// </summary>
        List<ResultSet> GetData(Node node, int count)
        {
            List<ResultSet> val = new List<ResultSet>();
            List<byte[]> byteMeas;
            MIC10k1Parser Parse = new MIC10k1Parser();
            for (int i = 0; i < node.MeasEntry.Count; i += 4)
            {
                byteMeas = new List<byte[]>();
                byteMeas.Add(raw.ReadPage(pathB[0], node.MeasEntry[i].Page));
                byteMeas.Add(raw.ReadPage(pathB[0], node.MeasEntry[i+1].Page));
                byteMeas.Add(raw.ReadPage(pathB[0], node.MeasEntry[i+2].Page));
                byteMeas.Add(raw.ReadPage(pathB[0], node.MeasEntry[i+3].Page));
                val.Add(Parse.ParseData(byteMeas, this.pathA[0], LoggerStruct, raw));
                // MeasCount and the percentage advance once per measurement. For example, moving
                // MeasCount from 4 to 5 with count 8 reports 62.
                MeasCount++;
                float progress = ((float)MeasCount / (float)count) * 100;
                if ((int)progress < 100)
                    this.InvokeOperationProgress(this, new OperationProgressEventArgs((int)progress));
            }
            return val;
        }

        /// <summary>
        /// Position of page in the chain list, or -1 when it is absent. The scan is linear and the
        /// first match wins.
        /// </summary>
        int FindIndex(List<BagelPage> bag, UInt32 page)
        {
            for (int i = 0; i < bag.Count; i++)
            {
                if (bag[i].Page == page)
                    return i;
            }
            return -1;
        }

        #endregion

        #region SendStructure

        /// <summary>
        /// Builds a fixed 14-node tree in the depth-first order GenerateEntry expects: customer 1
        /// with objects 2, 5 and 7, and chains of sub-objects below them. Its deepest nodes, 10 and
        /// 13, are at level 4, the largest level GenerateEntry accepts. DescriptionMeasPoitn is
        /// filled only on node 2.
        /// </summary>
        private NodeTree GenerateDefaultTreeNode()
        {
            NodeTree tree = new NodeTree();
            Node node = new Node();
            node.ID = 1;
            node.IDparent = 0;
            node.Typ = TreeNodeType.Customer;
            node.Name = "DASL";
            node.City = "krk";
            node.Address = "brak";
            node.ZipCode = "55-555";
            tree.Results.Add(node);
            node = new Node();
            node.ID = 2;
            node.IDparent = 1;
            node.Typ = TreeNodeType.Objects;
            node.Name = "nie wiem1";
            node.DescriptionMeasPoitn = new List<string>();
            node.DescriptionMeasPoitn.Add("Test");
            node.DescriptionMeasPoitn.Add("Test1");
            tree.Results.Add(node);
            node = new Node();
            node.ID = 3;
            node.IDparent = 2;
            node.Name = "nie wiem2";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 4;
            node.IDparent = 3;
            node.Name = "nie wiem3";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 5;
            node.IDparent = 1;
            node.Name = "nie wiem4";
            node.Typ = TreeNodeType.Objects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 6;
            node.IDparent = 5;
            node.Name = "nie wiem5";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 7;
            node.IDparent = 1;
            node.Name = "nie wiem6";
            node.Typ = TreeNodeType.Objects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 8;
            node.IDparent = 7;
            node.Name = "nie wiem7";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 9;
            node.IDparent = 8;
            node.Name = "nie wiem8";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 10;
            node.IDparent = 9;
            node.Name = "nie wiem9";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 11;
            node.IDparent = 7;
            node.Name = "nie wiem10";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 12;
            node.IDparent = 11;
            node.Name = "nie wiem11";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 13;
            node.IDparent = 12;
            node.Name = "nie wiem11";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            node = new Node();
            node.ID = 14;
            node.IDparent = 7;
            node.Name = "nie wiem11";
            node.Typ = TreeNodeType.SubObjects;
            tree.Results.Add(node);
            return tree;
        }

        /// <summary>
        /// Replaces the block of the customer stored on page with the customer tree passed in,
        /// writing new pages and a new root. tree must start with a Customer followed by one of its
        /// Objects, in the depth-first order GenerateEntry expects. config must be the TreeConfig
        /// from a config read, because its Config lists the current nodes and their pages. Every
        /// exception, including the throws below, is reported as TreeError. On success
        /// SendingStructureFinished is raised with null args.
        /// </summary>
        public override void SendStructure( StructureConfig config, NodeTree tree, UInt32 page)
        {
            try
            {
                ProgramLog.LogError("Send Structure");
                if (tree == null)
                    throw new Exception();
                bool ReadOnly = false;
                // storage is the tree as last read. Its RawPage values must still match the disc,
                // because the block boundaries below are found by page.
                NodeTree storage = ((TreeConfig)config).Config;
                raw = new SDSver2Raw();
                GetDisc(this._basicInformation.Disc);
                // The root is searched for again, so the new root goes in the slot after the
                // newest one and its epoch follows on from it.
                PageRootNr = SearchTreeRoot();
                if (PageRootNr == 500)
                {
                    ProgramLog.LogError("PageRoot Error");
                    throw new Exception();
                }
                TreeRoot TreeRoot = GenerateTreeRoot(raw.ReadPage(pathB[0], (UInt32)PageRootNr));
                bool check = false;
                int Region = 0;
                int RegionEnd = 0;
                // Region becomes the index in storage of the customer stored on page. If no
                // customer matches, check stays false and TreeError is reported.
                for (int RawPageTreeIndex = 0; RawPageTreeIndex < storage.Results.Count; RawPageTreeIndex++)
                {
                    if (storage.Results[RawPageTreeIndex].RawPage == page && storage.Results[RawPageTreeIndex].Typ == TreeNodeType.Customer)
                    {
                        Region = RawPageTreeIndex;check = true; break;
                    }
                }
                // Also requires tree[1] to be an Objects node whose parent is tree[0]. A tree of
                // fewer than two nodes throws here and ends in TreeError.
                if (check && tree.Results[0].Typ == TreeNodeType.Customer && tree.Results[1].Typ == TreeNodeType.Objects && tree.Results[0].ID == tree.Results[1].IDparent)
                {
                    // RegionEnd is the last index before the next customer. When the target is the
                    // last customer, RegionEnd is the final index and ReadOnly is set, meaning
                    // nothing follows the new block. If the target is the very last element,
                    // RegionEnd stays 0 and ReadOnly is set as well.
                    ReadOnly = Region == storage.Results.Count - 1;
                    // Example: customers at indexes 0 and 5 in a list of 9. With Region 0,
                    // RegionEnd becomes 4. With Region 5 there is no later customer, so RegionEnd
                    // is 8 and ReadOnly is set.
                    for (int i = Region + 1; i < storage.Results.Count; i++)
                    {
                        if (storage.Results[i].Typ == TreeNodeType.Customer)
                        {
                            RegionEnd = i - 1;
                            break;
                        }
                        else if (storage.Results.Count - 1 == i)
                        {
                            ReadOnly = true;
                            RegionEnd = i;
                            break;
                        }
                    }
                    // Free pages start as 0x101–0x1FFE minus every page the current tree uses.
                    // They then lose every entry page in the root and every used index-leaf page;
                    // 65535 marks an empty leaf slot.
                    FreePage = GenerateFreePage(storage, TreeRoot.usPageFree);
                    CheckFreePage(TreeRoot);
                    for (int i = 0; i < TreeRoot.tree_idx.Count; i++)
                    {
                        if (TreeRoot.tree_idx[i].PageIdxLeaf != 65535)
                            FreePage.Remove(TreeRoot.tree_idx[i].PageIdxLeaf);

                    }
                    // Requires more than 468 pages to remain after one page per new node. For
                    // example, 600 free pages and 20 nodes leave 580, which passes; otherwise
                    // NotEnoughSpace is reported.
                    if (FreePage.Count - tree.Results.Count > 468)
                    {
                        ProgramLog.LogError("Generate new entry:");
                        // New pages are tried from usPageFree + 1 upward. GenerateEntry returns
                        // null when the tree is deeper than level 4, and that is reported as
                        // TreeError.
                        List<Enrty> CustomerEntry = GenerateEntry(tree, TreeRoot.usPageFree + 1, RegionEnd);
                        if (CustomerEntry != null)
                        {
                            // When the target is the last customer, the new customer entry is
                            // marked LastChild. The entry is rebuilt from its Page, level and
                            // HasChild, so its other fields take their defaults.
                            if (ReadOnly)
                            {
                                Enrty enrty = new Enrty();
                                enrty.Page = CustomerEntry[0].Page;
                                enrty.level = CustomerEntry[0].level;
                                enrty.HasChild = CustomerEntry[0].HasChild;
                                enrty.LastChild = true;
                                CustomerEntry[0] = enrty;
                            }
                            // MinusLevel counts entries of level -1, so tree.Results[i -
                            // MinusLevel] stays aligned with the node each entry was made from.
                            int MinusLevel = 0;
                            for (int i = 0; i < CustomerEntry.Count; i++)
                            {
                                // The level picks the page type: 0 customer, 1 object, 2 to 4
                                // sub-object. A failed write throws, leaving earlier pages written
                                // but no new root pointing at them.
                                switch (CustomerEntry[i].level)
                                {
                                    case -1:
                                        MinusLevel++;
                                        break;
                                    case 0:
                                        if (!GenerateCustomer(tree.Results[i - MinusLevel], CustomerEntry[i].Page))
                                        {
                                            ProgramLog.LogError("Customer Error: index" + i.ToString());
                                            throw new Exception();
                                        }
                                        break;
                                    case 1:
                                        if (!GenerateObjects(tree.Results[i - MinusLevel], CustomerEntry[i].Page))
                                        {
                                            ProgramLog.LogError("Obj Error: index" + i.ToString());
                                            throw new Exception();
                                        }
                                        break;
                                    case 2:
                                    case 3:
                                    case 4:
                                        if (!GenerateSubObjects(tree.Results[i - MinusLevel], CustomerEntry[i].Page))
                                        {
                                            ProgramLog.LogError("Subobj Error: index" + i.ToString());
                                            throw new Exception();
                                        }
                                        break;
                                }
                            }
                            //Generate Tree ridx
                            List<Enrty> AllEntry = new List<Enrty>();
                            // The new entry list is the old entries before the target customer's
                            // entry, then the new entries, then, unless ReadOnly, the old entries
                            // from the next customer's entry on. The old customer's block,
                            // measurements included, is therefore left out.
                            int indexInsert = IndexOf(TreeRoot.AllEntry, storage.Results[Region].RawPage);
                            // A page not found among the root's entries is reported as TreeError.
                            if (indexInsert < 0)
                                        throw new Exception();
                            for (int i = 0; i < indexInsert; i++)
                            {
                                AllEntry.Add(TreeRoot.AllEntry[i]);
                            }
                            AllEntry.AddRange(CustomerEntry);
                            if (!ReadOnly)
                            {
                                // RegionEnd + 1 is the index in storage of the customer that
                                // follows the target.
                                indexInsert = IndexOf(TreeRoot.AllEntry, storage.Results[RegionEnd + 1].RawPage);
                                if (indexInsert < 0)
                                    throw new Exception();
                                for (int i = indexInsert; i < TreeRoot.AllEntry.Count; i++)
                                {
                                    AllEntry.Add(TreeRoot.AllEntry[i]);
                                }
                            }
                            // Leaf pages are written first and the root last. SearchTreeRoot finds
                            // trees only through roots, so until the new root is written the disc
                            // still leads to the old tree.
                            List<TreeidxLeaf> tree_idx = GenerateTreeIdxLeaf(AllEntry, TreeRoot.usPageFree, CustomerEntry);
                            if (GenerateRoot(TreeRoot, tree_idx, CustomerEntry, TreeRoot.usPageFree, PageRootNr))
                            {
                                this.InvokeSendingStructureFinished(this,null);
                            }
                            else
                            {
                                throw new Exception();
                            }
                        }
                        else
                        {
                            RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.TreeError);
                        }
                    }
                    else
                    {
                        RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.NotEnoughSpace);
                    }
                }
                else
                {
                    RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.TreeError);
                }
                
            }
            catch (Exception)
            {
                RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.TreeError);
            }


        }

        /// <summary>
        /// Builds a 1056-byte root page in the layout GenerateTreeRoot reads and writes it into the
        /// slot after RootPage. Page_Free becomes the highest of the old value, the new customer
        /// pages and the leaf pages. The inset area (0–903) is all 0xFF, with inset index, size and
        /// overlap set to 0 and no replacement entry (0xFFFF), so the whole tree comes from the
        /// leaves.
        /// </summary>
        bool GenerateRoot(TreeRoot OldRoot, List<TreeidxLeaf> leaf, List<Enrty> CustomerEntry, UInt32 Page_Free, UInt32 RootPage)
        {
            for (int i = 0; i < CustomerEntry.Count; i++)
            {
                if (CustomerEntry[i].Page > Page_Free)
                    Page_Free = CustomerEntry[i].Page;
            }
            for(int  i = 0; i< leaf.Count; i++)
            {
                if (leaf[i].PageIdxLeaf > Page_Free)
                    Page_Free = leaf[i].PageIdxLeaf;
            }
            List<byte> data = new List<byte>();
            for (int i = 0; i < 904; i++)
                data.Add((byte)0xFF);
            for (int i = 0; i < 6; i++)
                data.Add((byte)0x00);
            for (int i = 0; i < 4; i++)
                data.Add((byte)0xFF);
            // Offsets 914, 916, 918 and 920 hold the free-page mark, the previous root page,
            // padding, and an epoch one higher than the old root's, so SearchTreeRoot picks this
            // page.
            data.AddRange(BitConverter.GetBytes(Convert.ToUInt16(Page_Free)));
            data.AddRange(BitConverter.GetBytes(Convert.ToUInt16(RootPage)));
            data.Add((byte)0x00);
            data.Add((byte)0x00);
            data.AddRange(BitConverter.GetBytes(Convert.ToUInt32(OldRoot.uiEpoch + (UInt32)1)));
            // Leaf slots start at 924, four bytes each (page, count). Padding with 65535/0 pairs
            // up to 988 fills the rest of the 16 slots that GenerateTreeRoot reads.
            for (int i = 0; i < leaf.Count; i++)
            {
                data.AddRange(BitConverter.GetBytes(Convert.ToUInt16(leaf[i].PageIdxLeaf)));
                data.AddRange(BitConverter.GetBytes(Convert.ToUInt16(leaf[i].Count)));
            }
            while (data.Count < 988)
            {
                data.Add(0xFF);
                data.Add(0xFF);
                data.Add(0x00);
                data.Add(0x00);
            }
            // The 32 values at 988–1051 are filled from Page_Free: a 0, then 256 for each further
            // whole block of 256, then the remainder plus 1, then zeros. Example: Page_Free 600
            // gives tmp_free 2 and the values 0, 256, 89, 0, and so on (600 + 1 - 512 = 89). A
            // multiple of 256 adds no remainder value.
            int tmp_free = Convert.ToInt32(Page_Free / 256);
            data.Add(0x00);
            data.Add(0x00);
            for (int i = 0; i < tmp_free - 1; i++)
            {
                data.Add(0x00);
                data.Add(0x01);
            }
            if (Page_Free % 256 != 0)
                data.AddRange(BitConverter.GetBytes(Convert.ToUInt16(Page_Free + 1 - tmp_free * 256)));
            while (data.Count < 1052)
            {
                data.AddRange(BitConverter.GetBytes(Convert.ToUInt16(0)));
            }
            // Bytes 1052–1055 are zero. A zero at 1052 is how SearchTreeRoot tells a root page
            // apart; node pages carry 0x8000 there and leaf pages their leaf number.
            data.Add(0);
            data.Add(0);
            data.Add(0);
            data.Add(0);
            Crc16IBM.Add(data.ToArray());
            // Root pages form a ring: the new root goes after RootPage, and 256 wraps to page 0
            // and 257 to page 1. Example: RootPage 12 writes page 13, and RootPage 255 writes page
            // 0.
            UInt32 pageAddCrc16 = RootPage + 1;
            if (pageAddCrc16 <= 255)
                raw.WritePage(pathB[0], Convert.ToUInt32(RootPage + 1), Crc16IBM.Add(data.ToArray()));
            else
            {
                switch (pageAddCrc16 - 255)
                {
                    case 1:
                        raw.WritePage(pathB[0], 0, Crc16IBM.Add(data.ToArray()));
                        break;
                    case 2:
                        raw.WritePage(pathB[0], 1, Crc16IBM.Add(data.ToArray()));
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Index of the first entry on this page, or -1.
        /// </summary>
        int IndexOf(List<Enrty> dane, UInt32 page)
        {
            for (int i = 0; i < dane.Count; i++)
            {
                if (dane[i].Page == page)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Splits entry into leaf pages of up to 526 entries (526 × 2 bytes = 1052) and writes each
        /// one. It returns one TreeidxLeaf (page, count) per leaf for GenerateRoot. Example: 1100
        /// entries make three leaves of 526, 526 and 48; 1052 entries make two of 526.
        /// </summary>
        List<TreeidxLeaf> GenerateTreeIdxLeaf(List<Enrty> entry, UInt32 RootFreePage, List<Enrty> CustomerEntry)
        {
            for (int i = 0; i < CustomerEntry.Count; i++)
            {
                if (CustomerEntry[i].Page > RootFreePage)
                    RootFreePage = CustomerEntry[i].Page;
            }
            int NrRootPage = Convert.ToInt32((entry.Count) / 526);
            int leftover = (entry.Count % 526);
            if (leftover != 0)
                NrRootPage++;
            List<Enrty[]> piecesEntry = new List<Enrty[]>();
            List<Enrty> Leftover = new List<Enrty>();
            List<byte> data = new List<byte>();
            List<TreeidxLeaf> BlockEntry = new List<TreeidxLeaf>();
            for (int i = 0; i < NrRootPage - 1; i++)
            {
                Enrty[] piece = new Enrty[526];
                Array.Copy(entry.ToArray(), i * 526, piece, 0, 526);
                piecesEntry.Add(piece);
            }
            for (int i = (NrRootPage - 1) * 526; i < entry.Count; i++)
            {
                Leftover.Add(entry[i]);
            }
            piecesEntry.Add(Leftover.ToArray());
            for (int j = 0; j < piecesEntry.Count; j++)
            {
                data = new List<byte>();
                for (int i = 0; i < piecesEntry[j].Length; i++)
                {
                    // Each entry is packed back into 16 bits the way GenerateTreeRoot unpacks it:
                    // the page in the low bits, 0x8000 for measurements, and bits 0x2000/0x4000
                    // set when a half is absent for measurements, or for LastChild/HasChild on
                    // nodes. Example: a node on page 0x105 with both flags gives 0x6105.
                    BitVector32 bit = new BitVector32((int)piecesEntry[j][i].Page);
                    if (piecesEntry[j][i].isMeas)
                    {
                        bit[0x2000] = !piecesEntry[j][i].FirstHalf;
                        bit[0x4000] = !piecesEntry[j][i].SecondHalf;
                        bit[0x8000] = true;
                    }
                    else
                    {
                        bit[0x2000] = piecesEntry[j][i].LastChild;
                        bit[0x4000] = piecesEntry[j][i].HasChild;
                    }
                    data.AddRange(BitConverter.GetBytes(Convert.ToUInt16(bit.Data)));
                }
                // Pads the leaf to 1052 bytes with 0xFF, then writes the leaf number j + 1 at
                // 1052. That keeps offset 1052 non-zero, so a leaf is never taken for a root.
                if (data.Count != 1052 && data.Count < 1053)
                {
                    do
                    {
                        data.Add((byte)0xFF);
                    } while (data.Count != 1052);
                }
                data.Add((byte)(j + 1));
                data.Add((byte)0x00);
                data.Add((byte)0x00);
                data.Add((byte)0x00);
                raw = new SDSver2Raw();
                TreeidxLeaf temp = new TreeidxLeaf();
                // A leaf prefers the page RootFreePage + j, where RootFreePage is the larger of
                // the given mark and the customer pages. If that page is not free, the leaf takes
                // the first free page. Either way the page leaves FreePage.
                if (FreePage.Contains(RootFreePage + (UInt32)j))
                {
                    temp.PageIdxLeaf = RootFreePage + (UInt32)j;
                    raw.WritePage(pathB[0], RootFreePage + (UInt32)j, Crc16IBM.Add(data.ToArray()));
                    FreePage.Remove(RootFreePage + (UInt32)j);
                }
                else
                {
                    temp.PageIdxLeaf = FreePage[0];
                    raw.WritePage(pathB[0], FreePage[0], Crc16IBM.Add(data.ToArray()));
                    FreePage.RemoveAt(0);
                }
                temp.Count = (uint)piecesEntry[j].Length;
                BlockEntry.Add(temp);
            }
            return BlockEntry;
        }

        /// <summary>
        /// Writes a customer page: type 0x0113 and its own page number, then the five text fields
        /// in the ClientSize lengths, matching what GenerateConfig reads back at ClientOffset. A
        /// null field is written as empty. A text shorter than its field minus 2 is converted to
        /// that length and followed by two zero bytes. A text at least that long is cut to it and
        /// converted into the full field length with no zeros added. Example: a 10-char name gives
        /// 72 converted bytes plus 0x00 0x00, and an 80-char name is cut to 72 chars and converted
        /// into 74 bytes.
        /// </summary>
        bool GenerateCustomer(Node node, UInt32 page)
        {
            List<byte> data = new List<byte>();
            StringConventer conv = new StringConventer();
            data.AddRange(BitConverter.GetBytes((UInt16)0x0113));
            data.AddRange(BitConverter.GetBytes((UInt16)page));
            List<char[]> text = new List<char[]>();
            if (node.Name != null)
                text.Add(node.Name.ToCharArray());
            else
                text.Add(new char[0]);
            if (node.City != null)
                text.Add(node.City.ToCharArray());
            else
                text.Add(new char[0]);
            if (node.ZipCode != null)
                text.Add(node.ZipCode.ToCharArray());
            else
                text.Add(new char[0]);
            if (node.Address != null)
                text.Add(node.Address.ToCharArray());
            else
                text.Add(new char[0]);
            if (node.Attention != null)
                text.Add(node.Attention.ToCharArray());
            else
                text.Add(new char[0]);
            for (int i = 0; i < text.Count; i++)
            {
                if (text[i].Length < ClientSize[i] - 2)
                {
                    data.AddRange(conv.GetBytes(text[i], ClientSize[i] - 2));
                    data.Add(0x00);
                    data.Add(0x00);
                }
                else
                {
                    string val = (new string(text[i])).Remove(ClientSize[i] - 2, text[i].Length - (ClientSize[i] - 2));
                    data.AddRange(conv.GetBytes(val.ToCharArray(), ClientSize[i]));
                }
            }
            // Fills with 0xFF up to 1052, then writes 0x8000 at 1052 and two zero bytes, giving a
            // 1056-byte page. The result of WritePage decides the return value.
            do
            {
                data.Add(0xFF);
            } while (data.Count != 1052);
            data.AddRange(BitConverter.GetBytes((UInt16)0x8000));
            data.Add((byte)0x00);
            data.Add((byte)0x00);
            raw = new SDSver2Raw();
            if (raw.WritePage(pathB[0], page, Crc16IBM.Add(data.ToArray())))
                return true;
            return false;
        }

        /// <summary>
        /// Same page shape as GenerateCustomer, with type 0x004A and one 74-byte name that
        /// GenerateConfig reads from offset 4. Names under 72 chars are converted into 74 bytes;
        /// longer ones are cut to 72 chars first.
        /// </summary>
        bool GenerateObjects(Node node, UInt32 page)
        {
            List<byte> data = new List<byte>();
            StringConventer conv = new StringConventer();
            data.AddRange(BitConverter.GetBytes((UInt16)0x004A));
            data.AddRange(BitConverter.GetBytes((UInt16)page));
            List<char[]> text = new List<char[]>();
            if (node.Name != null)
                text.Add(node.Name.ToCharArray());
            else
                text.Add(new char[0]);
            for (int i = 0; i < text.Count; i++)
            {
                if (text[i].Length < 72)
                {
                    data.AddRange(conv.GetBytes(text[i], 74));
                }
                else
                {
                    string val = (new string(text[i])).Remove(72, text[i].Length - 72);
                    data.AddRange(conv.GetBytes(val.ToCharArray(), 74));
                }
            }
            do
            {
                data.Add(0xFF);
            } while (data.Count != 1052);
            data.AddRange(BitConverter.GetBytes((UInt16)0x8000));
            data.Add((byte)0x00);
            data.Add((byte)0x00);
            raw = new SDSver2Raw();
            if (raw.WritePage(pathB[0], page, Crc16IBM.Add(data.ToArray())))
                return true;
            return false;
        }

        /// <summary>
        /// Same page shape as GenerateObjects, with type 0x0026 and one 38-byte name that
        /// GenerateConfig reads from offset 4. Names are cut to 36 chars before conversion.
        /// </summary>
        bool GenerateSubObjects(Node node, UInt32 page)
        {
            List<byte> data = new List<byte>();
            StringConventer conv = new StringConventer();
            data.AddRange(BitConverter.GetBytes((UInt16)0x0026));
            data.AddRange(BitConverter.GetBytes((UInt16)page));
            List<char[]> text = new List<char[]>();
            if (node.Name != null)
                text.Add(node.Name.ToCharArray());
            else
                text.Add(new char[0]);
            for (int i = 0; i < text.Count; i++)
            {
                if (text[i].Length < 36)
                {
                    data.AddRange(conv.GetBytes(text[i], 38));
                }
                else
                {
                    string val = (new string(text[i])).Remove(36, text[i].Length - 36);
                    data.AddRange(conv.GetBytes(val.ToCharArray(), 38));
                }
            }
            do
            {
                data.Add(0xFF);
            } while (data.Count != 1052);
            data.AddRange(BitConverter.GetBytes((UInt16)0x8000));
            data.Add((byte)0x00);
            data.Add((byte)0x00);
            raw = new SDSver2Raw();
            if (raw.WritePage(pathB[0], page, Crc16IBM.Add(data.ToArray())))
                return true;
            return false;
        }

        /// <summary>
        /// Candidate pages start at 0x101, above the 0–255 range SearchTreeRoot scans for roots,
        /// and end at 0x1FFE. Every node page and measurement page of MeasTree, and the page Page,
        /// are then removed. List.Remove does nothing for an absent value, so repeated or unknown
        /// pages do no harm.
        /// </summary>
        List<UInt32> GenerateFreePage(NodeTree MeasTree, UInt32 Page)
        {
            List<UInt32> tmp = new List<UInt32>();
            for (int i = 0x101; i < 0x1fff; i++)
            {
                tmp.Add((UInt32)i);
            }
            for (int i = 0; i < MeasTree.Results.Count; i++)
            {
                tmp.Remove(MeasTree.Results[i].RawPage);
                for (int j = 0; j < MeasTree.Results[i].MeasEntry.Count; j++)
                {
                    tmp.Remove(MeasTree.Results[i].MeasEntry[j].Page);
                }
            }
            tmp.Remove(Page);
            return tmp;
        }

        /// <summary>
        /// Removes every page named in the root's entry list. This also covers pages that the
        /// NodeTree does not record, such as entry 0, which GenerateConfig skips.
        /// </summary>
        void CheckFreePage(TreeRoot root)
        {
            for (int i = 0; i < root.AllEntry.Count; i++)
            {
                FreePage.Remove(root.AllEntry[i].Page);
            }
        }

        /// <summary>
        /// Writes one of the point-description pages. Part 0 holds the description in 38 bytes (cut
        /// at 36 chars), followed by the Crc16IBM.Add result for 32 bytes of 0xFF. Parts 1–3 are
        /// all 0xFF. Each page is filled to 1052 bytes, ends with the PageID value as a 4-byte int,
        /// and is passed through Crc16IBM.Add before writing.
        /// </summary>
        bool GeneratePointDescription(string description, UInt32 Page, PageID page)
        {
            List<byte> tmp = new List<byte>();
            StringConventer conv = new StringConventer();
            switch (page)
            {
                case PageID.PointPart0:
                    if (description.Length < 36)
                    {
                        tmp.AddRange(conv.GetBytes(description.ToCharArray(), 38));
                    }
                    else
                    {
                        string val = (new string(description.ToCharArray())).Remove(36, description.Length - 36);
                        tmp.AddRange(conv.GetBytes(val.ToCharArray(), 38));
                    }
                    List<byte> empty = new List<byte>();
                    for (int i = 0; i < 32; i++)
                        empty.Add(0xFF);
                    byte[] crc = Crc16IBM.Add(empty.ToArray());
                    tmp.AddRange(crc);
                    do
                    {
                        tmp.Add(0xFF);
                    } while (tmp.Count != 1052);
                    tmp.AddRange(BitConverter.GetBytes(Convert.ToInt32(page)));
                    break;
                case PageID.PointPart1:
                case PageID.PointPart2:
                case PageID.PointPart3:
                    do
                    {
                        tmp.Add(0xFF);
                    } while (tmp.Count != 1052);
                    tmp.AddRange(BitConverter.GetBytes(Convert.ToInt32(page)));
                    break;
            }

            raw = new SDSver2Raw();
            if (raw.WritePage(pathB[0], Page, Crc16IBM.Add(tmp.ToArray())))
                return true;
            return false;
        }

        /// <summary>
        /// Turns a depth-first node list into index entries with level, HasChild, LastChild and a
        /// page. HasChild is true when the next node's parent is this node, LastChild when no later
        /// node shares its parent, and level is the parent's level plus one. A parent ID not seen
        /// earlier, or a repeated ID, makes the Dictionary throw.
        /// </summary>
        List<Enrty> GenerateEntry(NodeTree tree, UInt32 Page, int indexEnd)
        {
            List<Enrty> tmp = new List<Enrty>();
            Dictionary<int, int> tmp_level = new Dictionary<int, int>();
            Enrty temp = new Enrty();
            uint start = Page;
            for (int i = 0; i < tree.Results.Count; i++)
            {
                temp = new Enrty();
                if (i + 1 != tree.Results.Count)
                {
                    if (tree.Results[i].ID == tree.Results[i + 1].IDparent)
                        temp.HasChild = true;
                    else
                        temp.HasChild = false;
                }
                else
                    temp.HasChild = false;
                if (i != 0)
                {
                    // Example: in the GenerateDefaultTreeNode tree, node 10's parent 9 has level
                    // 3, so node 10 gets level 4.
                    tmp_level.Add(tree.Results[i].ID, tmp_level[tree.Results[i].IDparent] + 1);
                    temp.level = tmp_level[tree.Results[i].ID];
                    temp.LastChild = isLastChild(tree, tree.Results[i].IDparent, i);
                }
                else
                {
                    tmp_level.Add(tree.Results[i].ID, 0);
                    temp.level = tmp_level[tree.Results[i].ID];
                    if (indexEnd != 0)
                    {
                        temp.LastChild = false;
                    }
                    else
                    {
                        temp.LastChild = true;
                    }
                }
                // Pages are taken in order from Page upward while they are free, otherwise from
                // the front of FreePage. start advances for every node even when its page came
                // from FreePage. 8192 is 0x2000, the first value that no longer fits the 13-bit
                // page field.
                if (start < 8192 && FreePage.Contains(start))
                {
                    FreePage.Remove(start);
                    temp.Page = start;
                }
                else
                    if (FreePage.Count > 0)
                    {
                        temp.Page = FreePage[0];
                        FreePage.RemoveAt(0);
                    }
                ProgramLog.LogError("Level: " + temp.level.ToString() + " ,Child - " + temp.HasChild.ToString() + " Last - " + temp.LastChild.ToString() + ", Page - " + temp.Page.ToString());
                tmp.Add(temp);
                start++;
            }
            // The level check runs only after the loop, so FreePage has already lost the pages of
            // a tree that is rejected here.
            foreach (KeyValuePair<int, int> entry in tmp_level)
            {
                if (entry.Value > 4)
                {
                    return null;
                }
            }
            return tmp;
        }

        /// <summary>
        /// True when no node after startIndex has ID as its parent. This relies on depth-first
        /// order, in which all of a parent's children follow it.
        /// </summary>
        bool isLastChild(NodeTree tree, int ID, int startIndex)
        {
            for (int i = startIndex + 1; i < tree.Results.Count; i++)
            {
                if (tree.Results[i].IDparent == ID)
                    return false;
            }
            return true;
        }

        #endregion

        #region RetrieveConfig

        /// <summary>
        /// Starts the config read: sets up the paths, picks a Bluetooth or SDS page reader, marks
        /// the operation as in progress and runs threadReadConfig on a background thread, then
        /// returns at once. Only TREE is supported. A call while another operation runs throws
        /// OperationIsNotSupportedException instead of raising an error event.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            ProgramLog.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            GetDisc(this._basicInformation.Disc);
            if (pathA.Count > 0 && pathB.Count > 0)
            {
                if (!_isOperationInProgress)
                {
                    if (structType == MemoryStructure.MemoryType.TREE)
                    {
                        _isOperationInProgress = true;
                        _currentReadingConfig = new TreeConfig(MeterModel.MIC10k1);
                        if (this.SearchObject.Type == InterfaceType.Bluetooth)
                        {
                            ProgramLog.LogError("Bluetooth");
                            raw = new BTver2Raw();
                            this.BluetoothComand = new BluetoothComand(SearchObject);
                            Thread.Sleep(5000);
                            raw.ADDSearchobject(this.BluetoothComand);
                        }
                        else
                            raw = new SDSver2Raw();
                        Thread thr = new Thread(new ThreadStart(threadReadConfig));
                        // A background thread does not keep the process alive. The result arrives
                        // only through ConfigRetrievingFinished or the error event.
                        thr.IsBackground = true;
                        thr.Start();
                    }
                    else
                    {
                        throw (new OperationIsNotSupportedException());
                    }
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
            else { RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.FileNotFound); }
        }

        /// <summary>
        /// Runs on the worker thread. It finds the newest root, decodes it and its leaves, parses
        /// the node pages into TreeNode and raises ConfigRetrievingFinished with the TreeConfig.
        /// Every exception is caught here, so none leaves the thread, and each is reported
        /// according to the interface type.
        /// </summary>
        void threadReadConfig()
        {

            try
            {
                PageRootNr = SearchTreeRoot();
                ProgramLog.LogError("Config Tree: PageRoot = " + PageRootNr.ToString());
                if (PageRootNr != 500)
                {
                    RootTree = GenerateTreeRoot(raw.ReadPage(pathB[0], (UInt32)PageRootNr));
                    TreeNode = GenerateConfig(RootTree);
                    // The in-progress flag is cleared before the event is raised, so a handler can
                    // start the next operation.
                    _isOperationInProgress = false;
                    ((TreeConfig)_currentReadingConfig).Config = TreeNode;
                    ConfigRetrievedEventArgs ea = new ConfigRetrievedEventArgs(_currentReadingConfig);
                    InvokeConfigRetrievingFinished(this, ea);
                }
                else
                {
                    RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.FileNotFound);
                }
            }
            catch
            {
                if (this.SearchObject.Type == InterfaceType.Bluetooth)
                    RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.BluetoothError);
                else
                    RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.FileNotFound);
            }
        }

        /// <summary>
        /// Turns the flat entry list into Nodes, starting at index 1 so that entry 0 is skipped.
        /// Node IDs are the entry index minus the number of measurement entries seen so far, so
        /// measurements use no IDs and node IDs run without gaps. Parentage comes from the
        /// id_parent stack: a node with HasChild pushes its ID, and a node with LastChild pops its
        /// parent. This relies on the entries being in depth-first order. The counters, the stack
        /// and the pending entries are instance fields, reset here for each parse.
        /// </summary>
        NodeTree GenerateConfig(TreeRoot data)
        {
            NodeTree val = new NodeTree();
            CountMeasAll = countMeas = id_klient = 0;
            id_parent.Clear();
            Meas_Entry.Clear();
            for (int i = 1; i < data.AllEntry.Count; i++)
            {
                if (!data.AllEntry[i].isMeas)
                {
                    byte[] file = raw.ReadPage(pathB[0], (uint)data.AllEntry[i].Page);
                    ProgramLog.LogError("Config Tree: Tree Page Lenght = " + file.Length.ToString());
                    StringConventer StringConv = new StringConventer();
                    UInt32 TypePage = BitConverter.ToUInt16(file, 0);
                    UInt32 PageRaw = BitConverter.ToUInt16(file, 2);
                    int CountClient = 0;
                    switch (TypePage)
                    {
                        case 0x0113:
                            CountClient++;
                            if (CountClient == 11)
                            {
                                ProgramLog.LogError("Structure Error: Customer > 10");
                                break;
                            }
                            // Before a new customer starts, the previous customer's counted halves
                            // are stored as MeasCount = halves / 4 in integer division. For
                            // example, 10 halves give 2.
                            if (id_klient != 0 && countMeas != 0)
                            {
                                for (int j = 0; j < val.Results.Count; j++)
                                {
                                    if (val.Results[j].ID == id_klient)
                                    {
                                        val.Results[j].MeasCount = countMeas / 4;
                                        countMeas = 0;
                                        break;
                                    }
                                }
                            }
                            // Measurement halves counted from here on belong to this customer.
                            id_klient = i - CountMeasAll;
                            List<byte[]> DataPage = new List<byte[]>();
                            // Cuts the five text fields out of the page at ClientOffset and
                            // ClientSize, the same layout GenerateCustomer writes.
                            for (int j = 0; j < ClientOffset.Length; j++)
                            {
                                byte[] temp = new byte[ClientSize[j]];
                                Array.Copy(file, ClientOffset[j], temp, 0, ClientSize[j]);
                                DataPage.Add(temp);
                            }
                            Node = new Node();
                            Node.ID = i - CountMeasAll;
                            Node.IDparent = 0;
                            Node.RawPage = PageRaw;
                            Node.Typ = TreeNodeType.Customer;
                            Node.Name = (new string(StringConv.GetChars(DataPage[0]))).ToString();
                            Node.City = (new string(StringConv.GetChars(DataPage[1]))).ToString();
                            Node.ZipCode = (new string(StringConv.GetChars(DataPage[2]))).ToString();
                            Node.Address = (new string(StringConv.GetChars(DataPage[3]))).ToString();
                            Node.Attention = (new string(StringConv.GetChars(DataPage[4]))).ToString();
                            {
                                // A customer has parent 0 and never pops the stack. It pushes
                                // itself only when it has children, so its objects can take it as
                                // their parent.
                                if (data.AllEntry[i].HasChild)
                                    id_parent.Add(i - CountMeasAll);
                                ProgramLog.LogError("Customer: " + Node.Name + "- Page: " + Node.RawPage.ToString() + ", Has Child: " + data.AllEntry[i].HasChild.ToString() + ", LastChild: " + data.AllEntry[i].LastChild);
                                val.Results.Add(Node);
                            }
                            break;
                        case 0x004A:
                            byte[] NameObj = new byte[74];
                            Array.Copy(file, 4, NameObj, 0, 74);
                            Node = new Node();
                            // Pending measurement entries are moved onto this node and the pending
                            // list is cleared.
                            if (Meas_Entry.Count != 0)
                            {
                                Node.MeasEntry = new List<Enrty>();
                                Node.MeasEntry.AddRange(Meas_Entry);
                                Meas_Entry.Clear();
                            }
                            Node.ID = i - CountMeasAll;
                            // The parent is the top of the id_parent stack. If no parent is open,
                            // the stack is empty and the indexer throws.
                            Node.IDparent = id_parent[id_parent.Count - 1];
                            Node.RawPage = PageRaw;
                            Node.Typ = TreeNodeType.Objects;
                            Node.Name = new string(StringConv.GetChars(NameObj));
                            // LastChild pops before HasChild pushes, so a node that is both closes
                            // its parent's list and opens its own. Example: a HasChild customer
                            // with id 1 gives [1]; object 2 (HasChild) gets parent 1, giving
                            // [1,2]; sub-object 3 (LastChild) gets parent 2, giving [1]; object 4
                            // (LastChild) gets parent 1, giving [].
                            if (data.AllEntry[i].LastChild)
                                id_parent.RemoveAt(id_parent.Count - 1);
                            if (data.AllEntry[i].HasChild)
                                id_parent.Add(i - CountMeasAll);
                            val.Results.Add(Node);
                            ProgramLog.LogError("OBJ: " + Node.Name + "- Page: " + Node.RawPage.ToString() + ", Has Child: " + data.AllEntry[i].HasChild.ToString() + ", LastChild: " + data.AllEntry[i].LastChild);
                            break;

                        case 0x0026:
                            byte[] NameSubObj = new byte[38];
                            Array.Copy(file, 4, NameSubObj, 0, 38);
                            Node = new Node();
                            if (Meas_Entry.Count != 0)
                            {
                                Node.MeasEntry = new List<Enrty>();
                                Node.MeasEntry.AddRange(Meas_Entry);
                                Meas_Entry.Clear();
                            }
                            Node.ID = i - CountMeasAll;
                            Node.IDparent = id_parent[id_parent.Count - 1];
                            Node.RawPage = PageRaw;
                            // Sub-object pages also get Typ Objects, so code that reads the
                            // NodeTree sees no difference between the two levels.
                            Node.Typ = TreeNodeType.Objects;
                            Node.Name = new string(StringConv.GetChars(NameSubObj));
                            if (data.AllEntry[i].LastChild)
                                id_parent.RemoveAt(id_parent.Count - 1);
                            if (data.AllEntry[i].HasChild)
                                id_parent.Add(i - CountMeasAll);
                            ProgramLog.LogError("SUBOBJ: " + Node.Name + "- Page: " + Node.RawPage.ToString() + ", Has Child: " + data.AllEntry[i].HasChild.ToString() + ", LastChild: " + data.AllEntry[i].LastChild);
                            val.Results.Add(Node);
                            break;
                        // An unrecognised page type still becomes a node, named UnknownPage, so
                        // the stack and the ID numbering stay in step with the entries.
                        default:
                            ProgramLog.LogError("Config Tree: Bad Page = " + data.AllEntry[i].Page.ToString() + ", HasChild = " + data.AllEntry[i].HasChild.ToString() + ", LastChild = " + data.AllEntry[i].LastChild.ToString());
                            Node = new Node();
                            Node.ID = i - CountMeasAll;
                            Node.IDparent = id_parent[id_parent.Count - 1];
                            Node.RawPage = PageRaw;
                            Node.Typ = TreeNodeType.Objects;
                            Node.Name = "UnknownPage";
                            if (data.AllEntry[i].LastChild)
                                id_parent.RemoveAt(id_parent.Count - 1);
                            if (data.AllEntry[i].HasChild)
                                id_parent.Add(i - CountMeasAll);
                            ProgramLog.LogError("SUBOBJ: " + Node.Name + "- Page: " + Node.RawPage.ToString() + ", Has Child: " + data.AllEntry[i].HasChild.ToString() + ", LastChild: " + data.AllEntry[i].LastChild);
                            val.Results.Add(Node);
                            break;
                    }
                }
                else
                {
                    // A measurement entry counts 2 halves when both halves are present and 1
                    // otherwise. Every measurement entry raises CountMeasAll by one, which shifts
                    // later node IDs down.
                    if (data.AllEntry[i].FirstHalf && data.AllEntry[i].SecondHalf)
                    {
                        ProgramLog.LogError("Measi in Tree: 2");
                        countMeas += 2;
                        CountMeasAll++;
                    }
                    else
                    {
                        ProgramLog.LogError("Measi in Tree: 1");
                        countMeas++;
                        CountMeasAll++;
                    }
                    Meas_Entry.Add(data.AllEntry[i]);
                }

            }
            // No further customer page follows the last customer, so its count is stored here.
            for (int j = 0; j < val.Results.Count && countMeas != 0; j++)
            {
                if (val.Results[j].ID == id_klient)
                {
                    val.Results[j].MeasCount = countMeas / 4;
                    countMeas = 0;
                }
            }
            return val;
        }

        /// <summary>
        /// Decodes a 1056-byte root page: header fields at 904–923, 16 leaf slots (page, count) at
        /// 924–987, 32 values at 988–1051, and inset entries from offset 0. Each leaf with a
        /// non-zero count is read and unpacked, and the full entry list is rebuilt from the leaves,
        /// the inset and the replacement entry. A page of any other length gives a new TreeRoot
        /// whose fields this method leaves unset.
        /// </summary>
        TreeRoot GenerateTreeRoot(byte[] data)
        {
            ProgramLog.LogError("Config Tree: RootLenght = " + data.Length.ToString());
            if (data.Length == 1056)
            {
                TreeRoot root = new TreeRoot();
                root.insetUsEntryIdx = BitConverter.ToUInt16(data, 904);
                root.insetUsSize = BitConverter.ToUInt16(data, 906);
                root.insetUsOverlap = BitConverter.ToUInt16(data, 908);
                root.ReplaceUsEntryIdx = BitConverter.ToUInt16(data, 910);
                root.ReplaceEntry = BitConverter.ToUInt16(data, 912);
                ProgramLog.LogError("Config Tree: insetUsEntryIdx = " + root.insetUsEntryIdx.ToString());
                ProgramLog.LogError("Config Tree: insetUsSize = " + root.insetUsSize.ToString());
                ProgramLog.LogError("Config Tree: insetUsOverlap = " + root.insetUsOverlap.ToString());
                ProgramLog.LogError("Config Tree: ReplaceUsEntryIdx = " + root.ReplaceUsEntryIdx.ToString());
                ProgramLog.LogError("Config Tree: ReplaceEntry  = " + root.ReplaceEntry.ToString());
                root.usPageFree = BitConverter.ToUInt16(data, 914);
                root.usPrevEpochPage = BitConverter.ToUInt16(data, 916);
                root.usPadding = BitConverter.ToUInt16(data, 918);
                root.uiEpoch = BitConverter.ToUInt32(data, 920);
                ProgramLog.LogError("Config Tree: usPageFree = " + root.usPageFree.ToString());
                ProgramLog.LogError("Config Tree: usPrevEpochPage = " + root.usPrevEpochPage.ToString());
                ProgramLog.LogError("Config Tree: usPadding = " + root.usPadding.ToString());
                ProgramLog.LogError("Config Tree: uiEpoch = " + root.uiEpoch.ToString());
                root.tree_idx = new List<TreeidxLeaf>();
                for (int i = 924; i < 988; i += 4)
                {
                    TreeidxLeaf temp = new TreeidxLeaf();
                    temp.PageIdxLeaf = BitConverter.ToUInt16(data, i);
                    temp.Count = BitConverter.ToUInt16(data, i + 2);
                    ProgramLog.LogError("Config Tree Root: Tree Leaf: Page Nr: " + temp.PageIdxLeaf.ToString() + ", Count: " + temp.Count.ToString());
                    // Slots with count 0 stay in tree_idx with no entries. SendStructure treats
                    // page 65535 there as an unused slot.
                    if (temp.Count != 0)
                    {
                        temp.entry = new List<Enrty>();
                        byte[] TreeIdxFileData = raw.ReadPage(pathB[0], (uint)temp.PageIdxLeaf);
                        for (int j = 0; j < temp.Count * 2; j += 2)
                        {
                            Enrty entry = new Enrty();
                            // A 16-bit entry holds the page in bits 0–12, and bit 15 marks a
                            // measurement. For a measurement, a half is present when bit 13 or 14
                            // is clear; for a node, bit 13 is LastChild and bit 14 is HasChild.
                            // Example: 0x6105 is a node on page 0x105 with both flags set, and
                            // 0x8105 is a measurement on page 0x105 with both halves.
                            UInt32 val = BitConverter.ToUInt16(TreeIdxFileData, j);
                            entry.Page = val & 0x1FFF;
                            entry.isMeas = ((val >> 15) & 0x01) == 1 ? true : false;
                            if (entry.isMeas)
                            {
                                entry.FirstHalf = ((val >> 13) & 0x01) == 0 ? true : false;
                                entry.SecondHalf = ((val >> 14) & 0x01) == 0 ? true : false;
                            }
                            else
                            {
                                entry.LastChild = ((val >> 13) & 0x01) == 1 ? true : false;
                                entry.HasChild = ((val >> 14) & 0x01) == 1 ? true : false;
                            }
                            temp.entry.Add(entry);
                        }
                    }
                    root.tree_idx.Add(temp);
                }
                // The 32 values are kept as read. GenerateRoot rebuilds them from the free-page
                // mark when it writes a new root.
                root.CountReflesh = new List<UInt32>();
                for (int i = 988; i < 1052; i += 2)
                {
                    root.CountReflesh.Add(BitConverter.ToUInt16(data, i));
                }
                root.entry = new List<Enrty>();
                // Inset entries come from the start of the root page itself, insetUsSize of them.
                // The 904 bytes before the header fit up to 452.
                for (int i = 0; i < root.insetUsSize * 2; i += 2)
                {
                    Enrty entry = new Enrty();
                    uint val = BitConverter.ToUInt16(data, i);
                    entry.Page = val & 0x1FFF;
                    entry.isMeas = ((val >> 15) & 0x01) == 1 ? true : false;
                    if (entry.isMeas)
                    {
                        entry.FirstHalf = ((val >> 13) & 0x01) == 0 ? true : false;
                        entry.SecondHalf = ((val >> 14) & 0x01) == 0 ? true : false;
                    }
                    else
                    {
                        entry.LastChild = ((val >> 13) & 0x01) == 1 ? true : false;
                        entry.HasChild = ((val >> 14) & 0x01) == 1 ? true : false;
                    }
                    root.entry.Add(entry);
                }
                root.AllEntry = new List<Enrty>();
                for (int i = 0; i < root.tree_idx.Count; i++)
                {
                    if (root.tree_idx[i].Count != 0)
                        root.AllEntry.AddRange(root.tree_idx[i].entry);
                }
                // With no leaf entries, the inset list is the whole tree. Otherwise the inset is
                // inserted at insetUsEntryIdx, and insetUsOverlap of the old entries after it are
                // removed. Example: leaves [a,b,c,d] and inset [x,y] at index 1 with overlap 1
                // give [a,x,y,b,c,d], then [a,x,y,c,d].
                if (root.AllEntry.Count == 0)
                {
                    root.AllEntry.AddRange(root.entry);
                }
                else
                {
                    if (root.insetUsSize != 0)
                        root.AllEntry.InsertRange(Convert.ToInt32(root.insetUsEntryIdx), root.entry);
                    if (root.insetUsOverlap != 0)
                        root.AllEntry.RemoveRange(Convert.ToInt32(root.insetUsEntryIdx + root.insetUsSize), Convert.ToInt32(root.insetUsOverlap));
                }
                // When ReplaceUsEntryIdx is not 65535, ReplaceEntry, decoded the same way,
                // overwrites the entry at that index.
                if (root.ReplaceUsEntryIdx != 65535)
                {
                    Enrty temp = new Enrty();
                    temp.Page = root.ReplaceEntry & 0x1FFF;
                    temp.isMeas = ((root.ReplaceEntry >> 15) & 0x01) == 1 ? true : false;
                    if (temp.isMeas)
                    {
                        temp.FirstHalf = ((root.ReplaceEntry >> 13) & 0x01) == 0 ? true : false;
                        temp.SecondHalf = ((root.ReplaceEntry >> 14) & 0x01) == 0 ? true : false;
                    }
                    else
                    {
                        temp.LastChild = ((root.ReplaceEntry >> 13) & 0x01) == 1 ? true : false;
                        temp.HasChild = ((root.ReplaceEntry >> 14) & 0x01) == 1 ? true : false;
                    }
                    root.AllEntry[(int)root.ReplaceUsEntryIdx] = temp;
                }
                ProgramLog.LogError("Config Tree Root: entry Count: " + root.entry.Count.ToString() + ", AllEntrry Count" + root.AllEntry.Count.ToString());
                return root;
            }
            return new TreeRoot();
        }

        /// <summary>
        /// Scans root pages 0–255 and returns the newest. A page is a root when its 16-bit value at
        /// 1052 is 0. The scan stops at the first epoch (the low 16 bits at 920) that drops, or at
        /// the first non-root page, and returns the page before it. If page 0 is not a root the
        /// result is 500. Example: epochs 10, 11, 12, 5 on pages 0–3 return 2. Equal epochs do not
        /// stop the scan.
        /// </summary>
        uint SearchTreeRoot()
        {
            byte[] temp = null;
            uint maxEpoch = 0;
            uint pageroot = 0;
            for (uint i = 0; i < 256; ++i)
            {
                ProgramLog.LogError("Page root: " + i.ToString());
                temp = raw.ReadPage(pathB[0], i);
                UInt16 check = BitConverter.ToUInt16(temp, 1052);
                if (check == 0)
                {
                    pageroot = BitConverter.ToUInt16(temp, 920);
                    ProgramLog.LogError("Epoch Page: " + pageroot.ToString());
                    if (maxEpoch > pageroot)
                        return i - 1;
                    else if (i == 255)
                    {
                        // On page 255 the scan ends. Page 255 wins only with an epoch strictly
                        // above the maximum so far; otherwise 254 is returned.
                        if (maxEpoch < pageroot)
                            return i;
                        else
                            return i - 1;
                    }
                    else
                        maxEpoch = pageroot;
                }
                else
                {
                    if (i != 0)
                    {
                        ProgramLog.LogError("Page root: error");
                        return i - 1;
                    }
                    else
                        return 500;
                }
            }
            return 500;
        }

        /// <summary>
        /// Derives the disc paths from the two-character Disc string: the first character with 0–3
        /// gives pathA, the second gives pathB. Example: "XY" gives X0:/ to X3:/ and Y0:/ to Y3:/.
        /// A string shorter than two characters makes Substring throw. Every read and send method
        /// calls this first.
        /// </summary>
        void GetDisc(string disc)
        {
            this.pathA = new List<string>();
            this.pathB = new List<string>();
            for (int i = 0; i < 8; ++i)
            {
                if (i < 4)
                    pathA.Add(disc.Substring(0, 1) + i.ToString() + ":/");
                else
                    pathB.Add(disc.Substring(1, 1) + (i - 4).ToString() + ":/");
            }
            ProgramLog.LogError("Disc: " + pathA[0] + ", " + pathB[0]);
        }

        #endregion

        #region Auxiliary Function


        /// <summary>
        /// Reports a communication error from the fetcher as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(Meters.OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Common error exit. It closes raw so the disc is released, clears the in-progress flag
        /// and raises the operation error event with the given type.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {

            if (raw != null)
                raw.CloseDisc();

            if (_isMarkedForAbort)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // Clearing the flag lets ReadStructure or RetrieveStructureConfig start again after a
            // failure.
            _isOperationInProgress = false;

            this.InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;

        }

        #endregion

    }
}
