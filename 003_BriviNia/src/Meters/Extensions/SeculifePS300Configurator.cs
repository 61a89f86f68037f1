/*
 * Configures a serial-connected SeculifePS300 meter in twelve parameter groups. Each group is a
 * dictionary from ConfigurableParameters to the string value to write. The constructor fills every
 * group from the XML handler's defaults. Callers edit the dictionaries through the public
 * properties, then call a Send method to write a group or a Retrieve method to read the meter's
 * current values for it. Each call runs on one worker thread kept in the inherited
 * _operatingThread, and a new call is ignored while that thread is still alive. Writes go through
 * SendConfigWithRetransmision and reads through RetrieveMeterRespond; outcomes come back only as
 * raised events, with read values packed in a TestMemoryNode.
 */
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.Serial;
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Threading;
using static BriviNia.Structures.Base.MemoryStructure;
namespace BriviNia.Meters.Extensions
{
    /// <summary>
    /// Every group repeats the same five members: a property, a default builder, a Retrieve
    /// starter, a Retrieve worker and a Send method. The groups differ in which keys they write,
    /// which fixed read frames they use, and one exception: the Smanual send skips its step value.
    /// All of them share one worker thread and one communication manager, so only one group
    /// operation can run at a time.
    /// </summary>
    public class SeculifePS300Configurator : MeterConfiguratorBase
    {
        /// <summary>
        /// Keys for every group dictionary and for the XML handler's lookups of command text,
        /// default value and value list. Each member belongs to exactly one of the twelve default
        /// dictionaries built in the constructor, so the group a key is added to decides which Send
        /// method writes it.
        /// </summary>
        public enum ConfigurableParameters
        {
            NSR_Rate,
            NSR_Amplitude,
            NSR_Parient,
            NSR_Artifact,
            NSR_Stelevation,
            NSR_SpO2,
            NSR_BaselineImpedance,
            Arrhythmia_Select,
            Arrhythmia_Amplitude,
            Arrhythmia_Artifact,
            Arrhythmia_Stelevation,
            Pacemaker_Select,
            Pacemaker_Amplitude,
            Pacemaker_Artifact,
            Pacemaker_Stelevation,
            Pacemaker_PAMP,
            Pacemaker_PulseWidth,
            Performance_Select,
            Performance_Amplitude,
            Performance_RWaveWidth,
            Respiration_Rate,
            Respiration_Amplitude,
            Temperature,
            Training_Timer,
            Training_Random,
            Training_Grouping,
            Fetal_Mhr,
            Fetal_FHR,
            Fetal_Select,
            Fetal_Triger,
            Cardiac_Select,
            Cardiac_Temperature,
            BloodPressureCH1_Select,
            BloodPressureCH1_Rartifact,
            BloodPressureCH2_Select,
            BloodPressureCH2_Rartifact,
            BloodPressureGroup_Select,

            SmanualChannel,
            SmanualRartifact,
            SmanualStep,

            SautoChannel,
            SautoRartifact,
            SautoStep
        }

        /// <summary>
        /// Turns a reply frame into the value string that the read paths store and the write path
        /// compares against the value it sent.
        /// </summary>
        private SeculifePS300Parser _parser;
        /// <summary>
        /// Builds every outgoing frame: generic frames from a command string, the abort frame, and
        /// the fixed read frames that the Retrieve workers use instead of XML command text.
        /// </summary>
        private SeculifePS300CommandBuilder _commandBuilder;
        /// <summary>
        /// Supplies each parameter's command text, default value and value list. The constructor
        /// needs it before any default builder runs.
        /// </summary>
        private SeculifePS300ParametersXmlHandler _xmlHandler;
        /// <summary>
        /// Values that SendNSRConfiguration writes. The remaining eleven fields follow the same
        /// pattern for their groups. Each field is created once by its default builder and exposed,
        /// not copied, through the matching public property. The Send thread reads the dictionary
        /// while it iterates.
        /// </summary>
        private Dictionary<ConfigurableParameters, string> _nsrTestParameters;
        private Dictionary<ConfigurableParameters, string> _arrhythmiaConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _pacemakerConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _performanceConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _respirationConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _temperatureConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _trainingConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _fetalConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _cardiacConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _bloodPressureConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _smanualConfigurationParameters;
        private Dictionary<ConfigurableParameters, string> _sautoConfigurationParameters;

