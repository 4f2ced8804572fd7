/*
 * Keeps in memory the hashes of replays watched during this run, filled from PostOffice's
 * ReplayWatched event, and asks the data provider whether a replay is saved.
 */
using System.Collections.Generic;
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 录像的收藏与观看状态。
    /// </summary>
    internal static class ReplayStatus
    {
        /// <summary>
        /// 本次运行中看过的录像
        /// </summary>
        private static readonly HashSet<long> watched = new HashSet<long>();

        static ReplayStatus()
        {
            // Subscribed when the class is first used. The lock pairs with IsWatched so that the
            // handler and readers never touch the set at the same time.
            PostOffice.ReplayWatched += delegate(object sender, ReplayEventArgs e)
            {
                lock (watched)
                {
                    watched.Add(e.Replay.Hash);
                }
            };
        }

        public static bool IsSaved(long hash)
        {
            return DataProvider.Instance.IsReplaySaved(hash);
        }

        public static bool IsWatched(long hash)
        {
            lock (watched)
            {
                return watched.Contains(hash);
            }
        }
    }
}
