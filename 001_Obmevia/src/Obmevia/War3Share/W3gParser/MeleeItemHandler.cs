// PLACEHOLDER: replaced by the melee handler branch
namespace Obmevia.War3Share.W3gParser
{
    internal sealed class MeleeItemHandler : ItemHandler
    {
        protected override ItemType GetItemType(string id)
        {
            return ItemType.None;
        }

        protected override string[] GetHeroesByAbility(string abilityId)
        {
            return new string[0];
        }

        protected override string[] GetAbilitiesByHero(string heroId)
        {
            return new string[0];
        }

        public override string GetItemName(string itemId)
        {
            return itemId;
        }

        protected override string GetItemIdToMerge(string oldId)
        {
            return oldId;
        }
    }
}
