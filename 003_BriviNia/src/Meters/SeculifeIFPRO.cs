/*
 * Detects a SeculifeIFPRO meter with the same handshake as the ESxtra meter: a blank line, a 300
 * ms pause, a version request, then one reply or error ends the search. The reply goes to
 * SeculifeIFPROParser, and whether it returns information decides the SearchFinished flag. Each
 * search replaces the memory stream in _searchData.
 */
using BriviNia.Structures;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.MeterDetection;

namespace BriviNia.Meters
{
  class SeculifeIFPRO : Meter
  {
    #region Private fields

    private SeculifeIFPROCommandBuilder _builder;
    private System.IO.MemoryStream _searchData;

    #endregion

    #region Constructor

    public SeculifeIFPRO()
    {
      _model = Meter.MeterModel.SeculifeIFPRO;
      _builder = new SeculifeIFPROCommandBuilder();
      _parser = new SeculifeIFPROParser();
      _searchData = new System.IO.MemoryStream();
    }

    #endregion

    #region Search for meter
    private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
    {
      // Disposes the stream from SearchForMeter before the usual teardown of both handlers and the
      // port.
      if (_searchData != null)
      {
        _searchData.Close();
        _searchData.Dispose();
      }

      SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
      SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep;
      SearchObject.DataManager.StopCommunication();
      RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
    }
    internal override void SearchForMeter()
    {
      SearchObject.Initialize(_model);

      // A port that will not open raises a serial-port error and no SearchFinished.
      if (!SearchObject.DataManager.StartCommunication())
      {
        RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
        return;
      }

      SearchObject.DataManager.Send(_builder.GenerateCommandFrame(""));
      System.Threading.Thread.Sleep(300);
      // The handlers are attached after the pause, so a reply to the blank line within those 300
      // ms does not end the search.
      SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep;
      SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
      _searchData = new System.IO.MemoryStream();
      var versionFrame = _builder.VersionFrame();
      SearchObject.DataManager.Send(versionFrame);
    }

    private void SearchForMeterCallbackStep(object sender, FetcherDataReceivedEventArgs e)
    {
      // Teardown comes first, so later frames are ignored. The parser result is stored even when
      // null, so a failed search clears earlier basic information.
      SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
      SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep;
      SearchObject.DataManager.StopCommunication();
      _basicInformation = _parser.ParseVersionFrame(e.Data);
      if (_basicInformation == null)
        RaiseSearchFinished(this,new SearchFinishedEventArgs(false));
      else
        RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
    }
    #endregion
  }
}
