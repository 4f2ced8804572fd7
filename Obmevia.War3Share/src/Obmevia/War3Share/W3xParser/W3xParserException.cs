/*
 * Exception type for map parsing errors, taking only a message.
 */
using System;

namespace Obmevia.War3Share.W3xParser
{
    public class W3xParserException : Exception
    {
        public W3xParserException(string message) : base(message)
        {
        }
    }
}
