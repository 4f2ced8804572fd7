/*
 * Parses dotted version strings into Version values.
 */
using System;

namespace Obmevia.War3Share.Utility
{
    public class VersionHelper
    {
        /// <summary>
        /// Needs at least four integer parts, and any extra parts are ignored.
        /// </summary>
        public static Version FromString(string s)
        {
            string[] ss = s.Split('.');
            return new Version(int.Parse(ss[0]), int.Parse(ss[1]), int.Parse(ss[2]), int.Parse(ss[3]));
        }
    }
}
