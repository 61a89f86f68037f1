/*
 * Identifies a Seculife PS300 meter in two steps and can later read its serial number again.
 * SearchForMeter sends a bare carriage return, pauses, hooks step 1 and the error callback, and
 * asks for the version. Step 1 parses the first reply, swaps itself for step 2 and sends the
 * serial-number query. Step 2 stores the number with a fixed prefix and reports success.
 * RetrieveMeterInformation reopens communication, switches the serial manager to iterative sending
 * and sends the same query, which RetrieveMeterInfoCallback handles once.
 */
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.Serial;
using BriviNia.Meters.Parsers;
using BriviNia.MeterDetection;
using System.IO;
using System.Threading;
using BriviNia.Structures.Base;
namespace BriviNia.Meters
{
    /// <summary>
    /// Represents Seculife PS300 meter.
    /// </summary>
    internal class SeculifePS300 : Meter
    {
        /// <summary>
        /// Command builder.
        /// </summary>
        private SeculifePS300CommandBuilder _builder;
        /// <summary>
        /// Parser.
        /// </summary>
        /// <summary>
        /// Device informations.
        /// </summary>
        private MemoryStream _searchData;

        /// <summary>
        /// Seculife PS300.
        /// </summary>
        public SeculifePS300()
        {
            this._model = MeterModel.SeculifePS300;

            this._builder = new SeculifePS300CommandBuilder();
            this._parser = new SeculifePS300Parser();
            // Each search replaces this buffer, since step 1 and the error callback both dispose
            // it.
            this._searchData = new MemoryStream();
        }

        /// <summary>
        /// Callback for error for searching.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Communication error event arguments.</param>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            if (this._searchData != null)
            {
                this._searchData.Close();
                this._searchData.Dispose();
            }

            // Detaching both handlers keeps a late frame from starting step 1 after the failure
            // has been reported.
            this.SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            this.SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            this.SearchObject.DataManager.StopCommunication();
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }


        /// <summary>
        /// Searches for meter.
        /// </summary>
        internal override void SearchForMeter()
        {
            this.SearchObject.Initialize(this._model);

            // On a port failure an operation error is raised, no handlers are attached and no
            // search result follows.
            if (!this.SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }


            // The empty command is a lone carriage return. The handlers are attached only after
            // the 300 ms pause, so a reply raised during the pause does not reach step 1.
            this.SearchObject.DataManager.Send(this._builder.GenerateCommandFrame(""));
            Thread.Sleep(300);
            this.SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep1;
            this.SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
            this._searchData = new MemoryStream();

            DataFrame df = this._builder.VersionFrame();
            this.SearchObject.DataManager.Send(df);
        }

        /// <summary>
        /// Callback for step 1 of searching.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance containing event data.</param>
        private void SearchForMeterCallbackStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            // Only the first received frame is parsed, because the buffer is disposed and step 1
            // is unhooked straight after.
            this._searchData.Write(e.Data, 0, e.Data.Length);

                MeterBasicInformation result = this._parser.ParseVersionFrame(this._searchData.ToArray());

                if (this._searchData != null)
                {
                    this._searchData.Close();
                    this._searchData.Dispose();
                }

                this.SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
                // Once the error callback is detached here, communication errors during step 2 no
                // longer reach this class.
                this.SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;

                // Hooked before the query is sent, so its reply is not missed.
                this.SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep2;

                if (result != null)
                {
                    this._basicInformation = result;
                }
                else
                {
                    this.SearchObject.DataManager.StopCommunication();
                    RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
                }
              
                this.SearchObject.DataManager.Send(this._builder.GenerateCommandFrame("cal:set_serial_number?"));

        }

        void SearchForMeterCallbackStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            this.SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            this.SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            this.SearchObject.DataManager.StopCommunication();

            // The fixed prefix is put before the parsed reply, so a parsed "0042" is stored as
            // "734729910042". If step 1 stored nothing, a new record holds only this serial
            // number.
            if (this._basicInformation != null)
                this._basicInformation.SerialNumber = "73472991" +((SeculifePS300Parser)this._parser).ParseDataFrame(e.Data);
            else 
            {
                this._basicInformation = new MeterBasicInformation();
                this._basicInformation.SerialNumber ="73472991"+ ((SeculifePS300Parser)this._parser).ParseDataFrame(e.Data);
            }

            RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
        }


        /// <summary>
        /// Starts process for retreiving meter info.
        /// </summary>
        public override void RetrieveMeterInformation()
        {
            // Unlike the search, this does not call SearchObject.Initialize. It uses whatever data
            // manager SearchObject already holds.
            if (!this.SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            ((SerialPortManager)this.SearchObject.DataManager).ChangeSendingType(FetcherSerialPort.SendMethod.Iterative);

            // The cast above throws if the data manager is not a SerialPortManager. A missing
            // record is created here so the callback can assign the serial number without a null
            // check.
            if (this._basicInformation == null)
            {
                this._basicInformation = new MeterBasicInformation();
            }

            // Hooked before sending, so the reply reaches the callback.
            this.SearchObject.DataManager.DataFrameReceived += RetrieveMeterInfoCallback;

            this.SearchObject.DataManager.Send(this._builder.GenerateCommandFrame("cal:set_serial_number?"));
            // Blocks the calling thread for 300 ms after the query is sent.
            Thread.Sleep(300);

        }

        void RetrieveMeterInfoCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            // Unhooked first so that only one frame is taken. This path stops communication but
            // raises no search-finished event.
            this.SearchObject.DataManager.DataFrameReceived -= RetrieveMeterInfoCallback;
            this._basicInformation.SerialNumber = "73472991" + ((SeculifePS300Parser)this._parser).ParseDataFrame(e.Data);

            this.SearchObject.DataManager.StopCommunication();
        }
       
    }
}
