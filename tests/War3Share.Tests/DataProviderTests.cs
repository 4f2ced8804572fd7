/*
 * Tests the client's SQLite store of replays and maps, the file-backed replay wrapper and the
 * ReplayHelper formatting. Each test works in its own random temp folder, created by the
 * constructor and deleted with its contents on dispose. Replays come from ReplayBuilder.TwoPlayers
 * and are read back with ReplayParser, so the expected names, lengths and hashes follow from the
 * builder's inputs. Most tests open their own DataProvider on a file in that folder rather than
 * the shared instance; the watched-replay test instead goes through the static PostOffice and
 * ReplayStatus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;
using Obmevia.War3Share.W3xParser;
using Xunit;

namespace War3Share.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets a fresh folder.
    /// </summary>
    public class DataProviderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DataProviderTests()
        {
            Directory.CreateDirectory(this.dir);
        }

        public void Dispose()
        {
            // Recursive delete removes the database and replay files the test left in dir.
            Directory.Delete(this.dir, true);
        }

        private byte[] ReplayBytes(string opponent)
        {
            // The length 60000 is read back as one minute, 0x1234 as the map hash, and the map
            // path gives the name "(2)EchoIsles".
            return ReplayBuilder.TwoPlayers("Maps\\(2)EchoIsles.w3x", 0x1234, opponent, 60000);
        }

        private Replay ParseFile(string opponent)
        {
            // The file is named after the opponent, so a FileReplayInfo on it takes that name,
            // e.g. "B".
            string path = Path.Combine(this.dir, opponent + ".w3g");
            File.WriteAllBytes(path, this.ReplayBytes(opponent));
            return new ReplayParser(path).Parse();
        }

        [Fact]
        public void SavedReplaysAreListedNewestFirstRenamedAndDeleted()
        {
            var dp = new DataProvider(Path.Combine(this.dir, "db", "w3sclient.db3"));
            Replay first = this.ParseFile("B");
            // The description mixes non-ASCII text with ';' and '=' to show custom data survives
            // storage.
            first.CustomData["Description"] = "好;a=b";
            Replay second = this.ParseFile("C");

            // Only the first replay gets an explicit save time, an older date, so the second one
            // is listed first.
            Assert.True(dp.SaveReplay(first, new DateTime(2009, 3, 21)));
            // Saving the same hash again is refused and returns false.
            Assert.False(dp.SaveReplay(first));
            Assert.True(dp.SaveReplay(second));
            Assert.True(dp.IsReplaySaved(first.Hash));

            List<ReplayInfo> infos = dp.GetSavedReplays(0);
            Assert.Equal(new[] { second.Hash, first.Hash }, infos.Select(i => i.Hash));
            // With two saved replays, argument 0 lists both and 1 lists only one.
            Assert.Single(dp.GetSavedReplays(1));
            ReplayInfo info = infos[1];
            // The name is built as "A vs B @ " plus the map name without folder or extension.
            Assert.Equal(new object[] { "A vs B @ (2)EchoIsles", TimeSpan.FromMinutes(1), 20, "Maps\\(2)EchoIsles.w3x", 0x1234L, new DateTime(2009, 3, 21), "好;a=b" },
                new object[] { info.Name, info.Length, info.Version, info.Map.Path, info.Map.Hash, info.Time, info.CustomData["Description"] });

            Replay saved = dp.GetSavedReplay(first.Hash);
            // A stored replay comes back as a file at the temp path for its hash, with the same
            // bytes as the original.
            Assert.Equal(ReplayParser.GetTempFilePath(first.Hash), saved.FileName);
            Assert.Equal(File.ReadAllBytes(first.FileName), File.ReadAllBytes(saved.FileName));

            first.CustomData["Rating"] = "5";
            dp.UpdateReplay(first);
            dp.RenameReplay(first.Hash, "决赛");
            // Index 1 is still the first replay, because updating and renaming do not change its
            // save time.
            info = dp.GetSavedReplays(0)[1];
            Assert.Equal("决赛", info.Name);
            Assert.Equal("5", info.CustomData["Rating"]);

            Assert.True(dp.DeleteSavedReplay(first.Hash));
            // A second delete finds nothing and returns false.
            Assert.False(dp.DeleteSavedReplay(first.Hash));
            Assert.Null(dp.GetSavedReplay(first.Hash));
            // Removes the file GetSavedReplay wrote; Dispose deletes only dir.
            File.Delete(saved.FileName);
        }

        [Fact]
        public void FileReplayIsReadRenamedAndDeleted()
        {
            Replay replay = this.ParseFile("B");
            var info = new FileReplayInfo(replay.FileName);
            // A file replay is named after its file, not after its players.
            Assert.Equal(new object[] { "B", replay.Hash, TimeSpan.FromMinutes(1), 20, "(2)EchoIsles", true },
                new object[] { info.Name, info.Hash, info.Length, info.Version, info.Map.GetName(), info.IsFile });

            info.RenameTo("决赛");
            string renamed = Path.Combine(this.dir, "决赛.w3g");
            // RenameTo moves the file within its folder, and both the path and the reparsed replay
            // follow it.
            Assert.Equal(new[] { renamed, renamed }, new[] { info.GetFilePath(), info.GetReplay().FileName });
            Assert.Equal("决赛", info.Name);

            info.Delete();
            Assert.False(File.Exists(renamed));
        }

        [Fact]
        public void WatchedReplayIsMarked()
        {
            Replay replay = this.ParseFile("B");
            Assert.False(ReplayStatus.IsWatched(replay.Hash));

            PostOffice.NotifyReplayWatched(replay);

            Assert.True(ReplayStatus.IsWatched(replay.Hash));
        }

        [Fact]
        public void MapsAreFoundByVersionHashAndManagedById()
        {
            var dp = new DataProvider(Path.Combine(this.dir, "w3sclient.db3"));
            // The map fixture is read from the Data folder beside the test assembly.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "zlib.w3x");
            Map map = new Map(file);
            long hash = map.GetHash(18);

            Assert.True(dp.SaveMap(map));
            // A second Map object of the same file counts as already stored.
            Assert.False(dp.SaveMap(new Map(file)));
            // A hash taken for version 18 is found under version 21 but not under 14.
            Assert.True(dp.MapExists(21, hash));
            Assert.False(dp.MapExists(14, hash));
            Assert.Equal("Test Map", dp.GetMap(21, hash).Name);

            DataTable table = dp.GetAllMaps();
            long id = (long)table.Rows[0]["id"];
            Map stored = dp.GetMap(id);
            Assert.Equal(new object[] { "Tester", "1v1", 3, 6031, map.Size }, new object[] { stored.Author, stored.PlayersRecommended, stored.Version, stored.EditorVersion, stored.Size });
            Assert.Equal(map.GetData(), stored.GetData());

            dp.DeleteMap(id);
            Assert.Null(dp.GetMap(21, hash));
            Assert.Empty(dp.GetAllMaps().Rows);

            dp.AddMapCache(18, hash);
            // Adding the same cache entry twice does not throw.
            dp.AddMapCache(18, hash);
            dp.AddMissedMapCache(18, 7);
            Assert.True(dp.IsMapInCache(18, hash));
            // The found cache and the missed cache are kept apart: each hash is reported only by
            // the one it was added to.
            Assert.False(dp.IsMapInMissedCache(18, hash));
            Assert.True(dp.IsMapInMissedCache(18, 7));
        }

        [Fact]
        public void OldFormatRowIsMigratedAsUpgradeFormDoes()
        {
            string file = Path.Combine(this.dir, "old.db3");
            byte[] bytes = this.ReplayBytes("B");
            // Builds the older schema by hand: separate replay and comment tables, with one row
            // under hash 42 and a save time stored as ticks.
            using (var conn = new SQLiteConnection("Data Source=" + file))
            using (var cmd = new SQLiteCommand("create table replay (hash integer primary key, name text, data blob);"
                + "create table comment (hash integer primary key, rating integer, note text, tags text, savetime integer, events text);"
                + "insert into replay values (42, 'old', @data); insert into comment values (42, 4, '注释', 'a, b', @time, null)", conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@data", bytes);
                cmd.Parameters.AddWithValue("@time", new DateTime(2008, 1, 2).Ticks);
                cmd.ExecuteNonQuery();
            }
            // Opening the file brings the schema up to date, as the dbpatch check after the reopen
            // shows.
            var dp = new DataProvider(file);

            foreach (DataRow dr in dp.GetDataTable("select hash, name, data from replay").Rows)
            {
                long hash = (long)dr["hash"];
                // The stored hash 42 is passed in and kept, rather than taken from the bytes.
                Replay replay = new ReplayParser((byte[])dr["data"], hash).Parse();
                ReplayComment comment = dp.GetComment(hash);
                replay.CustomData.Add("Rating", comment.Rating.ToString());
                replay.CustomData.Add("Tags", string.Join(", ", comment.Tags.ToArray()));
                replay.CustomData.Add("Description", comment.Note);
                // The old rows are deleted before the replay is saved again in the new form.
                dp.DeleteReplay(hash);
                dp.SaveReplay(replay, comment.SaveTime);
                // Parsing from bytes wrote a replay file, which is removed here.
                File.Delete(replay.FileName);
            }

            dp = new DataProvider(file);
            // Both old tables end empty, so nothing remains to migrate on a later start.
            Assert.Empty(dp.GetDataTable("select hash from replay union all select hash from comment").Rows);
            Assert.Equal((long)DataProvider.GetDbVersion(), dp.GetDataTable("select max(patchid) from dbpatch").Rows[0][0]);
            ReplayInfo info = dp.GetSavedReplays(0).Single();
            // The old comment columns come back as custom data strings, with the rating 4 turned
            // into "4".
            Assert.Equal(new object[] { 42L, new DateTime(2008, 1, 2), "4", "a, b", "注释" },
                new object[] { info.Hash, info.Time, info.CustomData["Rating"], info.CustomData["Tags"], info.CustomData["Description"] });
            // A hash with no comment gives a comment whose Rating is 1.
            Assert.Equal(1, dp.GetComment(7).Rating);
        }

        [Fact]
        public void CustomDataRoundTripsAnyText()
        {
            // Values and a key contain ';', '=', backslashes, CR LF and a trailing backslash, and
            // one value is empty, so the round trip only holds if these are escaped.
            var data = new Dictionary<string, string> { { "Description", "a=b;c\\d\r\n好\\" }, { "k;=\\", "" }, { "Tags", "x, y" } };

            Assert.Equal(data, ReplayHelper.CustomDataFromString(ReplayHelper.CustomDataToString(data)));
            // A null string gives an empty dictionary rather than an error.
            Assert.Empty(ReplayHelper.CustomDataFromString(null));
        }

        [Fact]
        public void TimesFormatWithHoursOnlyWhenNeeded()
        {
            // 65 s is 1 min 5 s, giving "01:05"; 3725 s is 1 h 2 min 5 s, giving "1:02:05".
            Assert.Equal("01:05", ReplayHelper.TimeSpan2String(TimeSpan.FromSeconds(65)));
            Assert.Equal("1:02:05", ReplayHelper.TimeSpan2String(TimeSpan.FromSeconds(3725)));
            // The file-name form counts all minutes, so 3725 s is 62 min 5 s, giving "62m05s".
            Assert.Equal("62m05s", ReplayHelper.TimeSpan2FileName(TimeSpan.FromSeconds(3725)));
        }
    }
}
