/*
 * Exception whose message is shown to the user as is; the second constructor also keeps the
 * underlying cause as InnerException.
 */
using System;

namespace Obmevia.War3Share.Client.Exceptions
{
    /// <summary>
    /// 客户端异常的基类, 消息直接显示给用户。
    /// </summary>
    public class ClientException : Exception
    {
        public ClientException(string message)
            : base(message)
        {
        }

        public ClientException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
