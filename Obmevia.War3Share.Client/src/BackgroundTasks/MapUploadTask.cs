/*
 * Uploads one map's data to the server and reports progress and outcome through the NetworkTask
 * events. Work builds the URL, attaches two handlers to the inherited client, raises the start
 * event and begins the asynchronous upload. The client's callbacks then forward progress and turn
 * the server's reply into the finished event.
 */
using System;
using System.Net;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3xParser;
using System.Text;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    using Map = Obmevia.War3Share.W3xParser.Map;
    public class MapUploadTask : NetworkTask
    {
        readonly string mapName;
        readonly Map map;

        public MapUploadTask(string mapName, Map map)
        {
            this.mapName = mapName;
            this.map = map;
        }

        protected override void Work()
        {
            // The hash kind is fixed at 18, and the same number goes into the URL and into
            // GetHash, so a MapDownloadTask with key 18 fetches the map from this path.
            string url = string.Format("http://{0}/map/{1};{2}/upload.{3}",
                ClientSettings.Server,
                18,
                map.GetHash(18),
                ClientSettings.ServerExtension);

            client.UploadProgressChanged += UploadProgressChanged;
            client.UploadDataCompleted += UploadCompleted;

            Logger.Instance.Info("start upload to {0}", url);

            // Raised before the upload begins, so listeners see the start ahead of any progress
            // event.
            OnTaskStarted();
            client.UploadDataAsync(new Uri(url), map.GetData());
        }

        void UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            OnTaskProgress(new TaskProgressEventArgs(e.BytesSent, e.TotalBytesToSend, this));
        }

        void UploadCompleted(object sender, UploadDataCompletedEventArgs e)
        {
            bool uploaded = false;
            if (e.Cancelled == false && e.Error == null)
            {
                try
                {
                    // The reply body is read as a bool, such as True; any other text, or a null
                    // body, is logged and counts as not uploaded.
                    uploaded = bool.Parse(Encoding.Default.GetString(e.Result));
                }
                catch (FormatException ex)
                {
                    Logger.Instance.Exception(ex);
                }
                catch (ArgumentException ex)
                {
                    Logger.Instance.Exception(ex);
                }
            }
            // Always raised, including on cancel or error; in those cases uploaded stays false.
            OnTaskFinished(new TaskFinishedEventArgs(uploaded, e.Cancelled, e.Error, this));
        }

        public override string ToString()
        {
            return string.Format("上传地图{0}", mapName);
        }
    }
}
