/*
 * Base for the meter drivers: it holds the model, the parser, the identity data and the
 * SearchObject whose DataManager carries frames, and it gives subclasses event raisers.
 * SearchForMeter starts communication, subscribes a reply callback and an error callback, and
 * sends a version frame built by reflection; the first reply or error detaches both callbacks,
 * stops communication and raises SearchFinished. Read, send and retrieve operations are empty
 * virtuals that subclasses override. The Invoke* methods run event handlers on the thread of the
 * control taken from Fetcher.ParentControl at construction. GetFromFile loads a saved tree and
 * rebuilds it as customer, building, room, device, test and measuring point nodes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.DataProviders;
using BriviNia.MeterDetection;
using BriviNia.Meters.Extensions;
using BriviNia.Meters.Parsers;
using BriviNia.Structures;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    public class Meter
    {
        #region Members

        /// <summary>
        /// Turns reply frames into MeterBasicInformation. The base constructor leaves it null, so
        /// SearchForMeterCallback reports a failed search unless a subclass assigns a parser.
        /// </summary>
        protected ParserBase          _parser;
        protected MeterModel          _model;
        protected MeterBasicInformation _basicInformation;
        /// <summary>
        /// Must be set before any search, synchronous command or CloseCommunication, because those
        /// members dereference it and its DataManager without a check.
        /// </summary>
        SearchObject                  _searchObject;
        protected bool                _isOperationInProgress;
        private MemoryNode            mem;
        private MemoryStructure       _currentMemory;
        private Control               _parent;
        #endregion
        
        #region Constructors
       
        public Meter()
        {
           _basicInformation = new MeterBasicInformation();
            // Read once here, so later changes to Fetcher.ParentControl do not reach this meter;
            // the Invoke* methods dereference _parent and need it to be a control.
            _parent = Fetcher.ParentControl;
        }
        #endregion
        
        #region Properties

        public MeterModel           Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }

        public MeterBasicInformation BasicInformation
        {
            get
            {
                return _basicInformation;
            }
            set
            {
                _basicInformation = value;
            }
        }
        
        public delegate string ProvideLanguageData (string identificator);
        /// <summary>
        /// MeterHandler assigns this to forward text lookups to its IMeterManager. Nothing in this
        /// class calls it, and it stays null until assigned.
        /// </summary>
        public ProvideLanguageData  ProvideLanguageDataHandler;

        internal SearchObject       SearchObject
        {
            get
            {
                return _searchObject;
            }
            set
            {
                _searchObject = value;
            }
        }

        /// <summary>
        /// This property and ConnectedInterfaceType read _searchObject without a null check, so
        /// they throw until SearchObject is assigned.
        /// </summary>
        public virtual String InterfaceDescription
        {
            get
            {
                return _searchObject.Description;
            }
        }

        public InterfaceType        ConnectedInterfaceType
        {
            get
            {
                return _searchObject.Type;
            }
        }

        public bool                 IsOperationInProgress
        {
            get
            {
                return _isOperationInProgress;
            }
        }

        public virtual bool         IsStructureSendingSupported
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Carries true only after a reply parsed into MeterBasicInformation, and false after a
        /// parse failure or a communication error; a failed StartCommunication raises
        /// OperationError instead.
        /// </summary>
        internal event EventHandler<SearchFinishedEventArgs>   
                                    SearchFinished;
        public event EventHandler<OperationProgressEventArgs>
                                    OperationProgress;
        public event EventHandler<OperationErrorEventArgs>
                                    OperationError;
        public event EventHandler<StructureReadEventArgs>
                                    StructureReadingFinished;
        public event EventHandler       
                                    SendingStructureFinished;
        #endregion 

        #region Event Raisers (overridable)

        internal virtual void       RaiseSearchFinished(object sender, SearchFinishedEventArgs args)
        {
            if (SearchFinished != null)
                SearchFinished(sender, args);
        }

        /// <summary>
        /// These raisers run handlers on the caller's thread. The Invoke* methods further down are
        /// the variants that marshal onto the control's thread.
        /// </summary>
        protected virtual void      RaiseOperationProgress(object sender, OperationProgressEventArgs args)
        {
            if (OperationProgress != null)
                OperationProgress(sender, args);
        }

        protected virtual void      RaiseOperationError(object sender, OperationErrorEventArgs args)
        {
            if (OperationError != null)
                OperationError(sender, args);
        }

        protected virtual void      RaiseStructureReadingFinished(object sender, StructureReadEventArgs args)
        {
            if (StructureReadingFinished != null)
                StructureReadingFinished(sender, args);
        }

        protected virtual void      RaiseSendingStructureFinished(object sender, EventArgs args)
        {
            if (SendingStructureFinished != null)
                SendingStructureFinished(sender, args);
        }
        #endregion  

        #region SearchForMeter

        public enum InterfaceType
        {
            Unknown,
            SerialPort,
            Socket,
            Bluetooth,
            OR1,
            SDS
        }

        /// <summary>
        /// Members take the values 0 upward in order, so an unassigned _model is UNKNOWN.
        /// </summary>
        public enum MeterModel
        {
            UNKNOWN,
            SecutestPSI,
            SecutestS2,
            SecutestS3,
            SeculifeST,
            SecutestS4,
            ProfitestPrime,
            Profitest,
            SeculifeDF,
            Profitest204,
            SeculifePS300,
            SeculifeESxtra,
            SeculifeSR,
            ProfitestPV,
            GMSTsmart,
            BRITELIN,
            Metriso,
            MRU200,
            MIC10k1,
            SeculifeNIBP,
            SeculifeIFPRO,
            SyleTra,
            Fluke6500,
            // Models named by the file imports and meter lists of 004/005 that have no member
            // above; no class of these names exists, so the meter search skips them.
            ObsalixEP04,
            eT3000,
            eT3000P,
            eT3000LinePartner,
            ETCLinePartner,
            ISPS,
            ImpulsoTFDT6000,
            ImpulsoTF_T3000Ex,
            ImpulsoTFDT3320Ex,
            ISMI32ETC,
            FlukeT3000FC_EU,
            MC,
            ISM,
            FlukeT3000FC_SAT,
            EtcV2,
            UNM610,
            Starmeter,
            PRO3PLUS_ETC
        }

        /// <summary>
        /// When StartCommunication fails, only OperationError (SerialPortError) is raised and no
        /// callback is attached; SearchFinished is not raised on that path.
        /// </summary>
        internal virtual void       SearchForMeter()
        {
            SearchObject.Initialize(_model);
            
            if (!SearchObject.DataManager.StartCommunication()){
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            };

            // Both callbacks are attached before the frame is sent, so a fast reply or error is
            // not missed; whichever fires first detaches both.
            SearchObject.DataManager.DataFrameReceived +=
                            new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallback);
            SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(SearchForMeterErrorCallback);

            // The builder type is found by name, so every MeterModel that can be searched needs a
            // public class BriviNia.Meters.<Model>CommandBuilder with a public instance
            // VersionFrame method. Renaming an enum member without renaming that class makes
            // GetType return null, and CreateInstance then throws.
            Type commandBuilder = Assembly.GetExecutingAssembly().GetType("BriviNia.Meters." + _model.ToString() + "CommandBuilder");
            Object commandBuilderObject = Activator.CreateInstance(commandBuilder);

            // Calls the parameterless VersionFrame and casts its result to DataFrame, so a method
            // with another return type throws InvalidCastException.
            DataFrame frame =
                (DataFrame)commandBuilder.InvokeMember("VersionFrame",
                                                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                                                        null,
                                                        commandBuilderObject,
                                                        null);
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// Any frame ends the search. A new delegate over the same method and target compares equal
        /// to the one that was added, so -= removes the original subscription before communication
        /// stops.
        /// </summary>
        void                        SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
        {

            MeterBasicInformation basicInformation = _parser?.ParseVersionFrame(e.Data);
           
            SearchObject.DataManager.DataFrameReceived -= 
                new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallback);
            SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(SearchForMeterErrorCallback);
            SearchObject.DataManager.StopCommunication();
           

            // _basicInformation is replaced only on success; after a failure the earlier value
            // stays.
            if (basicInformation != null){
                _basicInformation = basicInformation;
                RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
                return;
            };
             
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        /// <summary>
        /// An error during a search gets the same cleanup as a reply and always reports failure.
        /// </summary>
        void                        SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(SearchForMeterErrorCallback);
            SearchObject.DataManager.DataFrameReceived -=
                new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallback);
            SearchObject.DataManager.StopCommunication();
                        
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        #endregion
        #region Execute Synchronously(Versions)
        /// <summary>
        /// Sends one frame through SynchronousCommand on the same DataManager and returns the reply
        /// bytes; the second overload passes Timeout on to Execute.
        /// </summary>
        internal byte[]             ExecuteCommandSynchronously(DataFrame frame)
        {
            SynchronousCommand synchronousCommand 
                = new SynchronousCommand(SearchObject.DataManager, frame);

            return synchronousCommand.Execute();
        }

        internal byte[]             ExecuteCommandSynchronously(DataFrame frame, int Timeout)
        {
            SynchronousCommand synchronousCommand
                = new SynchronousCommand(SearchObject.DataManager, frame);

            return synchronousCommand.Execute(Timeout);
        }
        #endregion

        #region ReadStructure 2 
        /// <summary>
        /// In the base class this and the other structure operations below are empty: on a meter
        /// that does not override them, a call does nothing and raises no event, so a caller
        /// waiting for a finished event never gets one.
        /// </summary>
        public virtual void         ReadStructure()
        {

        }

        /// <summary>
        /// Handler for ReadFromFile.StructureFromFile. It casts the structure to TreeStructure, so
        /// any other type throws InvalidCastException. For each Customer entry in the flat Results
        /// list with a nonzero MeasCount, it adds a Building named after that entry and lets
        /// FindChild collect its subtree; Customer entries with MeasCount 0 are skipped with
        /// everything below them. All buildings go under one Customer node, which becomes the only
        /// entry of MemoryNodes, and the result is kept in _currentMemory for GetFromFile.
        /// </summary>
        private void test(StructureReadEventArgs structure)
        {
            MemoryNode customerNode = new MemoryNode();
            customerNode.ChildNodes = new List<MemoryNode>();
            customerNode.NodeType = MemoryStructure.NodeType.Customer;
            MemoryStructure memMainStruct = new MemoryStructure();
            memMainStruct = structure.Structure;
            NodeTree tree = ((TreeStructure)structure.Structure).Structure;

            for (int i = 0; i < tree.Results.Count; i++)
            {
                if (tree.Results[i].Typ == TreeNodeType.Customer && tree.Results[i].MeasCount != 0)
                {
                    MemoryNode memBuilding = new MemoryNode();
                    memBuilding.NodeType = MemoryStructure.NodeType.Building;
                    memBuilding.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
                    memBuilding.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, tree.Results[i].Name);
                    elementChild = new Dictionary<int, int>();
                    mem = new MemoryNode();
                    memBuilding.ChildNodes = new List<MemoryNode>();
                    this.FindChild(tree.Results[i].ID, 0, tree.Results, memBuilding.ChildNodes);
                    customerNode.ChildNodes.Add(memBuilding);
                }
            }
            memMainStruct.MemoryNodes = new List<MemoryNode>();
            memMainStruct.MemoryNodes.Add(customerNode);
            _currentMemory = memMainStruct;
            StructureReadEventArgs args = new StructureReadEventArgs(memMainStruct);
        }

        Dictionary<int, int> elementChild;

        /// <summary>
        /// Recursive search over the flat list. Every entry whose IDparent equals id becomes a Room
        /// whose own children are collected first. Each call scans the whole list, so n entries
        /// cost about n squared comparisons, and the parent links must not form a cycle. Example:
        /// Customer ID 1, entry ID 2 with IDparent 1, and entry ID 3 with IDparent 2 and one test
        /// value give Building, Room 2, Device 3, Test.
        /// </summary>
        private void FindChild(int id, int parentid, List<Node> element, List<MemoryNode> memory)
        {
            for (int i = 0; i < element.Count; i++)
            {
                if (element[i].IDparent == id)
                {
                    MemoryNode mem = new MemoryNode();
                    mem.NodeType = MemoryStructure.NodeType.Room;
                    mem.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
                    mem.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Name, element[i].Name);
                    mem.ChildNodes = new List<MemoryNode>();
                    this.FindChild(element[i].ID, id, element, mem.ChildNodes);
                    if (element[i].Value.Count != 0)
                    {
                        // Retyping keeps the Room_Name parameter and any child rooms already
                        // added, and the Test nodes are appended after them. Test nodes get no
                        // NodeParameters of their own.
                        mem.NodeType = MemoryStructure.NodeType.Device;
                        foreach (var testObject in element[i].Value)
                        {
                            MemoryNode memTest = new MemoryNode();
                            memTest.NodeType = MemoryStructure.NodeType.Test;
                            memTest.ChildNodes = new List<MemoryNode>();
                            foreach (var resultObject in testObject.Results)
                            {
                                MemoryNode memMeasuring = new MemoryNode();
                                memMeasuring.NodeType = MemoryStructure.NodeType.MeasuringPoint;
                                memMeasuring.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
                                // Each result becomes one MeasuringPoint whose three parameters
                                // are stored as text: MeasuringPoint_Id from ValueReal,
                                // MeasuringPoint_Name from Identificator and Test_Name from Value.
                                memMeasuring.NodeParameters.Add(MemoryStructure.NodeParameter.MeasuringPoint_Id, resultObject.ValueReal.ToString());
                                memMeasuring.NodeParameters.Add(MemoryStructure.NodeParameter.MeasuringPoint_Name, resultObject.Identificator.ToString());
                                memMeasuring.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, resultObject.Value.ToString());
                                memTest.ChildNodes.Add(memMeasuring);

                            }
                            mem.ChildNodes.Add(memTest);
                        }
                    }
                    memory.Add(mem);
                }
            }
        }

        /// <summary>
        /// Shows a modal open dialog, so it must run on a UI thread, and returns null on cancel.
        /// Otherwise the file goes through ReadFromFile with test attached, and _currentMemory is
        /// returned as it stands when Read returns: the converted tree if the event fired by then,
        /// otherwise the result of an earlier load or null.
        /// </summary>
        public MemoryStructure      GetFromFile()
        {
            OpenFileDialog fileOpen = new OpenFileDialog();
            if (fileOpen.ShowDialog() == DialogResult.OK)
            {
                ReadFromFile read = new ReadFromFile();
                read.StructureFromFile += new ReadFromFile.StructureFrom(test);               
                read.Read(fileOpen.FileName);
                return _currentMemory;
                   
            }
            return null;
        }

        public virtual void         SendStructure(StructureConfig config, NodeTree node, uint page)
        {

        }

        public virtual void         ReadStructure(StructureConfig config)
        {
            
        }
        #endregion
        #region RetrieveStructure3
        public virtual void         RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {

        }


        /// <summary>
        /// Private overloads with the (object, EventArgs) shape of InvokeDelegate, which
        /// Control.Invoke calls. Each casts args back to the specific type, so wrongly typed args
        /// throw InvalidCastException. They raise the events directly and so bypass any override of
        /// the protected raisers.
        /// </summary>
        private void                RaiseOperationProgress(object sender, EventArgs args)
        {
            if (OperationProgress != null)
                OperationProgress(sender, (OperationProgressEventArgs)args);
        }

        private void                RaiseStructureReadingFinished(object sender, EventArgs args)
        {
           
            if (StructureReadingFinished != null)
                StructureReadingFinished(sender, (StructureReadEventArgs)args);     
        }
        /// <summary>
        /// Subscribers are checked first, so no cross-thread call is made when nobody listens. Off
        /// the UI thread, Control.Invoke runs the raiser on the control's thread and blocks until
        /// the handlers return; on the UI thread the handlers run at once.
        /// </summary>
        protected virtual void      InvokeOperationProgress(object sender, OperationProgressEventArgs args)
        {
            if (OperationProgress != null)
            {
                if (_parent.InvokeRequired)
                    _parent.Invoke(new InvokeDelegate(RaiseOperationProgress), this, args);
                else
                    RaiseOperationProgress(this, args);
            }
        }

        /// <summary>
        /// Method-group conversion to this delegate binds the private EventArgs overloads, because
        /// the protected ones take a derived args type that cannot accept an EventArgs parameter.
        /// </summary>
        private delegate void       InvokeDelegate(object sender, EventArgs args);

        protected virtual void      InvokeStructureReadingFinished(object sender, StructureReadEventArgs args)
        {
            if (StructureReadingFinished != null)
            {
                if (_parent.InvokeRequired)
                    _parent.Invoke(new InvokeDelegate(RaiseStructureReadingFinished), this, args);
                else
                    RaiseStructureReadingFinished(this, args);
            }
        }

        protected virtual void      InvokeOperationError(object sender, OperationErrorEventArgs args)
        {
            if (OperationError != null)
            {
                if (_parent.InvokeRequired)
                    _parent.Invoke(new InvokeDelegate(RaiseOperationError), this, args);
                else
                    RaiseOperationError(this, args);
            }
        }

        /// <summary>
        /// Errors routed through InvokeOperationError are logged here before handlers run; direct
        /// calls to the protected RaiseOperationError are not logged.
        /// </summary>
        private  void               RaiseOperationError(object sender, EventArgs args)
        {
            CommunicationLogger.LogInfo("Error occured: " + ((OperationErrorEventArgs)args).ErrorType.ToString());
            if (OperationError != null)
                OperationError(sender, (OperationErrorEventArgs)args);
        }
        #endregion

        #region Events
        public event EventHandler<ConfigRetrievedEventArgs>             ConfigRetrievingFinished;
        #endregion

        #region Event Raisers
        private void                RaiseConfigRetrievingFinished(object sender, EventArgs args)
        {
            if (ConfigRetrievingFinished != null)
                ConfigRetrievingFinished(sender, (ConfigRetrievedEventArgs)args);
        }

        protected virtual void      InvokeConfigRetrievingFinished(object sender, ConfigRetrievedEventArgs args)
        {
            if (ConfigRetrievingFinished != null)
            {
                if (_parent.InvokeRequired)
                    _parent.Invoke(new InvokeDelegate(RaiseConfigRetrievingFinished), this, args);
                else
                    RaiseConfigRetrievingFinished(this, args);
            }
        }
        #endregion



        public virtual void         SendStructure(MemoryStructure structure)
        {
            
        }

        public virtual void         AbortOperation()
        {
            
        }

    
        /// <summary>
        /// Stops the DataManager without detaching handlers that a running operation has
        /// subscribed, and throws if SearchObject is unset.
        /// </summary>
        public virtual void         CloseCommunication()
        {
            SearchObject.DataManager.StopCommunication();
        }

        public virtual void         RetrieveMeterInformation()
        {

        }
        
        public virtual bool         AllowSearch()
        {
            return true;
        }

        public virtual void         CheckForStructureSending()
        {

        }

        /// <summary>
        /// A plain public method, not a destructor: it does not override Object.Finalize, so the
        /// garbage collector does not call it and the DataManager is disposed only when code calls
        /// it.
        /// </summary>
        public void Finalize()
        {
            if (SearchObject != null && SearchObject.DataManager != null)
            SearchObject.DataManager.Dispose();
        }


        #region Event Invokers
        protected virtual void InvokeSendingStructureFinished(object sender, EventArgs args)
        {
            if (SendingStructureFinished != null)
            {
                if (_parent.InvokeRequired)
                    _parent.Invoke(new InvokeDelegate(RaiseSendingStructureFinished), this, args);
                else
                    RaiseSendingStructureFinished(this, args);
            }
        }
        #endregion
    }
}
