/*
 * Event data holding one integer progress value, fixed at construction and exposed only through a
 * getter; no range is enforced.
 */
using System;

namespace BriviNia.Meters
{
    public class OperationProgressEventArgs : EventArgs
    {
        private int _progressValue;

        public OperationProgressEventArgs(int progressValue)
        {
            _progressValue = progressValue;
        }

        public int ProgressValue
        {
            get { return _progressValue; }
        }
    }
}
