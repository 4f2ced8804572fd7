/*
 * Builds a message naming the missing file for the ClientException base.
 */
namespace Obmevia.War3Share.Client.Exceptions
{
    class DirectoryNotExistException : ClientException
    {
        public DirectoryNotExistException(string filename)
            : base(string.Format("文件{0}不存在。", filename))
        {
        }
    }
}
