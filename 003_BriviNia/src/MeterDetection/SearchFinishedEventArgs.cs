/*
 * Carries the outcome of one meter search: whether a meter answered, and its basic information.
 * That information starts as a new empty MeterBasicInformation and can be replaced.
 * SerialPortDetectionThread reads WasMeterFound to decide whether to keep the meter or move on to
 * the next candidate.
 */
using System;

using BriviNia.Meters;

namespace BriviNia.MeterDetection
{
    public class SearchFinishedEventArgs : EventArgs
    {
        private bool _wasMeterFound;
        private MeterBasicInformation _basicInformation;

        public bool WasMeterFound
        {
            get
            {
                return this._wasMeterFound;
            }
            set
            {
                this._wasMeterFound = value;
            }
        }

        public MeterBasicInformation BasicInformation
        {
            get { return _basicInformation; }
            set { _basicInformation = value; }
        }

        public SearchFinishedEventArgs(bool wasMeterFound)
        {
            this._wasMeterFound = wasMeterFound;
            this._basicInformation = new MeterBasicInformation();
        }
    }
}
