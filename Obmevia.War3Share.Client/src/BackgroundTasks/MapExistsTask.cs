/*
 * Asks the server whether a map identified by an int/long hash pair exists, building the query URL
 * from client settings and turning the response body into a bool, where a body that is not a
 * boolean literal is logged and read as false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    public class MapExistsTask : DownloadTask
    {
        private readonly string mapName;
        private readonly KeyValuePair<int, long> hash;

        public MapExistsTask(string mapName, KeyValuePair<int, long> hash) {
            this.mapName = mapName;
            this.hash = hash;
        }

        protected override string GetDownloadUrl() {
            // For a hash of (12, 345) the path is "/map/12;345/exist." followed by the configured
            // extension, with the key and value joined by a semicolon.
            return string.Format("http://{0}/map/{1};{2}/exist.{3}", ClientSettings.Server, hash.Key, hash.Value, ClientSettings.ServerExtension);
        }

        protected override object ParseResult(byte[] data) {
            try {
                return bool.Parse(Encoding.Default.GetString(data));
            } catch (FormatException e) {
                Logger.Instance.Info("download failed: {0}", e.Message);
                return false;
            }
        }

        public override string ToString() {
            return string.Format("查询地图{0}是否存在", mapName);
        }
    }
}
