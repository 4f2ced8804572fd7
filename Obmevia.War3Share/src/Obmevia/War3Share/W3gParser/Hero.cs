using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// A hero of a player and the skills it learned. Its level is the count of skill points spent.
    /// </summary>
    public class Hero
    {
        private readonly string name;
        private readonly List<string> abilityNames = new List<string>();
        private readonly Dictionary<string, int> abilityLevels = new Dictionary<string, int>();

        internal Hero(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The hero's id.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        public int Level
        {
            get
            {
                int level = 0;
                foreach (int l in this.abilityLevels.Values)
                {
                    level += l;
                }
                return level;
            }
        }

        /// <summary>
        /// In the order they were first learned.
        /// </summary>
        public string[] GetAbilityNames()
        {
            return this.abilityNames.ToArray();
        }

        public int GetAbilityLevel(string abilityId)
        {
            int level;
            this.abilityLevels.TryGetValue(abilityId, out level);
            return level;
        }

        public bool HaveAbility(string abilityId)
        {
            return this.abilityLevels.ContainsKey(abilityId);
        }

        internal void LearnAbility(string abilityId)
        {
            if (this.abilityLevels.ContainsKey(abilityId))
            {
                this.abilityLevels[abilityId] += 1;
            }
            else
            {
                this.abilityNames.Add(abilityId);
                this.abilityLevels.Add(abilityId, 1);
            }
        }
    }

    /// <summary>
    /// A player's heroes in the order they first appeared.
    /// </summary>
    public class Heroes
    {
        private readonly List<Hero> items = new List<Hero>();

        public IEnumerable<Hero> Items
        {
            get { return this.items; }
        }

        /// <summary>
        /// Null when the player has no hero of that id.
        /// </summary>
        public Hero this[string id]
        {
            get { return this.items.Find(delegate(Hero h) { return h.Name == id; }); }
        }

        /// <summary>
        /// The hero of that id, added when it is new.
        /// </summary>
        internal Hero GetOrAdd(string id)
        {
            Hero hero = this[id];
            if (hero == null)
            {
                hero = new Hero(id);
                this.items.Add(hero);
            }
            return hero;
        }
    }
}
