using System;
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// Builds the War3Share server's web addresses.
    /// </summary>
    internal static class OgameUrlBuilder
    {
        /// <summary>
        /// The page that lists the replays of a player, among the DotA replays or the others.
        /// </summary>
        public static string GetSearchUrlByPlayerId(bool isDota, string name)
        {
            return string.Format("http://{0}/{1}/search.{2}?player={3}",
                ClientSettings.Server,
                isDota ? "dota" : "replay",
                ClientSettings.ServerExtension,
                Uri.EscapeDataString(name));
        }
    }
}
