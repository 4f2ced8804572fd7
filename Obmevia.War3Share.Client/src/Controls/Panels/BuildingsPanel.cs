using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// The buildings each selected player built.
    /// </summary>
    public class BuildingsPanel : UnitCountsPanel
    {
        public BuildingsPanel()
            : base("建筑")
        {
        }

        protected override Units GetUnits(Player player)
        {
            return player.Buildings;
        }
    }
}
