/*
 * Controls a background meter search; results and completion arrive through events, or
 * IsSearchFinished can be polled.
 */
using System;

namespace BriviNia.MeterDetection
{
    interface IMeterDetectionThread
    {
        void StartThread();

        void AbortThread();

        bool IsSearchFinished { get; }

        event EventHandler<DetectedMetersEventArgs> DetectedMeters;
        event EventHandler SearchFinished;
    }
}
