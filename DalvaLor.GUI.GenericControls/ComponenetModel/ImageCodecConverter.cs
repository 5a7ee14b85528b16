/*
 * Offers the installed GDI+ image encoders as a fixed dropdown list of names for a designer or
 * property grid, using each encoder's FormatDescription as its name. The static constructor builds
 * the name table once, and CodecFromName turns a chosen name back into its ImageCodecInfo.
 */
#region Using directives

using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Imaging;
#endregion

namespace DalvaLor.GUI.GenericControls.ComponenetModel
{
	public class ImageCodecConverter : System.ComponentModel.StringConverter 
	{
		#region List of encoding formats
		static ImageCodecInfo[] encoders;
		static Hashtable	encodersHash;

		static ImageCodecConverter()
		{
			encoders = ImageCodecInfo.GetImageEncoders();
			encodersHash = new Hashtable ();

			foreach (ImageCodecInfo encoder in encoders)
			{
				// If two encoders share a description, the later one replaces the earlier one in
				// the table.
				encodersHash[encoder.FormatDescription] = encoder;
			}

		}

		public static ImageCodecInfo CodecFromName(string name)
		{
			// An unknown name gives null because of the as cast.
			return encodersHash[name] as ImageCodecInfo;
		}

		#endregion



		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			return true;
		}


		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		{
			return new StandardValuesCollection(encodersHash.Keys);
		}

		/// <summary>
		/// Returning true here means the user can only pick one of the listed names, not type free
		/// text.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
		{
			return true;
		}
	}
	

}
