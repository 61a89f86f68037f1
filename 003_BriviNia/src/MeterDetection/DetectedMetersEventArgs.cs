/*
 * Event data that carries a list of meters. The constructor stores the given list itself, not a
 * copy, so MeterDetector's events hand out its live _foundMeters list.
 */
using System;

namespace BriviNia.MeterDetection
{
    public class DetectedMetersEventArgs : EventArgs
    {
        private System.Collections.Generic.List<BriviNia.Meters.Meter> _detectedMeters;

        public System.Collections.Generic.List<BriviNia.Meters.Meter> DetectedMeters { get => _detectedMeters; set => _detectedMeters = value; }

        public DetectedMetersEventArgs(System.Collections.Generic.List<BriviNia.Meters.Meter> detectedMeters)
        {
            _detectedMeters = detectedMeters;
        }

        
    }
}
