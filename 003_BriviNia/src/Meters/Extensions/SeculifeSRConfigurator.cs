/*
 * Drives a test device through the base class's communication manager. It keeps one
 * string-to-string parameter dictionary per test, seeded from the XML handler and changed through
 * SetParameters, and turns those values into a command frame when a Start method runs. Each Start
 * method opens communication, switches on remote control, makes sure a status thread is polling
 * and sends the test command. The status thread queries the measurement status every 100 ms and
 * fetches result frames while a measurement runs; once the device reports Ready with a stored
 * frame, it hands the parsed node to PrepareMeasurment. PrepareMeasurment adds the configured
 * parameters to the result, raises the result event, ends the session and sets the static
 * SequenceSync event. StartSequence runs a list of tests on its own thread and waits on that event
 * between tests, while AbortOperation sends a stop command and also releases that wait.
 */
namespace BriviNia.Meters.Extensions
{
    using BriviNia.Meters.Extensions.SeculifeSR;
    using BriviNia.Structures.Base;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Klasa za konfigurisanje aparata marke Dranelor
    /// </summary>
    public class SeculifeSRConfigurator : MeterConfiguratorBase
    {
        /// <summary>
        /// Turns raw device frames into data strings, measurement status values and TestMemoryNode
        /// results, and checks functional-test results; every frame this class inspects passes
        /// through it.
        /// </summary>
        private SeculifeSRParser _parser;
        /// <summary>
        /// Builds the outgoing frames: remote control on and off, the measurement-status query, the
        /// results query, and a generic frame that wraps a text command built from GetCommand plus
        /// PrepareParameters.
        /// </summary>
        private SeculifeSRCommandBuilder _commandBuilder;
        /// <summary>
        /// Source of test metadata: default values, allowed options, validation and translation of
        /// user input, the command name for each test, and the display label for a stored value id.
        /// </summary>
        private SeculifeSRParametersXmlHandler _xmlHandler;
        /// <summary>
        /// Replaced by a new Thread whenever the current one is not alive, because a Thread object
        /// cannot be started twice; IsAlive is false both before Start and after the thread has
        /// ended.
        /// </summary>
        private Thread _statusThread;
        /// <summary>
        /// Gate for StatusThread: polling happens only while this is true. It is read and written
        /// only through IsConnected, which takes the lock.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Raw result frame that GetResults stores on the status thread and TryParseResults
        /// consumes; null means no result is pending. Accessed only through LastResult.
        /// </summary>
        private byte[] _lastResult;
        /// <summary>
        /// Static, so every configurator instance shares one event. It is a manual-reset event:
        /// once Set, it stays signalled until StartSequence calls Reset before the next test, and a
        /// Set from PrepareMeasurment or AbortOperation releases the waiting sequence thread.
        /// </summary>
        private static ManualResetEvent SequenceSync = new ManualResetEvent(false);
        /// <summary>
        /// Null until StartFunctional assigns a fresh list. From then on GetResults appends every
        /// non-numeric result frame to it, including frames from tests run after the functional
        /// test, because only StartFunctional assigns this private field.
        /// </summary>
        private List<byte[]> FunctionalTestResults;
        /// <summary>
        /// Static lock object shared by all instances. It guards only the LastResult and
        /// IsConnected accessors, and each get or set takes it on its own.
        /// </summary>
        private static object _synchronizeRoot = new Object();

        /// <summary>
        /// Lets the status thread and the caller threads exchange the frame reference under the
        /// lock. A read followed by a write, as in TryParseResults, takes the lock twice, once for
        /// each step.
        /// </summary>
        private byte[] LastResult
        {
            get
            {
                lock(_synchronizeRoot)
                {
                    return _lastResult;
                }
            }

            set
            {
                lock (_synchronizeRoot)
                {
                    _lastResult = value;
                }
            }
        }

        /// <summary>
        /// Flag that StatusThread reads on every loop pass; the Start methods, AbortOperation and
        /// PrepareMeasurment write it from other threads.
        /// </summary>
        private bool IsConnected
        {
            get
            {
                lock (_synchronizeRoot)
                {
                    return _isConnected;
                }
            }

            set
            {
                lock (_synchronizeRoot)
                {
                    _isConnected = value;
                }
            }
        }

        #region Ctor and public methods

        /// <summary>
        /// Konstruktor klase SeculifeSRConfigurator
        /// </summary>
        /// <param name="meter">Aparat za koji se vrši konfiguracija</param>
        public SeculifeSRConfigurator(Meter meter) : base(meter)
        {
            // Rejects any meter whose Model is not the one this configurator handles, before any
            // helper object or parameter dictionary is created.
            if (meter.Model != Meter.MeterModel.SeculifeSR)
            {
                throw new Exception("Meter must be Seculife SR");
            }
            // The XML handler must exist before the CreateDefault calls below, because each of
            // them reads its defaults from it.
            this._parser = new SeculifeSRParser();
            this._commandBuilder = new SeculifeSRCommandBuilder();
            this._xmlHandler = new SeculifeSRParametersXmlHandler();
            this._statusThread = new Thread(this.StatusThread);
            this._statusThread.IsBackground = true;
            // Fills the seven parameter dictionaries, one per AvailableTests value, so that later
            // lookups by enum name find their keys; any exception from the XML handler here
            // escapes the constructor.
            this.CreateDefaultRPEParameters();
            this.CreateDefaultRINSParameters();
            this.CreateDefaultIEParameters();
            this.CreateDefaultITParameters();
            this.CreateDefaultIPParameters();
            this.CreateDefaultIAPParameters();
            this.CreateDefaultFunctionalParameters();

        }

        /// <summary>
        /// Event završetka serije ispitivanja
        /// </summary>
        public event EventHandler SequenceFinished;

        #region Helper structures

        /// <summary>
        /// Selects which parameter dictionary, XML section and Start method a call works on.
        /// SetParameters(string) accepts these member names as text through Enum.Parse.
        /// </summary>
        public enum AvailableTests
        {
            RPE,
            RINS,
            IE,
            IT,
            IP,
            IAP,
            FunctionalTest
        }

        // Ispunjena on frame je data kao 0x31 sto predstavlja '1'
        // Ispunjena off frame je data kao 0x30 sto predstavlja '0'

        // 0xAA nula u potencijalu, 0x55 jedna u potencijalu

