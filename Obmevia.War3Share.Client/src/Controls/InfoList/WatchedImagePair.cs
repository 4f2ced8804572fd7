/*
 * Supplies the watched icon for true and the unwatched icon for false; both bitmaps are converted
 * from resources once and shared by every instance.
 */
using System.Drawing;

using Obmevia.War3Share.Client.Properties;

namespace Obmevia.War3Share.Client.Controls.InfoList
{
    class WatchedImagePair : ImagePair
    {
        private static Image watched = Resources.watched.ToBitmap();
        private static Image unwatched = Resources.unwatched.ToBitmap();

        public override Image TrueImage
        {
            get
            {
                return watched;
            }
        }

        public override Image FalseImage
        {
            get
            {
                return unwatched;
            }
        }
    }
}
