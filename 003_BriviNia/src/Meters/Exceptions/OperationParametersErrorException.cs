/*
 * Exception type that only forwards a parameterless constructor to Exception.
 */
using System;

namespace BriviNia.Meters.Exceptions
{
    public class OperationParametersErrorException : Exception
    {
        public OperationParametersErrorException()
            : base()
        {
        }
    }
}
