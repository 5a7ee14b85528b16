/*
 * A colourer that yields a bitmap filled with a top-to-bottom linear gradient from StartColour to
 * EndColour, both inherited from FadeColourer. The second constructor passes the two colours to
 * the base.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using DalvaLor.GUI.RadControls;
using System.Xml.Serialization;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Misc.Utilities;
using DalvaLor.GUI.GenericControls;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Versionable]
    public class VerticalFadeColourer : FadeColourer, IColourer
    {
        public VerticalFadeColourer()
        {
        }

        public VerticalFadeColourer(Color c1, Color c2)
            : base(c1, c2)
        {
        }

        public override string ToString()
        {
            return "Vertical Fade";
        }

        /// <summary>
        /// The gradient runs from y = 0 to y = size.Height, so the top row is StartColour and the
        /// bottom is EndColour. The caller owns the returned bitmap.
        /// </summary>
        public Bitmap GetColourBitmap(Size size)
        {
            Bitmap ret = new Bitmap(size.Width, size.Height);

            Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(0, size.Height), StartColour, EndColour);

            Graphics g = Graphics.FromImage(ret);
            g.FillRectangle(b, 0, 0, size.Width, size.Height);

            return ret;
        }
    }
}
