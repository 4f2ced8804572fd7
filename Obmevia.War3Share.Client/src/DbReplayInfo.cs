/*
 * Represents a replay whose record is stored through DataProvider.Instance and keyed by its hash.
 * Loading, deleting and renaming all go through that provider. FromReplay turns a parsed Replay
 * into this form by routing through FromDataBase, so both paths fill the same fields.
 */
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client
{
    class DbReplayInfo : ReplayInfo
    {
        public override Replay GetReplay()
        {
            return DataProvider.Instance.GetSavedReplay(hash);
        }

        public override string GetFilePath()
        {
            //存储位置
            string path = ReplayParser.GetTempFilePath(hash);
            // The temp file for this hash wins when it exists. Otherwise a provider lookup
            // supplies the stored file name.
            if (System.IO.File.Exists(path))
                return path;

            return DataProvider.Instance.GetSavedReplay(hash).FileName;
        }

        internal static ReplayInfo FromDataBase(long hash, long length, long mapHash,
            string mapPath, string name, long time, string customData, int version)
        {
            // Length and time arrive as tick counts and are rebuilt into TimeSpan and DateTime.
            // The custom data string is decoded first and applied after construction.
            var rcd = ReplayHelper.CustomDataFromString(customData);            

            var info = new DbReplayInfo
            {
                hash = hash,
                isFile = false,
                length = new System.TimeSpan(length),
                map = new MapInfo(mapHash, mapPath),
                name = name,
                time = new System.DateTime(time)
            };
            info.UpdateCustomData(rcd);
            info.version = version;
            return info;
        }        

        internal override void Delete()
        {
            // Listeners are notified only when the provider reports the row was deleted.
            if (DataProvider.Instance.DeleteSavedReplay(hash))
            {
                PostOffice.NotifySavedReplayDeleted(hash);
            }
        }

        internal override void RenameTo(string newName)
        {
            // The stored name changes first. If the provider call throws, the in-memory name keeps
            // its old value.
            DataProvider.Instance.RenameReplay(hash, newName);
            name = newName;
        }

        internal static ReplayInfo FromReplay(Replay replay)
        {
            // The time stored is the moment of saving, taken from DateTime.Now, not a time read
            // from the replay. Custom data passes through its string form.
            return FromDataBase(replay.Hash, replay.GameLength.Ticks, replay.Map.Hash,
                replay.Map.Path, replay.GetName(), System.DateTime.Now.Ticks, ReplayHelper.CustomDataToString(replay.CustomData),
                replay.Version);
        }

    }
}
