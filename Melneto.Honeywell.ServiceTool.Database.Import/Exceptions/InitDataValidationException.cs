/*
 * Exception type that the initial setup loader throws for schema, deserialization and
 * cross-reference failures, optionally wrapping an inner exception.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.Database.Import.Exceptions
{
    public class InitDataValidationException : Exception
    {
        public InitDataValidationException(string message) : base(message) { }

        public InitDataValidationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
