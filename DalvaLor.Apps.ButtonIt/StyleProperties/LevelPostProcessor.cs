/*
 * Post-processors that pass a bitmap to a BitmapFilter routine, with parameters scaled from values
 * set in the editor, and return the same bitmap object they were given. The RGB base keeps three
 * channel values that the property grid edits with 0–1 track bars under "Levels". The gamma and
 * colourise subclasses map those values onto each filter's own range, and ToString supplies the
 * name shown in lists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using DalvaLor;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.RadControls;
using DalvaLor.Misc.Utilities;
using DalvaLor.Drawing.ImageUtils;

using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Versionable]
	public class MoirePostProcessor:LevelPostProcessor
	{
		public override string  ToString()
		{
			return "Moire";
		}
		
		public override Bitmap DoProcess(Bitmap bmp)
		{
			// Level is multiplied by ten before it reaches the filter, so a Level of 0.5 arrives
			// as 5.
			BitmapFilter.Moire(bmp, Level * 10f);
			return bmp;
		}
	}
	
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Versionable]
	public abstract class RGBPostProcessor:StandardPostProcessor
	{
		/// <summary>
		/// These back Red, Green and Blue. They start at 0, and the setters store any value without
		/// clamping it to the track bar's 0–1 range.
		/// </summary>
		float red;
		float green;
		float blue;

		[Category("Levels")]
		[FloatTrackBarUITypeEditor.FloatTrackBar(0f, 1f)]
		[Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
		[DisplayName("Red")]
		public float Red
		{
			get
			{
				return red;
			}
			set
			{
				red = value;
			}
		}
		
		[Category("Levels")]
		[FloatTrackBarUITypeEditor.FloatTrackBar(0f, 1f)]
		[Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
		[DisplayName("Green")]
		public float Green
		{
			get
			{
				return green;
			}
			set
			{
				green = value;
			}
		}
		
		[Category("Levels")]
		[FloatTrackBarUITypeEditor.FloatTrackBar(0f, 1f)]
		[Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
		[DisplayName("Blue")]
		public float Blue
		{
			get
			{
				return blue;
			}
			set
			{
				blue = value;
			}
		}
	}
	
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Versionable]
	public class GammaPostProcessor:RGBPostProcessor
	{
		public override string  ToString()
		{
			return "Gamma Correction";
		}
		
		public override Bitmap DoProcess(Bitmap bmp)
		{
			// Each 0–1 channel maps to 0.2–5.0: 0 gives 0.2, 0.5 gives 2.6 and 1 gives 5.0.
			BitmapFilter.Gamma(bmp, Red * 4.8 + 0.2, Green * 4.8 + 0.2, Blue * 4.8 + 0.2);
			return bmp;
		}
	}
	
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Versionable]
	public class ColorisePostProcessor:RGBPostProcessor
	{
		public override string  ToString()
		{
			return "Colourise";
		}
		
		public override Bitmap DoProcess(Bitmap bmp)
		{
			// Each channel maps to −255…255. The product is truncated before the subtraction, so
			// 0.3 gives 153 − 255 = −102, and the default 0 gives −255.
			BitmapFilter.Colorise(bmp, (int)(Red * 510) - 255, (int)(Green * 510) - 255, (int)(Blue * 510) - 255);
			return bmp;
		}
	}
}
