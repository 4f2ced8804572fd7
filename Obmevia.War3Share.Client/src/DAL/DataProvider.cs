/*
 * Keeps the client's SQLite store of saved replays, maps with one hash per game version, and flags
 * for whether the server has a map. A shared instance is created lazily. Its constructor creates
 * the dbpatch table, then runs each schema patch not yet recorded there, committing the patch and
 * its record in one transaction. Every public operation opens its own connection through Open and
 * builds parameterized commands with Command from alternating name and value arguments; NonQuery,
 * Execute, Scalar and Exists build on that. Replays parsed from stored data go into ReplayCache,
 * while the older replay and comment tables are only read or deleted here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.DAL
{
    using Map = Obmevia.War3Share.W3xParser.Map;

    /// <summary>
    /// 客户端数据库(SQLite): 收藏的录像, 地图, 服务器地图缓存。
    /// </summary>
    internal class DataProvider
    {
        /// <summary>
        /// 数据库结构的补丁, 依次执行; 执行过的补丁记录在表dbpatch中。
        /// Patch 1 is the old format that UpgradeForm migrates from; it tolerates databases made
        /// before patches were recorded.
        /// </summary>
        private static readonly DbPatch[] patches = new DbPatch[]
        {
            new DbPatch(1, 0, "旧版本的录像和备注", DateTime.MinValue,
                "create table if not exists replay (hash integer primary key, name text, data blob);" +
                "create table if not exists comment (hash integer primary key, rating integer, note text, tags text, savetime integer, events text);"),
            new DbPatch(2, 1, "收藏的录像, 地图和服务器地图缓存", DateTime.MinValue,
                "create table savedreplay (hash integer primary key, name text, length integer, maphash integer, mappath text, time integer, customdata text, version integer, data blob);" +
                "create index ix_savedreplay_time on savedreplay (time);" +
                "create table map (id integer primary key autoincrement, name text, author text, description text, players text, version integer, editorversion integer, size integer, data blob);" +
                "create table maphash (mapid integer, version integer, hash integer, primary key (version, hash));" +
                "create table mapcache (version integer, hash integer, primary key (version, hash));" +
                "create table missedmapcache (version integer, hash integer, primary key (version, hash));")
        };

        /// <summary>
        /// The map whose hash for the greatest stored version not above @version is @hash, as
        /// Map.GetHash picks it.
        /// </summary>
        private const string MapByHash = " from map where id in (select mapid from maphash h where hash = @hash and version = "
            + "(select max(version) from maphash where mapid = h.mapid and version <= @version))";

        /// <summary>
        /// Guards the lazy creation, so threads calling Instance at once construct and patch the
        /// database only once.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static DataProvider instance;

        /// <summary>
        /// Built once; each operation opens a fresh connection with it, so no connection is shared
        /// between calls or threads.
        /// </summary>
        private readonly string connectionString;

        public static DataProvider Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        // If the constructor throws, instance stays null and the next access tries
                        // again.
                        instance = new DataProvider(ClientSettings.ClientDB);
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Opens the database in dbFile, creating its folder and file on first use, and applies the
        /// patches it lacks.
        /// </summary>
        internal DataProvider(string dbFile)
        {
            // The folder is created first because the database file is placed inside it.
            string dir = Path.GetDirectoryName(dbFile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            this.connectionString = new SQLiteConnectionStringBuilder { DataSource = dbFile }.ConnectionString;
            // Patches run before the object is returned, so callers of Instance see the complete
            // schema.
            this.ApplyPatches();
        }

        /// <summary>
        /// 最新的补丁编号
        /// </summary>
        public static int GetDbVersion()
        {
            // Reads the last element, so the array must stay ordered with the newest patch last;
            // with patches 1 and 2 this returns 2.
            return patches[patches.Length - 1].PatchId;
        }

        private void ApplyPatches()
        {
            using (SQLiteConnection conn = this.Open())
            {
                // Created outside the patch list because the set of applied patches is read from
                // this table before any patch runs.
                NonQuery(conn, "create table if not exists dbpatch (patchid integer primary key, requiredpatchid integer, description text, executetime integer, sql text)");
                List<long> done = new List<long>();
                using (SQLiteCommand cmd = Command(conn, "select patchid from dbpatch"))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        done.Add(reader.GetInt64(0));
                    }
                }
                // Patches run in array order and recorded ones are skipped, so an existing
                // database only receives the newer patches.
                foreach (DbPatch patch in patches)
                {
                    if (done.Contains(patch.PatchId))
                    {
                        continue;
                    }
                    // The patch SQL and its dbpatch row commit together; if either throws, the
                    // uncommitted transaction rolls back on dispose, the exception leaves the
                    // constructor, and the patch is tried again on the next start.
                    using (SQLiteTransaction tx = conn.BeginTransaction())
                    {
                        NonQuery(conn, patch.Sql);
                        patch.ExcuteTime = DateTime.Now;
                        NonQuery(conn, "insert into dbpatch values (@id, @required, @description, @time, @sql)",
                            "@id", patch.PatchId, "@required", patch.RequiredPatchId, "@description", patch.Description,
                            "@time", patch.ExcuteTime.Ticks, "@sql", patch.Sql);
                        tx.Commit();
                    }
                    done.Add(patch.PatchId);
                }
            }
        }

        private SQLiteConnection Open()
        {
            // The caller owns the opened connection; every caller here disposes it with using.
            SQLiteConnection conn = new SQLiteConnection(this.connectionString);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// args are parameter names and values in turn.
        /// </summary>
        private static SQLiteCommand Command(SQLiteConnection conn, string sql, params object[] args)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            // Arguments pair up as name then value, so ("@id", 5) binds @id to 5; the count must
            // be even.
            for (int i = 0; i < args.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1]);
            }
            return cmd;
        }

        private static int NonQuery(SQLiteConnection conn, string sql, params object[] args)
        {
            using (SQLiteCommand cmd = Command(conn, sql, args))
            {
                // Returns the number of rows changed, which SaveReplay and DeleteSavedReplay turn
                // into their bool results.
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection lives only for this statement, so it never joins a transaction of another
        /// call.
        /// </summary>
        private int Execute(string sql, params object[] args)
        {
            using (SQLiteConnection conn = this.Open())
            {
                return NonQuery(conn, sql, args);
            }
        }

        private object Scalar(string sql, params object[] args)
        {
            using (SQLiteConnection conn = this.Open())
            using (SQLiteCommand cmd = Command(conn, sql, args))
            {
                // ExecuteScalar gives the first column of the first row, or null when there are no
                // rows.
                return cmd.ExecuteScalar();
            }
        }

        private bool Exists(string sql, params object[] args)
        {
            // Meant for count(*) queries: a count of 0, or a null result, which Convert.ToInt64
            // turns into 0, gives false.
            return Convert.ToInt64(this.Scalar(sql, args)) > 0;
        }

        #region 地图

        /// <summary>
        /// 保存地图及其各版本的Hash; 地图已存在时返回false
        /// </summary>
        public bool SaveMap(Map map)
        {
            // Maps each game version to this map's hash for it; if any pair already resolves to a
            // stored map, nothing is written and false is returned.
            Dictionary<int, long> hashes = map.ComputeHashes();
            foreach (KeyValuePair<int, long> hash in hashes)
            {
                if (this.MapExists(hash.Key, hash.Value))
                {
                    return false;
                }
            }
            // The map row and its hash rows share one transaction, so a failure leaves neither
            // behind.
            using (SQLiteConnection conn = this.Open())
            using (SQLiteTransaction tx = conn.BeginTransaction())
            {
                NonQuery(conn, "insert into map (name, author, description, players, version, editorversion, size, data) "
                    + "values (@name, @author, @description, @players, @version, @editorversion, @size, @data)",
                    "@name", map.Name, "@author", map.Author, "@description", map.Description, "@players", map.PlayersRecommended,
                    "@version", map.Version, "@editorversion", map.EditorVersion, "@size", map.Size, "@data", map.GetData());
                // The id that autoincrement gave the row just inserted on this connection; it has
                // to be read before any other insert.
                long id = conn.LastInsertRowId;
                foreach (KeyValuePair<int, long> hash in hashes)
                {
                    // maphash is keyed on (version, hash), so a pair already held by another map
                    // is skipped instead of failing the transaction.
                    NonQuery(conn, "insert or ignore into maphash (mapid, version, hash) values (@id, @version, @hash)",
                        "@id", id, "@version", hash.Key, "@hash", hash.Value);
                }
                tx.Commit();
            }
            return true;
        }

        public Map GetMap(long id)
        {
            return this.ReadMap(" from map where id = @id", "@id", id);
        }

        /// <summary>
        /// 在指定游戏版本中Hash为hash的地图, 没有时返回null
        /// </summary>
        public Map GetMap(int version, long hash)
        {
            // Example: map 7 has hash A for version 20 and hash B for version 24. A request for
            // version 26 with hash B matches, because 24 is map 7's highest version not above 26.
            // Version 26 with hash A fails, since version 20 is not that highest. Version 22 with
            // hash A matches.
            return this.ReadMap(MapByHash, "@version", version, "@hash", hash);
        }

        private Map ReadMap(string from, params object[] args)
        {
            using (SQLiteConnection conn = this.Open())
            using (SQLiteCommand cmd = Command(conn, "select author, version, editorversion, data, description, name, players, size" + from, args))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                // Only the first row is used, and the query has no order, so which map wins when
                // several match is not fixed.
                if (!reader.Read())
                {
                    return null;
                }
                // Indices follow the select list above. The text columns give null for NULL
                // through "as", and data must hold a blob for the cast.
                return new Map(reader[0] as string, Convert.ToInt32(reader[1]), Convert.ToInt32(reader[2]), (byte[])reader[3],
                    reader[4] as string, reader[5] as string, reader[6] as string, Convert.ToInt64(reader[7]));
            }
        }

        public bool MapExists(int version, long hash)
        {
            // Uses the same lookup as GetMap, so this is true exactly when GetMap(version, hash)
            // would return a map.
            return this.Exists("select count(*)" + MapByHash, "@version", version, "@hash", hash);
        }

        /// <summary>
        /// 地图管理窗口的列表; 列id是long
        /// </summary>
        public DataTable GetAllMaps()
        {
            // Only id keeps its column name, so callers can read it by name; the other aliases
            // show as grid headers.
            return this.GetDataTable("select id, name as \"地图名称\", author as \"作者\", players as \"推荐玩家\", size as \"文件大小\" from map order by name");
        }

        public void DeleteMap(long id)
        {
            // Both statements run in one command text, removing the hash rows so none point at a
            // deleted map.
            this.Execute("delete from maphash where mapid = @id; delete from map where id = @id", "@id", id);
        }

        /// <summary>
        /// 整理数据库空间
        /// </summary>
        public void Vacuum()
        {
            // Rewrites the file to give back space freed by deletes such as DeleteMap.
            this.Execute("vacuum");
        }

        #endregion

        #region 服务器地图缓存

        /// <summary>
        /// 服务器上已有此地图
        /// </summary>
        public bool IsMapInCache(int version, long hash)
        {
            // The mapcache and missedmapcache tables are separate; neither add method removes a
            // pair from the other, so a pair can be in both.
            return this.Exists("select count(*) from mapcache where version = @version and hash = @hash", "@version", version, "@hash", hash);
        }

        public void AddMapCache(int version, long hash)
        {
            // An existing pair is ignored, so repeated adds are harmless.
            this.Execute("insert or ignore into mapcache (version, hash) values (@version, @hash)", "@version", version, "@hash", hash);
        }

        /// <summary>
        /// 服务器上没有此地图
        /// </summary>
        public bool IsMapInMissedCache(int version, long hash)
        {
            return this.Exists("select count(*) from missedmapcache where version = @version and hash = @hash", "@version", version, "@hash", hash);
        }

        public void AddMissedMapCache(int version, long hash)
        {
            this.Execute("insert or ignore into missedmapcache (version, hash) values (@version, @hash)", "@version", version, "@hash", hash);
        }

        #endregion

        #region 收藏的录像

        public bool SaveReplay(Replay replay)
        {
            // The save time decides the order in GetSavedReplays.
            return this.SaveReplay(replay, DateTime.Now);
        }

        /// <summary>
        /// 收藏录像(数据读自replay.FileName); 已收藏时返回false
        /// </summary>
        public bool SaveReplay(Replay replay, DateTime saveTime)
        {
            // Checked first; if another insert lands in between, "insert or ignore" changes 0 rows
            // and the result is still false.
            if (this.IsReplaySaved(replay.Hash))
            {
                return false;
            }
            // Game length and save time are stored as ticks, and the custom data as the string
            // from ReplayHelper.
            return this.Execute("insert or ignore into savedreplay (hash, name, length, maphash, mappath, time, customdata, version, data) "
                + "values (@hash, @name, @length, @maphash, @mappath, @time, @customdata, @version, @data)",
                "@hash", replay.Hash, "@name", replay.GetName(), "@length", replay.GameLength.Ticks, "@maphash", replay.Map.Hash,
                "@mappath", replay.Map.Path, "@time", saveTime.Ticks, "@customdata", ReplayHelper.CustomDataToString(replay.CustomData),
                "@version", replay.Version, "@data", replay.GetData()) > 0;
        }

        public bool IsReplaySaved(long hash)
        {
            return this.Exists("select count(*) from savedreplay where hash = @hash", "@hash", hash);
        }

        /// <summary>
        /// 解析收藏的录像; 其数据写入ReplayParser.GetTempFilePath(hash)以便观看。没有时返回null
        /// </summary>
        public Replay GetSavedReplay(long hash)
        {
            // Checked before the cache, so a replay deleted from the table is not served from
            // ReplayCache.
            if (!this.IsReplaySaved(hash))
            {
                return null;
            }
            // Parsed replays are cached by hash so repeated reads skip parsing.
            Replay replay = ReplayCache.Get(hash);
            if (replay == null)
            {
                byte[] data = (byte[])this.Scalar("select data from savedreplay where hash = @hash", "@hash", hash);
                replay = new ReplayParser(data, hash).Parse();
                ReplayCache.Set(replay);
            }
            return replay;
        }

        public bool DeleteSavedReplay(long hash)
        {
            return this.Execute("delete from savedreplay where hash = @hash", "@hash", hash) > 0;
        }

        public void RenameReplay(long hash, string name)
        {
            this.Execute("update savedreplay set name = @name where hash = @hash", "@name", name, "@hash", hash);
        }

        /// <summary>
        /// 保存录像的新数据和备注; 未收藏的录像被收藏
        /// </summary>
        public void UpdateReplay(Replay replay)
        {
            // SaveReplay returns false for an already saved replay; then only customdata and data
            // change, and its name and save time keep their stored values.
            if (!this.SaveReplay(replay))
            {
                this.Execute("update savedreplay set customdata = @customdata, data = @data where hash = @hash",
                    "@customdata", ReplayHelper.CustomDataToString(replay.CustomData), "@data", replay.GetData(), "@hash", replay.Hash);
            }
        }

        /// <summary>
        /// 收藏的录像, 最近收藏的在前; maxCount为0时返回全部
        /// </summary>
        public List<ReplayInfo> GetSavedReplays(int maxCount)
        {
            List<ReplayInfo> infos = new List<ReplayInfo>();
            using (SQLiteConnection conn = this.Open())
            using (SQLiteCommand cmd = Command(conn, "select hash, length, maphash, mappath, name, time, customdata, version "
                + "from savedreplay order by time desc limit @count", "@count", maxCount > 0 ? maxCount : -1))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Length and time go to FromDataBase as raw ticks; version may be stored as
                    // any integer type, hence Convert.
                    infos.Add(DbReplayInfo.FromDataBase(reader.GetInt64(0), reader.GetInt64(1), reader.GetInt64(2), reader[3] as string,
                        reader[4] as string, reader.GetInt64(5), reader[6] as string, Convert.ToInt32(reader[7])));
                }
            }
            return infos;
        }

        #endregion

        #region 旧格式

        /// <summary>
        /// Fills a disconnected DataTable, which stays usable after the connection closes; the SQL
        /// text runs exactly as given.
        /// </summary>
        public DataTable GetDataTable(string sql)
        {
            using (SQLiteConnection conn = this.Open())
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, conn))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// 旧格式录像的备注; 没有备注时返回评分为1, 收藏时间为现在的空备注
        /// </summary>
        public ReplayComment GetComment(long hash)
        {
            // Defaults are set before the query, so a hash with no row still returns a comment
            // with this hash and the current time.
            ReplayComment comment = new ReplayComment();
            comment.Hash = hash;
            comment.SaveTime = DateTime.Now;
            using (SQLiteConnection conn = this.Open())
            using (SQLiteCommand cmd = Command(conn, "select rating, note, tags, savetime, events from comment where hash = @hash", "@hash", hash))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    comment.Rating = Convert.ToInt32(reader[0]);
                    comment.Note = reader[1] as string;
                    // Tags are comma separated; NULL counts as empty, empty pieces are dropped and
                    // each tag is trimmed, so "ud, ne,,hum" gives ud, ne and hum.
                    foreach (string tag in (reader[2] as string ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        comment.Tags.Add(tag.Trim());
                    }
                    // savetime is stored as ticks.
                    comment.SaveTime = new DateTime(reader.GetInt64(3));
                    comment.Events = reader[4] as string;
                }
            }
            return comment;
        }

        /// <summary>
        /// 删除旧格式的录像及其备注
        /// </summary>
        public void DeleteReplay(long hash)
        {
            // Both tables are keyed by the same replay hash.
            this.Execute("delete from replay where hash = @hash; delete from comment where hash = @hash", "@hash", hash);
        }

        #endregion
    }
}
