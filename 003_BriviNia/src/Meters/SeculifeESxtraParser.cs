/*
 * Turns SeculifeESxtra replies into strings and basic information. ParseVersionFrame only wraps
 * the raw ASCII text, and ParseBasicInformationAccordingToModel later splits that text on commas
 * into serial number and version fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
  class SeculifeESxtraParser : Parsers.ParserBase
  {
    #region Private fields

    private MemoryStructure _structure;

    #endregion

    #region Properties

    public override MemoryStructure Structure
    {
      get
      {
        return _structure;
      }
      set
      {
        _structure = value;
      }
    }

    #endregion

    #region Public methods

    public override MeterBasicInformation ParseVersionFrame(byte[] data)
    {
      MeterBasicInformation tmp = new MeterBasicInformation();
      string inputString = Encoding.ASCII.GetString(data);
      // Any non-empty reply is accepted. An empty one gives null, which the meter's search reports
      // as not found.
      if( inputString.Length > 0)
      {
        tmp.RawData = inputString;
        return tmp;
      }
      return null;
    }

    public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
    {
      basicInformation.MeterName = Meter.MeterModel.SeculifeESxtra.ToString();
      string[] splitresult = basicInformation.RawData.Split(new char[] { ',' } );

      // Four fields plus the word "software" in any case: the fourth field holds the serial once
      // its label is removed, and the first three form the version.
      if (basicInformation.RawData.ToLower().Contains("software") && splitresult.Length == 4)
      {
        basicInformation.SerialNumber = splitresult[3].Replace("S/PVtest_N: ", "");
        basicInformation.SoftwareVersion = splitresult[0] + " " + splitresult[1] + " " + splitresult[2];
        return;
      }
      else if (splitresult.Length == 6)
      {
        basicInformation.SerialNumber = splitresult[2];
        basicInformation.SoftwareVersion = "Firmware: " + splitresult[3] + " Software: " + splitresult[4]  + " System: " + splitresult[5];
        return;
      }
      
      // Any other shape keeps the whole reply as the version and leaves SerialNumber unchanged.
      basicInformation.SoftwareVersion = basicInformation.RawData;
    }

    #endregion

    #region Properties from abstract class
    public override Meter.MeterModel MeterModel
    {
      get 
      {
        return Meter.MeterModel.SeculifeESxtra;
      }
    }

    public string ParseDataFrame(byte[] data)
    {
      string tmp = Encoding.GetEncoding(1252).GetString(data);
      
      // Drops the last two characters, e.g. "OK\r\n" gives "OK". A reply of two characters or
      // fewer is returned as is.
      if (tmp.Length > 2)
        tmp = tmp.Remove(tmp.Length - 2);

      return tmp;
    }

    #endregion
  }
}
