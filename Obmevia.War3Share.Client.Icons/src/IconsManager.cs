/*
 * Loads the embedded JPEG icons from this assembly's manifest resources into two image lists, one
 * for Dota replays and one for melee replays. LoadIcons has to run first, because until then
 * GetImageList hands back a null list. GetImageKey builds the same full resource name that the
 * loaders use as each image's key, so a caller can look an icon up in the list chosen for the same
 * replay. Both loaders share one lock and check twice, so threads calling at the same time do not
 * build a list twice.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Icons
{
    public static class IconsManager
    {
        /// <summary>
        /// Both loaders use this one lock, so a Dota load and a melee load never run at the same
        /// moment.
        /// </summary>
        static Object locker = new Object();

        /// <summary>
        /// Stays null until LoadDotaIcons publishes a fully built list.
        /// </summary>
        static ImageList dotaImageList;
        static ImageList DotaImageList
        {
            get { return dotaImageList; }
        }

        static ImageList meleeImageList;
        static ImageList MeleeImageList
        {
            get { return meleeImageList; }
        }

        /// <summary>
        /// The list is chosen by replay.IsDota alone, and the result is null if LoadIcons has not
        /// run yet.
        /// </summary>
        public static ImageList GetImageList(Replay replay)
        {
            if (replay.IsDota)
            {
                return DotaImageList;
            }
            else
            {
                return MeleeImageList;
            }
        }

        public static String GetImageKey(string itemName, Replay replay)
        {
            if (replay.IsDota)
            {
                // The key is the full manifest resource name, the same string the loader uses as
                // the image key, so itemName "X" maps to
                // "Obmevia.War3Share.Client.Icons.Dota.X.jpg".
                return String.Format(CultureInfo.InvariantCulture, "Obmevia.War3Share.Client.Icons.Dota.{0}.jpg", itemName);
            }
            else
            {
                // This is the melee twin of the Dota key, so itemName "X" becomes
                // "Obmevia.War3Share.Client.Icons.Melee.X.jpg", and a name with no such resource
                // finds no image in the list.
                return String.Format(CultureInfo.InvariantCulture, "Obmevia.War3Share.Client.Icons.Melee.{0}.jpg", itemName);
            }
        }

        /// <summary>
        /// It can be called again and again, since each loader returns early once its list is set.
        /// </summary>
        public static void LoadIcons()
        {
            LoadMeleeIcons();
            LoadDotaIcons();
        }

        private static void LoadDotaIcons()
        {
            // The outer check skips the lock once the list exists, and the inner check stops a
            // thread that waited on the lock from loading the list again.
            if (dotaImageList == null)
            {
                lock (locker)
                {
                    if (dotaImageList == null)
                    {
                        // Filled before it is published, so a thread that skips the lock never
                        // sees a partly filled list.
                        var list = new ImageList();

                        var assm = Assembly.GetAssembly(typeof(IconsManager));
                        var resNames = assm.GetManifestResourceNames();
                        foreach (var name in resNames)
                        {
                            // The ordinal prefix match takes every resource under this namespace,
                            // and the whole resource name becomes the image key.
                            if (name.StartsWith("Obmevia.War3Share.Client.Icons.Dota.", StringComparison.Ordinal))
                            {
                                using (var stream = assm.GetManifestResourceStream(name))
                                {
                                    list.Images.Add(name, Image.FromStream(stream));
                                }
                            }
                        }
                        dotaImageList = list;
                    }
                }
            }
        }

        private static void LoadMeleeIcons()
        {
            if (meleeImageList == null)
            {
                lock (locker)
                {
                    if (meleeImageList == null)
                    {
                        // Filled before it is published, so a thread that skips the lock never
                        // sees a partly filled list.
                        var list = new ImageList();

                        var assm = Assembly.GetAssembly(typeof(IconsManager));
                        var resNames = assm.GetManifestResourceNames();
                        foreach (var name in resNames)
                        {
                            // The same prefix match as the Dota loader, but under the Melee
                            // namespace.
                            if (name.StartsWith("Obmevia.War3Share.Client.Icons.Melee.", StringComparison.Ordinal))
                            {
                                using (var stream = assm.GetManifestResourceStream(name))
                                {
                                    list.Images.Add(name, Image.FromStream(stream));
                                }
                            }
                        }
                        meleeImageList = list;
                    }
                }
            }
        }
    }
}
