/*
 * Gives each name a stable index into an ImageList, adding its image only when the name is first
 * seen.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls {
	/// <summary>
	/// Summary description for DynamicImageList.
	/// </summary>
	public class DynamicImageList
	{
		private ImageList imageList;
		public ImageList ImageList { get { return imageList; } }
		private Hashtable nameToIndex = new Hashtable();
		public DynamicImageList (ImageList imageList)
		{
			this.imageList = imageList;
		}
		public DynamicImageList ()
		{
			imageList = new ImageList();
		}
		public int GetImageIndex (string pictureFileName, string name)
		{
			Image picture = Image.FromFile (pictureFileName);
			return GetImageIndex(picture, name);
		}
		public int GetImageIndex (Image picture, string name)
		{
			int index;
			if (nameToIndex.ContainsKey(name))
				index = (int) nameToIndex[name];
			else
			{
				// A new name gets the count of names recorded so far, so the third name gets 2; a
				// known name returns its index and the picture is not added.
				index = nameToIndex.Count;
				imageList.Images.Add(picture);
				nameToIndex[name] = index;
			}
			return index;
		}
	}
}
