// SKELETON (compile only): replaced by the data layer (issue 6). Delete this file when the real classes exist.
using System;
using System.Collections.Generic;
using System.Data;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.DAL
{
    using Map = Obmevia.War3Share.W3xParser.Map;

    internal class DataProvider
    {
        public static DataProvider Instance { get { throw new NotImplementedException(); } }
        public static int GetDbVersion() { throw new NotImplementedException(); }
        public bool SaveMap(Map map) { throw new NotImplementedException(); }
        public Map GetMap(long id) { throw new NotImplementedException(); }
        public Map GetMap(int version, long hash) { throw new NotImplementedException(); }
        public bool MapExists(int version, long hash) { throw new NotImplementedException(); }
        public DataTable GetAllMaps() { throw new NotImplementedException(); }
        public void DeleteMap(long id) { throw new NotImplementedException(); }
        public void Vacuum() { throw new NotImplementedException(); }
        public bool IsMapInCache(int version, long hash) { throw new NotImplementedException(); }
        public void AddMapCache(int version, long hash) { throw new NotImplementedException(); }
        public bool IsMapInMissedCache(int version, long hash) { throw new NotImplementedException(); }
        public void AddMissedMapCache(int version, long hash) { throw new NotImplementedException(); }
        public bool SaveReplay(Replay replay) { throw new NotImplementedException(); }
        public bool SaveReplay(Replay replay, DateTime saveTime) { throw new NotImplementedException(); }
        public bool IsReplaySaved(long hash) { throw new NotImplementedException(); }
        public Replay GetSavedReplay(long hash) { throw new NotImplementedException(); }
        public bool DeleteSavedReplay(long hash) { throw new NotImplementedException(); }
        public void RenameReplay(long hash, string name) { throw new NotImplementedException(); }
        public void UpdateReplay(Replay replay) { throw new NotImplementedException(); }
        /// <summary>The saved replays, newest first; maxCount 0 = all.</summary>
        public List<ReplayInfo> GetSavedReplays(int maxCount) { throw new NotImplementedException(); }
        public DataTable GetDataTable(string sql) { throw new NotImplementedException(); }
        public ReplayComment GetComment(long hash) { throw new NotImplementedException(); }
        public void DeleteReplay(long hash) { throw new NotImplementedException(); }
    }
}

namespace Obmevia.War3Share.Client
{
    internal abstract class ReplayInfo
    {
        internal long hash;
        internal bool isFile;
        internal TimeSpan length;
        internal MapInfo map;
        internal string name;
        internal DateTime time;
        internal int version;
        public abstract Replay GetReplay();
        public abstract string GetFilePath();
        internal abstract void Delete();
        internal abstract void RenameTo(string newName);
        internal void UpdateCustomData(Dictionary<string, string> customData) { throw new NotImplementedException(); }
        public long Hash { get { throw new NotImplementedException(); } }
        public bool IsFile { get { throw new NotImplementedException(); } }
        public bool IsSaved { get { throw new NotImplementedException(); } }
        public bool IsWatched { get { throw new NotImplementedException(); } }
        public MapInfo Map { get { throw new NotImplementedException(); } }
        public int Version { get { throw new NotImplementedException(); } }
        public string Name { get { throw new NotImplementedException(); } }
        public TimeSpan Length { get { throw new NotImplementedException(); } }
        public DateTime Time { get { throw new NotImplementedException(); } }
    }

    /// <summary>A .w3g file on disk.</summary>
    internal class FileReplayInfo : ReplayInfo
    {
        public FileReplayInfo(string fileName) { throw new NotImplementedException(); }
        public override Replay GetReplay() { throw new NotImplementedException(); }
        public override string GetFilePath() { throw new NotImplementedException(); }
        internal override void Delete() { throw new NotImplementedException(); }
        internal override void RenameTo(string newName) { throw new NotImplementedException(); }
    }

    internal static class ReplayStatus
    {
        public static bool IsSaved(long hash) { throw new NotImplementedException(); }
        public static bool IsWatched(long hash) { throw new NotImplementedException(); }
    }

    internal class ReplayHelper
    {
        public static string TimeSpan2String(TimeSpan span) { throw new NotImplementedException(); }
        public static string TimeSpan2FileName(TimeSpan span) { throw new NotImplementedException(); }
        public static string CustomDataToString(Dictionary<string, string> data) { throw new NotImplementedException(); }
        public static Dictionary<string, string> CustomDataFromString(string s) { throw new NotImplementedException(); }
        public ReplayHelper(Replay replay) { throw new NotImplementedException(); }
        public string GetPlayerInfoString() { throw new NotImplementedException(); }
        public string GetHeroInfoString() { throw new NotImplementedException(); }
        public string GetItemInfoString() { throw new NotImplementedException(); }
        public string GetResearchInfoString() { throw new NotImplementedException(); }
        public string GetBuildOrderString(ItemType types) { throw new NotImplementedException(); }
    }
}

namespace Obmevia.War3Share.Client.Exceptions
{
    public class ClientException : Exception
    {
        public ClientException(string message) : base(message) { }
        public ClientException(string message, Exception inner) : base(message, inner) { }
    }
}
