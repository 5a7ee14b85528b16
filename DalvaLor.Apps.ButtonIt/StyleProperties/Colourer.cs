/*
 * Colourers turn a colour setting into a bitmap of a requested size, which the brush factory tiles
 * or uses to recolour textures. BasicColourer fills with one colour. FadeColourer holds a start
 * and an end colour, and HorizontalFadeColourer adds IColourer to draw a left-to-right gradient
 * between them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using DalvaLor.GUI.RadControls;
using DalvaLor.Misc.Utilities;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.GenericControls;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class BasicColourer : IColourer
    {
        Color colour;

        /// <summary>
        /// Without arguments the colour defaults to gold.
        /// </summary>
        public BasicColourer()
        {
            colour = Color.Gold;
        }

        public BasicColourer(Color c)
        {
            this.colour = c;
        }

        public override string ToString()
        {
            return "Simple Colour";
        }

        /// <summary>
        /// Equality and hashing are delegated as a pair to ObjUtils.
        /// </summary>
        public override bool Equals(object other)
        {
            return ObjUtils.BasicEquals(this, other);
        }

        public override int GetHashCode()
        {
            return ObjUtils.BasicHashCode(this);
        }

        [Category("Colour"), Description("Basic colour for the button."),
         PropertyLayout.AllowTransparent()]
        public Color Colour
        {
            get
            {
                return colour;
            }
            set
            {
                this.colour = value;
            }
        }

        public Bitmap GetColourBitmap(Size size)
        {
            return ColourUtils.ColourBitmap(colour, size);
        }
    }

    /// <summary>
    /// Holds the two colours for gradient colourers but does not implement IColourer itself; the
    /// defaults fade from gold to purple.
    /// </summary>
    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public abstract class FadeColourer
    {
        Color startColour;
        Color endColour;

        public FadeColourer()
        {
            startColour = Color.Gold;
            endColour = Color.Purple;
        }

        public FadeColourer(Color c1, Color c2)
        {
            this.startColour = c1;
            this.endColour = c2;
        }

        [PropertyLayout.AllowTransparent(),
         DisplayName("Start Colour"), Category("Colour")]
        public Color StartColour
        {
            get
            {
                return startColour;
            }
            set
            {
                this.startColour = value;
            }
        }

        [PropertyLayout.AllowTransparent(),
         DisplayName("End Colour"), Category("Colour")]
        public Color EndColour
        {
            get
            {
                return endColour;
            }
            set
            {
                this.endColour = value;
            }
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class HorizontalFadeColourer : FadeColourer, IColourer
    {
        public HorizontalFadeColourer() : base() { }
        public HorizontalFadeColourer(Color c1, Color c2) : base(c1, c2) { }

        public override string ToString()
        {
            return "Horizontal Fade";
        }

        /// <summary>
        /// The gradient runs from x 0 to x = width along the top, so colour changes only from left
        /// to right and each column is uniform. At width 100, x 0 has the start colour and x 50 an
        /// even blend of both colours.
        /// </summary>
        public Bitmap GetColourBitmap(Size size)
        {
            Bitmap bmp = new Bitmap(size.Width, size.Height);
            Brush brush = new LinearGradientBrush(new Point(0, 0),
                                                  new Point(size.Width, 0),
                                                  StartColour, EndColour);
            Graphics g = Graphics.FromImage(bmp);
            g.FillRectangle(brush, 0, 0, size.Width, size.Height);
            return bmp;
        }
    }
}
