/*
 * Shows a colour picker made of a hue ring and a square whose horizontal axis is saturation and
 * vertical axis is lightness, with the current colour held as the fields h, s and l. Mouse presses
 * pick the hue from the angle around the ring or pick saturation and lightness from the square,
 * and a drag then keeps updating that same part. Each hue change rebuilds the square bitmap for
 * the new hue, and every change repaints the control and raises ColourChanged. Resizing and
 * loading rebuild both bitmaps, and the Colour setter converts to and from HSL through
 * ColourUtils.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using DalvaLor.Misc.Utilities;

namespace DalvaLor.GUI.ColourControls
{
    public partial class ColourCircle : UserControl
    {

        #region Fields
        /// <summary>
        /// Thickness in pixels of the hue ring, used by HueFromPoint to tell ring hits from other
        /// clicks.
        /// </summary>
        private const int circleWidth = 20;
        /// <summary>
        /// Hue here runs from 0 up to 5 rather than 0 to 360, as set by HueFromAngleOfPoint and
        /// read back by OnPaint.
        /// </summary>
        float h = 0;
        float s = 0;
        float l = 0;

        private Rectangle innerCircleRect;

        private Rectangle outerCircleRect;
        private Rectangle colourSquareRect;

        private Bitmap circleBitmap;

        public int Dimension { get { return dimension; } }
        private int dimension;

        private int sampleDimension;

        private Bitmap squareBitmap;
        private PointF centre;

        private int squareWidth;
        int squareOffset;
        float hueIndicatorLength;

        /// <summary>
        /// Set by MouseDown and cleared by MouseUp; at most one is true, since MouseDown sets
        /// hueDrag or satDrag but not both.
        /// </summary>
        bool hueDrag;
        bool satDrag;

        public Color Colour
        {
            get { return ColourUtils.HSLToColour(h, s, l); }
            set
            {
                float oldH, oldS, oldL;
                oldH = h;
                oldS = s;
                oldL = l;
                // The event fires and the square is rebuilt only when at least one HSL component
                // changes after the round trip, so setting an equivalent colour does nothing.
                ColourUtils.ColourToHSL(value, out h, out s, out l);
                if (h != oldH || s != oldS || l != oldL)
                {
                    // Raised before the rebuild, but handlers reading Colour already get the new
                    // value because h, s and l are assigned first.
                    OnColourChanged(EventArgs.Empty);
                    MakeColourSquare();
                    Invalidate();
                }
            }
        }
        #endregion

        #region Events
            #region ColourChanged Event
                public event EventHandler ColourChanged;
        #endregion
        #endregion

        #region Constructors
            #region Default Constructor
                public ColourCircle()
                {
                    InitializeComponent();

                    // Together these make the control paint only in OnPaint, into an off-screen
                    // buffer, so the frequent Invalidate calls during drags do not flicker.
                    SetStyle(ControlStyles.UserPaint, true);
                    SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                    SetStyle(ControlStyles.DoubleBuffer, true);
                }
            #endregion
        #endregion

        #region Methods
            #region OnPaint
            protected override void OnPaint(PaintEventArgs pe)
            {
                // Painted in layers: ring, square, the two markers, then the sample swatch in the
                // top-left corner on top of everything.
                pe.Graphics.DrawImage(circleBitmap, 0, 0);
                pe.Graphics.DrawImage(squareBitmap, squareOffset, squareOffset);

                // Draw hue indicator
                double angle = h * 2.0 * Math.PI / 5.0;
                // With h = 1.25 the angle is pi/2, so the marker sits hueIndicatorLength pixels
                // straight below the centre, matching HueFromAngleOfPoint.
                int x = (int)(centre.X + hueIndicatorLength * Math.Cos(angle));
                int y = (int)(centre.Y + hueIndicatorLength * Math.Sin(angle));
                Pen pen = new Pen(Color.Black);

                DrawCross(pe.Graphics, pen, x, y);

                // The hue marker is always black; the square marker turns white on the darker half
                // so it stays visible.
                if (l < 0.5)
                    pen = new Pen(Color.White);

                int sx = (int)(squareOffset + s * squareWidth);
                int sy = (int)(squareOffset + l * squareWidth);
                DrawCross(pe.Graphics, pen, sx, sy);

                pe.Graphics.FillRectangle(new SolidBrush(Colour), 0, 0, sampleDimension, sampleDimension);
            }

            #endregion
            #region DrawCross
            protected void DrawCross(Graphics g, Pen pen, int x, int y)
            {
                g.DrawLine(pen, x - 2, y - 2, x + 2, y + 2);
                g.DrawLine(pen, x - 2, y + 2, x + 2, y - 2);
            }
            #endregion

            #region HueFromAngleOfPoint
            public float HueFromAngleOfPoint(int x, int y)
            {
                // Adding pi moves the Atan2 result into 0 to 2pi; a point directly below the
                // centre gives atan2(-d, 0) + pi = pi/2, which is hue 1.25.
                double angle = Math.Atan2(centre.Y - y, centre.X - x) + Math.PI;
                float hue = (float)(angle / (Math.PI * 2.0)) * 5.0F;
                return hue;
            }
            #endregion
            #region HueFromPoint
            public float HueFromPoint(int x, int y)
            {
                double dy = centre.Y - y;
                double dx = centre.X - x;
                double dist = Math.Sqrt(dx * dx + dy * dy);

                // Integer division: with dimension 200 a hit needs 80 < dist < 100, otherwise
                // Single.MinValue signals a miss.
                if (dist < dimension / 2 && dist > (dimension / 2) - circleWidth)
                    return HueFromAngleOfPoint(x, y);

                return Single.MinValue;
            }
            #endregion
            #region SLFromPoint
            public bool SlFromPoint(int x, int y, out float s, out float l)
            {
                s = l = 0;

                // Values are clamped even when the point lies outside the square, so drags past an
                // edge pin s or l at 0 or 1; the return value only reports a real hit.
                s = (float)(x - colourSquareRect.Left) / (float)colourSquareRect.Width;
                l = (float)(y - colourSquareRect.Top) / (float)colourSquareRect.Height;

                s = Math.Min(s, 1.0F);
                s = Math.Max(s, 0F);
                l = Math.Min(l, 1.0F);
                l = Math.Max(l, 0.0F);

                return colourSquareRect.Contains(x, y);
            }
            #endregion
            #region MakeColourSquare
            private void MakeColourSquare()
            {
                // A new bitmap is made only when the width differs; otherwise the existing one is
                // overwritten in place.
                if (squareBitmap == null || squareBitmap.Width != squareWidth)
                    squareBitmap = new Bitmap(squareWidth, squareWidth);

                BitmapData bmpd;

                int[] pixels = Drawing.PixelUtils.Pixels.LockPixData(squareBitmap, ImageLockMode.WriteOnly, out bmpd);
                int index = 0;
                for (int y = 0; y < squareWidth; y++)
                {
                    for (int x = 0; x < squareWidth; x++)
                    {
                        // Saturation and lightness run from 0 up to (squareWidth - 1) /
                        // squareWidth, one pixel per step, filled row by row from the top-left.
                        float sv = (float)x / (float)(squareWidth);
                        float lv = (float)(y) / (float)(squareWidth);
                        Color c = ColourUtils.HSLToColour(h, sv, lv);

                        pixels[index] = c.ToArgb();

                        index++;
                    }
                }

                Drawing.PixelUtils.Pixels.UnlockPixData(squareBitmap, pixels, bmpd);
            }
            #endregion

            #region Events
            #region ColourCircle_Load
            private void ColourCircle_Load(object sender, EventArgs e)
            {
                MakeCircleBitmap();
                MakeColourSquare();
            }
            #endregion
            #region ColourCircle_MouseDown
            private void ColourCircle_MouseDown(object sender, MouseEventArgs e)
            {
                float newHue;
                float newS, newL;

                newHue = HueFromPoint(e.X, e.Y);
                // The ring is tested first, so a click is read as a hue pick before the square is
                // checked.
                if (newHue != Single.MinValue)
                {
                    h = newHue;
                    MakeColourSquare();
                    Invalidate();
                    hueDrag = true;

                    OnColourChanged(EventArgs.Empty);
                }

                else if (SlFromPoint(e.X, e.Y, out newS, out newL))
                {
                    s = newS;
                    l = newL;
                    Invalidate();
                    satDrag = true;

                    OnColourChanged(EventArgs.Empty);
                }

                // The mouse is captured even when neither part was hit, and MouseUp releases it.
                Capture = true;
            }
            #endregion
            #region ColourCircle_MouseMove
            private void ColourCircle_MouseMove(object sender, MouseEventArgs e)
            {
                if (hueDrag)
                {
                    // During a hue drag only the angle is used, so the pointer may leave the ring
                    // and still steer the hue.
                    h = HueFromAngleOfPoint(e.X, e.Y);
                    MakeColourSquare();
                    Invalidate();
                    OnColourChanged(EventArgs.Empty);
                }

                else if (satDrag)
                {
                    // The hit result is ignored here so dragging outside the square keeps the
                    // clamped edge values.
                    SlFromPoint(e.X, e.Y, out s, out l);
                    Invalidate();
                    OnColourChanged(EventArgs.Empty);
                }
            }
            #endregion
            #region ColourCircle_MouseUp
            private void ColourCircle_MouseUp(object sender, MouseEventArgs e)
            {
                Capture = false;
                satDrag = hueDrag = false;
            }
            #endregion
            #region ColourCircle_SizeChanged
            private void ColourCircle_SizeChanged(object sender, EventArgs e)
            {
                // Both bitmaps are rebuilt on every size change and the square reuses its bitmap
                // only when its width is unchanged.
                MakeCircleBitmap();
                MakeColourSquare();

                Invalidate();
            }
            #endregion
        #endregion

        #region OnColourChanged
        private void OnColourChanged(EventArgs e)
        {
            if (ColourChanged != null)
                ColourChanged(this, e);
        }
    #endregion
        #endregion
    }
}
