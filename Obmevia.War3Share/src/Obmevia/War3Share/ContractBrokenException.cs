/*
 * Defines a serializable exception for a broken constraint. The description constructor puts the
 * text into a fixed message template formatted with the current culture, and the protected
 * constructor rebuilds the exception during deserialization.
 */
namespace Obmevia.War3Share
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    [Serializable]
    public class ContractBrokenException : Exception
    {
        public ContractBrokenException(string description)
            : base(string.Format(CultureInfo.CurrentCulture, "检测到违反了约束：{0}。", new object[] { description }))
        {
        }

        public ContractBrokenException()
        {
        }

        protected ContractBrokenException(SerializationInfo sinfo, StreamingContext scontext)
            : base(sinfo, scontext)
        {
        }
    }
}