        /// <summary>
        /// Parametri za test funkcionalnosti
        /// </summary>
        public enum FunctionalParameters
        {
            /// <summary>
            /// The code here uses only each member's name: ToString() gives the key in the
            /// Functional dictionary and the field name passed to the XML handler, so renaming a
            /// member changes that key.
            /// </summary>
            Duration, // 0x0030   ne kontrolise se (3s) -> 00 -> t:0 0s ∞  00->MES:DUR:0
            Polarity // 0x0031  polaritet ispitnog napona(Plus)  -> 31 -> MES:POL:PLUS 
        }

        /// <summary>
        /// Parametri za test izdržljivosti izolacije
        /// </summary>
        public enum IAPParameters
        {
            /// <summary>
            /// These names are the keys of IAP and the XML field names for this test; Limit starts
            /// empty instead of taking an XML default, and PrepareParameters never sends it.
            /// </summary>
            TestVoltage,//0x0024  2100V rms (V/C) -> 24 -> V/C ULTSET:IAP VC2100
            Duration, //0x0030  30s (V/C/T) -> 30 -> V/C/T t:30s  30->MES:DUR:30
            Variation, //0x0022  varijacija (SA) -> 22 -> SA VAR:SA
            Frequency, //0x0030 ispitna učestanost (T/50 Hz)  -> 30 ->T/50 Hz MES:FREQ:50
            Polarity, //0x0031 polaritet ispitnog napona (PLUS) -> 31 -> PLUS MES:POL:PLUS
            Limit // 0x00B0 Granica
        }

        /// <summary>
        /// Parametri za test curenja
        /// </summary>
        public enum IEParameters
        {
            /// <summary>
            /// PrepareParameters sends these values in the order Variation, Duration, TestVoltage,
            /// Frequency, Polarity, which differs from the declaration order; Limit is only copied
            /// into the result by PrepareMeasurment.
            /// </summary>
            TestVoltage, //0x0022  2050V rms (V/C) -> 22 -> V/C ULTSET:IE VC2050
            Duration, //0x0030  3s (V/C/T) -> 30 -> V/C/T t:3s 30->MES:DUR:3
            Variation, //0x0022  varijacija (SA) -> 22 -> SA VAR:SA
            Frequency, //0x0030 ispitna učestanost (T/50 Hz) -> 30 -> T/50 Hz MES:FREQ:50
            Polarity, //0x0031 polaritet ispitnog napona (PLUS) -> 31 -> PLUS MES:POL:PLUS
            Limit // 0x00B0 Granica
        }

        /// <summary>
        /// Parametri za test prodora
        /// </summary>
        public enum IPParameters
        {
            /// <summary>
            /// GetFieldsFor(AvailableTests.IP) returns these six names in declaration order:
            /// TestVoltage, Duration, Variation, Frequency, Polarity, Limit.
            /// </summary>
            TestVoltage, //0x0024  2100V rms (V/C) -> 22 -> V/C ULTSET:IP VC2100
            Duration, //0x0030  3s (V/C/T) -> 30 -> V/C/T t:30s 30->MES:DUR:30
            Variation, //0x0022  varijacija (SA) -> 22 -> SA VAR:SA
            Frequency, //0x0030 ispitna učestanost (T/50 Hz)  -> 30 -> T/50 Hz MES:FREQ:50
            Polarity, //0x0031 polaritet ispitnog napona (PLUS) -> 31 -> PLUS MES:POL:PLUS
            Limit // 0x00B0 Granica
        }

        /// <summary>
        /// Parametri za test proboja
        /// </summary>
        public enum ITParameters
        {
            /// <summary>
            /// StartSequence reads the IT Duration with int.Parse; a value of 0 makes it wait on
            /// SequenceSync with no timeout.
            /// </summary>
            TestVoltage, //0x0024  2100V rms (V/C) -> 24 -> V/C ULTSET:IWS VC2100
            Duration, //0x0030  0s t: 0 0s 00 -> t:0 0s∞ 00>MES:DUR:0
            Variation, //0x0022  varijacija (SA) -> 22 -> SA VAR:SA
            Frequency, //0x0030 ispitna učestanost (T/50 Hz) -> 30 -> T/50 Hz MES:FREQ:50
            Polarity, //0x0031 polaritet ispitnog napona (PLUS) -> 31 -> PLUS MES:POL:PLUS
            Limit // 0x00B0 Granica
        }

        /// <summary>
        /// Parametri za test kontinuiteta
        /// </summary>
        public enum RINSParameters
        {
            /// <summary>
            /// This set has no Frequency or Polarity, so PrepareParameters sends only Variation,
            /// Duration and TestVoltage for this test.
            /// </summary>
            TestVoltage,//0x0022  30V (=/~) -> 22 -> =/~       ULTSET:RINS AC
            Duration,//0x0030  15s (15s) -> 30 -> t:15s 15s  MES:DUR 15
            Variation, //0x0032 method (TOTAL) -> 32 -> TOTAL   VAR:TOTAL
            Limit // 0x00B0 Granica
        }

        /// <summary>
        /// Parametri za test uzemljenja
        /// </summary>
        public enum RPEParameters
        {
            /// <summary>
            /// GetFieldsFor returns the names in this declaration order, with Frequency first,
            /// while PrepareParameters sends Variation, Duration, CurrentTest, Frequency; a new
            /// member has to be placed in both orders.
            /// </summary>
            Frequency, //0x0030  5A (5A) ->    5A   ULTSET:RPE 5.0A
            CurrentTest,//levo dole -> 30 ->   6s t:6s 6s MES:DUR:6s
            Duration,//0x0030  6s (6s) ->      t:6s 6s MES:DUR:6s
            Variation, //0x0032 method (200mOhm) -> 32 -> 200 mohm VAR:200
            Limit // 0x00B0 Granica
        }

        /// <summary>
        /// StatusThread tells apart only three cases: Ready, Unknown (no reply), and any other
        /// value, which it treats as a running measurement and answers by fetching results.
        /// </summary>
        internal enum MeasurmentStatus
        {
            Unknown = -1,
            Ready, //0x00
            RpeBusy, //0x01
            RinsBusy, //0x02
            IeBusy, //0x03  //--------------Poruka za ispitivanje curenja
            ItBusy, //0x04
            IapBusy, //0x05
            ImapBusy, //0x06
            FunctionalBusy, //0x07
            LineVoltageBusy //0x08 //------------Mjerenje masine
        }

