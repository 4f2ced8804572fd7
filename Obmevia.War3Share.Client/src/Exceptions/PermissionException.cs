using System;

namespace Obmevia.War3Share.Client.Exceptions
{
    /// <summary>
    /// 无权限的异常。
    /// </summary>
    class PermissionException:ClientException
    {
        /// <summary>
        /// 初始化 PermissionException 类的新实例。
        /// </summary>
        /// <param name="actionToComply">当前正在执行的功能</param>
        /// <param name="innerException">内部的权限异常</param>
        public PermissionException(string actionToComply, Exception innerException)
            : base(string.Format( "由于权限不足，无法完成此操作:{0}", actionToComply), innerException)
        {
        }
    }
}
