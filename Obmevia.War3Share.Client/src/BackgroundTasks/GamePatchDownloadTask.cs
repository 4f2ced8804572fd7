/*
 * Download task for one game patch. It builds the patch URL from the server settings and the
 * version number, and it hands the downloaded bytes back unchanged as the result.
 */
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    public class GamePatchDownloadTask : DownloadTask
    {
        readonly int version;

        public GamePatchDownloadTask(int version)
        {
            this.version = version;
        }

        protected override string GetDownloadUrl()
        {
            return string.Format("http://{0}/gamepatch/{1}/download.{2}",
                ClientSettings.Server,
                version,
                ClientSettings.ServerExtension);
        }

        protected override object ParseResult(byte[] data)
        {
            return data;
        }

        public override string ToString()
        {
            // Display label: version 24 shows as the label text followed by 1.24.
            return string.Format("下载游戏补丁1.{0}", version);
        }
    }
}
