/*
 * Drives a Seculife DF analyzer through four test procedures: pacemaker refractory, pacemaker
 * sensitivity, defibrillator self test and defibrillator charge time. Each runs on a separate
 * thread held in the inherited _operatingThread. A public Execute method starts a worker that
 * opens communication, sends the stored settings as command frames, pauses three seconds, sends a
 * start frame and polls status frames until the status drops to Idle or an error or abort ends the
 * run. On success the worker closes communication and starts a second thread, which reopens it,
 * reads back the device's settings and result block, merges them into one TestMemoryNode and
 * raises the results event. Command texts and defaults come from the XML handler, frames from the
 * command builder and decoded replies from the parser.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Helpers;
using System.Globalization;
using BriviNia.Structures.Base;

namespace BriviNia.Meters.Extensions
{
    /// <summary>
    /// Extension for Seculife DF configurator - it's a standard analyzer extended by Cardioversion test feature
    /// </summary>
    /// <remarks>
    /// Runs Pacemaker tests and Defibrilator tests as separate procedures, retrieving results
    /// </remarks>
    public class SeculifeDFConfigurator : MeterConfiguratorBase
    {
        /// <summary>
        /// Decodes status, data and result replies; used by the polling loop and by every Retrieve
        /// method.
        /// </summary>
        private SeculifeDFParser _parser;
        /// <summary>
        /// Wraps command text into frames and supplies the fixed frames for status, test start and
        /// result retrieval.
        /// </summary>
        private SeculifeDFCommandBuilder _commandBuilder;
        /// <summary>
        /// Resolves each ConfigurableParameters value to its command text, its default and its list
        /// of values; it must exist before the Create default methods run.
        /// </summary>
        private SeculifeDFParametersXmlHandler _xmlHandler;

        #region Uninstansiable classes

        /// <summary>
        /// Not instansiable
        /// </summary>
        [Flags]
        internal enum Status
        {
            /// <summary>
            /// Unknown is -1, which is below Idle, so a loop that runs while status &gt; Idle stops
            /// on it just as it stops on Idle.
            /// </summary>
            Unknown = -1,
            /// <summary>
            /// Running states use the low bits (0x01 to 0x08) and error states use bits 0x100 to
            /// 0x800, so one status can carry several flags; for example 0x104 is a running
            /// sensitivity test with ErrorPresent set.
            /// </summary>
            Idle = 0x00,
            PlaybackMode = 0x01,
            ChargeTimerRunning = 0x02,
            SensitivityTestRunning = 0x04,
            RefractoryTestRunning = 0x08,
            /// <summary>
            /// ErrorPresent is the only flag RunDefaultStatusCheck tests for failure; a value such
            /// as 0x204 (InputOverloadError plus SensitivityTestRunning) keeps polling because bit
            /// 0x100 is clear.
            /// </summary>
            ErrorPresent = 0x100,
            InputOverloadError = 0x200,
            SensitivityOrRefractoryNoPulseError = 0x400,
            SensitivityOutOfRangeError = 0x800,
        }

        #endregion

        /// <summary>
        /// Construct 
        /// </summary>
        /// <param name="meter"></param>
        /// <exception cref="Exception"></exception>
        public SeculifeDFConfigurator(Meter meter) : base(meter)
        {
            // The model check runs after the base constructor, and a wrong model fails
            // construction with a plain Exception before any helper is built.
            if (meter.Model != Meter.MeterModel.SeculifeDF)
                throw new Exception("Meter must be Seculife DF");

            // The XML handler must be assigned before the four Create calls below, because each of
            // them reads its defaults from it.
            _commandBuilder = new SeculifeDFCommandBuilder();
            _parser = new SeculifeDFParser();
            _xmlHandler = new SeculifeDFParametersXmlHandler();
            CreateDefaultSelfTestParameters();
            CreateDefaultChargeTimeTestParameters();
            CreateDefaultSensitivityPacemakerTestParameters();
            CreateDefaultRefractoryPacemakerTestParameters();
        }

        /// <summary>
        /// Retrieve String
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public Dictionary<string, string> RetrieveListOfValues(ConfigurableParameters parameter)
        {
            // Passes straight through to the XML handler and returns whatever dictionary it builds
            // for the given parameter.
            return _xmlHandler.RetrieveListOfValues(parameter);
        }

        #region Private methods

        /// <summary>
        /// True only when every bit of flag is set in group. For group 0x104 and flag 0x100, 0x104
        /// &amp; 0x100 = 0x100, which equals the flag, so the result is true. For flag 0x200 the
        /// AND gives 0, so the result is false. A flag of Idle (0) always matches.
        /// </summary>
        private bool HasStatusFlag(Status group, Status flag)
        {
            return (group & flag) == flag;
        }

        /// <summary>
        /// Puts the analyzer into the PACE range mode with a single SetParameter call before a
        /// pacemaker test starts.
        /// </summary>
        private void SetPacemakerTestParameters(Dictionary<ConfigurableParameters, string> parameters)
        {
            SetParameter(ConfigurableParameters.Range_Mode, "PACE");
        }

        /// <summary>
        /// Sends Range_Mode and ECG_Group first, then only the settings of the chosen group. Every
        /// key read here must be present, or the indexer throws KeyNotFoundException on the worker
        /// thread. For ECG_Group "AED" five commands go out: Range_Mode, ECG_Group, ECG_Amplitude,
        /// AED_Select and AED_Amplitude.
        /// </summary>
        private void SetDefibTestParameters(Dictionary<ConfigurableParameters, string> parameters)
        {
            SetParameter(ConfigurableParameters.Range_Mode, parameters[ConfigurableParameters.Range_Mode]);
            SetParameter(ConfigurableParameters.ECG_Group, parameters[ConfigurableParameters.ECG_Group]);
            // Matching is exact and case-sensitive; any other group value sends nothing beyond the
            // two commands above.
            switch (parameters[ConfigurableParameters.ECG_Group])
            {
                case "NSR":
                    SetParameter(ConfigurableParameters.ECG_Amplitude, parameters[ConfigurableParameters.ECG_Amplitude]);
                    SetParameter(ConfigurableParameters.NSR_Rate, parameters[ConfigurableParameters.NSR_Rate]);
                    SetParameter(ConfigurableParameters.NSR_Amplitude, parameters[ConfigurableParameters.NSR_Amplitude]);
                    break;
                case "AED":
                    SetParameter(ConfigurableParameters.ECG_Amplitude, parameters[ConfigurableParameters.ECG_Amplitude]);
                    SetParameter(ConfigurableParameters.AED_Select, parameters[ConfigurableParameters.AED_Select]);
                    SetParameter(ConfigurableParameters.AED_Amplitude, parameters[ConfigurableParameters.AED_Amplitude]);
                    break;
                case "ARR":
                    SetParameter(ConfigurableParameters.ECG_Amplitude, parameters[ConfigurableParameters.ECG_Amplitude]);
                    SetParameter(ConfigurableParameters.Arrhythmia_Select, parameters[ConfigurableParameters.Arrhythmia_Select]);
                    SetParameter(ConfigurableParameters.Arrhythmia_Amplitude, parameters[ConfigurableParameters.Arrhythmia_Amplitude]);
                    break;
                case "PERF":
                    SetParameter(ConfigurableParameters.ECG_Amplitude, parameters[ConfigurableParameters.ECG_Amplitude]);
                    SetParameter(ConfigurableParameters.Performance_Select, parameters[ConfigurableParameters.Performance_Select]);
                    SetParameter(ConfigurableParameters.Performance_Amplitude, parameters[ConfigurableParameters.Performance_Amplitude]);
                    // Only the sub-setting of the selected performance waveform is sent. An
                    // unlisted value goes straight on to Performance_Rwidth, which every PERF
                    // branch sends last.
                    switch (parameters[ConfigurableParameters.Performance_Select])
                    {
                        case "SQU":
                            SetParameter(ConfigurableParameters.Performance_SelectSquare, parameters[ConfigurableParameters.Performance_SelectSquare]);
                            break;
                        case "TRI":
                            SetParameter(ConfigurableParameters.Performance_SelectTriangle, parameters[ConfigurableParameters.Performance_SelectTriangle]);
                            break;
                        case "SIN":
                            SetParameter(ConfigurableParameters.Performance_SelectSine, parameters[ConfigurableParameters.Performance_SelectSine]);
                            break;
                        case "PUL":
                            SetParameter(ConfigurableParameters.Performance_SelectPulse, parameters[ConfigurableParameters.Performance_SelectPulse]);
                            break;
                    }
                    SetParameter(ConfigurableParameters.Performance_Rwidth, parameters[ConfigurableParameters.Performance_Rwidth]);
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Builds set command text from the handler's command, a space and the value, so command C
        /// with value V gives "C V". It frames that text, sends it synchronously and discards the
        /// reply.
        /// </summary>
        private void SetParameter(ConfigurableParameters parameter, string value)
        {
            var command = _xmlHandler.GetCommand(parameter) + " " + value;
            ExecuteCommandSynchronously(_commandBuilder.GenerateCommandFrame(command));
        }

        /// <summary>
        /// Polls status frames back to back until the parsed status is no longer above Idle. It
        /// returns false after stopping communication and raising the matching error when
        /// ErrorPresent is set or an abort is requested, and returns true otherwise.
        /// </summary>
        private bool RunDefaultStatusCheck()
        {
            // Seeded with a running state (0x08) so the loop body runs at least once before any
            // reply is parsed.
            Status status = Status.RefractoryTestRunning;
            //wait for results
            while (status > Status.Idle)
            {
                var statusFrame = ExecuteCommandSynchronously(_commandBuilder.StatusFrame());
                // A null reply leaves the previous status in place, so polling repeats; there is
                // no delay between polls.
                if (statusFrame != null)
                {
                    status = _parser.ParseStatusFrame(statusFrame);
                    //error - end of the work
                    if (HasStatusFlag(status, Status.ErrorPresent))
                    {
                        // Communication is closed before OperationError is raised, so event
                        // handlers run after the link is already stopped.
                        _communicationManager.StopCommunication();
                        RaiseOperationError(OperationErrorEventArgs.OperationErrorType.OperationError);
                        return false;
                    }
                }

                //aborting
                if (_isMarkedForAbort)
                {
                    // Reached after every poll, with or without a reply, so an abort requested
                    // from another thread ends the wait within one status round trip.
                    _communicationManager.StopCommunication();
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Pacemaker Refractory test

        /// <summary>
        /// Shared key set for all four procedures: it indexes the settings dictionaries and is what
        /// the XML handler resolves to command text, defaults and value lists.
        /// </summary>
        public enum ConfigurableParameters
        {
            Range_Mode,
            ECG_Group,
            ECG_Amplitude,
            NSR_Rate,
            NSR_Amplitude,
            AED_Select,
            AED_Amplitude,
            Arrhythmia_Select,
            Arrhythmia_Amplitude,
            Performance_Select,
            Performance_SelectSquare,
            Performance_SelectTriangle,
            Performance_SelectSine,
            Performance_SelectPulse,
            Performance_Amplitude,
            Performance_Rwidth,
            Pacemaker_Load,
            Pacemaker_Noise,
            Pacemaker_NoiseValue50,
            Pacemaker_NoiseValue60,
            Pacemaker_Select,
            Pacemaker_SelectSquare,
            Pacemaker_SelectTriangle,
            Pacemaker_SelectSQQ
        }

        /// <summary>
        /// Settings kept for the refractory test; the worker thread reads this field only when it
        /// runs.
        /// </summary>
        private Dictionary<ConfigurableParameters, string> _refractoryPacemakerTestParameters;

        /// <summary>
        /// Assigning replaces the whole dictionary rather than merging into the defaults.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> RefractoryPacemakerTestParameters
        {
            get { return _refractoryPacemakerTestParameters; }
            set { _refractoryPacemakerTestParameters = value; }
        }

        /// <summary>
        /// Fills eight pacemaker keys from the XML handler's defaults; each key is added once, so
        /// Add never meets a duplicate.
        /// </summary>
        private void CreateDefaultRefractoryPacemakerTestParameters()
        {
            _refractoryPacemakerTestParameters = new Dictionary<ConfigurableParameters, string>();
            var value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Load);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_Load, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Noise);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_Noise, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_NoiseValue50);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_NoiseValue50, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_NoiseValue60);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_NoiseValue60, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Select);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_SelectSQQ);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_SelectSQQ, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_SelectSquare);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_SelectSquare, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_SelectTriangle);
            _refractoryPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_SelectTriangle, value);
        }

        /// <summary>
        /// Executes Refrectory (P-4) test procedure
        /// </summary>
        public void ExecuteRefactoryPacemakerTestProcedure()
        {
            // A start is ignored, with no event raised, while the previous worker or retrieval
            // thread is in any state other than Stopped, including its three-second sleep. The
            // nested checks avoid dereferencing a null thread on the first run.
            if (_operatingThread != null)
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                    return;

            // Clears an abort left over from an earlier run before the new thread can read the
            // flag.
            _isMarkedForAbort = false;
            _operatingThread = new Thread(RefractoryPacemakerTestThread);
            _operatingThread.Start();
        }

        private void RefractoryPacemakerTestThread()
        {
            // If the link cannot be opened, SerialPortError is raised and nothing is sent.
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            SetPacemakerTestParameters(_refractoryPacemakerTestParameters);
            // Pauses three seconds after the settings are sent; an abort requested during the
            // pause is honoured before the start frame goes out.
            Thread.Sleep(3000);

            if (_isMarkedForAbort)
            {
                _communicationManager.StopCommunication();
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // The start frame's reply is discarded; completion is judged only by the status
            // polling that follows.
            ExecuteCommandSynchronously(_commandBuilder.StartRefractoryTestFrame());
            // On false, the poll has already stopped communication and raised its error, so this
            // branch only returns.
            if (!RunDefaultStatusCheck())
            {
                _communicationManager.StopCommunication();
                return;
            }

            // The link is closed before RetrieveCurrentMeasurementResult runs. Its new thread
            // reopens the link and replaces _operatingThread, so the start guard then watches the
            // retrieval thread.
            _communicationManager.StopCommunication();
            RetrieveCurrentMeasurementResult();
        }

        #endregion

        #region Pacemaker Sensitivity test

        /// <summary>
        /// Settings kept for the sensitivity test, separate from the refractory dictionary.
        /// </summary>
        private Dictionary<ConfigurableParameters, string> _sensitivityPacemakerTestParameters;

        public Dictionary<ConfigurableParameters, string> SensitivityPacemakerTestParameters
        {
            get { return _sensitivityPacemakerTestParameters; }
            set { _sensitivityPacemakerTestParameters = value; }
        }

        /// <summary>
        /// Loads the same eight pacemaker keys and defaults as the refractory set, into a separate
        /// dictionary so the two tests can be configured independently.
        /// </summary>
        private void CreateDefaultSensitivityPacemakerTestParameters()
        {
            _sensitivityPacemakerTestParameters = new Dictionary<ConfigurableParameters, string>();
            var value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Load);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_Load, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Noise);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_Noise, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_NoiseValue50);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_NoiseValue50, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_NoiseValue60);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_NoiseValue60, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_Select);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_SelectSQQ);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_SelectSQQ, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_SelectSquare);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_SelectSquare, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Pacemaker_SelectTriangle);
            _sensitivityPacemakerTestParameters.Add(ConfigurableParameters.Pacemaker_SelectTriangle, value);
        }

        /// <summary>
        /// Executes Sensitivity test (P-5) test procedure
        /// </summary>
        public void ExecuteSensitivityPacemakerTestProcedure()
        {
            // This procedure shares _operatingThread with the other procedures and retrievals, so
            // a call made while any of their threads is still alive returns at once.
            if (_operatingThread != null)
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                    return;

            _isMarkedForAbort = false;
            _operatingThread = new Thread(SensitivityPacemakerTestThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// On every exit path that opened communication, it closes communication before returning
        /// or handing over to the result thread.
        /// </summary>
        private void SensitivityPacemakerTestThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            SetPacemakerTestParameters(_sensitivityPacemakerTestParameters);
            Thread.Sleep(3000);

            if (_isMarkedForAbort)
            {
                _communicationManager.StopCommunication();
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // The flow matches the refractory worker except for this start frame. Results are read
            // through RetrieveCurrentMeasurementResult, which chooses its path from the range mode
            // the device reports.
            ExecuteCommandSynchronously(_commandBuilder.StartSensitivityTestFrame());
            if (!RunDefaultStatusCheck())
            {
                _communicationManager.StopCommunication();
                return;
            }

            _communicationManager.StopCommunication();
            RetrieveCurrentMeasurementResult();
        }

        #endregion

        #region SEC Defibrillator Self test

        /// <summary>
        /// Defibrillator settings for the self test. After the run, RetrieveSelfTestResultThread
        /// reads ECG_Group here to decide whether the cardioversion delay is kept.
        /// </summary>
        private Dictionary<ConfigurableParameters, string> _selfTestParameters;

        /// <summary>
        /// A replacement dictionary must contain Range_Mode, ECG_Group and the keys of the chosen
        /// group, because SetDefibTestParameters indexes them directly.
        /// </summary>
        public Dictionary<ConfigurableParameters, string> SelfTestParameters
        {
            get { return _selfTestParameters; }
            set { _selfTestParameters = value; }
        }

        /// <summary>
        /// Loads sixteen defibrillator keys from the handler's defaults, covering every key
        /// SetDefibTestParameters can read for any group.
        /// </summary>
        private void CreateDefaultSelfTestParameters()
        {
            _selfTestParameters = new Dictionary<ConfigurableParameters, string>();
            var value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Range_Mode);
            _selfTestParameters.Add(ConfigurableParameters.Range_Mode, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.ECG_Group);
            _selfTestParameters.Add(ConfigurableParameters.ECG_Group, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.ECG_Amplitude);
            _selfTestParameters.Add(ConfigurableParameters.ECG_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Amplitude);
            _selfTestParameters.Add(ConfigurableParameters.NSR_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Rate);
            _selfTestParameters.Add(ConfigurableParameters.NSR_Rate, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Select);
            _selfTestParameters.Add(ConfigurableParameters.Arrhythmia_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Amplitude);
            _selfTestParameters.Add(ConfigurableParameters.Arrhythmia_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.AED_Select);
            _selfTestParameters.Add(ConfigurableParameters.AED_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.AED_Amplitude);
            _selfTestParameters.Add(ConfigurableParameters.AED_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Select);
            _selfTestParameters.Add(ConfigurableParameters.Performance_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Amplitude);
            _selfTestParameters.Add(ConfigurableParameters.Performance_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectPulse);
            _selfTestParameters.Add(ConfigurableParameters.Performance_SelectPulse, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectSine);
            _selfTestParameters.Add(ConfigurableParameters.Performance_SelectSine, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectSquare);
            _selfTestParameters.Add(ConfigurableParameters.Performance_SelectSquare, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectTriangle);
            _selfTestParameters.Add(ConfigurableParameters.Performance_SelectTriangle, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Rwidth);
            _selfTestParameters.Add(ConfigurableParameters.Performance_Rwidth, value);
        }

        /// <summary>
        /// Executes Self test procedure
        /// </summary>
        public void ExecuteSelfTestProcedure()
        {
            if (_operatingThread != null)
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                    return;

            _isMarkedForAbort = false;
            _operatingThread = new Thread(SelfTestThread);
            _operatingThread.Start();
        }

        private void SelfTestThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }

            // Sends defibrillator settings instead of the PACE mode; a missing key for the chosen
            // group throws here, after communication has been opened.
            SetDefibTestParameters(_selfTestParameters);
            Thread.Sleep(3000);

            if (_isMarkedForAbort)
            {
                _communicationManager.StopCommunication();
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            ExecuteCommandSynchronously(_commandBuilder.StartSelfTestFrame());
            if (!RunDefaultStatusCheck())
            {
                _communicationManager.StopCommunication();
                return;
            }

            _communicationManager.StopCommunication();
            // Unlike the pacemaker workers, results go through RetrieveSelfTestResult, which trims
            // and merges them for this test.
            RetrieveSelfTestResult();
        }

        private void RetrieveSelfTestResult()
        {
            // Called from the worker thread just before it ends; it replaces _operatingThread with
            // the retrieval thread.
            _operatingThread = new Thread(RetrieveSelfTestResultThread);
            _operatingThread.Start();
        }

        private void RetrieveSelfTestResultThread()
        {
            _communicationManager.StartCommunication();
            TestMemoryNode results = null;
            Dictionary<MemoryStructure.ResultIdentificator, string> retrievedResults;
            // The range mode is queried first and later stored under DefibrillatorTest_RangeMode.
            // RetrieveDEFIBParameters never adds that key, so the Add below cannot collide.
            var modeResult = RetrieveParameter(ConfigurableParameters.Range_Mode);
            retrievedResults = RetrieveDEFIBParameters();
            retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_RangeMode, modeResult);
            // Measurement values come from the defibrillator result frame parsed into a
            // TestMemoryNode; the result is null when no reply arrives.
            results = RetrieveDEFIBMeasurementResults(); //slow operation
            // The charge time entry is dropped from self test results, while the charge time test
            // keeps it.
            if (results != null)
                if (results.MeasurementResults.ContainsKey(MemoryStructure.ResultIdentificator.DefibrillatorTest_ChargeTime))
                    results.MeasurementResults.Remove(MemoryStructure.ResultIdentificator.DefibrillatorTest_ChargeTime);
            // The cardioversion delay is kept only when the stored ECG_Group is NSR in any letter
            // case; a missing key, or a value such as "AED", removes it. The check reads the
            // configured dictionary, not the group read back from the device.
            if (!_selfTestParameters.ContainsKey(ConfigurableParameters.ECG_Group) || !_selfTestParameters[ConfigurableParameters.ECG_Group].ToLower().Equals("nsr"))
            {
                if (results != null)
                    if (results.MeasurementResults.ContainsKey(MemoryStructure.ResultIdentificator.DefibrillatorTest_CardioversionDelay))
                        results.MeasurementResults.Remove(MemoryStructure.ResultIdentificator.DefibrillatorTest_CardioversionDelay);
            }
            // Both null checks above let a missing result reach this point, where
            // NoResultsAvailable is raised.
            if (results == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            // Settings are merged only under keys the parsed results lack, so a value measured by
            // the device wins over a read-back setting with the same identificator.
            foreach (var item in retrievedResults)
                if (!results.MeasurementResults.ContainsKey(item.Key))
                    results.MeasurementResults.Add(item.Key, item.Value);
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(results);
        }

        #endregion

        #region Defibrillator Charge time test

        /// <summary>
        /// Settings for the charge time test; when the dictionary is replaced, the same key
        /// requirements apply as for the self test.
        /// </summary>
        private Dictionary<ConfigurableParameters, string> _chargeTimeTestParameters;

        public Dictionary<ConfigurableParameters, string> ChargeTimeTestParameters
        {
            get { return _chargeTimeTestParameters; }
            set { _chargeTimeTestParameters = value; }
        }

        /// <summary>
        /// Loads the same sixteen keys and defaults as the self test, into a separate dictionary.
        /// </summary>
        private void CreateDefaultChargeTimeTestParameters()
        {
            _chargeTimeTestParameters = new Dictionary<ConfigurableParameters, string>();
            var value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Range_Mode);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Range_Mode, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.ECG_Group);
            _chargeTimeTestParameters.Add(ConfigurableParameters.ECG_Group, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.ECG_Amplitude);
            _chargeTimeTestParameters.Add(ConfigurableParameters.ECG_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Amplitude);
            _chargeTimeTestParameters.Add(ConfigurableParameters.NSR_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.NSR_Rate);
            _chargeTimeTestParameters.Add(ConfigurableParameters.NSR_Rate, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Select);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Arrhythmia_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Arrhythmia_Amplitude);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Arrhythmia_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.AED_Select);
            _chargeTimeTestParameters.Add(ConfigurableParameters.AED_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.AED_Amplitude);
            _chargeTimeTestParameters.Add(ConfigurableParameters.AED_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Select);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Performance_Select, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Amplitude);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Performance_Amplitude, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectPulse);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Performance_SelectPulse, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectSine);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Performance_SelectSine, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectSquare);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Performance_SelectSquare, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_SelectTriangle);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Performance_SelectTriangle, value);
            value = _xmlHandler.RetrieveDefaultParameter(ConfigurableParameters.Performance_Rwidth);
            _chargeTimeTestParameters.Add(ConfigurableParameters.Performance_Rwidth, value);
        }

        /// <summary>
        /// Executes Defibrillator Charge time test procedure
        /// </summary>
        public void ExecuteChargeTimeTestProcedure()
        {
            // Uses the same start guard and abort reset as the other three procedures.
            if (_operatingThread != null)
                if (_operatingThread.ThreadState != ThreadState.Stopped)
                    return;

            _isMarkedForAbort = false;
            _operatingThread = new Thread(ChargeTimeTestThread);
            _operatingThread.Start();
        }

        private void ChargeTimeTestThread()
        {
            if (!_communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                return;
            }
            SetDefibTestParameters(_chargeTimeTestParameters);
            Thread.Sleep(3000);

            // Starts the charge timer on the analyzer; the poll below waits until
            // ChargeTimerRunning (0x02) and any other running bits have cleared.
            ExecuteCommandSynchronously(_commandBuilder.StartDefibChargeTimerTestFrame());
            if (!RunDefaultStatusCheck())
            {
                _communicationManager.StopCommunication();
                return;
            }

            _communicationManager.StopCommunication();
            RetrieveChargeTimeTestResults();
        }

        private void RetrieveChargeTimeTestResults()
        {
            // Hands over to a new retrieval thread stored in _operatingThread, as the self test
            // does.
            _operatingThread = new Thread(RetrieveChargeTimeTestResultsThread);
            _operatingThread.Start();
        }

        private void RetrieveChargeTimeTestResultsThread()
        {
            _communicationManager.StartCommunication();

            // Same read-back order as the self test retrieval: range mode, group settings, then
            // the slow result frame.
            var modeResult = RetrieveParameter(ConfigurableParameters.Range_Mode);
            TestMemoryNode results = null;
            Dictionary<MemoryStructure.ResultIdentificator, string> retrievedResults;
            retrievedResults = RetrieveDEFIBParameters();
            retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_RangeMode, modeResult);
            results = RetrieveDEFIBMeasurementResults();
            // The cardioversion delay is removed for this test regardless of ECG group.
            if (results != null)
                if (results.MeasurementResults.ContainsKey(MemoryStructure.ResultIdentificator.DefibrillatorTest_CardioversionDelay))
                    results.MeasurementResults.Remove(MemoryStructure.ResultIdentificator.DefibrillatorTest_CardioversionDelay);
            // Dots in the charge time string become the current culture's currency decimal
            // separator. "3.25" turns into "3,25" under a culture that uses a comma and stays
            // "3.25" under one that uses a dot. Only this entry is converted.
            if (results != null)
                if (results.MeasurementResults.ContainsKey(MemoryStructure.ResultIdentificator.DefibrillatorTest_ChargeTime))
                    results.MeasurementResults[MemoryStructure.ResultIdentificator.DefibrillatorTest_ChargeTime] = results.MeasurementResults[MemoryStructure.ResultIdentificator.DefibrillatorTest_ChargeTime].Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            if (results == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }
            foreach (var item in retrievedResults)
                if (!results.MeasurementResults.ContainsKey(item.Key))
                    results.MeasurementResults.Add(item.Key, item.Value);
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(results);
        }

        #endregion

        #region Base

        /// <summary>
        /// Public entry for reading the device's latest measurement. It assigns a new retrieval
        /// thread to _operatingThread without the guard the Execute methods use.
        /// </summary>
        public void RetrieveCurrentMeasurementResult()
        {
            _operatingThread = new Thread(RetrieveCurrentMeasurementResultThread);
            _operatingThread.Start();
        }

        /// <summary>
        /// Reads three pacemaker settings back from the device; a setting whose query returns null
        /// or empty is left out rather than stored as an empty value.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> RetrievePACEParameters()
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> retrievedResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            var retrievedValue = RetrieveParameter(ConfigurableParameters.Pacemaker_Load);
            if (!string.IsNullOrEmpty(retrievedValue))
                retrievedResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_Load, retrievedValue);
            retrievedValue = RetrieveParameter(ConfigurableParameters.Pacemaker_Noise);
            if (!string.IsNullOrEmpty(retrievedValue))
                retrievedResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_Noise, retrievedValue);
            retrievedValue = RetrieveParameter(ConfigurableParameters.Pacemaker_Select);
            if (!string.IsNullOrEmpty(retrievedValue))
                retrievedResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_Select, retrievedValue);
            return retrievedResults;
        }

        /// <summary>
        /// The group read back first decides which settings are queried. The switch compares the
        /// raw reply case-sensitively, and for "DISABLED", an unknown group or an empty reply it
        /// returns at most the group entry.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> RetrieveDEFIBParameters()
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> retrievedResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            var retrievedValue = RetrieveParameter(ConfigurableParameters.ECG_Group);
            if (!string.IsNullOrEmpty(retrievedValue))
                retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_ECG_Group, retrievedValue);
            // For a reply "NSR" the result holds up to three entries: group, NSR amplitude and NSR
            // rate.
            switch (retrievedValue)
            {
                case "NSR":
                    retrievedValue = RetrieveParameter(ConfigurableParameters.NSR_Amplitude);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_NSR_Amplitude, retrievedValue);
                    retrievedValue = RetrieveParameter(ConfigurableParameters.NSR_Rate);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_NSR_Rate, retrievedValue);
                    break;
                case "AED":
                    retrievedValue = RetrieveParameter(ConfigurableParameters.AED_Select);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_AED_Select, retrievedValue);
                    retrievedValue = RetrieveParameter(ConfigurableParameters.AED_Amplitude);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_AED_Amplitude, retrievedValue);
                    break;
                case "ARRHYTHMIA":
                    retrievedValue = RetrieveParameter(ConfigurableParameters.Arrhythmia_Select);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_Arrhythmia_Select, retrievedValue);
                    retrievedValue = RetrieveParameter(ConfigurableParameters.Arrhythmia_Amplitude);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_Arrhythmia_Amplitude, retrievedValue);
                    break;
                case "PERFORMANCE":
                    retrievedValue = RetrieveParameter(ConfigurableParameters.Performance_Select);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_Performance_Select, retrievedValue);
                    retrievedValue = RetrieveParameter(ConfigurableParameters.Performance_Amplitude);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_Performance_Amplitude, retrievedValue);
                    retrievedValue = RetrieveParameter(ConfigurableParameters.Performance_Rwidth);
                    if (!string.IsNullOrEmpty(retrievedValue))
                        retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_Performance_Rwidth, retrievedValue);
                    break;
                case "DISABLED":
                default:
                    return retrievedResults;
            }
            return retrievedResults;
        }

        /// <summary>
        /// Builds the query as command text with "?" appended and no space, so command C gives
        /// "C?". A null reply becomes string.Empty, which callers treat as a missing value.
        /// </summary>
        private string RetrieveParameter(ConfigurableParameters parameter)
        {
            string command = _xmlHandler.GetCommand(parameter) + "?";
            var result = ExecuteCommandSynchronously(_commandBuilder.GenerateCommandFrame(command), 3);
            if (result == null)
                return string.Empty;

            return _parser.ParseDataFrame(result);
        }

        private TestMemoryNode RetrievePACEMeasurementResults()
        {
            // Requests the pacemaker result block and hands the reply to the parser; a null reply
            // gives null, which the caller reports as NoResultsAvailable.
            var result = ExecuteCommandSynchronously(_commandBuilder.RetrievePacemakerTestResultsFrame(), 3);
            if (result == null)
                return null;
            return _parser.ParsePacemakerTestResult(result);
        }
        /// <summary>
        /// Defibrillator counterpart of the method above, used by the self test, charge time and
        /// DHIGH/DLOW retrieval paths.
        /// </summary>
        private TestMemoryNode RetrieveDEFIBMeasurementResults()
        {
            var result = ExecuteCommandSynchronously(_commandBuilder.RetrieveDefibrillatorTestResultsFrame(), 3);
            if (result == null)
                return null;
            return _parser.ParseDefibrillatorTestResult(result);
        }

        private void RetrieveCurrentMeasurementResultThread()
        {
            _communicationManager.StartCommunication();

            // The range mode the device reports, not the procedure that ran, decides which
            // settings and which result frame are read.
            var modeResult = RetrieveParameter(ConfigurableParameters.Range_Mode);
            TestMemoryNode results = null;
            Dictionary<MemoryStructure.ResultIdentificator, string> retrievedResults;

            switch (modeResult)
            {
                // PACE reads pacemaker settings without adding a range mode entry; DHIGH and DLOW
                // read defibrillator settings and record which of the two was reported.
                case "PACE":                    
                    retrievedResults = RetrievePACEParameters();
                    results = RetrievePACEMeasurementResults(); //slow operation
                    break;
                case "DHIGH":
                case "DLOW":
                    retrievedResults = RetrieveDEFIBParameters();
                    retrievedResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_RangeMode, modeResult);
                    results = RetrieveDEFIBMeasurementResults(); //slow operation
                    break;
                // Any other reply, including string.Empty from an unanswered query, raises
                // NoResultsAvailable before any result frame is requested.
                default:
                    RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                    return;
            }

            if (results == null)
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);
                return;
            }

            // Device-parsed values take precedence on key clashes; only missing identificators are
            // filled from the read-back settings.
            foreach (var item in retrievedResults)
                if (!results.MeasurementResults.ContainsKey(item.Key))
                    results.MeasurementResults.Add(item.Key, item.Value);

            // Communication is closed before the results event is raised, so handlers receive the
            // merged node after the link has been stopped.
            _communicationManager.StopCommunication();
            RaiseTestResultsRetrieved(results);
        }

        #endregion


    }
}