        /// <summary>
        /// Rejects any meter that is not a SeculifePS300 before building anything. It creates the
        /// three helpers before the default builders because every builder calls _xmlHandler, which
        /// would still be null otherwise. It then casts the meter's DataManager to
        /// SerialPortManager and switches it to iterative sending. That cast throws
        /// InvalidCastException if the data manager is some other type.
        /// </summary>
        public SeculifePS300Configurator(Meter meter) : base(meter)
        {
            if (meter.Model != Meter.MeterModel.SeculifePS300)
            {
                throw new Exception("Meter must be SeculifePS300!");
            }
            // The parser, builder and handler are created per configurator and shared by every
            // group's methods.
            _parser = new SeculifePS300Parser();
            _commandBuilder = new SeculifePS300CommandBuilder();
            _xmlHandler = new SeculifePS300ParametersXmlHandler();


            // Each builder assigns a fresh dictionary to its field, so calling one again would
            // discard values a caller had edited. After the twelve calls, every
            // ConfigurableParameters member has a default.
            CreateDefaultNSRTestParameters();
            CreateDefaultArrhythmiaConfigurationParameters();
            CreateDefaultPacemakerConfigurationParameters();
            CreateDefaultPerformanceConfigurationParameters();
            CreateDefaultRespirationConfigurationParameters();
            CreateDefaultTemperatureConfigurationParameters();
            CreateDefaultTrainingConfigurationParameters();
            CreateDefaultFetalConfigurationParameters();
            CreateDefaultCardiacConfigurationParameters();
            CreateDefaultBloodPressureConfigurationParameters();
            CreateDefaultSmanualConfigurationParameters();
            CreateDefaultSautoConfigurationParameters();

            ((SerialPortManager)meter.SearchObject.DataManager).ChangeSendingType(FetcherSerialPort.SendMethod.Iterative);
        }

        /// <summary>
        /// Passes through the XML handler's value list for one parameter unchanged; nothing is
        /// filtered, added or cached here.
        /// </summary>
        public Dictionary<string, string> RetrieveListOfValues(ConfigurableParameters parameter)
        {
            return _xmlHandler.RetrieveListOfValues(parameter);
        }

        /// <summary>
        /// Reads one parameter by sending its XML command with "?" appended, the same read-back
        /// form SendConfigWithRetransmision uses. It makes a single exchange and returns
        /// string.Empty when that exchange yields null, otherwise the parsed value. Unlike
        /// RetrieveMeterRespond, it neither retries nor catches exceptions from the exchange or the
        /// parser.
        /// </summary>
        private string RetrieveParameter(ConfigurableParameters parameter)
        {
            string command = _xmlHandler.GetCommand(parameter) + "?";
            var respond = ExecuteCommandSynchronously(_commandBuilder.GenerateCommandFrame(command), 3);
            if (respond == null)
            {
                return string.Empty;
            }
            return _parser.ParseDataFrame(respond);
        }

        /// <summary>
        /// Writes "command value" and reads it back with "command?". It repeats while the read-back
        /// text lacks value and fewer than ten attempts have been made. The check is a substring
        /// test, so a reply of "120" satisfies a value of "12". Every Send thread calls this once
        /// per dictionary entry and only keeps the boolean result.
        /// </summary>
        private bool SendConfigWithRetransmision(string command, string value)
        {
            // read starts empty so the loop body always runs at least once before the condition is
            // tested.
            string read = "";
            int i = 0;
            do
            {
                // The write frame joins command and value with one space; for example, command "X"
                // with value "5" gives the text "X 5" before framing.
                _communicationManager.Send(_commandBuilder.GenerateCommandFrame(command + " " + value));
                // The 50 ms pause separates the write from the read-back exchange that follows.
                System.Threading.Thread.Sleep(50);
                // Each read-back is itself up to ten tries with 500 ms sleeps. One attempt
                // therefore takes between about 550 ms and 5.05 s, and ten attempts can reach
                // about 50.5 s plus exchange time.
                read = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(command + "?"));
                i++;
            }
            while (!read.Contains(value) && i < 10);
            // Returns true when the loop ended with i below 10. A match on the second attempt
            // leaves i = 2 and returns true; ten read-backs without a match leave i = 10 and
            // return false.
            return i < 10;
        }

        /// <summary>
        /// Sends the builder's abort frame and waits on its exchange, discarding any reply. Every
        /// Retrieve worker calls it right after opening communication and before its first read.
        /// </summary>
        private void OperationAbort()
        {
            ExecuteCommandSynchronously(_commandBuilder.GetAbortFrame());
        }

        /// <summary>
        /// Repeats the exchange for frame until the parser yields a non-empty string or ten tries
        /// pass, returning string.Empty in the latter case. Any exception from the exchange or the
        /// parse is swallowed and counts as a try. The 500 ms sleep follows every try, including a
        /// successful one. A reply on the first try therefore still costs at least 500 ms, and ten
        /// failures cost at least 5 s.
        /// </summary>
        private string RetrieveMeterRespond(DataFrame frame)
        {
            int i = 0;
            string result = string.Empty;
            while (string.IsNullOrEmpty(result) && i < 10)
            {
                try
                {
                    result = _parser.ParseDataFrame(ExecuteCommandSynchronously(frame));
                }
                catch (Exception e) { }
                i++;
                Thread.Sleep(500);
            }
            return result;
        }

