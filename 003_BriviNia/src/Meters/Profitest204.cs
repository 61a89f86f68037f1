/*
 * Drives one meter model over the SearchObject's DataManager with command frames from
 * Profitest204CommandBuilder. The search sends an identity query and parses the reply, repeating
 * the query once after a syntax-error answer. ReadStructure runs a chain of step handlers: each
 * reply detaches the current step, attaches the next one and sends the next command, while
 * progress rises toward 100. The last command step reopens the serial port at 28800 baud, requests
 * a binary dump and waits 30 s; the dump frame is cut at its start marker and parsed into the
 * structure. Events are raised directly, so handlers run on the thread that delivered the frame.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.Serial;
using BriviNia.Structures.Base;
using BriviNia.MeterDetection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace BriviNia.Meters
{
    class Profitest204 : Meter
    {
        private Profitest204CommandBuilder _builder;
        /// <summary>
        /// Holds the dump bytes from the start marker on. A new stream is created at each
        /// ReadStructure, and the stream is disposed after a successful parse.
        /// </summary>
        private MemoryStream _profitest204BinaryData;
        private bool _isMarkedForAbort;

        public Profitest204()
        {
            _profitest204BinaryData = new MemoryStream();
            _model = MeterModel.Profitest204;
            _parser = new Profitest204Parser();
            _builder = new Profitest204CommandBuilder();
        }

        /// <summary>
        /// Replaces the reflective lookup of the base with a direct IdentityFrame. As in the base,
        /// a failed StartCommunication raises only OperationError.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            SearchObject.DataManager.DataFrameReceived +=
                new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallbackStep1);
            SearchObject.DataManager.CommunicationErrorOccured +=
                new EventHandler<FetcherCommunicationErrorEventArgs>(SearchForMeter_CommunicationErrorOccured);
            SearchObject.DataManager.Send(_builder.IdentityFrame());
        }

        /// <summary>
        /// Both search steps are removed because either may be attached when the error arrives;
        /// removing a handler that is not attached changes nothing.
        /// </summary>
        private void SearchForMeter_CommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -=
                new EventHandler<FetcherCommunicationErrorEventArgs>(SearchForMeter_CommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallbackStep1);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallbackStep2);
            SearchObject.DataManager.StopCommunication();
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        /// <summary>
        /// Step2 is attached before the reply is checked, so both branches end with Step2 in place.
        /// After a syntax-error reply, Step2 receives the answer to the repeated query; otherwise
        /// it is called directly with this frame and detaches itself. The match is case-insensitive
        /// because both strings are lowercased, and only one retry is made.
        /// </summary>
        void SearchForMeterCallbackStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -=
                        new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallbackStep1);
            SearchObject.DataManager.DataFrameReceived +=
                        new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallbackStep2);
            if (Encoding.UTF8.GetString(e.Data).ToLower().Contains("SYNTAX OR TRANSMISSION ERROR!".ToLower()))
            {
                SearchObject.DataManager.Send(new DataFrame(new byte[1] { 0 }));
                SearchObject.DataManager.Send(_builder.IdentityFrame());
            }
            else
            {
                SearchForMeterCallbackStep2(sender, e);
            }
        }

        void SearchForMeterCallbackStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            // A null parse result reports a failed search and leaves _basicInformation unchanged.
            MeterBasicInformation info = _parser.ParseVersionFrame(e.Data);
            SearchObject.DataManager.CommunicationErrorOccured -=
                new EventHandler<FetcherCommunicationErrorEventArgs>(SearchForMeter_CommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(SearchForMeterCallbackStep2);
            SearchObject.DataManager.StopCommunication();

            if (info != null)
            {
                _basicInformation = info;
                RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
            {
                RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
            }
        }

        public override void AbortOperation()
        {
            _isMarkedForAbort = true;
        }

        /// <summary>
        /// A call while _isOperationInProgress is true does nothing and raises no event. The flag
        /// is set only after communication has started, so a failed start leaves it false and
        /// raises SerialPortError.
        /// </summary>
        public override void ReadStructure()
        {
            if (!_isOperationInProgress)
            {
                if (!SearchObject.DataManager.StartCommunication())
                {
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                    return;
                }
                _isOperationInProgress = true;
                _profitest204BinaryData = new MemoryStream();
                SearchObject.DataManager.CommunicationErrorOccured +=
                    new EventHandler<FetcherCommunicationErrorEventArgs>(OnReadStructureCommunicationErrorOccured);
                SearchObject.DataManager.DataFrameReceived +=
                    new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep1);
                // Each OnFrameRecivedStepN ignores the reply content, detaches itself, attaches
                // step N+1 and sends the next command. Exactly one step handler is attached at a
                // time, and only a reply moves the chain forward.
                SearchObject.DataManager.Send(_builder.BeginReadFrame());
            }
        }

        void OnFrameRecivedStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            // Progress goes 1, 2, 3, 5, 10, 15, 25, 30, 35, 37 and 39 through the steps, then 50,
            // 70, 90 and 100 around the dump.
            RaiseOperationProgress(this, new OperationProgressEventArgs(1));

            Encoding.UTF8.GetString(e.Data);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep1);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep2);
            // Every second command is BeginReadFrame. Between them the chain sends
            // ChangeMeterMode, TransmitData twice, PrepareReadOut and Read, and Step11 ends it
            // with SetDirection.
            SearchObject.DataManager.Send(_builder.ChangeMeterModeFrame());
        }

        void OnFrameRecivedStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(2));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep2);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep3);
            SearchObject.DataManager.Send(_builder.BeginReadFrame());
        }

        void OnFrameRecivedStep3(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(3));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep3);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep4);
            SearchObject.DataManager.Send(_builder.TransmitDataFrame());
        }

        void OnFrameRecivedStep4(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(5));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep4);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep5);
            SearchObject.DataManager.Send(_builder.BeginReadFrame());
        }
        void OnFrameRecivedStep5(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(10));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep5);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep6);
            SearchObject.DataManager.Send(_builder.TransmitDataFrame());
        }

        void OnFrameRecivedStep6(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(15));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep6);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep7);
            SearchObject.DataManager.Send(_builder.BeginReadFrame());
        }

        void OnFrameRecivedStep7(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(25));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep7);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep8);
            SearchObject.DataManager.Send(_builder.PrepareReadOutFrame());
        }

        void OnFrameRecivedStep8(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(30));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep8);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep9);
            SearchObject.DataManager.Send(_builder.BeginReadFrame());
        }

        void OnFrameRecivedStep9(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(35));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep9);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep10);
            SearchObject.DataManager.Send(_builder.ReadFrame());
        }

        void OnFrameRecivedStep10(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(37));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep10);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep11);

            SearchObject.DataManager.Send(_builder.BeginReadFrame());
        }

        /// <summary>
        /// No successor is attached before SetDirectionFrame goes out, so any reply to it is not
        /// handled. After a 500 ms pause the port is reopened at 28800 baud. The cast throws
        /// InvalidCastException when DataManager is not a SerialPortManager, so this read works
        /// over a serial link only.
        /// </summary>
        void OnFrameRecivedStep11(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(39));

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep11);

            SearchObject.DataManager.Send(_builder.SetDirectionFrame());
            Thread.Sleep(500);

            SearchObject.DataManager.StopCommunication();
            ((SerialPortManager)(object)SearchObject.DataManager).StartCommunication(28800);

            // Step12 is attached before StartReadingFrame is sent, so the dump reply is caught.
            // The thread running this handler then sleeps 30 s before the three EndReadingFrame
            // sends.
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep12);
            SearchObject.DataManager.Send(_builder.StartReadingFrame());
            Thread.Sleep(30000);

            for (int i = 0; i < 3; i++)
                SearchObject.DataManager.Send(_builder.EndReadingFrame());

            RaiseOperationProgress(this, new OperationProgressEventArgs(50));
        }

        /// <summary>
        /// Treats one received frame as the whole dump. The flag is cleared and communication
        /// stopped before parsing, so a new read can start even if parsing fails. Only the first
        /// 29696 bytes are examined, and anything beyond them is dropped.
        /// </summary>
        void OnFrameRecivedStep12(object sender, FetcherDataReceivedEventArgs e)
        {
            RaiseOperationProgress(this, new OperationProgressEventArgs(70));
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep12);

            SearchObject.DataManager.CommunicationErrorOccured -=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnReadStructureCommunicationErrorOccured);
            _isOperationInProgress = false;
            SearchObject.DataManager.StopCommunication();
            byte[] receivedData = e.Data;
            List<byte> headerByteList = new List<byte>();
            int headerLength = Math.Min(29696, receivedData.Length);
            for (int i = 0; i < headerLength; ++i)
            {
                headerByteList.Add(receivedData[i]);
            }

            // Finds the first i where bytes i and i+1 are 0x87 0x00 and either the next two are
            // 0x00 0x00, or the big-endian word at i+2 is above the word at i, which is always
            // 0x8700 = 34560 here. Example: 87 00 88 00 gives 34816 > 34560 and matches, while 87
            // 00 12 34 gives 4660 and does not. The i+3 bound ignores a marker in the last three
            // bytes; with no match the stream stays empty and the parser gets zero bytes.
            for (int i = 0; i < headerByteList.Count; ++i)
            {
                // szukanie indeksu skąd zapisywac binary
                //0x87,0x00, 0x00, 0x00
                if (
                    i + 3 < headerByteList.Count
                     &&
                    headerByteList[i] == 0x87
                    
                    &&
                    headerByteList[i + 1] == 0x00
                     &&
                    ((headerByteList[i + 2] == 0x00 && headerByteList[i + 3] == 0x00) 
                    || ((headerByteList[i]*256 + headerByteList[i+1]) < (headerByteList[i+2]*256 + headerByteList[i+3]))))
                {
                    WriteToStream(headerByteList, i);
                    break;
                }
            }

            RaiseOperationProgress(this, new OperationProgressEventArgs(90));
            // Any exception from ParseBinaryData or from building the args becomes a ParserError.
            // On success, the event carries _parser.Structure.
            try
            {
                ((Profitest204Parser)_parser).ParseBinaryData(_profitest204BinaryData.ToArray());
                StructureReadEventArgs args = new StructureReadEventArgs(_parser.Structure);
                RaiseOperationProgress(this, new OperationProgressEventArgs(100));
                _profitest204BinaryData.Close();
                _profitest204BinaryData.Dispose();
                RaiseStructureReadingFinished(this, args);
            }
            catch (Exception)
            {
                OperationErrorEventArgs operationArgs =
                    new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError);
                RaiseOperationError(this, operationArgs);
            }
        }

        /// <summary>
        /// Appends byteList from index i to its end. ToArray copies the whole list, and the Write
        /// offset skips the leading i bytes.
        /// </summary>
        void WriteToStream(List<byte> byteList, int i)
        {
            _profitest204BinaryData.Write(byteList.ToArray(), i, byteList.Count - i);
            _profitest204BinaryData.Flush();
        }

        /// <summary>
        /// Any of the twelve steps may be attached when the link fails, so all are removed before
        /// the flag is cleared and ConnectionLost is raised.
        /// </summary>
        void OnReadStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep1);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep2);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep3);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep4);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep5);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep6);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep7);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep8);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep9);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep10);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep11);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnFrameRecivedStep12);
            SearchObject.DataManager.CommunicationErrorOccured -=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnReadStructureCommunicationErrorOccured);
            SearchObject.DataManager.StopCommunication();
            OperationErrorEventArgs args =
                new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            RaiseOperationError(this, args);
        }
    }
}
