using System;
using System.Collections.Generic;
using System.Text;
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Meters;
using BriviNia.Structures.Base;

namespace NortaTia.Tests.Meters
{
    /// <summary>
    /// A meter on the other end of the line: each request the program sends (read as code page 1252 text) is
    /// answered by the script with the bytes the meter would send back, or with nothing (null).
    /// The reply is raised as DataFrameReceived from inside Send, as a port does once its frame is complete.
    /// </summary>
    internal class ScriptedDevice : CommunicationManager
    {
        private readonly Func<string, byte[]> _script;

        public readonly List<string> Requests = new List<string>();

        public ScriptedDevice(Func<string, byte[]> script)
        {
            _script = script;
        }

        public override event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        public override event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;

        public override bool StartCommunication()
        {
            return true;
        }

        public override void StopCommunication()
        {
        }

        public override void Timeout(int time)
        {
        }

        public override void Send(DataFrame frame)
        {
            string request = Encoding.GetEncoding(1252).GetString(frame.Data);
            Requests.Add(request);
            byte[] reply = _script(request);
            if (reply == null)
            {
                return;
            }
            var received = new ReceivedFrameHandler();
            received.RequestFrame = frame;
            received.AddBytes(reply);
            DataFrameReceived?.Invoke(this, new FetcherDataReceivedEventArgs(received));
        }

        public static byte[] Text(string text)
        {
            return Encoding.GetEncoding(1252).GetBytes(text);
        }
    }

    /// <summary>
    /// The serial port a meter was found on, holding the scripted device instead of a port.
    /// </summary>
    internal class ScriptedSearchObject : SearchObject
    {
        public ScriptedSearchObject(CommunicationManager device) : base(Meter.InterfaceType.SerialPort)
        {
            _dataManager = device;
        }

        public override void Initialize(Meter.MeterModel model)
        {
        }

        public override bool IsSingleMeterInterface
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Runs a meter's search and memory read against a scripted device. The read goes through the program's
    /// MeterHandler, with this run in the place of the program's meter manager; language keys come back as
    /// "lang:" + key.
    /// </summary>
    internal class MeterRun : IMeterManager
    {
        public readonly Meter Meter;
        public bool? Found;
        public MemoryStructure Structure;
        public OperationErrorEventArgs.OperationErrorType? Error;

        public MeterRun(Meter meter, Func<string, byte[]> script)
        {
            Meter = meter;
            // Without a script the meter keeps the port it was found on.
            if (script != null)
            {
                Meter.SearchObject = new ScriptedSearchObject(new ScriptedDevice(script));
            }
            Meter.SearchFinished += (s, e) => Found = e.WasMeterFound;
        }

        public ScriptedDevice Device
        {
            get { return (ScriptedDevice)Meter.SearchObject.DataManager; }
        }

        /// <summary>
        /// The search as the detection thread runs it: the meter's search, then the model-specific reading of
        /// the version reply.
        /// </summary>
        public MeterBasicInformation Search()
        {
            Meter.SearchForMeter();
            if (Found == true)
            {
                Meter.BasicInformation.ParseAccordingTo(Meter.Model);
            }
            return Meter.BasicInformation;
        }

        public MemoryStructure Read()
        {
            new MeterHandler(this, Meter).ReadStructure();
            return Structure;
        }

        public void FinalizeMemoryStructureReading(MemoryStructure structure)
        {
            Structure = structure;
        }

        public void HandleStructureReadingError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            Error = errorType;
        }

        public string ProvideLanguageData(string identificator)
        {
            return "lang:" + identificator;
        }

        public void UpdateStructureReadingProgress(int progress)
        {
        }

        public void UpdateStructureSendingProgress(int progress)
        {
        }

        public void FinalizeMemoryStructureSending()
        {
        }

        public void HandleStructureSendingError(OperationErrorEventArgs.OperationErrorType errorType)
        {
        }
    }
}
