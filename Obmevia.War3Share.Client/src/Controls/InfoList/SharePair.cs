/*
 * Supplies the image pair for a true/false state: SavedImagePair returns the saved or unsaved
 * resource icon, each converted to a bitmap once into static fields that every instance shares.
 */
using Obmevia.War3Share.Client.Properties;
using System.Drawing;

namespace Obmevia.War3Share.Client.Controls.InfoList
{
	abstract class ImagePair
	{
		public abstract  Image TrueImage
		{
			get;
		}
		public abstract Image FalseImage
		{
			get;
		}
	}

	class SavedImagePair:ImagePair 
	{
		public override Image TrueImage
		{
			get { return saved; }
		}

		public override Image FalseImage
		{
			get { return unsaved; }
		}

		private static Image saved = Resources.saved.ToBitmap();
		private static Image unsaved = Resources.unsaved.ToBitmap();
	}
}
