/*
 * Renders a button as a filled shape with an embossed bevel. MakeBumpMap paints nested,
 * progressively shrunk copies of the shape outline at rising grey levels. BitmapFilter.Emboss
 * turns that map into an overlay using the light direction and bevel height, and the overlay is
 * composited onto the filled shape. Bevel width plus the added borders is the margin used for the
 * bump map, the shape and the measured size, so they line up. A null content is sized as 100 by 20
 * pixels, and MakeBumpFunction returns null.
 */
using System;
using DalvaLor.Misc.Utilities;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using DalvaLor.GUI.RadControls;
using System.ComponentModel;
using DalvaLor.GUI.GenericControls;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Drawing;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.Styles
{
    /// <summary>
    /// Style utilising shapes to frame content.
    /// </summary>
    [Serializable]
    [Versionable]
    public class ShapeStyle : ShapedStyle
    {

        #region Controlling Properties

        /// <summary>
        /// Brush used to fill the shape.
        /// </summary>
        [DisplayName("Fill")]
        [Category("Fill")]
        [DiffRecursable]
        public BrushFactory Fill
        {
            get { return fill; }
            set { fill = value; }
        }
        private BrushFactory fill = new BrushFactory();

        /// <summary>
        /// Width of bevel in pixels.
        /// </summary>
        [IntTrackBarUITypeEditor.IntTrackBar(0, 40)]
        [Category("Bevel")]
        [DisplayName("Bevel Width")]
        [PropertyLayout.Priority(20)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int BevelWidth
        {
            get { return bevelWidth; }
            set { bevelWidth = value; }
        }
        private int bevelWidth;

        /// <summary>
        /// Height of bevel in pixels.
        /// </summary>
        [IntTrackBarUITypeEditor.IntTrackBar(1, 60)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        [Category("Bevel")]
        [PropertyLayout.Priority(21)]
        [DisplayName("Bevel Height")]
        public int BevelHeight
        {
            get { return bevelHeight; }
            set { bevelHeight = value; }
        }
        /// <summary>
        /// The initialiser sets 40, but the constructor then sets 10, so new instances start at 10.
        /// </summary>
        private int bevelHeight = 40;


        [PropertyLayout.Priority(21)]
        [DisplayName("Scale Bevel")]
        [Category("Bevel")]
        public bool ScaleBevel
        {
            get { return scaleBevel; }
            set { scaleBevel = value; }
        }
        private bool scaleBevel = true;


        /// <summary>
        /// Direction from which light appears to come from, in radians.
        /// </summary>
        [FloatTrackBarUITypeEditor.FloatTrackBar(0.0f, 6.29f)]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        [Category("Lighting")]
        [PropertyLayout.Priority(30)]
        [DisplayName("Light Direction")]
        public float LightDirectionRads
        {
            get { return lightDirectionRads; }
            set { lightDirectionRads = value; }
        }
        private float lightDirectionRads;


        /// <summary>
        /// Should the bevel be inverted?
        /// </summary>
        [Category("Bevel")]
        [PropertyLayout.Priority(15)]
        public bool Inverted
        {
            get { return inverted; }
            set { inverted = value; }
        }
        private bool inverted;

        #endregion
        /// <summary>
        /// Creates a default ShapeStyle.
        /// </summary>
        public ShapeStyle()
        {
            // The default light direction is π/2 radians.
            lightDirectionRads = (float)(Math.PI / 2.0);
            
            bevelWidth = 6;
            bevelHeight = 10;
        }

        /// <summary>
        /// Makes a bump map for the specified content.
        /// </summary>
        public Bitmap MakeBumpMap(Bitmap content)
        {

            ShapeParams lightParams = Shape.GetParams(content==null?100:content.Width, content == null ? 20 : content.Height, bevelWidth + AddedBorderX, bevelWidth + AddedBorderY);

            // A new Bitmap starts fully transparent, so pixels outside the first filled ring keep
            // alpha 0.
            Bitmap bump = new Bitmap(lightParams.TotalWidth, lightParams.TotalHeight);

            //draw graphics path onto bitmap
                Graphics g = Graphics.FromImage(bump);

            Matrix scaleDownTransform;
            float halfBevel;

                // In scaled mode each step shrinks the path by 0.5% toward roughly its centre, so
                // the edge moves about half a pixel per step near the border, with smaller moves
                // further in. In fixed mode the total box is mapped onto one inset by half a pixel
                // per side, which moves an edge near the border in by about half a pixel per step.
                if (scaleBevel)
                {
                    //for some reason this looks better - better make sure edge doesn't vanish
                    float scaleFactor = 0.995F;

                    scaleDownTransform = new Matrix();
                    scaleDownTransform.Scale(scaleFactor, scaleFactor);
                    scaleDownTransform.Translate((float)lightParams.TotalWidth * (1.0f - scaleFactor) * 0.5f, (float)lightParams.TotalHeight * (1.0f - scaleFactor) * 0.5f);
                }
                else
                {
                    halfBevel = 0.5f;

                    RectangleF origBox = new RectangleF(0f, 0f, lightParams.TotalWidth, lightParams.TotalHeight);

                    PointF[] destPoints = new PointF[3];
                    destPoints[0] = new PointF(halfBevel, halfBevel);
                    destPoints[1] = new PointF(lightParams.TotalWidth - halfBevel, halfBevel);
                    destPoints[2] = new PointF(halfBevel, lightParams.TotalHeight - halfBevel);

                    scaleDownTransform = new Matrix(origBox, destPoints);

                }

                GraphicsPath path = lightParams.path.Clone() as GraphicsPath;
                // Step counter. It is also the grey level of the ring painted at that step.
                int i = 0;

                // The number of steps is set by how many shrinks it takes for the left edge to
                // reach bevelWidth. The step count is also the grey level, held at 255 at most,
                // which Color.FromArgb accepts.
                while (path.GetBounds().Left < bevelWidth)
                {
                    // The path is shrunk before it is filled, so the unshrunk outline is never
                    // painted and the first ring has grey level 0. With bevelWidth 0 the loop body
                    // never runs and the map stays transparent.
                    path.Transform(scaleDownTransform);

                    int val = Math.Min(i, 255);

                    Brush solidBrush = new SolidBrush(Color.FromArgb(val, val, val));

                    g.FillPath(solidBrush, path);

                    ++i;

                }

                return bump;
        }

        public override Size MeasureImage(Bitmap content)
        {
            ShapeParams shapeParms = Shape.GetParams(content == null ? 100 : content.Width, content == null ? 20 : content.Height, bevelWidth + AddedBorderX, bevelWidth + AddedBorderY);
            return new Size(shapeParms.TotalWidth, shapeParms.TotalHeight);

        }

        public override Bitmap GenerateBasicImage(Bitmap content)
        {

            // The shape and the bump map use the same margins, so overlaying at 0,0 lines the
            // bevel up with the shape.
            Bitmap basicShape = MakeBasicShape(content, bevelWidth + AddedBorderX, bevelWidth + AddedBorderY, fill);
            Bitmap bumpMap = MakeBumpMap(content);

            Bitmap returnImage = null;

            // Inverting adds π to the light direction, lighting the bevel from the opposite side.
            // The bump map itself is not inverted.
            Bitmap bumpOverlay = BitmapFilter.Emboss(lightDirectionRads + (inverted ? Math.PI : 0), Math.PI / 6.0, (ushort)bevelHeight, bumpMap, null, (BitmapFilter.IEmbossType)new BitmapFilter.BumpBrightnessOverlayEmbossType(160, 0));

            returnImage = ImageProcess.Overlay(basicShape, bumpOverlay, 0, 0);

            return returnImage;

        }

        public override Size GetAdditionalSize()
        {
            return new Size(bevelWidth + AddedBorderX, bevelWidth + AddedBorderY);
        }

        /// <summary>
        /// Returns null. This style renders through MakeBumpMap and Emboss, not through a bump
        /// function.
        /// </summary>
        public override Function2D MakeBumpFunction(Bitmap content)
        {
            return null;
        }

        public override string ToString()
        {
            return "Bevelled Shapes";
        }

    }
}
