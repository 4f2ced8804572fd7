/*
 * Downloads bytes from a URL supplied by a subclass, using the base class's WebClient. It forwards
 * download progress as it goes, then passes the finished bytes to the subclass's parser before
 * raising the finished event. Work runs inside NetworkTask.Start.
 */
using System;
using System.Net;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    public abstract class DownloadTask : NetworkTask
    {
        protected override void Work()
        {
            string url = GetDownloadUrl();
            // Handlers are attached here. Start lets Work run only once per task, so they are
            // never attached twice.
            client.DownloadProgressChanged += DownloadProgressChanged;
            client.DownloadDataCompleted += DownloadCompleted;
            Logger.Instance.Info("start download {0}", url);
            OnTaskStarted();
            // Returns at once; progress and completion arrive later through the two handlers
            // above.
            client.DownloadDataAsync(new Uri(url));
        }

        #region callback function

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            OnTaskProgress(new TaskProgressEventArgs(e.BytesReceived, e.TotalBytesToReceive, this));
        }

        private void DownloadCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            object result = null;
            // On an error or cancellation the parser is skipped, and the finished event carries a
            // null result with the error or cancel flag.
            if (e.Error == null && !e.Cancelled)
            {
                result = ParseResult(e.Result);
            }
            OnTaskFinished(new TaskFinishedEventArgs(result, e.Cancelled, e.Error, this));
        }

        #endregion

        #region override

        protected abstract string GetDownloadUrl();

        protected abstract object ParseResult(byte[] data);

        public override string ToString()
        {
            return "下载任务";
        }

        #endregion
    }
}
