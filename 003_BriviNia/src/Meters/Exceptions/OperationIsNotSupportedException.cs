/*
 * Exception type with no message, data or members beyond a parameterless constructor.
 */
using System;

namespace BriviNia.Meters.Exceptions
{
    public class OperationIsNotSupportedException : Exception
    {
        public OperationIsNotSupportedException()
            : base()
        { }
    }
}
