/*
 * Builds the request URL for map list entries newer than the last check time, then turns the
 * downloaded UTF-8 text into a list of integer and long pairs.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    /// <summary>
    /// 下载地图列表的任务
    /// </summary>
    public class MapCacheTask : DownloadTask
    {
        protected override string GetDownloadUrl()
        {
            // The start point is sent as the raw DateTime tick count of the last check, not as a
            // formatted date.
            return string.Format("http://{0}/map/list.{1}?startTick={2}",
                ClientSettings.Server,
                ClientSettings.ServerExtension,
                ClientSettings.LastMapListCheckTime.Ticks
                );
        }

        protected override object ParseResult(byte[] data)
        {
            string content = Encoding.UTF8.GetString(data);

            List<KeyValuePair<int, long>> result = new List<KeyValuePair<int, long>>();

            // A line must be exactly two decimal numbers joined by a colon and ending in a
            // carriage return, so "12:345\r\n" yields (12, 345). Lines without the \r, or with
            // other text, are skipped silently. A first number beyond int range makes int.Parse
            // throw.
            Regex r = new Regex(@"^(\d+):(\d+)\r$", RegexOptions.Multiline);
            foreach (Match m in r.Matches(content))
            {
                result.Add(new KeyValuePair<int, long>(int.Parse(m.Groups[1].Value), long.Parse(m.Groups[2].Value)));
            }

            return result;
        }

        public override string ToString()
        {
            return "下载地图列表.";
        }
    }
}
