/*
 * Reuses the SecutestS2 meter behaviour for the SecutestS3, changing only the model identifier and
 * the parser used for replies.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    class SecutestS3 : SecutestS2
    {
        public SecutestS3()
        {
            _model = MeterModel.SecutestS3;
            base._parser = new SecutestS3Parser();
        }
    }
}
