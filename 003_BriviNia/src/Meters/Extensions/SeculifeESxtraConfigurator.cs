/*
 * Reads and writes settings of the meter model the constructor checks for, using the communication
 * manager inherited from MeterConfiguratorBase. Defaults for the RFMeasure, CQM and RFL groups
 * come from the XML handler at construction and are kept in dictionaries that callers can read or
 * replace through the configuration properties. Send methods write each entry as its command plus
 * value, and Retrieve methods query each setting or reading by appending "?" and gather the
 * replies into a TestMemoryNode. Both kinds run on one worker thread at a time and report through
 * the base class events, while the Start methods send a mode command on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BriviNia.Structures.Base;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters.Extensions
{
    public class SeculifeESxtraConfigurator : MeterConfiguratorBase
    {
        /// <summary>
        /// Each member is a key for the XML handler, which supplies its default value, its list of
        /// values and its command text; RFMeasure_ members fill _rfConfiguration, CQM_ members
        /// _cqmConfiguration and RFL_ members _rflConfiguration.
        /// </summary>
        public enum ConfigurableParameters
        {
            RFMeasure_Load_Mode,
            RFMeasure_Load_Internal,
            RFMeasure_Load_External,
            RFMeasure_INPut_RANGe,
            RFMeasure_INPut_MODE,
            RFMeasure_INPut_TYPE,
            CQM_Load,
            CQM_COHM,
            CQM_POHM,
            RFL_Load_Mode,
            RFL_Load_Internal,
            RFL_Load_External,
            RFL_INPut_RANGe,
            RFL_INPut_MODE
        }

        private SeculifeESxtraParser _parser;
        private SeculifeESxtraCommandBuilder _commandBuilder;
        private SeculifeESxtraParametersXmlHandler _xmlHandler;

        /// <summary>
        /// Holds two dictionaries: index 0 has the load settings and index 1 the input settings,
        /// and Send walks the list in order, so the load group is written before the input group.
        /// </summary>
        private List<Dictionary<ConfigurableParameters, string>> _rfConfiguration;
        private Dictionary<ConfigurableParameters, string> _cqmConfiguration;
        /// <summary>
        /// Same two-group layout as _rfConfiguration, but its input group has no INPut_TYPE entry.
        /// </summary>
        private List<Dictionary<ConfigurableParameters, string>> _rflConfiguration;

        public SeculifeESxtraConfigurator(Meter meter) : base(meter)
        {
            // The base constructor has already run at this point, so the shared manager's timeout
            // is changed even for a rejected meter.
            if (meter.Model != Meter.MeterModel.SeculifeESxtra)
            {
                throw new Exception("Meter must be Seculife ESxtra");
            }

            _parser = new SeculifeESxtraParser();
            _commandBuilder = new SeculifeESxtraCommandBuilder();
            _xmlHandler = new SeculifeESxtraParametersXmlHandler();

            // The defaults are read through _xmlHandler, so these calls have to come after it is
            // created.
            CreateDefaultRFMeasureParameters();
            CreateDefaultCQMMeasureParameters();
            CreateDefaultRFLeakageParameters();
        }

        public Dictionary<string, string> RetrieveListOfValues(ConfigurableParameters parameter)
        {
            // Answered by the XML handler alone; nothing is sent to the meter.
            return _xmlHandler.RetrieveListOfValues(parameter);
        }

        /// <summary>
        /// Sends one query and returns the parsed reply, making at most two attempts while the
        /// reply is empty or "??" and pausing 5 ms after each attempt. Exceptions from sending or
        /// parsing are swallowed and still count as an attempt, so after two failures the caller
        /// receives the empty string or "??" and stores it as the value.
        /// </summary>
        private string RetrieveMeterRespond(DataFrame frame)
        {
            int retries = 0;
            string execResult = string.Empty;
            while ((string.IsNullOrEmpty(execResult) || execResult == "??") && retries < 2)
            {
                try
                {
                    execResult = _parser.ParseDataFrame(ExecuteCommandSynchronously(frame));
                    // Only the text before the first CRLF is kept, so "12.5\r\n" becomes "12.5"; a
                    // reply that is exactly "\r\n" has length 2, is left unchanged and, being
                    // non-empty, ends the retry loop.
                    if (execResult.Contains("\r\n"))
                    {
                        if (execResult.Length > 2)
                        {
                            execResult = execResult.Remove(execResult.IndexOf("\r\n"));
                        }
                    }
                }
                catch (Exception) { }
                retries += 1;
                Thread.Sleep(5);
            }

            return execResult;
        }

        /// <summary>
        /// Writes a setting as "command value" and resends while the parsed reply is "??", up to 10
        /// transmissions. It returns true only when the loop ends before the tenth transmission. A
        /// null reply leaves response at its previous value; on the first pass that value is empty,
        /// which ends the loop after one transmission and returns true.
        /// </summary>
        private bool SendConfigWithRetransmision(string command, string value)
        {
            byte[] responseData;
            string response = "";
            int timesTransmited = 0;

            do
            {
                // With a command text C and value V, the frame is built from "C V"; the query form
                // used by Retrieve is "C?".
                if ((responseData = ExecuteCommandSynchronously(_commandBuilder.GenerateCommandFrame(command + " " + value))) != null)
                {
                    response = _parser.ParseDataFrame(responseData);
                }
                timesTransmited++;
            } while (response == "??" && timesTransmited < 10);

            return timesTransmited < 10;
        }

        #region Get and set RF Measurement configuration

        /// <summary>
        /// The getter hands out the live list, so edits to it change what the next
        /// SendRFMeasureParameters writes. The setter keeps the caller's reference, and a null list
        /// makes the next send raise OperationInterrupted, because the foreach over it throws
        /// inside the worker's try.
        /// </summary>
        public List<Dictionary<ConfigurableParameters, string>> RFConfiguration
        {
            get
            {
                return _rfConfiguration;
            }
            set
            {
                _rfConfiguration = value;
            }
        }

        /// <summary>
        /// Replaces any current list with two freshly built groups, a load group with three entries
        /// and an input group with three entries, all filled with XML defaults.
        /// </summary>
        private void CreateDefaultRFMeasureParameters()
        {
            _rfConfiguration = new List<Dictionary<ConfigurableParameters, string>>();

            Dictionary<ConfigurableParameters, string> loadConfig = new Dictionary<ConfigurableParameters, string>();

            string mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFMeasure_Load_Mode);
            loadConfig.Add(ConfigurableParameters.RFMeasure_Load_Mode, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFMeasure_Load_Internal);
            loadConfig.Add(ConfigurableParameters.RFMeasure_Load_Internal, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFMeasure_Load_External);
            loadConfig.Add(ConfigurableParameters.RFMeasure_Load_External, mode);

            _rfConfiguration.Add(loadConfig);

            loadConfig = new Dictionary<ConfigurableParameters, string>();

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFMeasure_INPut_TYPE);
            loadConfig.Add(ConfigurableParameters.RFMeasure_INPut_TYPE, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFMeasure_INPut_RANGe);
            loadConfig.Add(ConfigurableParameters.RFMeasure_INPut_RANGe, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFMeasure_INPut_MODE);
            loadConfig.Add(ConfigurableParameters.RFMeasure_INPut_MODE, mode);

            _rfConfiguration.Add(loadConfig);
        }

        public void RetrieveCurrentRFMeasureParameters()
        {
            //Check if we have an operating thread, if so then skip this action

            if (_operatingThread != null)
            {
                // One worker at a time: while the previous thread has not stopped, the call
                // returns without raising any event, so the caller gets no result for it.
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                {
                    return;
                }
            }

            // The abort flag is cleared before each new worker, so an earlier AbortOperation does
            // not carry over to it.
            _isMarkedForAbort = false;
            _operatingThread = new Thread(new ThreadStart(RetrieveCurrentRFMeasureThread));
            _operatingThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. When communication cannot start it raises SerialPortError and
        /// returns without calling StopCommunication. Otherwise it queries the six RFMeasure
        /// settings one after another, stores each reply under its result identifier, closes
        /// communication and raises TestResultsRetrieved. The node is marked PASS whatever the
        /// replies contain, including empty or "??" values left after the retries.
        /// </summary>
        private void RetrieveCurrentRFMeasureThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            // The command text comes from the XML handler and "?" turns it into a query; each call
            // can take two attempts.
            string execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFMeasure_Load_Mode) + "?"));
            TestMemoryNode testData = new TestMemoryNode();
            testData.Evaluation = MemoryStructure.Evaluate.PASS;
            testData.NodeType = MemoryStructure.NodeType.Test;
            testData.TestType = MemoryStructure.TestType.RFMeasureParameters;

            Dictionary<MemoryStructure.ResultIdentificator, string> tempDict = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            tempDict.Add(MemoryStructure.ResultIdentificator.RFLoadMode, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFMeasure_Load_Internal) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFLoadInternal, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFMeasure_Load_External) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFLoadExternal, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFMeasure_INPut_TYPE) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFInputType, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFMeasure_INPut_RANGe) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFInputRange, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFMeasure_INPut_MODE) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFInputMode, execResult);

            if (testData == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }

            // Copies the gathered replies into the node, leaving any key already present untouched
            // instead of overwriting it.
            foreach (KeyValuePair<MemoryStructure.ResultIdentificator, string> pair in tempDict)
            {
                if (!testData.MeasurementResults.ContainsKey(pair.Key))
                {
                    testData.MeasurementResults.Add(pair.Key, pair.Value);
                }
            }

            // Communication is closed before the event is raised; because handlers run on this
            // worker while it is still running, a handler that starts another Retrieve or Send is
            // ignored by the thread guard.
            _communicationManager.StopCommunication();

            RaiseTestResultsRetrieved(testData);
        }

        /// <summary>
        /// Communication is opened on the caller's thread before the worker exists, so a port
        /// failure raises SerialPortError on the caller's thread and no worker is started. Once
        /// started, the worker's finally closes communication on every path, including after an
        /// exception.
        /// </summary>
        public void SendRFMeasureParameters()
        {
            //Check if we have an operating thread, if so then skip this action
            if (_operatingThread != null)
            {
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                {
                    return;
                }
            }

            //Open port
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            _isMarkedForAbort = false;
            _operatingThread = new Thread(new ThreadStart(
                delegate()
                {
                    try
                    {
                        bool allConfigSent = true;

                        // A failed setting does not stop the loop: the remaining settings are
                        // still sent, and any single failure turns the outcome into OperationError
                        // instead of OperationCompleted.
                        foreach (Dictionary<ConfigurableParameters, string> configDict in _rfConfiguration)
                        {
                            foreach (ConfigurableParameters param in configDict.Keys)
                            {
                                if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(param), configDict[param]))
                                {
                                    allConfigSent = false;
                                }
                            }
                        }

                        if (allConfigSent)
                        {
                            //everything passed, so raise completed
                            RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                        }
                        else
                        {
                            //something didnt pass, raise error
                            RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in the loop, for example from a null configuration or from
                        // the builder or parser, is reported as OperationInterrupted.
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                    }
                    finally
                    {
                        _communicationManager.StopCommunication();
                    }
                }));
            _operatingThread.Start();
        }

        public void StartRFMeasure()
        {
            // Runs on the caller's thread and does not look at _operatingThread, so it can use the
            // manager while a worker is also using it.
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            // Sent with Send rather than a synchronous command, so no reply is read before
            // communication is closed.
            _communicationManager.Send(_commandBuilder.GenerateCommandFrame("CONF:MODE RFM"));
            _communicationManager.StopCommunication();
        }

        #endregion

        #region Get and set CQM configuration

        /// <summary>
        /// A single flat dictionary rather than a list of groups; the setter keeps the caller's
        /// reference and the getter returns the live dictionary.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> CQMConfiguration
        {
            get
            {
                return _cqmConfiguration;
            }
            set
            {
                _cqmConfiguration = value;
            }
        }

        private void CreateDefaultCQMMeasureParameters()
        {
            // Three entries, one each for CQM_Load, CQM_COHM and CQM_POHM, taken from the XML
            // defaults.
            _cqmConfiguration = new Dictionary<ConfigurableParameters, string>();

            string mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.CQM_Load);
            _cqmConfiguration.Add(ConfigurableParameters.CQM_Load, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.CQM_COHM);
            _cqmConfiguration.Add(ConfigurableParameters.CQM_COHM, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.CQM_POHM);
            _cqmConfiguration.Add(ConfigurableParameters.CQM_POHM, mode);
        }

        public void RetrieveCurrentCQMConfiguration()
        {
            //Check if we have an operating thread, if so then skip this action
            if (_operatingThread != null)
            {
                // Same guard as the RF retrieve: a call made while a worker is still running is
                // dropped without any event.
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                {
                    return;
                }
            }

            _isMarkedForAbort = false;
            _operatingThread = new Thread(new ThreadStart(RetrieveCurrentCQMConfigurationThread));
            _operatingThread.Start();
        }

        /// <summary>
        /// Same sequence as the RF retrieve, but with the three CQM settings and the CQMParameters
        /// test type, so at most six query attempts are made.
        /// </summary>
        private void RetrieveCurrentCQMConfigurationThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            string execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.CQM_Load) + "?"));
            TestMemoryNode testData = new TestMemoryNode();
            testData.Evaluation = MemoryStructure.Evaluate.PASS;
            testData.NodeType = MemoryStructure.NodeType.Test;
            testData.TestType = MemoryStructure.TestType.CQMParameters;

            Dictionary<MemoryStructure.ResultIdentificator, string> tempDict = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            tempDict.Add(MemoryStructure.ResultIdentificator.CQMLoad, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.CQM_COHM) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.CQMCOhms, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.CQM_POHM) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.CQMPOhms, execResult);

            if (testData == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }

            foreach (KeyValuePair<MemoryStructure.ResultIdentificator, string> pair in tempDict)
            {
                if (!testData.MeasurementResults.ContainsKey(pair.Key))
                {
                    testData.MeasurementResults.Add(pair.Key, pair.Value);
                }
            }

            // Closed before the event is raised, as in the RF retrieve.
            _communicationManager.StopCommunication();

            RaiseTestResultsRetrieved(testData);
        }

        public void SendCQMConfiguration()
        {
            //Check if we have an operating thread, if so then skip this action
            if (_operatingThread != null)
            {
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                {
                    return;
                }
            }

            //Open port
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            _isMarkedForAbort = false;
            _operatingThread = new Thread(new ThreadStart(
                delegate()
                {
                    try
                    {
                        bool allConfigSent = true;
                        // Settings are written in the dictionary's enumeration order, and each one
                        // may take up to 10 transmissions.
                        foreach (ConfigurableParameters param in _cqmConfiguration.Keys)
                        {
                            if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(param), _cqmConfiguration[param]))
                            {
                                allConfigSent = false;
                            }
                        }

                        if (allConfigSent)
                        {
                            //everything passed, so raise completed
                            RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                        }
                        else
                        {
                            //something didnt pass, raise error
                            RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                        }
                    }
                    catch (Exception)
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                    }
                    finally
                    {
                        _communicationManager.StopCommunication();
                    }
                }));
            _operatingThread.Start();
        }

        public void StartCQM()
        {
            // Like StartRFMeasure: synchronous, with no thread guard and no reply read.
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            _communicationManager.Send(_commandBuilder.GenerateCommandFrame("CONF:MODE CQM"));
            _communicationManager.StopCommunication();
        }

        #endregion

        #region Get and set RF Leakage configuration

        /// <summary>
        /// Same two-group layout as RFConfiguration, except that index 1 holds only the input range
        /// and mode.
        /// </summary>
        public List<Dictionary<ConfigurableParameters, string>> RFLConfiguration
        {
            get
            {
                return _rflConfiguration;
            }
            set
            {
                _rflConfiguration = value;
            }
        }

        private void CreateDefaultRFLeakageParameters()
        {
            // Index 0 gets the three load defaults and index 1 the range and mode defaults; there
            // is no input type entry for this group.
            _rflConfiguration = new List<Dictionary<ConfigurableParameters, string>>();

            Dictionary<ConfigurableParameters, string> loadConfig = new Dictionary<ConfigurableParameters, string>();

            string mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFL_Load_Mode);
            loadConfig.Add(ConfigurableParameters.RFL_Load_Mode, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFL_Load_Internal);
            loadConfig.Add(ConfigurableParameters.RFL_Load_Internal, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFL_Load_External);
            loadConfig.Add(ConfigurableParameters.RFL_Load_External, mode);

            _rflConfiguration.Add(loadConfig);

            loadConfig = new Dictionary<ConfigurableParameters, string>();

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFL_INPut_RANGe);
            loadConfig.Add(ConfigurableParameters.RFL_INPut_RANGe, mode);

            mode = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.RFL_INPut_MODE);
            loadConfig.Add(ConfigurableParameters.RFL_INPut_MODE, mode);

            _rflConfiguration.Add(loadConfig);
        }

        public void RetrieveCurrentRFLeakageParameters()
        {
            //Check if we have an operating thread, if so then skip this action

            if (_operatingThread != null)
            {
                // Same guard and abort flag reset as the other retrieve methods.
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                {
                    return;
                }
            }

            _isMarkedForAbort = false;
            _operatingThread = new Thread(new ThreadStart(RetrieveCurrentRFLeakageThread));
            _operatingThread.Start();
        }

        /// <summary>
        /// Queries five RFL settings with the same open, query, copy, close and raise order as the
        /// RF retrieve; no input type is queried.
        /// </summary>
        private void RetrieveCurrentRFLeakageThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            // The load mode is queried with the RF leakage command and stored under the RF
            // result identifiers, so RF leakage results share their keys with RF measurement.
            string execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFL_Load_Mode) + "?"));
            TestMemoryNode testData = new TestMemoryNode();
            testData.Evaluation = MemoryStructure.Evaluate.PASS;
            testData.NodeType = MemoryStructure.NodeType.Test;
            // Because the result keys are shared, this test type is the only field that tells
            // these results apart from an RFMeasureParameters node.
            testData.TestType = MemoryStructure.TestType.RFLeakage;

            Dictionary<MemoryStructure.ResultIdentificator, string> tempDict = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            tempDict.Add(MemoryStructure.ResultIdentificator.RFLoadMode, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFL_Load_Internal) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFLoadInternal, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFL_Load_External) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFLoadExternal, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFL_INPut_RANGe) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFInputRange, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame(_xmlHandler.GetCommand(ConfigurableParameters.RFL_INPut_MODE) + "?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.RFInputMode, execResult);

            if (testData == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }

            foreach (KeyValuePair<MemoryStructure.ResultIdentificator, string> pair in tempDict)
            {
                if (!testData.MeasurementResults.ContainsKey(pair.Key))
                {
                    testData.MeasurementResults.Add(pair.Key, pair.Value);
                }
            }

            // Closed before the event is raised, as in the other retrieve workers.
            _communicationManager.StopCommunication();

            RaiseTestResultsRetrieved(testData);
        }

        /// <summary>
        /// Same flow as SendRFMeasureParameters but walks _rflConfiguration, so the caller's thread
        /// opens communication and the worker closes it.
        /// </summary>
        public void SendRFLeakageParameters()
        {
            //Check if we have an operating thread, if so then skip this action
            if (_operatingThread != null)
            {
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                {
                    return;
                }
            }

            //Open port
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            _isMarkedForAbort = false;
            _operatingThread = new Thread(new ThreadStart(
                delegate()
                {
                    try
                    {
                        bool allConfigSent = true;

                        // Group order is kept: the load settings at index 0 are written before the
                        // range and mode at index 1.
                        foreach (Dictionary<ConfigurableParameters, string> configDict in _rflConfiguration)
                        {
                            foreach (ConfigurableParameters param in configDict.Keys)
                            {
                                if (!SendConfigWithRetransmision(_xmlHandler.GetCommand(param), configDict[param]))
                                {
                                    allConfigSent = false;
                                }
                            }
                        }

                        if (allConfigSent)
                        {
                            //everything passed, so raise completed
                            RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes.SendConfig);
                        }
                        else
                        {
                            //something didnt pass, raise error
                            RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                        }
                    }
                    catch (Exception)
                    {
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationInterrupted);
                    }
                    finally
                    {
                        _communicationManager.StopCommunication();
                    }
                }));
            _operatingThread.Start();
        }

        public void StartRFLeakage()
        {
            // Synchronous, like the other Start methods: it opens communication, sends the mode
            // frame without waiting for a reply and closes it.
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            _communicationManager.Send(_commandBuilder.GenerateCommandFrame("CONF:MODE RFL"));
            _communicationManager.StopCommunication();
        }

        #endregion

        #region Retrieve current readings

        public void RetrieveCurrentValues()
        {
            //Check if we have an operating thread, if so then skip this action

            if (_operatingThread != null)
            {
                // A call made while any worker, including a send worker, has not stopped is
                // dropped without any event.
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                {
                    return;
                }
            }

            _isMarkedForAbort = false;
            _operatingThread = new Thread(new ThreadStart(RetrieveCurrentValuesThread));
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads sixteen live values using fixed query strings rather than commands from the XML
        /// handler. Each query can take two attempts with a 5 ms pause after each, so a meter that
        /// never answers costs 32 exchanges plus 160 ms of pauses before the node is raised with
        /// empty or "??" values.
        /// </summary>
        private void RetrieveCurrentValuesThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            string execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MV?"));
            TestMemoryNode testData = new TestMemoryNode();
            testData.Evaluation = MemoryStructure.Evaluate.PASS;
            testData.NodeType = MemoryStructure.NodeType.Test;
            // The node is marked PASS and typed MeterReading whatever the readings contain.
            testData.TestType = MemoryStructure.TestType.MeterReading;

            Dictionary<MemoryStructure.ResultIdentificator, string> tempDict = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            tempDict.Add(MemoryStructure.ResultIdentificator.mV_RMS, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MA?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.mA_RMS, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:WA?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.W_RMS, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MVP?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.mV_Peak, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MVPP?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.mV_PeakToPeak, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MVP-PP?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.mV_PeakOverPeakToPeak, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MVPK+?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.mV_PositivePeak, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:CF?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.CrestFactor, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:KHZ?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.Frequency, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:TON?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.TimePulseOn, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:TOFF?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.TimePulseOff, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:TCYC?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.TimeTotalCycle, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:DCYC?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.DutyCycle, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MVC?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.mV_TotalCycle, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:MAC?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.mA_TotalCycle, execResult);

            execResult = RetrieveMeterRespond(_commandBuilder.GenerateCommandFrame("READ:WC?"));
            tempDict.Add(MemoryStructure.ResultIdentificator.W_TotalCycle, execResult);

            if (testData == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }

            // Each identifier appears once in tempDict, so every reading is copied unless the node
            // already holds that key.
            foreach (KeyValuePair<MemoryStructure.ResultIdentificator, string> pair in tempDict)
            {
                if (!testData.MeasurementResults.ContainsKey(pair.Key))
                {
                    testData.MeasurementResults.Add(pair.Key, pair.Value);
                }
            }

            // Communication is closed before handlers run, and they run on this worker thread.
            _communicationManager.StopCommunication();

            RaiseTestResultsRetrieved(testData);
        }

        #endregion
    }
}
