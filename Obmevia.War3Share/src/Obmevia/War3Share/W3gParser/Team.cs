/*
 * Holds one team's number and players, plus an observer flag and result that only this assembly
 * can set.
 */
using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    public class Team
    {
        private readonly int teamNo;
        private readonly List<Player> players = new List<Player>();
        internal bool isObserver;
        internal PlayResult result;

        public Team(int teamNo)
        {
            this.teamNo = teamNo;
        }

        public int TeamNo
        {
            get { return this.teamNo; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers' additions and removals change this team.
        /// </summary>
        public List<Player> Players
        {
            get { return this.players; }
        }

        public bool IsObserver
        {
            get { return this.isObserver; }
        }

        public PlayResult Result
        {
            get { return this.result; }
        }
    }
}
