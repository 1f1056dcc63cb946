using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions
{
    /// <summary>
    /// Base for all exceptions communication with combox frow
    /// </summary>
    public class ComboxCommunicationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationException"/> class.
        /// </summary>
        public ComboxCommunicationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        public ComboxCommunicationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationException"/> class with a specified error message and a reference to the inner exception that is the cause
        /// of this exception
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public ComboxCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when the combox protocol is not used properly
    /// </summary>
    public class ComboxCommunicationProtocolException : ComboxCommunicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationProtocolException"/> class.
        /// </summary>
        public ComboxCommunicationProtocolException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationProtocolException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        public ComboxCommunicationProtocolException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationProtocolException"/> class with a specified error message and a reference to the inner exception that is the cause
        /// of this exception
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public ComboxCommunicationProtocolException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when the combox doesn't respond within the expected time
    /// </summary>
    public class ComboxCommunicationTimeoutException : ComboxCommunicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationTimeoutException"/> class.
        /// </summary>
        public ComboxCommunicationTimeoutException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationTimeoutException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        public ComboxCommunicationTimeoutException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationTimeoutException"/> class with a specified error message and a reference to the inner exception that is the cause
        /// of this exception
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public ComboxCommunicationTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exceptions thrown by combox when the recieved data did not match the expecting data
    /// </summary>
    public class ComboxCommunicationDeserializeException : ComboxCommunicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationDeserializeException"/> class.
        /// </summary>
        public ComboxCommunicationDeserializeException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationDeserializeException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        public ComboxCommunicationDeserializeException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboxCommunicationDeserializeException"/> class with a specified error message and a reference to the inner exception that is the cause
        /// of this exception
        /// </summary>
        /// <param name="message">The message that descrïbes the error</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public ComboxCommunicationDeserializeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Derives from ComboxCommunicationProtocolException, so handlers for that type or for
    /// ComboxCommunicationException also catch firmware update failures. A catch clause for this
    /// type must come before catch clauses for its base types, or the compiler rejects it as
    /// unreachable.
    /// </summary>
    public class FirmwareUpdateException : ComboxCommunicationProtocolException
    {
        /// <summary>
        /// The failure reason lives only here. The constructor passes no message to the base class,
        /// so Message holds the generic default text of Exception. Logging Message alone therefore
        /// loses the reason, so read Error as well.
        /// </summary>
        public FirmwareUpdateError Error { get; }

        /// <summary>
        /// No message or inner exception can be supplied. Keeping the cause of another exception
        /// needs a different constructor or a wrapping exception.
        /// </summary>
        public FirmwareUpdateException(FirmwareUpdateError error)
        {
            // Error is get-only, so the reason is fixed once the exception is thrown and handlers
            // further up see the same value.
            Error = error;
        }
    }
}
