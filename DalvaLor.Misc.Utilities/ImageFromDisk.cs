using System;
using System.Drawing;
using System.IO;

namespace DalvaLor.Misc.Utilities
{
	/// <summary>
	/// An image named by its file. Only the file name is saved; the image is read from the file
	/// again when it is first needed after loading.
	/// </summary>
	[Serializable]
	public class ImageFromDisk
	{
		private string fileName;
		[NonSerialized]
		private Image image;

		public ImageFromDisk(string path)
		{
			fileName = path;
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
		}

		public Image Image
		{
			get
			{
				if (image == null)
				{
					// Read through a copy in memory so that the file is not kept locked.
					image = new Bitmap(new MemoryStream(File.ReadAllBytes(fileName)));
				}
				return image;
			}
		}
	}
}
