/*
 * Holds one replay player's identity, slot settings, counters and per-category tallies.
 * ReplayParser sets the internal fields while it reads, and the public getters only read them.
 * Time and Actions together give Apm. The collections are created once per player and filled in
 * place, so the getters hand out the live objects.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// A player of a replay. Fields are filled inside the assembly.
    /// </summary>
    public class Player
    {
        internal byte id;
        internal byte slotNo;
        internal string name;
        internal Race race;
        internal PlayerColor color;
        internal int teamNo;
        /// <summary>
        /// Stays 100 unless the slot record is at least nine bytes long and so supplies a handicap.
        /// </summary>
        internal int handicap = 100;
        /// <summary>
        /// True for players in team 12; ReplayParser also copies this flag onto the player's team.
        /// </summary>
        internal bool isObserver;
        internal bool isComputer;
        /// <summary>
        /// Counted once per action the parser credits to the player's hand; actions sent by the
        /// game or map are left out.
        /// </summary>
        internal int actions;
        /// <summary>
        /// Time in game in milliseconds, until the player left.
        /// </summary>
        internal int time;
        /// <summary>
        /// Copied from the player's team after all leave records have been read.
        /// </summary>
        internal PlayResult result;
        internal int kills;
        internal int death;
        internal int creepsKilled;
        internal int denies;

        /// <summary>
        /// Readonly, so the reference never changes; the parser appends train, build, research,
        /// purchase, skill and cancel entries here.
        /// </summary>
        internal readonly List<OrderItem> buildOrders = new List<OrderItem>();
        internal readonly Heroes heroes = new Heroes();
        internal readonly Units items = new Units();
        internal readonly Units researches = new Units();
        internal readonly Units units = new Units();
        internal readonly Units buildings = new Units();
        internal readonly ActionDetails actionDetails = new ActionDetails();

        public byte Id
        {
            get { return this.id; }
        }

        public byte SlotNo
        {
            get { return this.slotNo; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public Race Race
        {
            get { return this.race; }
        }

        public PlayerColor Color
        {
            get { return this.color; }
        }

        public int TeamNo
        {
            get { return this.teamNo; }
        }

        public int Handicap
        {
            get { return this.handicap; }
        }

        public bool IsObserver
        {
            get { return this.isObserver; }
        }

        public bool IsComputer
        {
            get { return this.isComputer; }
        }

        public int Actions
        {
            get { return this.actions; }
        }

        /// <summary>
        /// Actions per minute over the player's time in game.
        /// </summary>
        public double Apm
        {
            get
            {
                // Without this check, a player with no recorded time would divide by zero, so zero
                // time gives 0 APM.
                if (this.time <= 0)
                {
                    return 0;
                }
                // Scales actions to a per-minute rate: 300 actions over 600000 ms gives 300 *
                // 60000 / 600000 = 30.
                return this.actions * 60000.0 / this.time;
            }
        }

        public PlayResult Result
        {
            get { return this.result; }
        }

        public int Kills
        {
            get { return this.kills; }
        }

        public int Death
        {
            get { return this.death; }
        }

        public int CreepsKilled
        {
            get { return this.creepsKilled; }
        }

        public int Denies
        {
            get { return this.denies; }
        }

        /// <summary>
        /// In time order, cancels included.
        /// </summary>
        public List<OrderItem> BuildOrders
        {
            // Returns the live list, so changes made by the caller show up in the player.
            get { return this.buildOrders; }
        }

        public Heroes Heroes
        {
            get { return this.heroes; }
        }

        public Units Items
        {
            get { return this.items; }
        }

        public Units Researches
        {
            get { return this.researches; }
        }

        public Units Units
        {
            get { return this.units; }
        }

        public Units Buildings
        {
            get { return this.buildings; }
        }

        public ActionDetails ActionDetails
        {
            get { return this.actionDetails; }
        }

        public TimeSpan GetTime()
        {
            // Converts the millisecond time into a TimeSpan; 90500 gives 1 minute 30.5 seconds.
            return new TimeSpan(0, 0, 0, 0, this.time);
        }

        /// <summary>
        /// "H", "O", "N", "U" or "R".
        /// </summary>
        public string GetShortRace()
        {
            switch (this.race)
            {
                case Race.Human:
                    return "H";
                case Race.Orc:
                    return "O";
                case Race.NightElf:
                    return "N";
                case Race.Undead:
                    return "U";
                // Random and any value outside the four named races fall through to R.
                default:
                    return "R";
            }
        }
    }
}
