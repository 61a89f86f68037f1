/*
 * Builds SeculifeESxtra command frames as Windows-1252 bytes ending in CR LF; VersionFrame yields
 * the six bytes of "IDN?\r\n".
 */
using System.Text;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
  class SeculifeESxtraCommandBuilder
  {
    #region Private methods

    internal DataFrame GenerateCommandFrame(string command)
    {
      return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command + "\r\n"));
    }
    #endregion

    #region Public methods

    public DataFrame VersionFrame()
    {
      return GenerateCommandFrame("IDN?");
    }

    #endregion      
  }
}
