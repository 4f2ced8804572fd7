/*
 * Client exception for a bad game path; its message names the configured folder that lacks
 * war3.exe.
 */
namespace Obmevia.War3Share.Client.Exceptions
{
    /// <summary>
    /// 表示魔兽路径设置异常
    /// </summary>
    public class PathSettingException : ClientException
    {
        public PathSettingException(string currentPath)
            : base(string.Format("当前设置的war3.exe目录{0}不存在,或找不到war3.exe", currentPath))
        {
        }
    }
}
