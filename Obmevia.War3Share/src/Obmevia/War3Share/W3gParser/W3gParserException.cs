using System;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// The data is not a replay, or it is cut short.
    /// </summary>
    [Serializable]
    public class W3gParserException : Exception
    {
        public W3gParserException(string message)
            : base(message)
        {
        }

        public W3gParserException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
