/*
 * Keeps parsed Replay objects in the ASP.NET runtime cache, keyed by the decimal string of their
 * Hash. Each entry carries a file dependency on the replay's file, so any change to that file
 * evicts it.
 */
using System;
using System.IO;
using Obmevia.War3Share.W3gParser;
using System.Web;
using System.Web.Caching;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 录像解析对象缓存
    /// </summary>
    internal class ReplayCache
    {
        private static Cache cache = HttpRuntime.Cache;

        /// <summary>
        /// 将解析对象缓存起来
        /// </summary>
        /// <param name="replay">录像解析对象</param>
        /// <remarks>
        /// <para>缓存的依赖项是文件的最后修改时间戳，如果录像文件发生了改变，缓存将自动刷新</para>
        /// <para>解析对象被缓存之后可以通过Hash属性取回</para>
        /// </remarks>
        public static void Set(Replay replay)
        {
            // The asserts require a non-null replay whose FileName names an existing file, because
            // CacheDependency watches that path.
            Contract.Assert("replay!=null", replay != null);
            Contract.Assert("replay.FileName is not null or empty", !String.IsNullOrEmpty(replay.FileName));
            Contract.Assert("file exists:replay.FileName )", File.Exists(replay.FileName));

            if (cache != null)
            {
                // Insert replaces any entry already stored under the same hash.
                cache.Insert(replay.Hash.ToString(), replay, new CacheDependency(replay.FileName));
            }
        }

        /// <summary>
        /// 根据Hash取得缓存的对象
        /// </summary>
        /// <param name="hash"></param>
        /// <returns></returns>
        public static Replay Get(long hash)
        {
            // A hash of 0 is rejected. A miss, or an entry that isn't a Replay, gives null.
            Contract.Assert("hash!=0", hash != 0);
            if (cache != null)
            {
                return cache.Get(hash.ToString()) as Replay;
            }
            return null;
        }
    }
}
