using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// The units each selected player trained.
    /// </summary>
    public class UnitsPanel : UnitCountsPanel
    {
        public UnitsPanel()
            : base("兵种")
        {
        }

        protected override Units GetUnits(Player player)
        {
            return player.Units;
        }
    }
}
