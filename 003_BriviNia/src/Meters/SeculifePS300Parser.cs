/*
 * Turns device replies into text. The identity reply becomes a MeterBasicInformation whose name is
 * the model name and whose version is the raw reply. ParseDataFrame decodes an ordinary reply and
 * drops its last two characters.
 */
using System.Windows.Forms;
using BriviNia.Structures.Base;
using BriviNia.Meters.Parsers;
using System.Text;

namespace BriviNia.Meters
{
    internal class SeculifePS300Parser : ParserBase
    {
        MemoryStructure _structure;

        public override MemoryStructure Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            var basicInform = new MeterBasicInformation();
            var response = Encoding.ASCII.GetString(data);
            // An empty reply, or one the base class check rejects, gives null rather than an
            // object.
            if (response.Length>0 && AllowIdentityFrameToParse(response))
            {
                basicInform.RawData = response;
                return basicInform;
            }
            return null;
        }

        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            basicInformation.MeterName = Meter.MeterModel.SeculifePS300.ToString();
            basicInformation.SoftwareVersion = basicInformation.RawData;
        }

        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SeculifePS300; }
        }
        public string ParseDataFrame(byte[] data)
        {
            var response = Encoding.GetEncoding(1252).GetString(data);
            // Replies of two characters or fewer come back unchanged; longer ones lose their last
            // two. Example: "75" plus two trailing bytes gives "75".
            if (response.Length>2)
                response = response.Remove(response.Length-2);
            return response;
        }
    }
}
