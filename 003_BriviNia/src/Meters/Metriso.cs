/*
 * A Profitest meter whose only changes are its model value and its use of MetrisoParser.
 */
using BriviNia.Structures.Base;
using BriviNia.Meters.Parsers;

namespace BriviNia.Meters
{
    class Metriso : Profitest
    {
        #region C'tors
        public Metriso()
        { 
            _model = MeterModel.Metriso;
            _parser = new MetrisoParser();
        }
        #endregion

   }
}
