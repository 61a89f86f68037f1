/*
 * Reuses the SecutestS2 meter behaviour for the SeculifeST, changing only the model identifier and
 * the parser used for replies.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Meters.Extensions;
using BriviNia.Meters.Parsers;

using BriviNia.Structures.Base;
using BriviNia.CommunicationHandlers.FetcherEventArgs;

namespace BriviNia.Meters
{
    class SeculifeST:SecutestS2
    {

        public SeculifeST()
        {
            _model = MeterModel.SeculifeST;
            base._parser = new SeculifeSTParser();
        }
    }
}
