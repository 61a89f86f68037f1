/*
 * Finds measuring devices attached to the PC. A search first gathers search objects: serial ports
 * from WMI Plug and Play devices, from four driver Enum keys in the registry and from
 * SerialPort.GetPortNames, then one socket object per IPv4 address with its broadcast address, and
 * one SDS object. For each object, a list of candidate Meter instances is built. That list is
 * narrowed by description regex rules and optional model filters, then handed to a detection
 * thread class chosen by interface type. Thread events feed the shared _foundMeters list under
 * _syncRoot, and SearchFinished fires once the finished count reaches the started count, or on
 * abort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using BriviNia.Meters;
using Microsoft.Win32;

namespace BriviNia.MeterDetection
{
    /// <summary>
    /// Static holder that exposes found meters to other code. avaibleMeters is assigned in
    /// OnThreadDetectedMeter and refers to the detector's own list, not a copy.
    /// </summary>
    public class ShareMeter
    {
        internal static List<Meter> avaibleMeters;

        /// <summary>
        /// Returns the model name of the single found meter whose model name equals inputMeter.
        /// With no match, SingleOrDefault yields the enum's default value, so that value's name is
        /// returned rather than null. Two meters of that model make SingleOrDefault throw, and a
        /// null avaibleMeters throws as well.
        /// </summary>
        public static string CheckIfInputMeterIsFound(string inputMeter)
        {
            var modelFiltered = avaibleMeters
                .Where(x => x.Model.ToString() == inputMeter)
                .Select(x => x.Model)
                .SingleOrDefault();

            return modelFiltered.ToString();           
        }
    }
    internal class MeterDetector
    {
        internal class ProcessConnection
        {
            /// <summary>
            /// Options that impersonate the caller and enable privileges; FindBluetoothPorts passes
            /// them to ConnectionScope.
            /// </summary>
            public static ConnectionOptions ProcessConnectionOptions()
            {
                ConnectionOptions options = new ConnectionOptions()
                {
                    Impersonation = ImpersonationLevel.Impersonate,
                    Authentication = AuthenticationLevel.Default,
                    EnablePrivileges = true
                };
                return options;
            }

            /// <summary>
            /// Builds the path from two backslashes, the machine name and path, for example
            /// \\MACHINE\root\CIMV2 as used by FindBluetoothPorts. It connects at once, so a
            /// connection failure throws here.
            /// </summary>
            public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
            {
                ManagementScope connectScope = new ManagementScope
                {
                    Path = new ManagementPath(@"\\" + machineName + path),
                    Options = options
                };
                connectScope.Connect();
                return connectScope;
            }  
        }

        public event EventHandler<DetectedMetersEventArgs> MetersDetected;
        /// <summary>
        /// Raised once per search with the accumulated _foundMeters, either when the last thread
        /// finishes or from AbortSearch.
        /// </summary>
        public event EventHandler<DetectedMetersEventArgs> SearchFinished;
        /// <summary>
        /// Raised when a start method creates no detection thread; in the parameterless start it
        /// also decides whether 504 is returned.
        /// </summary>
        public event EventHandler DetectionError;

        /// <summary>
        /// Threads of the current search. Each start method clears this list, and AbortSearch walks
        /// it.
        /// </summary>
        private List<IMeterDetectionThread> _listOfDetectionThreads;

        /// <summary>
        /// Meters reported by all threads, appended under _syncRoot. The start methods reset
        /// counters and search objects but not this list, so its contents carry over between
        /// searches.
        /// </summary>
        private List<Meter> _foundMeters;
        /// <summary>
        /// COM names already taken during the WMI scan, so a port reported by several PnP entries
        /// is added once. DetectInterfaces clears it after the registry scans.
        /// </summary>
        private System.Collections.Generic.List<string> FindPortCom = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Interfaces to search, filled by DetectInterfaces. That method only appends, so each
        /// start method clears the list first.
        /// </summary>
        private List<SearchObject> _listOfSearchObjects;
        /// <summary>
        /// Guards against overlapping searches. The start methods set it; it is cleared when all
        /// threads finish, on abort, or when no thread is created.
        /// </summary>
        private bool _isMeterDetectionInProgress;

        /// <summary>
        /// Number of threads created for the current search, written only before any of them
        /// starts.
        /// </summary>
        private int _startedThreads;
        private int _finishedThreads;

        /// <summary>
        /// Static lock shared by every MeterDetector instance, taken around _foundMeters updates
        /// and the finished count.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Each write compares the new count with _startedThreads; when they are equal, the search
        /// ends and SearchFinished fires. Example: with three threads started, the third
        /// OnThreadSearchFinished call sets 3 and raises the event. Writes come from
        /// OnThreadSearchFinished under _syncRoot, so the event runs while that lock is held.
        /// </summary>
        private int FinishedThreads
        {
            get
            {
                return _finishedThreads;
            }
            set
            {
                _finishedThreads = value;

                if (_startedThreads == _finishedThreads)
                {
                    _isMeterDetectionInProgress = false;
                    if (SearchFinished != null)
                    {
                        SearchFinished(this, new DetectedMetersEventArgs(this._foundMeters));
                    }
                }
            }
        }

        /// <summary>
        /// The handler instance is not kept. The lists start empty and are reused across searches.
        /// </summary>
        public MeterDetector()
        {
            MetersXmlHandler handler = new MetersXmlHandler();

            _listOfDetectionThreads = new List<IMeterDetectionThread>();
            _listOfSearchObjects = new List<SearchObject>();
            _foundMeters = new List<Meter>();
        }

        /// <summary>
        /// Keyword check for the five models that CreateMetersList binds only to ports whose
        /// description names them, compared in lower case. Profitest and ProfitestPrime need
        /// "profitest", SeculifeSR needs "seculife", SecutestS4 needs "secutest" and MRU200 needs
        /// "geohm". A null Description throws, and CreateMetersList's catch turns that into
        /// skipping the model.
        /// </summary>
        private bool AllowForSearch(Meter.MeterModel model, SerialPortSearchObject port)
        {
            if (model == Meter.MeterModel.Profitest && port.Description.ToLower().Contains("profitest"))
            {
                return true;
            }

            if(model == Meter.MeterModel.ProfitestPrime && port.Description.ToLower().Contains("profitest"))
            {
                return true;
            }

            if (model == Meter.MeterModel.SeculifeSR && port.Description.ToLower().Contains("seculife"))
            {
                return true;
            }

            if (model == Meter.MeterModel.SecutestS4 && port.Description.ToLower().Contains("secutest"))
            {
                return true;
            }

            if(model == Meter.MeterModel.MRU200 && port.Description.ToLower().Contains("geohm"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a new Meters.Meter instance with the correct interface and sets the protocol according to the models protocol.
        /// </summary>
        /// <param name="searchObject"></param>
        /// <param name="listOfModels"></param>
        /// <returns></returns>
        private List<Meter> CreateMetersList(SearchObject searchObject, List<Meter.MeterModel> listOfModels)
        {
            List<Meter> tempMeters = new List<Meter>();
            foreach (Meter.MeterModel model in listOfModels)
            {
                try
                {
                    // The class is found by model name, so SeculifeSR becomes
                    // BriviNia.Meters.SeculifeSR. A model with no such class throws, and the empty
                    // catch skips it.
                    Meter temp = (Meter) Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType("BriviNia.Meters." + model.ToString()));
                    if (searchObject is SerialPortSearchObject)
                    {
                        SerialPortSearchObject port = (SerialPortSearchObject) searchObject;
                        // On serial ports, these five models are kept only when AllowForSearch
                        // finds their keyword in the description; any other model is kept on every
                        // serial port. Example: a port described as "USB Serial Port (COM5)" keeps
                        // neither Profitest nor SecutestS4.
                        if (model == Meter.MeterModel.Profitest || model == Meter.MeterModel.ProfitestPrime|| model == Meter.MeterModel.MRU200 || model == Meter.MeterModel.SecutestS4 || model == Meter.MeterModel.SeculifeSR)
                        {
                            if (AllowForSearch(model, port))
                            {
                                temp.SearchObject = searchObject;
                                tempMeters.Add(temp);
                            }
                        }
                        else
                        {
                            temp.SearchObject = searchObject;
                            tempMeters.Add(temp);
                        }
                    }
                    else
                    {
                        // Socket and SDS objects take every model in the list.
                        temp.SearchObject = searchObject;
                        tempMeters.Add(temp);
                    }
                }
                catch (Exception)
                {
                }
            }
            // Each returned meter is a new instance whose SearchObject is the given object; the
            // list may be empty.
            return tempMeters;
        }

        /// <summary>
        /// Returns if a search object have a meter type definition.
        /// If found, it will be the only one to use in the search for that object.
        /// </summary>
        /// <param name="searchObject"></param>
        /// <returns></returns>
        private Meter.MeterModel MeterSearchPriority(SearchObject searchObject)
        {
            if (searchObject is SerialPortSearchObject)
            {
                MetersXmlHandler handler = new MetersXmlHandler();
                string rule = string.Empty;
                string description = ((SerialPortSearchObject)searchObject).Description;

                // Models are tried in enum declaration order, and the first whose regex rule
                // matches the description, ignoring case, wins. Models with an empty or null rule
                // are skipped, and no match gives UNKNOWN.
                foreach (Meter.MeterModel model in Enum.GetValues(typeof(Meter.MeterModel)))
                {
                    rule = handler.RetrieveMeterRegexRule(model);

                    if (!string.IsNullOrEmpty(rule) && Regex.IsMatch(description, rule, RegexOptions.IgnoreCase))
                    {
                        return model;
                    }
                }
                return Meter.MeterModel.UNKNOWN;
            }
            else
            {
                // Only serial ports have a description to match, so every other interface type
                // gives UNKNOWN.
                return Meter.MeterModel.UNKNOWN;
            }
        }

        /// <summary>
        /// Keeps only the digit runs of the name and prefixes COM. The regex drops the non-digits
        /// around each digit run, including the appended characters. Example: "COM12" plus the
        /// suffix becomes "12", then "COM12".
        /// </summary>
        private string NormaliseComName(string portName)
        {
            portName = portName + "$%^&%$^&%$^";
            portName = Regex.Replace(portName, @"\D*(\d+)\D*", @"$1");
            return "COM" + portName;
        }

        /// <summary>
        /// Adds a serial search object only when no serial object already has this port name. The
        /// check runs on the name as passed in, while the stored PortName is the normalised form.
        /// </summary>
        private void AddInterfaceFromPortComData(string portName, string extendedName)
        {
            if (!isSerialPortContainedInSearchObjectsList(portName)) return;

            portName = NormaliseComName(portName);

            SerialPortSearchObject temp = new SerialPortSearchObject();
            temp.PortName = portName;
            temp.Description = extendedName;
            _listOfSearchObjects.Add(temp);
        }
        /// <summary>
        /// Returns true when no serial search object in _listOfSearchObjects has exactly this port
        /// name, and false when one does; AddInterfaceFromPortComData adds only on true.
        /// </summary>
        private bool isSerialPortContainedInSearchObjectsList(string portName)
        {
            List<SerialPortSearchObject> tempSearchObjectList = new List<SerialPortSearchObject>();
            foreach (SearchObject serchObject in _listOfSearchObjects)
            {
                if (serchObject is SerialPortSearchObject)
                {
                    tempSearchObjectList.Add((serchObject as SerialPortSearchObject));
                }
            }
            var isNulled = tempSearchObjectList.FirstOrDefault(o => o.PortName == portName) == null;
            return isNulled;
        }

        /// <summary>
        /// Lists working Plug and Play devices through WMI (ConfigManagerErrorCode = 0) and takes
        /// each one whose Caption contains "(COM" as a serial port. Any exception, such as a failed
        /// WMI connection, is logged and ends the scan, keeping the ports already added.
        /// </summary>
        private void FindBluetoothPorts()
        {
            try
            {
                ConnectionOptions options = ProcessConnection.ProcessConnectionOptions();
                ManagementScope connectionScope = ProcessConnection.ConnectionScope(Environment.MachineName, options, @"\root\CIMV2");
                ObjectQuery objectQuery = new ObjectQuery(@"SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0");

                ManagementObjectSearcher comPortSearcher = new ManagementObjectSearcher(connectionScope, objectQuery);
                foreach (ManagementObject obj in comPortSearcher.Get())
                {
                    string result = null;
                    if (obj != null)
                    {
                        object captionObj = obj["Caption"];
                        if (captionObj != null)
                        {
                            result = captionObj.ToString();
                            // The five branches below test the device's object path and caption,
                            // but every one does the same work, so any device whose caption has
                            // "(COM" is added. The port name is cut from the last "(COM" and
                            // stripped of parentheses: "Standard Serial over Bluetooth link
                            // (COM7)" gives "COM7".
                            if (result.Contains("(COM"))
                            {
                                ProgramLog.LogError(obj.ToString() + result);
                                if (obj.ToString().Contains("BTHENUM"))
                                {
                                    
                                    string com = result.Substring(result.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
                                    string name = result;
                                    // FindPortCom skips a COM name already taken during this scan.
                                    if (!FindPortCom.Contains(com))
                                    {
                                        FindPortCom.Add(com);
                                        ProgramLog.LogError("Find Ports : " + com);
                                        AddInterfaceFromPortComData(com, name);
                                    }
                                }
                                else if (!obj.ToString().Contains("USB"))
                                {
                                    string com = result.Substring(result.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
                                    string name = result;
                                    if (!FindPortCom.Contains(com))
                                    {
                                        FindPortCom.Add(com);
                                        ProgramLog.LogError("Find Ports : " + com);
                                        AddInterfaceFromPortComData(com, name);
                                    }
                                }
                                else if(result.ToString().Contains("Prolific"))
                                {
                                    string com = result.Substring(result.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
                                    string name = result;
                                    if (!FindPortCom.Contains(com))
                                    {
                                        FindPortCom.Add(com);
                                        ProgramLog.LogError("Find Ports : " + com);
                                        AddInterfaceFromPortComData(com, name);
                                    }
                                }
                                else if (result.ToString().Contains("OR-1") || result.ToString().Contains("OR1"))
                                {
                                    string com = result.Substring(result.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
                                    string name = result;
                                    if (!FindPortCom.Contains(com))
                                    {
                                        FindPortCom.Add(com);
                                        ProgramLog.LogError("Find Ports : " + com);
                                        AddInterfaceFromPortComData(com, name);
                                    }
                                }
                                else if (obj.ToString().Contains("USB"))
                                {
                                    string com = result.Substring(result.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
                                    string name = result;
                                    if (!FindPortCom.Contains(com))
                                    {
                                        FindPortCom.Add(com);
                                        ProgramLog.LogError("Find Ports : " + com);
                                        AddInterfaceFromPortComData(com, name);
                                    }
                                }
                            }  
                        }
                    }              
                }
            }
            catch (Exception err)
            {
                ProgramLog.LogError("FindPortsError: " + err.Message);
            }
        }



        /// <summary>
        /// Fills _listOfSearchObjects in a fixed order: WMI ports, the registry driver keys, any
        /// name from SerialPort.GetPortNames not yet listed, network objects, and finally one SDS
        /// object. Serial duplicates are filtered by port name at each step. The method appends
        /// without clearing, so callers clear the list first.
        /// </summary>
        public void DetectInterfaces()
        {
            FindBluetoothPorts();
            FindPorts(@"SYSTEM\CurrentControlSet\services\Serenum\Enum");
            FindPorts(@"SYSTEM\CurrentControlSet\services\usbser\Enum");
            FindPorts(@"SYSTEM\CurrentControlSet\services\silabenm\Enum");
            FindPorts(@"SYSTEM\CurrentControlSet\services\cytetia_cdc_amd64\Enum");
            // Cleared here so the next WMI scan starts empty.
            FindPortCom.Clear();

            string[] serialPortNames = System.IO.Ports.SerialPort.GetPortNames();
            string serialPortsFound = string.Empty;
            foreach (string portFound in serialPortNames)
            {
                serialPortsFound += portFound + " | ";
            }
            ProgramLog.LogInfo("SerialPort.GetPortNames() found ports: " + (serialPortsFound));
            bool isPortFound = false;
            // A port the earlier scans missed is added with its own name as its description, so
            // MeterSearchPriority can only match rules against that name.
            foreach (string name in serialPortNames)
            {
                isPortFound = false;
                foreach (SearchObject searchObject in _listOfSearchObjects)
                {
                    if (searchObject.Type == Meter.InterfaceType.SerialPort && ((SerialPortSearchObject)searchObject).PortName == name)
                    {
                        isPortFound = true;
                        break;
                    }
                }
                if (!isPortFound)
                {
                    AddInterfaceFromPortComData(name, name);
                }
            }

            serialPortsFound = string.Empty;
            foreach (SearchObject port in _listOfSearchObjects)
            {
                serialPortsFound += port.Description + " | ";
            }
            ProgramLog.LogInfo("Ports search list: " + (serialPortsFound));

            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation unicastAddress in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(unicastAddress.Address))
                    {
                        byte[] ipAddressBytes = unicastAddress.Address.GetAddressBytes();
                        if (unicastAddress.IPv4Mask != null)
                        {
                            byte[] ipAddressMaskBytes = unicastAddress.IPv4Mask.GetAddressBytes();
                            byte[] broadcast = new byte[ipAddressBytes.Length];
                            for (int i = 0; i < broadcast.Length; i++)
                            {
                                broadcast[i] = (byte)(ipAddressBytes[i] | (ipAddressMaskBytes[i] ^ 255));
                            }
                            _listOfSearchObjects.Add(new SocketSearchObject(new IPAddress(ipAddressBytes), new IPAddress(broadcast)));
                        }
                    }
                }
            }

            // Exactly one SDS object is appended on every call, whatever hardware is present.
            _listOfSearchObjects.Add(new SDSSearchObject());
        }

        /// <summary>
        /// Starts a meter detection search using all available meters.
        /// </summary>
        /// <returns>
        /// A integer value describing the succession of the start try. 
        /// 0 = Successful!
        /// 504 = No meters found to start a search thread!
        /// </returns>
        public int StartAsyncMeterSearch()
        {
            // A search already running returns 504, the same code as a failed start.
            if (_isMeterDetectionInProgress)
            {
                return 504;
            }

            try
            {
                _isMeterDetectionInProgress = true;
                // State is reset before DetectInterfaces, because that method appends to the
                // search list.
                _listOfDetectionThreads.Clear();
                _listOfSearchObjects.Clear();
                _startedThreads = 0;
                _finishedThreads = 0;

                DetectInterfaces();

                MetersXmlHandler metersHandler = new MetersXmlHandler();

                foreach (SearchObject searchObject in _listOfSearchObjects)
                {
                    // This overload starts threads only for serial and SDS objects; socket objects
                    // from DetectInterfaces get no thread here.
                    if (searchObject.Type == Meter.InterfaceType.SerialPort || searchObject.Type == Meter.InterfaceType.SDS)
                    {
                        Meter.MeterModel model = MeterSearchPriority(searchObject);
                        List<Meter.MeterModel> tempModelList = new List<Meter.MeterModel>();
                        // On the case that a serial searchObject maches with a specific meter, only this is added and the rest are skipped.
                        if (model != Meter.MeterModel.UNKNOWN)
                        {
                            tempModelList.Add(model);
                        }
                        else
                        {
                            // If not match was found, all Interfaced meters are added to search in this port.
                            // Because in other case o USB and other type of port all meter are added like in
                            // SOCKET and SDS meterSearches.
                            tempModelList = metersHandler.ListOfMeterModelsForInterface(searchObject.Type);
                        }

                        // A non-empty model list always creates a thread, even when
                        // CreateMetersList drops every model and passes an empty meter list.
                        if (tempModelList.Count > 0)
                        {
                            // Check out if there is meters associated with the current SearchObject
                            List<Meter> tempMeterList = CreateMetersList(searchObject, tempModelList);
                            // The thread class name is "BriviNia.MeterDetection." plus the
                            // interface type plus "DetectionThread", built with the search object
                            // and meter list. A missing class throws, and the catch returns 504.
                            IMeterDetectionThread tempThread = (IMeterDetectionThread)(Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType("BriviNia.MeterDetection." + searchObject.Type.ToString() + "DetectionThread"), searchObject, tempMeterList));

                            _listOfDetectionThreads.Add(tempThread);
                            // The started count is final before any thread starts, so a thread
                            // that finishes at once cannot make FinishedThreads match an
                            // incomplete count.
                            _startedThreads = _listOfDetectionThreads.Count;
                        }
                    }
                }

                // With no thread, the search ends here. 504 is returned only when a DetectionError
                // handler is attached; otherwise control falls through to return 0.
                if (_listOfDetectionThreads.Count == 0)
                {
                    _isMeterDetectionInProgress = false;

                    if (DetectionError != null)
                    {
                        DetectionError(this, EventArgs.Empty);
                        return 504;
                    }
                }

                // Handlers are attached before StartThread so no event from a started thread is
                // missed.
                foreach (IMeterDetectionThread thread in _listOfDetectionThreads)
                {
                    thread.DetectedMeters += OnThreadDetectedMeter;
                    thread.SearchFinished += OnThreadSearchFinished;

                    thread.StartThread();
                }

                return 0;
            }
            catch (Exception)
            {
                // Any exception from interface detection, reflection or thread start gives 504.
                return 504;
            }

        }

        /// <summary>
        /// Starts a meter detection search using a group definition to filter the search. 
        /// </summary>
        /// <param name="group">MeterGroup obtained from Fetcher.</param>
        public void StartAsyncMeterSearch(DataProviders.Fetcher.MeterGroup group)
        {
            // A running search makes this overload return silently, with no event.
            if (_isMeterDetectionInProgress)
            {
                return;
            }
            _isMeterDetectionInProgress = true;
            _listOfDetectionThreads.Clear();
            _listOfSearchObjects.Clear();
            _startedThreads = 0;
            _finishedThreads = 0;

            DetectInterfaces();
            MetersXmlHandler metersHandler = new MetersXmlHandler();
            List<Meter.MeterModel> groupModels = new List<Meter.MeterModel>();
            // Models allowed by the group, read from the XML handler using the group's integer
            // value.
            groupModels.AddRange(metersHandler.ListOfMeterModelsForGroup((int)group));

            foreach (SearchObject searchObject in _listOfSearchObjects)
            {
                // Unlike the parameterless overload, every search object type is considered here,
                // sockets included.
                Meter.MeterModel model = MeterSearchPriority(searchObject);
                List<Meter.MeterModel> tempModelList = new List<Meter.MeterModel>();
                // On the case that a serial searchObject maches with a specific meter, only this is added and the rest are skipped.
                if (model != Meter.MeterModel.UNKNOWN)
                {
                    tempModelList.Add(model);
                }
                else
                {
                    // If not match was found, all Interfaced meters are added to search in this port.
                    // Because in other case o USB and other type of port all meter are added like in SOCKET and SDS meterSearches.
                    tempModelList = metersHandler.ListOfMeterModelsForInterface(searchObject.Type);
                }

                // Compares the lists of meters Models to have only meters of both lists.
                List<Meter.MeterModel> compareList = new List<Meter.MeterModel>();
                // Keeps the order of tempModelList. Example: a port whose rule matches SeculifeSR,
                // with a group that lacks SeculifeSR, ends with an empty list and gets no thread.
                foreach (Meter.MeterModel innerModel in tempModelList)
                {
                    if (groupModels.Contains(innerModel))
                    {
                        compareList.Add(innerModel);
                    }
                }
                tempModelList = compareList;

                if (tempModelList.Count > 0)
                {
                    // Check out if there is meters associated with the current SearchObject
                    List<Meter> tempMeterList = CreateMetersList(searchObject, tempModelList);
                    IMeterDetectionThread tempThread = (IMeterDetectionThread)(Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType("BriviNia.MeterDetection." + searchObject.Type.ToString() + "DetectionThread"), searchObject, tempMeterList));

                    _listOfDetectionThreads.Add(tempThread);
                    _startedThreads = _listOfDetectionThreads.Count;
                }

            }

            // With no thread, DetectionError fires if it has a handler, and the loop below does
            // nothing; this overload has no return code.
            if (_listOfDetectionThreads.Count == 0)
            {
                _isMeterDetectionInProgress = false;

                if (DetectionError != null)
                {
                    DetectionError(this, EventArgs.Empty);
                }
            }
            foreach (IMeterDetectionThread thread in _listOfDetectionThreads)
            {
                thread.DetectedMeters += OnThreadDetectedMeter;
                thread.SearchFinished += OnThreadSearchFinished;

                thread.StartThread();
            }
        }

        /// <summary>
        /// Starts a meter detection search using a group of meters to filter the search. 
        /// </summary>
        /// <param name="listOfModels">MeterGroup List for filtering.</param>
        public void StartAsyncMeterSearch(List<Meter.MeterModel> listOfModels)
        {
            // Same flow as the group overload, with the caller's model list as the filter in place
            // of the group's models.
            if (_isMeterDetectionInProgress)
            {
                return;
            }
            _isMeterDetectionInProgress = true;
            _listOfDetectionThreads.Clear();
            _listOfSearchObjects.Clear();
            _startedThreads = 0;
            _finishedThreads = 0;

            DetectInterfaces();

            MetersXmlHandler metersHandler = new MetersXmlHandler();

            foreach (SearchObject searchObject in _listOfSearchObjects)
            {
                Meter.MeterModel model = MeterSearchPriority(searchObject);
                List<Meter.MeterModel> tempModelList = new List<Meter.MeterModel>();
                // On the case that a serial searchObject maches with a specific meter, only this is added and the rest are skipped.
                if (model != Meter.MeterModel.UNKNOWN)
                {
                    tempModelList.Add(model);
                }
                else
                {
                    // If not match was found, all Interfaced meters are added to search in this port.
                    // Because in other case o USB and other type of port all meter are added like in
                    // SOCKET and SDS meterSearches.
                    tempModelList = metersHandler.ListOfMeterModelsForInterface(searchObject.Type);
                }

                // Compares the lists of meters Models to have only meters of both lists.
                List<Meter.MeterModel> compareList = new List<Meter.MeterModel>();
                foreach (Meter.MeterModel model2 in tempModelList)
                {
                    // A null listOfModels throws here.
                    if (listOfModels.Contains(model2))
                    {
                        compareList.Add(model2);
                    }
                }
                tempModelList = compareList;

                if (tempModelList.Count > 0)
                {
                    // Check out if there is meters associated with the current SearchObject
                    List<Meter> tempMeterList = CreateMetersList(searchObject, tempModelList);
                    IMeterDetectionThread tempThread = (IMeterDetectionThread)(Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType("BriviNia.MeterDetection." + searchObject.Type.ToString() + "DetectionThread"), searchObject, tempMeterList));

                    _listOfDetectionThreads.Add(tempThread);
                    _startedThreads = _listOfDetectionThreads.Count;
                }

            }

            if (_listOfDetectionThreads.Count == 0)
            {
                _isMeterDetectionInProgress = false;

                if (DetectionError != null)
                {
                    DetectionError(this, EventArgs.Empty);
                }
            }
            foreach (IMeterDetectionThread thread in _listOfDetectionThreads)
            {
                thread.DetectedMeters += OnThreadDetectedMeter;
                thread.SearchFinished += OnThreadSearchFinished;

                thread.StartThread();
            }
        }

        /// <summary>
        /// Aborts al running meter searches.
        /// </summary>
        public void AbortSearch()
        {
            // Takes a lock on the instance, which is a different lock from the _syncRoot used by
            // the thread callbacks.
            lock (this)
            {
                if (!_isMeterDetectionInProgress)
                {
                    return;
                }

                // Handlers are removed before AbortThread, so a thread that reports while stopping
                // no longer adds meters or advances FinishedThreads. The finished count therefore
                // cannot raise SearchFinished a second time.
                foreach (IMeterDetectionThread searchThread in _listOfDetectionThreads)
                {
                    searchThread.DetectedMeters -= OnThreadDetectedMeter;
                    searchThread.SearchFinished -= OnThreadSearchFinished;

                    searchThread.AbortThread();
                }
                _isMeterDetectionInProgress = false;

                if (SearchFinished != null)
                {
                    // Reports the meters gathered so far, including those from earlier searches
                    // still in the list.
                    SearchFinished(this, new DetectedMetersEventArgs(_foundMeters));
                }

            }
        }

        /// <summary>
        /// Counts one finished thread; the FinishedThreads setter ends the search when the count
        /// reaches _startedThreads.
        /// </summary>
        private void OnThreadSearchFinished(object sender, EventArgs e)
        {
            lock (_syncRoot)
            {
                FinishedThreads++;
            }
        }

        /// <summary>
        /// Appends a thread's meters under _syncRoot, then publishes the same list object through
        /// ShareMeter.
        /// </summary>
        private void OnThreadDetectedMeter(object sender, DetectedMetersEventArgs e)
        {
            lock (_syncRoot)
            {
                foreach (Meter detectedMeter in e.DetectedMeters)
                {
                    _foundMeters.Add(detectedMeter);
                }
            }

            // Runs outside the lock, so readers of ShareMeter.avaibleMeters share the list that
            // later reports keep extending.
            ShareMeter.avaibleMeters = _foundMeters;

            // A handler must be attached to MetersDetected, because it is invoked without a null
            // check. The event carries every meter found so far, as Fetcher expects.
            MetersDetected(this, new DetectedMetersEventArgs(_foundMeters));
        }

        /// <summary>
        /// Reads a driver service's Enum key. Its Count value gives the number of entries, named
        /// "0", "1" and so on, each holding a device instance path. For each entry, PortName comes
        /// from that device's Device Parameters key and FriendlyName becomes the description. A
        /// missing service key adds nothing, and a missing Count reads as 0. Example: Count 2 reads
        /// entries "0" and "1".
        /// </summary>
        private void FindPorts(string registryKeyPath)
        {
            // HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\serenum\enum
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryKeyPath, false))
            {
                if (key != null)
                {
                    int count = (int) key.GetValue("Count", 0);
                    for (int i = 0; i < count; i++)
                    {
                        string value = (string) key.GetValue("" + i);
                        // Registry.GetValue returns the empty-string default when the value is
                        // missing and null when the key itself is absent.
                        string portId = (string) Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Enum\" + value + @"\Device parameters", @"PortName", String.Empty);
                        string extendedDescription = (string) Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Enum\" + value, @"FriendlyName", String.Empty);
                        ProgramLog.LogError("Ports Found: " + (portId));

                        AddInterfaceFromPortComData(portId, extendedDescription);
                        
                    }
                }
            }
        }

    }
}
