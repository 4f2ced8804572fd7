/*
 * Download task for one map that the server addresses by a two-part hash. The downloaded bytes are
 * parsed into a Map, and the map name is used only in the task's label.
 */
using System;
using System.Collections.Generic;
using Obmevia.War3Share.W3xParser;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Controls;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    using Map = Obmevia.War3Share.W3xParser.Map;
    public class MapDownloadTask : DownloadTask
    {
        readonly string mapName;
        readonly KeyValuePair<int, long> hash;

        public MapDownloadTask(string mapName, KeyValuePair<int, long> hash)
        {
            this.mapName = mapName;
            this.hash = hash;
        }

        protected override string GetDownloadUrl()
        {
            // With hash (18, 12345) the path is map/18;12345/download. plus the server extension,
            // the same form the upload task posts to.
            return string.Format("http://{0}/map/{1};{2}/download.{3}",
                ClientSettings.Server,
                hash.Key,
                hash.Value,
                ClientSettings.ServerExtension);
        }

        protected override object ParseResult(byte[] data)
        {
            // If the archive fails MPQ parsing, the error is logged and the result is null; any
            // other exception passes on.
            try
            {
                return new Map(data);
            }
            catch (MpqReader.MpqParserException e)
            {
                Logger.Instance.Exception(e);
                return null;
            }
        }

        public override string ToString()
        {
            return string.Format("下载地图{0}", mapName);
        }
    }
}
