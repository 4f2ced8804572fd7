/*
 * Supplies the server's map-list address from client settings and decodes the downloaded bytes as
 * text.
 */
using System.Text;

using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    public class MapCacheDownloadTask : DownloadTask
    {
        protected override string GetDownloadUrl()
        {
            return string.Format("http://{0}/map/list.{1}", ClientSettings.Server, ClientSettings.ServerExtension);
        }

        protected override object ParseResult(byte[] data)
        {
            // Encoding.Default is the system's ANSI code page, so the same bytes can decode
            // differently on machines with different locales.
            return Encoding.Default.GetString(data);
        }

        public override string ToString()
        {
            return "获取地图列表";
        }
    }
}
