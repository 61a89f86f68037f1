/*
 * Builds the request frames that SecutestS2 sends to the meter, each wrapped in a DataFrame. The
 * two text commands are encoded in code page 1252 and end with a carriage return; record 12, part
 * "y", becomes "PRX?12y" plus that return.
 */
using System.Text;

using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    internal class SecutestS2CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            DataFrame frame = new DataFrame(new byte[] { 73, 68, 78, 63, 13 });
            return frame;
        }

        public DataFrame RetrieveMeasurementsCountFrame()
        {
            //PRX?n
            DataFrame frame = new DataFrame(Encoding.GetEncoding(1252).GetBytes("PRX?n" + "\u000D"));
            return frame;
        }

        public DataFrame CreateRetrieveMeasurementsFrame(int record, string part)
        {
            //PRX?12
            //<CR>
            DataFrame frame = new DataFrame(Encoding.GetEncoding(1252).GetBytes("PRX?" + record.ToString() + part + "\u000D"));
            return frame;
        }
    }
}
