/*
 * Identifies a Seculife NIBP meter in two request and reply steps over the search object's data
 * manager. SearchForMeter opens communication, sends a bare carriage return, pauses, hooks step 1
 * and the error callback, and asks for the version. Step 1 parses the first reply as the identity
 * frame, swaps itself for step 2 and asks for the serial number. Step 2 stores that number, stops
 * communication and reports success. The error callback can fire only until step 1 runs; it
 * disposes the shared _searchData buffer, unhooks both handlers and reports failure.
 */
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Meters.Parsers;
using BriviNia.MeterDetection;
using System.IO;
using System.Threading;
using BriviNia.Structures.Base;
namespace BriviNia.Meters
{
    /// <summary>
    /// Represents Seculife NIBP meter.
    /// </summary>
    internal class SeculifeNIBP : Meter
    {
        /// <summary>
        /// Command builder.
        /// </summary>
        private SeculifeNIBPCommandBuilder _builder;
        /// <summary>
        /// Parser.
        /// </summary>
        /// <summary>
        /// Device informations.
        /// </summary>
        private MemoryStream _searchData;

        /// <summary>
        /// Seculife NIBP.
        /// </summary>
        public SeculifeNIBP()
        {
            this._model = MeterModel.SeculifeNIBP;

            this._builder = new SeculifeNIBPCommandBuilder();
            this._parser = new SeculifeNIBPParser();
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

            // Both handlers are detached so that a late frame cannot start step 1 after the
            // failure has been reported.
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

            // If the port cannot be opened, an operation error is raised instead of a search
            // result, and no handlers are attached.
            if (!this.SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }


            // The empty command goes out as a lone carriage return. The handlers are attached only
            // after the 300 ms pause, so a reply raised during the pause does not reach step 1.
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
            // Only the first frame received is parsed, because the buffer is disposed and step 1
            // is unhooked right after.
            this._searchData.Write(e.Data, 0, e.Data.Length);

                // The NIBP parser returns null when the text is empty or when
                // AllowIdentityFrameToParse rejects it. Otherwise it keeps the whole text as
                // RawData.
                MeterBasicInformation result = this._parser.ParseVersionFrame(this._searchData.ToArray());

                if (this._searchData != null)
                {
                    this._searchData.Close();
                    this._searchData.Dispose();
                }

                this.SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
                this.SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;

                // Step 2 is hooked before the serial-number request is sent, so its reply is not
                // missed.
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
              
                this.SearchObject.DataManager.Send(this._builder.SerialNumber());

        }

        void SearchForMeterCallbackStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            this.SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            this.SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            this.SearchObject.DataManager.StopCommunication();

            // If step 1 stored nothing, a new record is made that holds only the serial number.
            // ParseDataFrame drops the last two characters, so "A1B2\r\n" becomes "A1B2".
            if (this._basicInformation != null)
                this._basicInformation.SerialNumber = ((SeculifeNIBPParser)this._parser).ParseDataFrame(e.Data);
            else 
            {
                this._basicInformation = new MeterBasicInformation();
                this._basicInformation.SerialNumber = ((SeculifeNIBPParser)this._parser).ParseDataFrame(e.Data);
            }

            RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
        }

    }
}
