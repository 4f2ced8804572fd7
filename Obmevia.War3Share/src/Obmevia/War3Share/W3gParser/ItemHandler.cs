/*
 * Splits id lookups into protected abstract members, which each game-kind subclass supplies, and
 * internal wrappers that forward to them one to one with no checks or caching. GetItemName is the
 * only lookup left public.
 */
namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// Names and kinds of the ids of one kind of game (melee or DotA).
    /// </summary>
    internal abstract class ItemHandler
    {
        protected abstract ItemType GetItemType(string id);

        protected abstract string[] GetHeroesByAbility(string abilityId);

        protected abstract string[] GetAbilitiesByHero(string heroId);

        public abstract string GetItemName(string itemId);

        protected abstract string GetItemIdToMerge(string oldId);

        /// <summary>
        /// For MeleeItemHandler, an id with no fold target comes back unchanged.
        /// </summary>
        internal string MergeId(string id)
        {
            return this.GetItemIdToMerge(id);
        }

        internal ItemType TypeOf(string id)
        {
            return this.GetItemType(id);
        }

        internal string[] HeroesOf(string abilityId)
        {
            return this.GetHeroesByAbility(abilityId);
        }

        internal string[] AbilitiesOf(string heroId)
        {
            return this.GetAbilitiesByHero(heroId);
        }
    }
}