        /// <summary>
        /// Returns the live dictionary, so callers may change values in place before calling
        /// SendNSRConfiguration. The setter replaces it outright. An empty replacement makes the
        /// send report completion without writing anything. A null replacement makes the send's
        /// loop throw, which it reports as OperationInterrupted.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> NSRConfigurationParameters
        {
            get { return _nsrTestParameters; }
            set { _nsrTestParameters = value; }
        }

        /// <summary>
        /// Builds the seven NSR entries from the XML defaults. Dictionary.Add throws on a repeated
        /// key, so each parameter must be added only once here.
        /// </summary>
        private void CreateDefaultNSRTestParameters()
        {
            _nsrTestParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Amplitude);
            _nsrTestParameters.Add(ConfigurableParameters.NSR_Amplitude, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Artifact);
            _nsrTestParameters.Add(ConfigurableParameters.NSR_Artifact, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_BaselineImpedance);
            _nsrTestParameters.Add(ConfigurableParameters.NSR_BaselineImpedance, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Parient);
            _nsrTestParameters.Add(ConfigurableParameters.NSR_Parient, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Rate);
            _nsrTestParameters.Add(ConfigurableParameters.NSR_Rate, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_SpO2);
            _nsrTestParameters.Add(ConfigurableParameters.NSR_SpO2, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Stelevation);
            _nsrTestParameters.Add(ConfigurableParameters.NSR_Stelevation, parameter);

        }

        /// <summary>
        /// Starts the NSR read worker unless the previous operation's thread is still alive. Any
        /// thread state other than Stopped counts as busy, and a busy call returns without raising
        /// any event. _isMarkedForAbort is cleared before the new thread is created.
        /// </summary>
        public void RetrieveCurrentNSRConfig()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentNSRConfigThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. It opens communication, sends the abort frame, then reads
        /// seven NSR values one after another into a TestMemoryNode of type NSRConfiguration. An
        /// unanswered value is stored as string.Empty and does not stop the sequence. With seven
        /// reads and at least one 500 ms sleep each, the worker takes at least 3.5 s.
        /// </summary>
        private void RetrieveCurrentNSRConfigThread()
        {
            // If communication cannot start, the worker raises SerialPortError and ends without
            // calling StopCommunication.
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            // The abort exchange comes before the first read in every Retrieve worker.
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetNSRAmplitude());
            TestMemoryNode test = new TestMemoryNode();
            // Evaluation is set to PASS before any value is read, and none of the readings change
            // it.
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.NSRConfiguration;
            // Readings are collected here under their ResultIdentificator keys and only copied
            // into the node after all seven reads.
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.NSRAmplitude, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetNSRBaselineImpedance());
            readValues.Add(ResultIdentificator.NSRBaselineImpedance, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetNSRECGArtifact());
            readValues.Add(ResultIdentificator.NSRECGArtifact, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetNSRPatientMode());
            readValues.Add(ResultIdentificator.NSRPatientMode, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetNSRRateBPM());
            readValues.Add(ResultIdentificator.NSRRateBPM, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetNSRSpO2());
            readValues.Add(ResultIdentificator.NSRSpO2, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetNSRSTElevation());
            readValues.Add(ResultIdentificator.NSRSTElevation, meterRespond);

            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            // Copies each reading unless the node already holds that key, in which case the node's
            // existing entry is kept.
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            // StopCommunication returns before the results event is raised, so event handlers run
            // after communication has been closed.
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes every NSR entry on a worker thread. Unlike the Retrieve starters, it opens
        /// communication on the caller's thread first, so a SerialPortError is raised there and no
        /// thread is created. The thread reports SendConfig completion only if every entry
        /// verified. Otherwise it reports OperationError after all entries have still been tried,
        /// or OperationInterrupted if an exception escaped. StopCommunication runs in the finally
        /// block on each of these paths.
        /// </summary>
        public void SendNSRConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            // The flag is cleared only after communication has started, so a failed start leaves
            // it as it was.
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // Each key's command text comes from the XML handler and its value from the
                    // live dictionary. Adding or removing keys from another thread during this
                    // loop makes the enumeration throw, which ends in OperationInterrupted.
                    foreach (var parameter in _nsrTestParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _nsrTestParameters[parameter]))
                        {
                            // A failed entry only clears success; the loop goes on and still
                            // writes the remaining entries.
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the XML lookup, the frame builder or the exchanges lands
                    // here.
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Same live-dictionary rules as NSRConfigurationParameters. In-place edits are seen by the
        /// next SendArrhythmiaConfiguration; an empty dictionary reports completion and null
        /// reports OperationInterrupted.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> ArrhythmiaConfigurationParameters
        {
            get { return _arrhythmiaConfigurationParameters; }
            set { _arrhythmiaConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds the four Arrhythmia defaults: Arrhythmia_Amplitude, Arrhythmia_Artifact,
        /// Arrhythmia_Select and Arrhythmia_Stelevation.
        /// </summary>
        private void CreateDefaultArrhythmiaConfigurationParameters()
        {
            _arrhythmiaConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Amplitude);
            _arrhythmiaConfigurationParameters.Add(ConfigurableParameters.Arrhythmia_Amplitude, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Artifact);
            _arrhythmiaConfigurationParameters.Add(ConfigurableParameters.Arrhythmia_Artifact, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Select);
            _arrhythmiaConfigurationParameters.Add(ConfigurableParameters.Arrhythmia_Select, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Stelevation);
            _arrhythmiaConfigurationParameters.Add(ConfigurableParameters.Arrhythmia_Stelevation, parameter);
        }

        /// <summary>
        /// Same busy check and flag reset as RetrieveCurrentNSRConfig; starts
        /// RetrieveCurrentArrhythmiaConfigurationThread.
        /// </summary>
        public void RetrieveArrhythmiaConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentArrhythmiaConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads four arrhythmia values through fixed builder frames rather than the XML commands
        /// the send path uses. The readings go into a node of type ArrhythmiaConfiguration. Four
        /// reads mean at least 2 s of sleeps after the abort exchange.
        /// </summary>
        private void RetrieveCurrentArrhythmiaConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetArrhythmiaAmplitude());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.ArrhythmiaConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            // The first reading is stored under ArrhythmiaAmplitude; each later read overwrites
            // meterRespond only after the previous value was added.
            readValues.Add(ResultIdentificator.ArrhythmiaAmplitude, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetArrhythmiaECGArtifact());
            readValues.Add(ResultIdentificator.ArrhythmiaECGArtifact, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetArrhythmiaGroupWaveform());
            readValues.Add(ResultIdentificator.ArrhythmiaGroupWaveform, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetArrhythmiaSTElevation());
            readValues.Add(ResultIdentificator.ArrhythmiaSTElevation, meterRespond);

            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the four arrhythmia entries with the same flow as SendNSRConfiguration:
        /// communication starts on the caller's thread, each entry is verified by read-back, and
        /// one overall completion or error event is raised.
        /// </summary>
        public void SendArrhythmiaConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    foreach (var parameter in _arrhythmiaConfigurationParameters.Keys)
                    {
                        // The command for each key is looked up per entry, so the XML handler
                        // decides what text is sent for Arrhythmia_Select and the other keys.
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _arrhythmiaConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Pacemaker dictionary; SendPacemakerConfiguration writes whatever it holds when that
        /// thread iterates, and null makes that send report OperationInterrupted.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> PacemakerConfigurationParameters
        {
            get { return _pacemakerConfigurationParameters; }
            set { _pacemakerConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds six Pacemaker defaults, including Pacemaker_PAMP and Pacemaker_PulseWidth, making
        /// this the second-largest group after NSR.
        /// </summary>
        private void CreateDefaultPacemakerConfigurationParameters()
        {
            _pacemakerConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Amplitude);
            _pacemakerConfigurationParameters.Add(ConfigurableParameters.Pacemaker_Amplitude, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Artifact);
            _pacemakerConfigurationParameters.Add(ConfigurableParameters.Pacemaker_Artifact, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_PAMP);
            _pacemakerConfigurationParameters.Add(ConfigurableParameters.Pacemaker_PAMP, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_PulseWidth);
            _pacemakerConfigurationParameters.Add(ConfigurableParameters.Pacemaker_PulseWidth, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Select);
            _pacemakerConfigurationParameters.Add(ConfigurableParameters.Pacemaker_Select, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Stelevation);
            _pacemakerConfigurationParameters.Add(ConfigurableParameters.Pacemaker_Stelevation, parameter);
        }

        /// <summary>
        /// Starts RetrieveCurrentPacemakerConfigurationThread unless an operation thread is still
        /// alive, in which case it returns silently.
        /// </summary>
        public void RetrievePacemakerConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentPacemakerConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads six pacemaker values after the abort exchange, at least 3 s of sleeps in all, into
        /// a node of type PacemakerConfiguration. The six ResultIdentificator keys are fixed here,
        /// so an empty reply still produces its key with string.Empty.
        /// </summary>
        private void RetrieveCurrentPacemakerConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetPacemakerAmplitude());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.PacemakerConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.PacemakerAmplitude, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetPacemakerECGArtifact());
            readValues.Add(ResultIdentificator.PacemakerECGArtifact, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetPacemakerPulseAmplitude());
            readValues.Add(ResultIdentificator.PacemakerPulseAmplitude, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetPacemakerPulseWidth());
            readValues.Add(ResultIdentificator.PacemakerPulseWidth, meterRespond);
            // The selected-output reading comes fifth, after the pulse width; the order only
            // matters for timing, since results are keyed.
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetPacemakerSelectedOutput());
            readValues.Add(ResultIdentificator.PacemakerSelectedOutput, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetPacemakerSTElevation());
            readValues.Add(ResultIdentificator.PacemakerSTElevation, meterRespond);

            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the six pacemaker entries, verifying each by read-back. With six entries the
        /// worst case is about 303 s (6 × 50.5 s) before OperationError is raised.
        /// </summary>
        public void SendPacemakerConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    foreach (var parameter in _pacemakerConfigurationParameters.Keys)
                    {
                        // Each entry is written and verified independently, so a value that never
                        // appears in its read-back does not keep later entries from being sent.
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _pacemakerConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Performance dictionary, shared with SendPerformanceConfiguration; replacing it
        /// between calls changes what the next send writes.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> PerformanceConfigurationParameters
        {
            get { return _performanceConfigurationParameters; }
            set { _performanceConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds three Performance defaults: Performance_Amplitude, Performance_RWaveWidth and
        /// Performance_Select.
        /// </summary>
        private void CreateDefaultPerformanceConfigurationParameters()
        {
            _performanceConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Amplitude);
            _performanceConfigurationParameters.Add(ConfigurableParameters.Performance_Amplitude, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_RWaveWidth);
            _performanceConfigurationParameters.Add(ConfigurableParameters.Performance_RWaveWidth, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Select);
            _performanceConfigurationParameters.Add(ConfigurableParameters.Performance_Select, parameter);
        }

        /// <summary>
        /// Starts RetrieveCurrentPerformanceConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrievePerformanceConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentPerformanceConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads three performance values after the abort exchange, taking at least 1.5 s of
        /// sleeps. The results are stored in a node of type PerformanceWaveformConfiguration.
        /// </summary>
        private void RetrieveCurrentPerformanceConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetPerformanceWaveformAmplitude());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.PerformanceWaveformConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.PerformanceWaveformAmplitude, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetPerformanceWaveformRWaveWidth());
            readValues.Add(ResultIdentificator.PerformanceWaveformRWaveWidth, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetPerformanceWaveformOutput());
            readValues.Add(ResultIdentificator.PerformanceWaveformOutput, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the three performance entries with read-back verification; a SerialPortError on
        /// start is raised on the caller's thread and no worker is created.
        /// </summary>
        public void SendPerformanceConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // Only the keys present in the dictionary at this moment are written, so a key
                    // a caller removed is skipped entirely.
                    foreach (var parameter in _performanceConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _performanceConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Respiration dictionary; it holds two entries by default.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> RespirationConfigurationParameters
        {
            get { return _respirationConfigurationParameters; }
            set { _respirationConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds two Respiration defaults: Respiration_Amplitude and Respiration_Rate.
        /// </summary>
        private void CreateDefaultRespirationConfigurationParameters()
        {
            _respirationConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Respiration_Amplitude);
            _respirationConfigurationParameters.Add(ConfigurableParameters.Respiration_Amplitude, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Respiration_Rate);
            _respirationConfigurationParameters.Add(ConfigurableParameters.Respiration_Rate, parameter);
        }

        /// <summary>
        /// Starts RetrieveCurrentRespirationConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveRespirationConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentRespirationConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads three respiration values, one more than the dictionary holds. GetRespirationLead
        /// fills RespirationLead, which has no matching ConfigurableParameters key, so it can be
        /// read but not written by this class. The three sleeps add up to at least 1.5 s.
        /// </summary>
        private void RetrieveCurrentRespirationConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetRespirationAmplitude());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.RespirationConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.RespirationAmplitude, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetRespirationRateBrPM());
            readValues.Add(ResultIdentificator.RespirationRateBrPM, meterRespond);
            // This third read has no counterpart in SendRespirationConfiguration.
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetRespirationLead());
            readValues.Add(ResultIdentificator.RespirationLead, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the two respiration entries; the lead value read by the Retrieve worker is not
        /// part of this send.
        /// </summary>
        public void SendRespirationConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // The loop covers only Respiration_Amplitude and Respiration_Rate unless a
                    // caller has added other keys to the dictionary.
                    foreach (var parameter in _respirationConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _respirationConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Temperature dictionary holding the single Temperature entry.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> TemperatureConfigurationParameters
        {
            get { return _temperatureConfigurationParameters; }
            set { _temperatureConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds the one-entry Temperature group.
        /// </summary>
        private void CreateDefaultTemperatureConfigurationParameters()
        {
            _temperatureConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Temperature);
            _temperatureConfigurationParameters.Add(ConfigurableParameters.Temperature, parameter);
        }

        /// <summary>
        /// Starts RetrieveCurrentTemperatureConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveTemperatureConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentTemperatureConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads the single temperature value after the abort exchange, at least 0.5 s of sleep.
        /// The node's TestType is Temperature, not a Configuration variant like every other group
        /// here.
        /// </summary>
        private void RetrieveCurrentTemperatureConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            // The builder method name is used as spelled; this is the only read frame in the
            // group.
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetTempreature());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.Temperature;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.Temperature, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the one temperature entry. The completion or error event therefore reflects just
        /// that value's read-back check.
        /// </summary>
        public void SendTemperatureConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {


                    var success = true;
                    // With one default key, a single SendConfigWithRetransmision call decides
                    // success.
                    foreach (var parameter in _temperatureConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _temperatureConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Training dictionary with three entries by default.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> TrainingConfigurationParameters
        {
            get { return _trainingConfigurationParameters; }
            set { _trainingConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds three Training defaults: Training_Grouping, Training_Random and Training_Timer.
        /// </summary>
        private void CreateDefaultTrainingConfigurationParameters()
        {
            _trainingConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Training_Grouping);
            _trainingConfigurationParameters.Add(ConfigurableParameters.Training_Grouping, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Training_Random);
            _trainingConfigurationParameters.Add(ConfigurableParameters.Training_Random, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Training_Timer);
            _trainingConfigurationParameters.Add(ConfigurableParameters.Training_Timer, parameter);
        }

        /// <summary>
        /// Starts RetrieveCurrentTrainingConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveTrainingConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentTrainingConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads four training values into a node of type TrainingConfiguration, taking at least 2
        /// s of sleeps. GetTrainingSubset fills TrainingSubset, which has no ConfigurableParameters
        /// key, so that value is read but never written by this class.
        /// </summary>
        private void RetrieveCurrentTrainingConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetTrainingGrouping());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.TrainingConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.TrainingGrouping, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetTrainingRandom());
            readValues.Add(ResultIdentificator.TrainingRandom, meterRespond);
            // The subset reading is the extra value with no dictionary entry.
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetTrainingSubset());
            readValues.Add(ResultIdentificator.TrainingSubset, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetTrainingTimer());
            readValues.Add(ResultIdentificator.TrainingTimer, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the three training entries with read-back verification. The subset value read by
        /// the worker is not among them.
        /// </summary>
        public void SendTrainingConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // Enumerates Training_Grouping, Training_Random and Training_Timer, plus any
                    // key a caller added.
                    foreach (var parameter in _trainingConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _trainingConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Fetal dictionary with four entries by default.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> FetalConfigurationParameters
        {
            get { return _fetalConfigurationParameters; }
            set { _fetalConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds four Fetal defaults: Fetal_FHR, Fetal_Mhr, Fetal_Select and Fetal_Triger.
        /// </summary>
        private void CreateDefaultFetalConfigurationParameters()
        {
            _fetalConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Fetal_FHR);
            _fetalConfigurationParameters.Add(ConfigurableParameters.Fetal_FHR, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Fetal_Mhr);
            _fetalConfigurationParameters.Add(ConfigurableParameters.Fetal_Mhr, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Fetal_Select);
            _fetalConfigurationParameters.Add(ConfigurableParameters.Fetal_Select, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Fetal_Triger);
            _fetalConfigurationParameters.Add(ConfigurableParameters.Fetal_Triger, parameter);
        }

        /// <summary>
        /// Starts RetrieveCurrentFetalConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveFetalConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentFetalConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads four fetal values after the abort exchange, taking at least 2 s of sleeps. The
        /// results go into a node of type FetalConfiguration.
        /// </summary>
        private void RetrieveCurrentFetalConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetFetalFHR());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.FetalConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.FetalFHR, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetFetalMHR());
            readValues.Add(ResultIdentificator.FetalMHR, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetFetalSelect());
            readValues.Add(ResultIdentificator.FetalSelect, meterRespond);
            // The trigger reading is stored under FetalTrigger, while the dictionary key keeps the
            // Fetal_Triger spelling.
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetFetalTrigger());
            readValues.Add(ResultIdentificator.FetalTrigger, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the four fetal entries. Each is verified on its own, and one overall completion
        /// or error event follows.
        /// </summary>
        public void SendFetalConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // Entries whose read-back never contains the written value make the whole
                    // operation report OperationError, though the other entries may have been
                    // written.
                    foreach (var parameter in _fetalConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _fetalConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Cardiac dictionary with two entries by default.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> CardiacConfigurationParameters
        {
            get { return _cardiacConfigurationParameters; }
            set { _cardiacConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds two Cardiac defaults: Cardiac_Select and Cardiac_Temperature.
        /// </summary>
        private void CreateDefaultCardiacConfigurationParameters()
        {
            _cardiacConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Cardiac_Select);
            _cardiacConfigurationParameters.Add(ConfigurableParameters.Cardiac_Select, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Cardiac_Temperature);
            _cardiacConfigurationParameters.Add(ConfigurableParameters.Cardiac_Temperature, parameter);
        }

        /// <summary>
        /// Starts RetrieveCurrentCardiacConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveCardiacConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveCurrentCardiacConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads two cardiac values after the abort exchange, taking at least 1 s of sleeps, into a
        /// node of type CardiacConfiguration. The injectate-temperature reading is taken first.
        /// </summary>
        private void RetrieveCurrentCardiacConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetCardiacOutputInjectateTemperature());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.CardiacConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.CardiacOutputInjectateTemperature, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetCardiacOutputSelectOutput());
            readValues.Add(ResultIdentificator.CardiacOutputSelectOutput, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the two cardiac entries with read-back verification.
        /// </summary>
        public void SendCardiacConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // The write order follows dictionary enumeration, independent of the read
                    // order used by the Retrieve worker.
                    foreach (var parameter in _cardiacConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _cardiacConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live BloodPressure dictionary with five entries by default, covering two channels and a
        /// group selection.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> BloodPressureConfigurationParameters
        {
            get { return _bloodPressureConfigurationParameters; }
            set { _bloodPressureConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds five BloodPressure defaults: select and Rartifact values for CH1 and CH2, plus
        /// BloodPressureGroup_Select.
        /// </summary>
        private void CreateDefaultBloodPressureConfigurationParameters()
        {
            _bloodPressureConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.BloodPressureCH1_Rartifact);
            _bloodPressureConfigurationParameters.Add(ConfigurableParameters.BloodPressureCH1_Rartifact, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.BloodPressureCH1_Select);
            _bloodPressureConfigurationParameters.Add(ConfigurableParameters.BloodPressureCH1_Select, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.BloodPressureCH2_Rartifact);
            _bloodPressureConfigurationParameters.Add(ConfigurableParameters.BloodPressureCH2_Rartifact, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.BloodPressureCH2_Select);
            _bloodPressureConfigurationParameters.Add(ConfigurableParameters.BloodPressureCH2_Select, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.BloodPressureGroup_Select);
            _bloodPressureConfigurationParameters.Add(ConfigurableParameters.BloodPressureGroup_Select, parameter);
        }

        /// <summary>
        /// Starts RetrieveBloodPressureConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveBloodPressureConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveBloodPressureConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads five blood pressure values, group selection first and then each channel's artifact
        /// and output, taking at least 2.5 s of sleeps. The results go into a node of type
        /// BloodPressureConfiguration.
        /// </summary>
        private void RetrieveBloodPressureConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            // The group selection is read before the per-channel values.
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetBloodPressureGroupSelect());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.BloodPressureConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.BloodPressureGroup, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetBPC1RespirationArtifact());
            readValues.Add(ResultIdentificator.BPCh1RespirationArtifact, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetBPC1SelectedOutput());
            readValues.Add(ResultIdentificator.BPCh1SelectedOutput, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetBPC2RespirationArtifact());
            readValues.Add(ResultIdentificator.BPCh2RespirationArtifact, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetBPC2SelectedOutput());
            readValues.Add(ResultIdentificator.BPCh2SelectedOutput, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the five blood pressure entries; the worst case before OperationError is about
        /// 252.5 s (5 × 50.5 s).
        /// </summary>
        public void SendBloodPressureConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // Channel and group entries are written in dictionary enumeration order; a
                    // failure on one does not stop the others.
                    foreach (var parameter in _bloodPressureConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _bloodPressureConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Smanual dictionary. It holds SmanualStep, but SendSmanualConfiguration does not
        /// write that entry.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> SmanualConfigurationParameters
        {
            get { return _smanualConfigurationParameters; }
            set { _smanualConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds three Smanual defaults: SmanualChannel, SmanualRartifact and SmanualStep.
        /// </summary>
        private void CreateDefaultSmanualConfigurationParameters()
        {
            _smanualConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.SmanualChannel);
            _smanualConfigurationParameters.Add(ConfigurableParameters.SmanualChannel, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.SmanualRartifact);
            _smanualConfigurationParameters.Add(ConfigurableParameters.SmanualRartifact, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.SmanualStep);
            _smanualConfigurationParameters.Add(ConfigurableParameters.SmanualStep, parameter);
        }

        /// <summary>
        /// Starts RetrieveSmanualConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveSmanualConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveSmanualConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads three Smanual values, including the step, into a node of type
        /// SmanualConfiguration; the three sleeps add up to at least 1.5 s.
        /// </summary>
        private void RetrieveSmanualConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetSmanualChannel());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.SmanualConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.SmanualChannel, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetSmanualRartifact());
            readValues.Add(ResultIdentificator.SmanualRartifact, meterRespond);
            // The step value is read back here even though the send path leaves it out.
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetSmanualStep());
            readValues.Add(ResultIdentificator.SmanualStep, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes the Smanual entries except SmanualStep, using the same start, verification and
        /// event flow as the other Send methods.
        /// </summary>
        public void SendSmanualConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    foreach (var parameter in _smanualConfigurationParameters.Keys)
                    {
                        // The && test short-circuits for SmanualStep, so
                        // SendConfigWithRetransmision is not called for it and success is left
                        // unchanged. For example, a dictionary holding only SmanualStep reports
                        // completion without writing anything.
                        if (parameter != ConfigurableParameters.SmanualStep && !SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _smanualConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }

        /// <summary>
        /// Live Sauto dictionary; unlike Smanual, every entry including the step is written by its
        /// Send method.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> SautoConfigurationParameters
        {
            get { return _sautoConfigurationParameters; }
            set { _sautoConfigurationParameters = value; }
        }

        /// <summary>
        /// Builds three Sauto defaults: SautoChannel, SautoRartifact and SautoStep.
        /// </summary>
        private void CreateDefaultSautoConfigurationParameters()
        {
            _sautoConfigurationParameters = new Dictionary<ConfigurableParameters, string>();
            string parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.SautoChannel);
            _sautoConfigurationParameters.Add(ConfigurableParameters.SautoChannel, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.SautoRartifact);
            _sautoConfigurationParameters.Add(ConfigurableParameters.SautoRartifact, parameter);
            parameter = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.SautoStep);
            _sautoConfigurationParameters.Add(ConfigurableParameters.SautoStep, parameter);
        }

        /// <summary>
        /// Starts RetrieveSautoConfigurationThread when no operation thread is alive.
        /// </summary>
        public void RetrieveSautoConfigurationParameters()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RetrieveSautoConfigurationThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads three Sauto values after the abort exchange, taking at least 1.5 s of sleeps, into
        /// a node of type SautoConfiguration.
        /// </summary>
        private void RetrieveSautoConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            OperationAbort();
            string meterRespond = RetrieveMeterRespond(_commandBuilder.GetSautoChannel());
            TestMemoryNode test = new TestMemoryNode();
            test.Evaluation = Evaluate.PASS;
            test.NodeType = NodeType.Test;
            test.TestType = TestType.SautoConfiguration;
            Dictionary<ResultIdentificator, string> readValues = new Dictionary<ResultIdentificator, string>();
            readValues.Add(ResultIdentificator.SautoChannel, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetSautoRartifact());
            readValues.Add(ResultIdentificator.SautoRartifact, meterRespond);
            meterRespond = RetrieveMeterRespond(_commandBuilder.GetSautoStep());
            readValues.Add(ResultIdentificator.SautoStep, meterRespond);
            if (test == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var parameter in readValues)
            {
                if (!test.MeasurementResults.ContainsKey(parameter.Key))
                {
                    test.MeasurementResults.Add(parameter.Key, parameter.Value);
                }
            }
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(test);
        }

        /// <summary>
        /// Writes all Sauto entries, SautoStep included. This is where it differs from
        /// SendSmanualConfiguration, which skips its step key.
        /// </summary>
        public void SendSautoConfiguration()
        {
            if (_operatingThread != null && _operatingThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }

            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            _isMarkedForAbort = false;
            _operatingThread = new Thread(() =>
            {
                try
                {
                    var success = true;
                    // No key is excluded here, so all three defaults are written and each must
                    // verify for completion to be raised.
                    foreach (var parameter in _sautoConfigurationParameters.Keys)
                    {
                        if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(parameter), _sautoConfigurationParameters[parameter]))
                        {
                            success = false;
                        }
                    }
                    if (success)
                    {
                        RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                    }
                    else
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                    }
                }
                catch (Exception e)
                {
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                }
                finally
                {
                    _communicationManager.StopCommunication();
                }
            });
            _operatingThread.Start();
        }
    }
}
