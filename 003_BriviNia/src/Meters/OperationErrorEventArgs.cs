/*
 * Event data carrying one error kind from the nested enum, set by the constructor and replaceable
 * later through the property setter.
 */
using System;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    public class OperationErrorEventArgs : EventArgs
    {
        private OperationErrorType _errorType;

        public OperationErrorType ErrorType
        {
            get { return _errorType; }
            set { _errorType = value; }
        }

        public OperationErrorEventArgs(OperationErrorType errorType)
        {
            _errorType = errorType;
        }

        /// <summary>
        /// Members take implicit values from zero in declaration order, so inserting one shifts the
        /// numeric value of every member after it.
        /// </summary>
        public enum OperationErrorType
        {
            Aborted,
            ConnectionLost,
            ParserError,
            NoResultsAvailable,
            StructureIsInvalid,
            OperationInterrupted,
            OperationError,
            SerialPortError,
            OperationInProgress,
            ImportNotSupported,
            BluetoothError,
            FileNotFound,
            TreeError,
            NotEnoughSpace,
            Unknown_Format,
            TransferError
        }
    }
}
