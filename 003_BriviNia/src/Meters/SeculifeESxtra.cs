/*
 * Detects a SeculifeESxtra meter over the serial link. SearchForMeter opens communication, sends a
 * blank line, waits, then sends IDN? and awaits one reply. Whichever callback fires first, data or
 * error, unhooks both, stops communication and raises SearchFinished. The result is true only when
 * the parser accepts the reply, which is then stored as the basic information.
 */
using BriviNia.Structures;
using BriviNia.MeterDetection;
using BriviNia.CommunicationHandlers.FetcherEventArgs;

namespace BriviNia.Meters
{
  /// <summary>
  /// Klasa potomna dla miernika SeculifeESxtra
  /// </summary>
  class SeculifeESxtra : Meter
  {
    #region Private parameters

    private SeculifeESxtraCommandBuilder _builder;

    #endregion

    #region Constructor

    public SeculifeESxtra()
    {
      _model = Meter.MeterModel.SeculifeESxtra;
      _parser = new SeculifeESxtraParser();
      _builder = new SeculifeESxtraCommandBuilder();
    }

    #endregion

    #region Search for Meter
    private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
    {
      SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
      SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
      SearchObject.DataManager.StopCommunication();
      RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
    }

    private void SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
    {
      MeterBasicInformation tempBasicInformation = _parser.ParseVersionFrame(e.Data); //parsuj informacje basic

      // Unhooking before the result is raised means only the first received frame decides the
      // search; later frames are ignored.
      SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
      SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
      SearchObject.DataManager.StopCommunication();

      // A failed parse keeps any earlier basic information.
      if (tempBasicInformation != null)
      {
        _basicInformation = tempBasicInformation;

        RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
      }
      else
        RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
    }

    internal override void SearchForMeter()
    {
      SearchObject.Initialize(_model);

      // If the port cannot be opened, only an operation error is raised and no SearchFinished
      // follows.
      if (!SearchObject.DataManager.StartCommunication())
      {
        RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
        return;
      }

      SearchObject.DataManager.Send(_builder.GenerateCommandFrame("")); ;
      // The handlers are attached after this pause, so a reply to the blank line that arrives
      // within the 300 ms is not handled by the search callbacks.
      System.Threading.Thread.Sleep(300);


      SearchObject.DataManager.DataFrameReceived += SearchForMeterCallback;
      SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
      CommunicationHandlers.MessageHandlers.DataFrame versionFrame = _builder.VersionFrame();
      SearchObject.DataManager.Send(versionFrame);
    }
    #endregion
  }
}
