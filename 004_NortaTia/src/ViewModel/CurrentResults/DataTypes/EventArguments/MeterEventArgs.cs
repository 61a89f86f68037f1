/*
 * Carries the Meter passed with MeterWithoutMemoryConnected to its subscribers.
 */
using System;
using BriviNia.Meters;

namespace NortaTia.ViewModel.CurrentResults.DataTypes.EventArguments
{
    public class MeterEventArgs : EventArgs
    {
        public Meter Meter { get; set; }
    }
}