        /// <summary>
        /// Bit values that can be combined; for example Busy | ConfirmRequired gives 0x09. Unknown
        /// is -1, which has every bit set, so in a bitwise test it matches every flag.
        /// </summary>
        [Flags]
        internal enum Status
        {
            Unknown = -1,
            Ok = 0x00,
            Busy = 0x01,
            CommunicationError = 0x02,
            MeasureFailed = 0x04,
            ConfirmRequired = 0x08,
            CheckTester = 0x100
        }

        #endregion
        /// <summary>
        /// Vraća nazive polja za zadati test
        /// </summary>
        public List<string> GetFieldsFor(AvailableTests test)
        {
            // Maps the test to its parameter enum; the names this method returns are the same
            // strings used as dictionary keys and XML field names.
            Type enumType = null;
            List<string> fields = new List<string>();
            switch (test)
            {
                case AvailableTests.FunctionalTest:
                    enumType = typeof(FunctionalParameters);
                    break;
                case AvailableTests.IAP:
                    enumType = typeof(IAPParameters);
                    break;
                case AvailableTests.IE:
                    enumType = typeof(IEParameters);
                    break;
                case AvailableTests.IP:
                    enumType = typeof(IPParameters);
                    break;
                case AvailableTests.IT:
                    enumType = typeof(ITParameters);
                    break;
                case AvailableTests.RINS:
                    enumType = typeof(RINSParameters);
                    break;
                case AvailableTests.RPE:
                    enumType = typeof(RPEParameters);
                    break;
                // For a value outside the seven named tests enumType stays null, and
                // Enum.GetValues(null) then throws ArgumentNullException to the caller.
                default:
                    break;
            }

            // Enum.GetValues returns the members in ascending value order, which here equals
            // declaration order; for RPE the list is Frequency, CurrentTest, Duration, Variation,
            // Limit.
            foreach (var entry in Enum.GetValues(enumType))
            {
                fields.Add(entry.ToString());
            }

            return fields;

        }

        /// <summary>
        /// Vraća dostupne opcije za polje iz XML hendlera
        /// </summary>
        public List<OptionItem> GetAvailableOptionsFor(AvailableTests test, string field)
        {
            // Passes the call straight to the XML handler without checking that field belongs to
            // test.
            return this._xmlHandler.GetOptionsFor(test, field);
        }

