/*
 * Holds the data read from one replay. Code in the same assembly fills the internal fields and
 * lists through the internal constructor and the lookup helpers. Callers read the data through
 * properties. Some properties and GetName derive values: GamePlayers and GameTeams filter out
 * observers, and GetName builds a match title from team and player names plus the map name.
 * GetData rereads the replay file from fileName.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Obmevia.War3Share.W3xParser;

namespace Obmevia.War3Share.W3gParser
{
    public class Replay
    {
        internal long hash;
        internal MapInfo map;
        /// <summary>
        /// Game length in milliseconds, as GameLength uses it.
        /// </summary>
        internal int length;
        internal int version;
        internal int buildNo;
        internal GameType type;
        internal string name;
        internal Player host;
        internal Player saver;
        internal string playType;
        internal GameSettings settings;
        internal bool isDota;
        internal bool hasDotaStatistics;
        internal string dotaMode;
        internal ItemHandler itemHandler;
        internal int size;
        internal string fileName;

        /// <summary>
        /// The lists are created once; the properties hand out these same instances, so callers can
        /// change their contents.
        /// </summary>
        internal readonly List<Team> teams;
        internal readonly List<Player> players;
        internal readonly List<ChatInfo> chats;
        internal Dictionary<string, string> customData;

        internal Replay()
        {
            this.teams = new List<Team>();
            this.players = new List<Player>();
            this.chats = new List<ChatInfo>();
            this.customData = new Dictionary<string, string>();
        }

        public Player Host
        {
            get { return this.host; }
        }
        public MapInfo Map
        {
            get { return this.map; }
        }
        public string GameName
        {
            get { return this.name; }

        }
        public GameType GameType
        {
            get { return this.type; }
        }
        public TimeSpan GameLength
        {
            // Milliseconds to TimeSpan; for example 125000 gives 2 minutes 5 seconds.
            get { return new TimeSpan(0, 0, 0, 0, this.length); }
        }
        public int Version
        {
            get { return this.version; }
        }
        public List<Player> Players
        {
            get { return this.players; }
        }
        /// <summary>
        /// Builds a new list on each call, leaving out observers and computer players.
        /// </summary>
        public List<Player> GamePlayers
        {
            get
            {
                List<Player> retval = new List<Player>();
                foreach (Player p in this.players)
                {
                    if (!p.IsObserver && !p.IsComputer)
                    {
                        retval.Add(p);
                    }
                }
                return retval;
            }
        }
        public List<Team> Teams
        {
            get { return this.teams; }
        }
        /// <summary>
        /// Builds a new list on each call, leaving out observer teams.
        /// </summary>
        public List<Team> GameTeams
        {
            get
            {
                List<Team> retval = new List<Team>();
                foreach (Team t in this.teams)
                {
                    if (!t.IsObserver)
                    {
                        retval.Add(t);
                    }
                }
                return retval;
            }
        }
        public List<ChatInfo> Chats
        {
            get { return this.chats; }
        }
        public long Hash
        {
            get { return this.hash; }
        }
        public int BuildNo
        {
            get
            {
                // Non-positive build numbers are reported as 0.
                if (this.buildNo <= 0)
                {
                    return 0;
                }
                return this.buildNo;
            }
        }
        public Player Saver
        {
            get { return this.saver; }
        }
        public int Size
        {
            get { return this.size; }
        }
        public string PlayType
        {
            get { return this.playType; }
        }
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        public bool IsDota
        {
            get { return this.isDota; }
        }
        public string DotaMode
        {
            get { return this.dotaMode; }
        }
        public bool HasDotaStatistics
        {
            get { return this.hasDotaStatistics; }
        }

        public Dictionary<string, string> CustomData
        {
            get { return this.customData; }
        }

        /// <summary>
        /// Get-or-create: an unknown team number makes a new Team and appends it to teams, so a
        /// lookup can grow the list.
        /// </summary>
        internal Team GetTeamByNo(int teamNo)
        {
            foreach (Team t in this.teams)
            {
                if (t.TeamNo == teamNo)
                {
                    return t;
                }
            }
            Team retval = new Team(teamNo);
            this.teams.Add(retval);
            return retval;
        }

        /// <summary>
        /// Returns the first player with this id, or null when none has it.
        /// </summary>
        internal Player GetPlayerById(byte playerId)
        {
            foreach (Player p in this.players)
            {
                if (p.Id == playerId)
                {
                    return p;
                }
            }
            return null;
        }

        internal Player GetPlayerBySlotNo(byte slotNo)
        {
            foreach (Player p in this.players)
            {
                if (p.SlotNo == slotNo)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Pairs the storage version that MapHashVersion derives from the replay version with the
        /// map's hash.
        /// </summary>
        public KeyValuePair<int, long> GetMapKey()
        {
            int version = MapHashVersion.GetStorageVersion(this.version);
            long hash = this.map.Hash;

            return new KeyValuePair<int, long>(version, hash);
        }

        /// <summary>
        /// Joins the non-observer team names with " vs " and adds " @ " and the map name. With two
        /// teams, "A + B" and "C", this gives "A + B vs C @ " followed by the map name. With no
        /// teams it gives only the map name.
        /// </summary>
        public string GetName()
        {
            string PLAYER_SEPERATOR = " vs ";
            string NOTE_SEPERATOR = " @ ";

            // GameTeams builds a new list on each access, so the default branch filters the teams
            // again.
            int teamCount = this.GameTeams.Count;
            switch (teamCount)
            {
                case (0):
                    return this.map.GetName();
                case (1):
                    return GetTeamName(this.GameTeams[0]) + NOTE_SEPERATOR + this.map.GetName();
                default:
                    StringBuilder sb = new StringBuilder();
                    foreach (Team t in this.GameTeams)
                    {
                        sb.AppendFormat("{0}{1}", GetTeamName(t), PLAYER_SEPERATOR);
                    }
                    // Drops the separator after the last team; this branch always has at least two
                    // teams.
                    sb.Length -= PLAYER_SEPERATOR.Length;
                    sb.Append(NOTE_SEPERATOR + this.map.GetName());
                    return sb.ToString();
            }
        }

        /// <summary>
        /// Reads the whole replay file named by fileName, so FileName must point at an existing
        /// file.
        /// </summary>
        public byte[] GetData()
        {
            using (BinaryReader br = new BinaryReader(File.OpenRead(this.fileName)))
            {
                return br.ReadBytes((int)br.BaseStream.Length);
            }
        }

        /// <summary>
        /// Joins player names with " + "; one player gives just the name, and an empty team gives
        /// an empty string.
        /// </summary>
        internal string GetTeamName(Team team)
        {
            string TEAM_SEPERATOR = " + ";
            int playerCount = team.Players.Count;
            switch (playerCount)
            {
                case (0):
                    return String.Empty;
                case (1):
                    return team.Players[0].Name;
                default:
                    StringBuilder sb = new StringBuilder();
                    foreach (Player p in team.Players)
                    {
                        sb.AppendFormat("{0}{1}", p.Name, TEAM_SEPERATOR);
                    }
                    sb.Length -= TEAM_SEPERATOR.Length;
                    return sb.ToString();
            }
        }

        /// <summary>
        /// Item lookup goes entirely through itemHandler.
        /// </summary>
        public string GetItemName(string id)
        {
            return this.itemHandler.GetItemName(id);
        }
    }
}
