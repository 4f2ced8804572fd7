/*
 * Exception type for MPQ archive parsing errors, with the usual constructors plus one that wraps
 * another exception.
 */
using System;

namespace MpqReader
{
    public class MpqParserException : Exception
    {
        public MpqParserException()
            : base()
        { }

        public MpqParserException(string message)
            : base(message)
        { }

        public MpqParserException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Takes the message from the wrapped exception and keeps it as the inner exception; a null
        /// argument throws NullReferenceException when its Message is read.
        /// </summary>
        public MpqParserException(Exception ex)
            : base(ex.Message, ex)
        { }

    }
}