        /// <summary>
        /// Completes a measurement. It adds the configured parameters for the node's test type,
        /// marks the node PASS, raises the result event and then ends the session. It is called
        /// from StatusThread on the polling thread and from AbortOperation on the caller's thread.
        /// </summary>
        void PrepareMeasurment(TestMemoryNode recivedTest)
        {
            try
            {
                // A null node, or one with no results, is ignored: no event is raised,
                // communication stays open and SequenceSync is not set, so a waiting StartSequence
                // is released only by its timeout or by another Set.
                if (recivedTest != null && recivedTest.MeasurementResults.Count > 0)
                {
                    switch (recivedTest.TestType)
                    {
                        case MemoryStructure.TestType.RPE:

                            // A one-character duration has every "0" replaced by "∞" and gets no
                            // unit, while longer values get " s": "0" becomes "∞", "6" stays "6"
                            // and "15" becomes "15 s".
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_Duration, (this.RPE[RPEParameters.Duration.ToString()].Length == 1) ? this.RPE[RPEParameters.Duration.ToString()].Replace("0", "∞") : this.RPE[RPEParameters.Duration.ToString()] + " s");
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_f, this.RPE[RPEParameters.Frequency.ToString()] + " Hz");
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_RPE_Max, this.RPE[RPEParameters.Limit.ToString()]);
                            break;
                        case MemoryStructure.TestType.RINS:
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_Duration, (this.RINS[RINSParameters.Duration.ToString()].Length == 1) ? this.RINS[RINSParameters.Duration.ToString()].Replace("0", "∞") : this.RINS[RINSParameters.Duration.ToString()] + " s");
                            // Stored ids such as the Variation value are turned back into display
                            // labels through the XML handler; limit and voltage values are copied
                            // exactly as stored.
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_METHOD, this._xmlHandler.GetFieldValueById(AvailableTests.RINS, RINSParameters.Variation.ToString(), this.RINS[RINSParameters.Variation.ToString()]));
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_RINS_Max, this.RINS[RINSParameters.Limit.ToString()]);
                            break;
                        case MemoryStructure.TestType.IE:
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_Polarization, this._xmlHandler.GetFieldValueById(AvailableTests.IE, IEParameters.Polarity.ToString(), this.IE[IEParameters.Polarity.ToString()]));

                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_Mode, this._xmlHandler.GetFieldValueById(AvailableTests.IE, IEParameters.Variation.ToString(), this.IE[IEParameters.Variation.ToString()]));
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_ReferenceVoltage, this.IE[IEParameters.TestVoltage.ToString()]);
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_rms_Max, this.IE[IEParameters.Limit.ToString()]);
                            break;
                        case MemoryStructure.TestType.IT:
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_Polarization, this._xmlHandler.GetFieldValueById(AvailableTests.IT, ITParameters.Polarity.ToString(), this.IT[ITParameters.Polarity.ToString()]));
                            // IPParameters.Variation.ToString() is the string "Variation", the
                            // same as ITParameters.Variation, so this lookup names the IT field
                            // called Variation.
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_Mode, this._xmlHandler.GetFieldValueById(AvailableTests.IT, IPParameters.Variation.ToString(), this.IT[ITParameters.Variation.ToString()]));
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_ReferenceVoltage, this.IT[ITParameters.TestVoltage.ToString()]);
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_rms_Max, this.IT[ITParameters.Limit.ToString()]);
                            break;
                        case MemoryStructure.TestType.IP:
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IP_Polarization, this._xmlHandler.GetFieldValueById(AvailableTests.IP, IPParameters.Polarity.ToString(), this.IP[IPParameters.Polarity.ToString()]));
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IP_Mode, this._xmlHandler.GetFieldValueById(AvailableTests.IP, IPParameters.Variation.ToString(), this.IP[IPParameters.Variation.ToString()]));
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IP_ReferenceVoltage, this.IP[IPParameters.TestVoltage.ToString()]);
                            break;
                        case MemoryStructure.TestType.IAP:
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_Polarization, this._xmlHandler.GetFieldValueById(AvailableTests.IAP, IAPParameters.Polarity.ToString(), this.IAP[IAPParameters.Polarity.ToString()]));
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_Mode, this._xmlHandler.GetFieldValueById(AvailableTests.IAP, IAPParameters.Variation.ToString(), this.IAP[IAPParameters.Variation.ToString()]));
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_ReferenceVoltage, this.IAP[IAPParameters.TestVoltage.ToString()]);
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_Limit, this.IAP[IAPParameters.Limit.ToString()]);
                            break;
                        case MemoryStructure.TestType.FunctionalTest:
                            // If the node just parsed fails ValidateFunctionalTests and the
                            // functional run has collected frames, the frames are searched for one
                            // that parses into a valid node, and that node replaces recivedTest;
                            // if none is valid, the original node is kept.
                            if (!this._parser.ValidateFunctionalTests(recivedTest) && FunctionalTestResults != null && FunctionalTestResults.Count > 0)
                            {
                                // Reverse works in place on the shared list, so the newest frame
                                // is tried first and the list stays reversed afterwards.
                                FunctionalTestResults.Reverse();
                                foreach (var res in FunctionalTestResults)
                                {
                                    // Same two-step parse as TryParseResults: the frame bytes
                                    // become a data string, and that string becomes a node.
                                    var tmp2 = this._parser.ParseDataFrame(res);
                                    var tmp1 = this._parser.ParseResultFrame(tmp2);
                                    if (this._parser.ValidateFunctionalTests(tmp1))
                                    {
                                        recivedTest = tmp1;
                                        break;
                                    }
                                }
                            }
                            // Same duration formatting as for RPE and RINS; a replacement node
                            // keeps the entries from its own parse and receives these two as well.
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_Duration, (this.Functional[FunctionalParameters.Duration.ToString()].Length == 1) ? this.Functional[FunctionalParameters.Duration.ToString()].Replace("0", "∞") : this.Functional[FunctionalParameters.Duration.ToString()] + " s");
                            recivedTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_Polarization, this._xmlHandler.GetFieldValueById(AvailableTests.FunctionalTest, FunctionalParameters.Polarity.ToString(), this.Functional[FunctionalParameters.Polarity.ToString()]));
                            break;
                        default:
                            break;
                    }
                    // For every test type the evaluation is set to PASS here, before subscribers
                    // receive the node.
                    recivedTest.Evaluation = MemoryStructure.Evaluate.PASS;
                    RaiseTestResultsRetrieved(recivedTest);

                    // Teardown order: remote control is switched off before communication stops,
                    // and the stored frame is then cleared so that no later status pass can
                    // deliver the same result again.
                    this._communicationManager.Send(this._commandBuilder.RemoteControlFrame(false));
                    this._communicationManager.StopCommunication();
                    this.LastResult = null;

                    // Releases the StartSequence thread so the next test in its list can start;
                    // clearing IsConnected afterwards stops polling in any status thread that is
                    // still looping.
                    SequenceSync.Set();

                    IsConnected = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is only logged, and the steps after the failing
                // one, including SequenceSync.Set and clearing IsConnected, are skipped.
                ProgramLog.LogError("PrepareMeasurment\n" + ex.Message);
            }
        }

        /// <summary>
        /// Metoda za validaciju polja
        /// </summary>
        /// <param name="field">Polje</param>
        /// <param name="value">Vrednost koju treba proveriti</param>
        /// <returns></returns>
        public bool ValidateField(AvailableTests test, string field, string value)
        {
            // Delegates to the XML handler; SetParameters calls it for each key before translating
            // that key's value.
            return this._xmlHandler.ValidateField(test, field, value);
        }

        /// <summary>
        /// Postavka parametara za testove
        /// </summary>
        /// <param name="test"></param>
        /// <param name="Values"></param>
        public void SetParameters(string test, Dictionary<string, string> Values)
        {
            try
            {
                // Enum.Parse is case-sensitive here and also accepts numeric text, so "RPE" and
                // "0" both select AvailableTests.RPE, while "rpe" throws.
                AvailableTests testName = (AvailableTests)Enum.Parse(typeof(AvailableTests), test);
                SetParameters(testName, Values);
            }
            catch (Exception)
            {
                // This catch also covers the inner SetParameters call, so any exception thrown
                // there is logged with the same "not found" text.
                ProgramLog.LogError("Cannot set parameters, test " + test + " not found.");
            }
        }

        /// <summary>
        /// Postavka parametara za testove
        /// </summary>
        /// <param name="test"></param>
        /// <param name="Values"></param>
        public void SetParameters(AvailableTests test, Dictionary<string, string> Values)
        {
            // Only keys already present in the target dictionary change. Unknown keys and values
            // that fail validation are skipped without any message, and the stored value is the
            // XML handler's translation of the input, not the raw text.
            switch (test)
            {
                case AvailableTests.RPE:
                    {
                        foreach (var key in Values.Keys)
                        {
                            if (this.RPE.ContainsKey(key) && ValidateField(test, key, Values[key]))
                            {
                                // This translated value is what PrepareParameters later sends and
                                // what PrepareMeasurment maps back to a label.
                                this.RPE[key] = this._xmlHandler.TranslateValueForField(test, key, Values[key]);
                            }
                        }
                        break;
                    }
                case AvailableTests.RINS:
                    {
                        foreach (var key in Values.Keys)
                        {
                            if (this.RINS.ContainsKey(key) && ValidateField(test, key, Values[key]))
                            {
                                this.RINS[key] = this._xmlHandler.TranslateValueForField(test, key, Values[key]);
                            }
                        }
                        break;
                    }
                case AvailableTests.IT:
                    {
                        foreach (var key in Values.Keys)
                        {
                            if (this.IT.ContainsKey(key) && ValidateField(test, key, Values[key]))
                            {
                                this.IT[key] = this._xmlHandler.TranslateValueForField(test, key, Values[key]);
                            }
                        }
                        break;
                    }
                case AvailableTests.IP:
                    {
                        foreach (var key in Values.Keys)
                        {
                            if (this.IP.ContainsKey(key) && ValidateField(test, key, Values[key]))
                            {
                                this.IP[key] = this._xmlHandler.TranslateValueForField(test, key, Values[key]);
                            }
                        }
                        break;
                    }
                case AvailableTests.IE:
                    {
                        foreach (var key in Values.Keys)
                        {
                            // Only the IE branch catches exceptions per key: a failure on one key
                            // is logged and the loop goes on with the rest, while in the other
                            // branches the exception reaches the caller.
                            try
                            {
                                if (this.IE.ContainsKey(key) && ValidateField(test, key, Values[key]))
                                {
                                    this.IE[key] = this._xmlHandler.TranslateValueForField(test, key, Values[key]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ProgramLog.LogError("SetParameters\n" + ex.Message);
                            }
                        }
                        break;
                    }
                case AvailableTests.IAP:
                    {
                        foreach (var key in Values.Keys)
                        {
                            if (this.IAP.ContainsKey(key) && ValidateField(test, key, Values[key]))
                            {
                                this.IAP[key] = this._xmlHandler.TranslateValueForField(test, key, Values[key]);
                            }
                        }
                        break;
                    }
                case AvailableTests.FunctionalTest:
                    {
                        foreach (var key in Values.Keys)
                        {
                            if (this.Functional.ContainsKey(key) && ValidateField(test, key, Values[key]))
                            {
                                this.Functional[key] = this._xmlHandler.TranslateValueForField(test, key, Values[key]);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Slanje testova u seriji aparatu
        /// </summary>
        public void StartSequence(List<AvailableTests> testList)
        {
            // Cleared here so that only an abort flagged after this call stops the loop; the flag
            // is checked before each test, not during one.
            this._isMarkedForAbort = false;

            // The list is walked on a new thread, so StartSequence returns at once; the thread is
            // not marked as background, so it can keep the process alive while it waits.
            Thread thr = new Thread(() => {

                // Carries over from one item to the next: it is reassigned only when a case
                // matches, so an item that matches no case reuses the previous test's duration.
                int waitTime = -1;

                foreach (AvailableTests item in testList)
                {
                    // Reset before each test starts, so a Set left over from the previous test
                    // cannot release this wait early; a Set that arrives before this Reset is
                    // lost.
                    SequenceSync.Reset();

                    // An abort ends the thread here without raising SequenceFinished.
                    if (this._isMarkedForAbort)
                    {
                        return;
                    }

                    switch (item)
                    {
                        case AvailableTests.RPE:
                            {
                                // The duration is read before the test starts; int.Parse throws on
                                // text that is not an integer, and nothing in this thread catches
                                // it.
                                waitTime = int.Parse(this.RPE[RPEParameters.Duration.ToString()]);
                                StartRPE();
                                break;
                            }
                        case AvailableTests.RINS:
                            {
                                waitTime = int.Parse(this.RINS[RINSParameters.Duration.ToString()]);
                                StartRINS();
                                break;
                            }
                        case AvailableTests.IT:
                            {
                                waitTime = int.Parse(this.IT[ITParameters.Duration.ToString()]);
                                StartIT();
                                break;
                            }
                        case AvailableTests.IP:
                            {
                                waitTime = int.Parse(this.IP[IPParameters.Duration.ToString()]);
                                StartIP();
                                break;
                            }
                        case AvailableTests.IE:
                            {
                                waitTime = int.Parse(this.IE[IEParameters.Duration.ToString()]);
                                StartIE();
                                break;
                            }
                        case AvailableTests.IAP:
                            {
                                waitTime = int.Parse(this.IAP[IAPParameters.Duration.ToString()]);
                                StartIAP();
                                break;
                            }
                        case AvailableTests.FunctionalTest:
                            {
                                waitTime = int.Parse(this.Functional[FunctionalParameters.Duration.ToString()]);
                                StartFunctional();
                                break;
                            }
                        default:
                            break;
                    }

                    // Waits up to twice the configured duration, in milliseconds: Duration "15"
                    // gives WaitOne(30000), which is 30 s. The wait ends early when
                    // PrepareMeasurment or AbortOperation sets SequenceSync.
                    if (waitTime > 0)
                    {
                        SequenceSync.WaitOne(waitTime * 2 * 1000);
                    }
                    else if(waitTime==0)
                    {
                        // Duration 0 waits with no timeout, so the next test starts only after
                        // SequenceSync is set.
                        SequenceSync.WaitOne();
                    }
                    else
                    {
                        // Negative durations fall back to a fixed wait.
                        SequenceSync.WaitOne(15000); //15s
                    }
                }

                // Raised on the worker thread with a null sender, after the last wait has ended,
                // whether each test was released by Set or by its timeout.
                if(SequenceFinished!=null)
                {
                    SequenceFinished.Invoke(null, EventArgs.Empty);
                }

            });
            
            thr.Start();
        }

        /// <summary>
        /// Polling loop run on _statusThread. While IsConnected is true it queries the status about
        /// every 100 ms and fetches result frames while a measurement runs. Once the device reports
        /// Ready with a stored frame, it hands the parsed node to PrepareMeasurment and returns,
        /// which ends the thread.
        /// </summary>
        private void StatusThread()
        {
            // The abort flag is shared with StartSequence, so starting a status thread also
            // cancels any abort still pending for a sequence.
            this._isMarkedForAbort = false;

            while (!this._isMarkedForAbort)
            {
                // Nothing is sent while IsConnected is false; the loop ends only when the abort
                // flag turns true or after a result has been delivered.
                if (IsConnected)
                {
                    Thread.Sleep(100);

                    TestMemoryNode recivedTest = null;

                    // Status query with a 1000 ms timeout; a null reply becomes Unknown, which
                    // neither fetches nor delivers results.
                    byte[] statusResult = ExecuteCommandSynchronously(this._commandBuilder.MesurmentStatusFrame(), 1000);

                    MeasurmentStatus status = statusResult != null ? this._parser.ParseMeasurmentStatusFrame(statusResult) : MeasurmentStatus.Unknown;

                    // Any status other than Ready or Unknown counts as busy, and each busy pass
                    // fetches results so that LastResult holds the latest frame.
                    if (status != MeasurmentStatus.Ready && status != MeasurmentStatus.Unknown)
                    {
                        this.TryGetResults();
                    }
                    else if (status == MeasurmentStatus.Ready)
                    {
                        // Ready alone does not end the loop: a result is delivered only if an
                        // earlier busy pass stored a frame.
                        if ((recivedTest = TryParseResults()) != null)
                        {
                            // MEREN JE NEKI TEST, SALJE SE NA CUVANJE
                            PrepareMeasurment(recivedTest);
                            // Returning ends this thread; the next Start method then sees IsAlive
                            // as false and creates a new one.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Consumes the stored frame: LastResult is cleared before the parse, so a second call does
        /// not return the same frame, and null comes back when nothing is stored.
        /// </summary>
        private TestMemoryNode TryParseResults()
        {
            if(this.LastResult!=null)
            {
                string tmp1 = this._parser.ParseDataFrame(this.LastResult);
                this.LastResult = null;
                return this._parser.ParseResultFrame(tmp1);
            }
            return null;
        }

        /// <summary>
        /// Queries the device for results and returns the decoded data string, or an empty string
        /// when no reply arrives.
        /// </summary>
        private string GetResults()
        {
            byte[] lresult = ExecuteCommandSynchronously(this._commandBuilder.GetMeasurmentResultsFrame(), 1000);
            string result = lresult != null ? this._parser.ParseDataFrame(lresult) : string.Empty;

            int commandCode = -1;

            // A reply that parses as an integer is treated as a command code and not stored; for
            // example "0" is skipped, while non-numeric text replaces LastResult.
            if (!string.IsNullOrEmpty(result)&&!Int32.TryParse(result,out commandCode))
            {
                LastResult = lresult;

                // Collects frames only after StartFunctional has created the list;
                // PrepareMeasurment searches them when the functional result fails validation.
                if(FunctionalTestResults!=null)
                {
                    FunctionalTestResults.Add(lresult);
                }

            }

            return result;
        }

        /// <summary>
        /// Called on each busy status pass. The result string goes to ParseStatusFrame, whose
        /// return value is discarded, and every exception is swallowed so polling continues.
        /// </summary>
        private void TryGetResults()
        {
            try
            {
                string results = GetResults();

                // Parsiranje rezultata
                this._parser.ParseStatusFrame(results);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the argument tail of the command, with a space before each value and a fixed
        /// order per test; for RINS with Variation "TOTAL", Duration "15" and TestVoltage "AC" it
        /// returns " TOTAL 15 AC". Limit is never included.
        /// </summary>
        private string PrepareParameters(AvailableTests test)
        {
            string commandParameters = string.Empty;

            switch (test)
            {
                case AvailableTests.RPE:
                    {
                        // The order of these lines, not the dictionary's insertion order, sets
                        // each value's position in the command; an empty value still adds its
                        // leading space.
                        commandParameters += " " + RPE[RPEParameters.Variation.ToString()];
                        commandParameters += " " + RPE[RPEParameters.Duration.ToString()];
                        commandParameters += " " + RPE[RPEParameters.CurrentTest.ToString()];
                        commandParameters += " " + RPE[RPEParameters.Frequency.ToString()];
                        break;
                    }
                case AvailableTests.RINS:
                    {
                        commandParameters += " " + RINS[RINSParameters.Variation.ToString()];
                        commandParameters += " " + RINS[RINSParameters.Duration.ToString()];
                        commandParameters += " " + RINS[RINSParameters.TestVoltage.ToString()];
                        break;
                    }
                case AvailableTests.IE:
                    {
                        // For IE a missing key is logged and the partly built string is returned;
                        // for the other tests a KeyNotFoundException reaches the Start method.
                        try
                        {
                            commandParameters += " " + IE[IEParameters.Variation.ToString()];
                            commandParameters += " " + IE[IEParameters.Duration.ToString()];
                            commandParameters += " " + IE[IEParameters.TestVoltage.ToString()];
                            commandParameters += " " + IE[IEParameters.Frequency.ToString()];
                            commandParameters += " " + IE[IEParameters.Polarity.ToString()];
                        }
                        catch (Exception ex)
                        {
                            ProgramLog.LogError("PrepareParameters\n" + ex.Message);
                        }
                        break;
                    }
                case AvailableTests.IT:
                    {
                        commandParameters += " " + IT[ITParameters.Variation.ToString()];
                        commandParameters += " " + IT[ITParameters.Duration.ToString()];
                        commandParameters += " " + IT[ITParameters.TestVoltage.ToString()];
                        commandParameters += " " + IT[ITParameters.Frequency.ToString()];
                        commandParameters += " " + IT[ITParameters.Polarity.ToString()];
                        break;
                    }
                case AvailableTests.IP:
                    {
                        commandParameters += " " + IP[IPParameters.Variation.ToString()];
                        commandParameters += " " + IP[IPParameters.Duration.ToString()];
                        commandParameters += " " + IP[IPParameters.TestVoltage.ToString()];
                        commandParameters += " " + IP[IPParameters.Frequency.ToString()];
                        commandParameters += " " + IP[IPParameters.Polarity.ToString()];
                        break;
                    }
                case AvailableTests.IAP:
                    {
                        commandParameters += " " + IAP[IAPParameters.Variation.ToString()];
                        commandParameters += " " + IAP[IAPParameters.Duration.ToString()];
                        commandParameters += " " + IAP[IAPParameters.TestVoltage.ToString()];
                        commandParameters += " " + IAP[IAPParameters.Frequency.ToString()];
                        commandParameters += " " + IAP[IAPParameters.Polarity.ToString()];
                        break;
                    }
                case AvailableTests.FunctionalTest:
                    {
                        commandParameters += " " + Functional[FunctionalParameters.Duration.ToString()];
                        commandParameters += " " + Functional[FunctionalParameters.Polarity.ToString()];
                        break;
                    }
                // A test outside the seven named values yields an empty string, so its command
                // would be sent with no arguments.
                default:
                    break;
            }

            return commandParameters;
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Metoda za prekidanje operacije
        /// </summary>
        public override void AbortOperation()
        {
            // Communication is opened first; if that fails, the stop command is not sent and
            // SequenceSync is not set, so a running StartSequence keeps waiting.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            // Marks the session as connected and makes sure a status thread is polling, so a
            // result from the stopped measurement can still be fetched into LastResult.
            IsConnected = true;

            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Start();
            }

            // During this second the status thread can run several 100 ms polling passes before
            // the stop command goes out.
            Thread.Sleep(1000);

            // Sends the stop command as a generic text frame, without the explicit 1000 ms timeout
            // that the Start methods pass.
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame("MES:STOP"));
            // Zaustavljanje svih operacija sa aparatom
            base.AbortOperation();
            // A frame stored before the stop is delivered through PrepareMeasurment, which also
            // ends the session; with no stored frame the session stays open.
            TestMemoryNode recivedTest = TryParseResults();

            if (recivedTest != null)
            {
                // MEREN JE NEKI TEST, SALJE SE NA CUVANJE
                PrepareMeasurment(recivedTest);
            }

            //Abort sekvence
            SequenceSync.Set();
        }

        #endregion

        #region RPE

        /// <summary>
        /// Parametri za test uzemljenja
        /// </summary>
        public Dictionary<string, string> RPE { get; set; }

        /// <summary>
        /// Each key is added once with Add, and its value is the XML default for that field.
        /// </summary>
        private void CreateDefaultRPEParameters()
        {
            this.RPE = new Dictionary<string, string>();
            this.RPE.Add(RPEParameters.CurrentTest.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.RPE, RPEParameters.CurrentTest.ToString()));
            this.RPE.Add(RPEParameters.Duration.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.RPE, RPEParameters.Duration.ToString()));
            this.RPE.Add(RPEParameters.Frequency.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.RPE, RPEParameters.Frequency.ToString()));
            this.RPE.Add(RPEParameters.Variation.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.RPE, RPEParameters.Variation.ToString()));
            // Limit has no XML default and starts empty; PrepareMeasurment reports it as empty
            // until SetParameters stores a value that passes validation.
            this.RPE.Add(RPEParameters.Limit.ToString(), "");
        }

        /// <summary>
        /// Pocetak rpe testa
        /// </summary>
        public void StartRPE()
        {
            // If the connection fails, SerialPortError is raised and the method returns with
            // nothing sent and SequenceSync unset, so this test does not release a waiting
            // StartSequence.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            IsConnected = true;

            // Remote control is switched on before the status thread starts and before the test
            // command is sent; PrepareMeasurment switches it off again.
            this.ExecuteCommandSynchronously(this._commandBuilder.RemoteControlFrame(true));
            // A status thread from an earlier test is reused while it is still running; only a
            // finished or never-started thread is replaced, because a Thread cannot be restarted.
            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Name = "RPE status ";
                this._statusThread.Start();
            }
            // The command text is the XML handler's command name for RPE followed directly by the
            // space-prefixed values, sent with a 1000 ms timeout; the reply is not inspected here.
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame(this._xmlHandler.GetCommand(AvailableTests.RPE) + PrepareParameters(AvailableTests.RPE)), 1000);
        }
        #endregion  
        #region RINS

        /// <summary>
        /// Parametri za test kontinuiteta
        /// </summary>
        public Dictionary<string, string> RINS { get; set; }

        /// <summary>
        /// Three keys come from XML defaults and one empty Limit key is added, matching the fields
        /// RINSParameters declares.
        /// </summary>
        private void CreateDefaultRINSParameters()
        {
            this.RINS = new Dictionary<string, string>();
            this.RINS.Add(RINSParameters.TestVoltage.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.RINS, RINSParameters.TestVoltage.ToString()));
            this.RINS.Add(RINSParameters.Duration.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.RINS, RINSParameters.Duration.ToString()));
            this.RINS.Add(RINSParameters.Variation.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.RINS, RINSParameters.Variation.ToString()));
            // RPEParameters.Limit.ToString() is "Limit", the same string RINSParameters.Limit
            // gives, so PrepareMeasurment's RINS lookup of "Limit" finds this entry.
            this.RINS.Add(RPEParameters.Limit.ToString(), "");
        }

        /// <summary>
        /// Pocetak rins testa
        /// </summary>
        public void StartRINS()
        {
            // Same steps as StartRPE (connect, switch on remote control, ensure polling, send the
            // command); only the thread name and the command differ.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            IsConnected = true;

            this.ExecuteCommandSynchronously(this._commandBuilder.RemoteControlFrame(true));
            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Name = "RINS status ";
                this._statusThread.Start();
            }
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame(this._xmlHandler.GetCommand(AvailableTests.RINS) + PrepareParameters(AvailableTests.RINS)), 1000);
        }
        #endregion

        #region IE

        /// <summary>
        /// Parametri za test curenja 
        /// </summary>
        public Dictionary<string, string> IE { get; set; }

        /// <summary>
        /// Adds all five keys that PrepareParameters reads for IE, plus an empty Limit that
        /// PrepareMeasurment copies into IE_rms_Max.
        /// </summary>
        private void CreateDefaultIEParameters()
        {
            this.IE = new Dictionary<string, string>();
            this.IE.Add(IEParameters.TestVoltage.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IE, IEParameters.TestVoltage.ToString()));
            this.IE.Add(IEParameters.Duration.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IE, IEParameters.Duration.ToString()));
            this.IE.Add(IEParameters.Variation.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IE, IEParameters.Variation.ToString()));
            this.IE.Add(IEParameters.Frequency.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IE, IEParameters.Frequency.ToString()));
            this.IE.Add(IEParameters.Polarity.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IE, IEParameters.Polarity.ToString()));
            this.IE.Add(IEParameters.Limit.ToString(), "");
        }

        /// <summary>
        /// Pocetak ie testa
        /// </summary>
        public void StartIE()
        {
            // Follows the StartRPE steps; nothing thrown here is caught, so an exception reaches
            // the caller, which for StartSequence is its worker thread.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            IsConnected = true;

            this.ExecuteCommandSynchronously(this._commandBuilder.RemoteControlFrame(true));
            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Name = "IE status ";
                this._statusThread.Start();
            }
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame(this._xmlHandler.GetCommand(AvailableTests.IE) + PrepareParameters(AvailableTests.IE)), 1000);
        }
        #endregion

        #region IT

        /// <summary>
        /// Parametri za test proboja
        /// </summary>
        public Dictionary<string, string> IT { get; set; }


        /// <summary>
        /// Limit is added under the key "Limit" through RPEParameters, the same string
        /// PrepareMeasurment reads through ITParameters.Limit.
        /// </summary>
        private void CreateDefaultITParameters()
        {
            this.IT = new Dictionary<string, string>();
            this.IT.Add(ITParameters.TestVoltage.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IT, ITParameters.TestVoltage.ToString()));
            this.IT.Add(ITParameters.Duration.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IT, ITParameters.Duration.ToString()));
            this.IT.Add(ITParameters.Variation.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IT, ITParameters.Variation.ToString()));
            this.IT.Add(ITParameters.Frequency.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IT, ITParameters.Frequency.ToString()));
            this.IT.Add(ITParameters.Polarity.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IT, ITParameters.Polarity.ToString()));
            this.IT.Add(RPEParameters.Limit.ToString(), "");
        }

        /// <summary>
        /// Pocetak it testa
        /// </summary>
        public void StartIT()
        {
            // Same steps as StartRPE, except that the replacement status thread gets no name.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            IsConnected = true;

            this.ExecuteCommandSynchronously(this._commandBuilder.RemoteControlFrame(true));
            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Start();
            }
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame(this._xmlHandler.GetCommand(AvailableTests.IT) + PrepareParameters(AvailableTests.IT)), 1000);
        }
        #endregion

        #region IP

        /// <summary>
        /// Parametri za test prodora 
        /// </summary>
        public Dictionary<string, string> IP { get; set; }

        /// <summary>
        /// Six keys, with Limit left empty; PrepareMeasurment copies no Limit value into an IP
        /// result.
        /// </summary>
        private void CreateDefaultIPParameters()
        {
            this.IP = new Dictionary<string, string>();
            this.IP.Add(IPParameters.TestVoltage.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IP, IPParameters.TestVoltage.ToString()));
            this.IP.Add(IPParameters.Duration.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IP, IPParameters.Duration.ToString()));
            this.IP.Add(IPParameters.Variation.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IP, IPParameters.Variation.ToString()));
            this.IP.Add(IPParameters.Frequency.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IP, IPParameters.Frequency.ToString()));
            this.IP.Add(IPParameters.Polarity.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IP, IPParameters.Polarity.ToString()));
            this.IP.Add(RPEParameters.Limit.ToString(), "");
        }

        /// <summary>
        /// Pocetak ip testa
        /// </summary>
        public void StartIP()
        {
            // Same steps as StartRPE; the IP Duration value sets how long StartSequence waits
            // after this call.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            IsConnected = true;

            this.ExecuteCommandSynchronously(this._commandBuilder.RemoteControlFrame(true));
            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Start();
            }
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame(this._xmlHandler.GetCommand(AvailableTests.IP) + PrepareParameters(AvailableTests.IP)), 1000);
        }

        #endregion

        #region IAP

        /// <summary>
        /// Parametri za test izdrzljivosti izolacije 
        /// </summary>
        public Dictionary<string, string> IAP { get; set; }

        /// <summary>
        /// Its Limit entry, empty until SetParameters changes it, is what PrepareMeasurment copies
        /// into IAP_Limit.
        /// </summary>
        private void CreateDefaultIAPParameters()
        {
            this.IAP = new Dictionary<string, string>();
            this.IAP.Add(IAPParameters.TestVoltage.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IAP, IAPParameters.TestVoltage.ToString()));
            this.IAP.Add(IAPParameters.Duration.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IAP, IAPParameters.Duration.ToString()));
            this.IAP.Add(IAPParameters.Variation.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IAP, IAPParameters.Variation.ToString()));
            this.IAP.Add(IAPParameters.Frequency.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IAP, IAPParameters.Frequency.ToString()));
            this.IAP.Add(IAPParameters.Polarity.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.IAP, IAPParameters.Polarity.ToString()));
            this.IAP.Add(RPEParameters.Limit.ToString(), "");
        }

        /// <summary>
        /// Pocetak iap testa
        /// </summary>
        public void StartIAP()
        {
            // Same steps as StartRPE, with the IAP command name and parameters.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            IsConnected = true;

            this.ExecuteCommandSynchronously(this._commandBuilder.RemoteControlFrame(true));
            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Start();
            }
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame(this._xmlHandler.GetCommand(AvailableTests.IAP) + PrepareParameters(AvailableTests.IAP)), 1000);
        }

        #endregion

        #region FunctionalTest

        /// <summary>
        /// Parametri za funkcionalno ispitivanje 
        /// </summary>
        public Dictionary<string, string> Functional { get; set; }

        /// <summary>
        /// Holds only Duration and Polarity, with no Limit key, matching the two values that
        /// PrepareParameters and PrepareMeasurment read for this test.
        /// </summary>
        private void CreateDefaultFunctionalParameters()
        {
            this.Functional = new Dictionary<string, string>();
            this.Functional.Add(FunctionalParameters.Duration.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.FunctionalTest, FunctionalParameters.Duration.ToString()));
            this.Functional.Add(FunctionalParameters.Polarity.ToString(), this._xmlHandler.RetrieveDefaultParameter(AvailableTests.FunctionalTest, FunctionalParameters.Polarity.ToString()));
        }

        /// <summary>
        /// Pocetak funkcionalnog testa
        /// </summary>
        public void StartFunctional()
        {
            // If the connection fails, the method returns before the frame list is replaced, so
            // the list from the previous functional run stays in place.
            if (!this._communicationManager.StartCommunication())
            {
                RaiseOperationError(OperationErrorEventArgs.OperationErrorType.SerialPortError);
                IsConnected = false;
                return;
            }

            IsConnected = true;
            // A fresh list for each functional run, so PrepareMeasurment searches only frames
            // collected since this point.
            FunctionalTestResults = new List<byte[]>();

            this.ExecuteCommandSynchronously(this._commandBuilder.RemoteControlFrame(true));
            if (!this._statusThread.IsAlive)
            {
                this._statusThread = new Thread(this.StatusThread);
                this._statusThread.Start();
            }
            // Command name followed by Duration and Polarity; with Duration "0" and Polarity "P"
            // the tail is " 0 P", and that Duration makes StartSequence wait with no timeout.
            this.ExecuteCommandSynchronously(this._commandBuilder.GenerateCommandFrame(this._xmlHandler.GetCommand(AvailableTests.FunctionalTest) + PrepareParameters(AvailableTests.FunctionalTest)), 1000);
        }

        #endregion

    }

}
