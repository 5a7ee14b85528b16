/*
 * Renders a button as if its outline were swept around an axis, so that each slice across the
 * shape is lit as a rounded profile. MakeBumpFunction rasterises the shape, stretched 32 times
 * across the sweep axis, into a hard-edged mask. SweptFunction reads that mask to give a height at
 * any point. MakeScene pairs it with the filled shape and the fill's environment, and
 * GenerateBasicImage passes that scene to a processor made from LightingSettings. Only the added
 * borders serve as margins, so MeasureImage and GetAdditionalSize match the shape bitmap.
 */
using System;

using DalvaLor.Misc.Utilities;
using System.Drawing;
using System.Drawing.Drawing2D;
using DalvaLor.GUI.RadControls;
using System.ComponentModel;
using DalvaLor.GUI.GenericControls;
using DalvaLor.IO.SerializationUtils;
using System.Drawing.Design;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.Drawing;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.Styles
{
    /// <summary>
    /// Style utilising shapes to frame content.
    /// </summary>
    [Serializable]
    [Versionable]
    public class SweptStyle : ShapedStyle, IStyleWithLighting
    {
        public enum SweepAxis
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// For each position along the axis, this records where the mask starts across it. It
        /// treats that slice as a circle whose radius is the distance from the first opaque pixel
        /// to the cross-axis centre.
        /// </summary>
        class SweptFunction : Function2D
        {
            /// <summary>
            /// Squared distance from the cross-axis centre to the slice's first opaque pixel, or -1
            /// when the slice has no opaque pixel.
            /// </summary>
            private float[] centreDistSq;
            private int[] lastY;
            private int[] firstY;
            private Bitmap swept;
            private float reliefHeight;
            private float maxHeight;
            private float minHeight;
            private float halfHeight;
            private float heightScale;
            private bool vertical;

            public SweptFunction(Bitmap swept, float reliefHeight, float minHeight, float maxHeight, float heightScale, bool vertical)
            {
                this.swept = swept;
                this.reliefHeight = reliefHeight;
                this.maxHeight = maxHeight;
                this.minHeight = minHeight;
                this.heightScale = heightScale;
                this.vertical = vertical;

                int length = vertical ? swept.Height : swept.Width;
                int cross = vertical ? swept.Width : swept.Height;

                centreDistSq = new float[length];
                lastY = new int[length];
                firstY = new int[length];

                for (int i = 0; i < length; ++i)
                    centreDistSq[i] = -1;

                // Integer division happens before conversion to float, so a cross size of 641
                // gives 320.
                halfHeight = cross / 2;
                for (int i = 0; i < length; ++i)
                {
                    // The scan stops at the first opaque pixel, because storing its distance
                    // replaces the -1 marker.
                    for (int j = 0; j < cross && centreDistSq[i]==-1; ++j)
                    {
                        if ((vertical ? swept.GetPixel(j, i) : swept.GetPixel(i, j)).A != 0)
                        {
                            float temp = j;
                            centreDistSq[i] = (halfHeight - temp) * (halfHeight - temp);
                            firstY[i] = j;

                            // The far edge is mirrored from the near one about the cross size, so
                            // the slice is taken as symmetric.
                            lastY[i] = cross - j;
                        }
                    }
                }


            }

            public override float evaluate(float fx, float fy)
            {
                int x = (int)fx;
                int y = (int)fy;


                if (vertical)
                {
                    // Only the cross coordinate is multiplied by heightScale, because the mask was
                    // stretched by that factor across the axis. The coordinate along the axis
                    // indexes the arrays directly.
                    x = (int)(fx * heightScale);
                    // Points off the mask, in empty slices, or outside the slice's span return the
                    // flat relief height.
                    if (y >= swept.Height || y < 0 || centreDistSq[y] == -1 || x > lastY[y] || x < firstY[y])
                        return reliefHeight;
                }
                else
                {
                    y = (int)(fy * heightScale);

                    if (x >= swept.Width || x < 0 || centreDistSq[x] == -1 || y > lastY[x] || y < firstY[x])
                        return reliefHeight;
                }

                float dist = (halfHeight - (vertical ? x : y));

                // Height of a circle of the slice's radius at this offset from the centre.
                // Example: with halfHeight 320 and the first opaque pixel at 20, the radius is
                // 300, so the result is 300 at the centre and 0 at the rim.
                float origDist = (float)Math.Sqrt(centreDistSq[vertical ? y : x] - dist * dist);

                // Maps the circle height linearly into minHeight to maxHeight. Continuing the
                // example with min 128 and max 255, the centre gives 128 + 300 × 127 / 320 ≈ 247,
                // and the rim gives 128.
                float resultHeight = minHeight + origDist * (maxHeight - minHeight) / halfHeight;

                return resultHeight;
            }
        }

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
        /// How the image is lit.
        /// </summary>
        [DisplayName("Lighting")]
        [Category("Lighting")]
        [DiffRecursable]
        public LightingSettings LightingSettings
        {
            get { return lightingSettings; }
            set { lightingSettings = value; }
        }
        private LightingSettings lightingSettings;

        /// <summary>
        /// Should the bevel be inverted?
        /// </summary>
        [Category("Misc")]
        [PropertyLayout.Priority(15)]
        public bool Inverted
        {
            get { return inverted; }
            set { inverted = value; }
        }
        private bool inverted;


        [Category("Misc")]
        [PropertyLayout.Priority(16)]
        [DisplayName("Sweep Axis")]
        [Description("Axis around which to sweep the shape.")]
        public SweepAxis Axis
        {
            get { return axis; }
            set { axis = value; }
        }
        private SweepAxis axis;

        bool Vertical
        {
            get { return axis == SweepAxis.Vertical; }
        }

        #endregion

        /// <summary>
        /// Creates a default SweptStyle.
        /// </summary>
        public SweptStyle()
        {
            lightingSettings = new LightingSettings();
            // Indexing Lights[0] requires the new LightingSettings to hold at least one light.
            lightingSettings.Lights[0].Intensity = 1.0f;
            axis = SweepAxis.Horizontal;

        }

        /// <summary>
        /// Makes a bump map for the specified content.
        /// </summary>
        public override Function2D MakeBumpFunction(Bitmap content)
        {
            // Stretch factor across the sweep axis. It also becomes SweptFunction's heightScale,
            // so evaluate can map scene coordinates onto the stretched mask. Example: a 120 by 30
            // shape swept horizontally gives a 120 by 960 mask.
            int maxHeight = 32;
            //first draw an image of the shape

            ShapeParams shapeParms = Shape.GetParams(content==null?100:content.Width, content == null ? 20 : content.Height, AddedBorderX, AddedBorderY);

            int width = shapeParms.TotalWidth * (Vertical?maxHeight:1);
            int height = shapeParms.TotalHeight * (Vertical ? 1 : maxHeight);

            Bitmap surface = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(surface);
            // Smoothing is off, so the shape edge is a hard alpha step, and the first
            // non-transparent pixel found by SweptFunction lies on the outline.
            g.SmoothingMode = SmoothingMode.None;

            System.Drawing.Drawing2D.GraphicsPath path = shapeParms.path.Clone() as System.Drawing.Drawing2D.GraphicsPath;

            // Maps the shape's box onto the stretched bitmap, scaling only the direction across
            // the axis by maxHeight.
            path.Transform(new Matrix(new Rectangle(0,0, shapeParms.TotalWidth, shapeParms.TotalHeight),new Point[]{new Point(0,0), new Point(width,0), new Point(0,height)}));

            g.FillPath(new SolidBrush(Color.Black), path);

            // Outside the shape the relief height is 0. The profile rises from 128 at the rim to
            // 255 at the centre, or falls from 255 to 128 when inverted.
            return new SweptFunction(surface, 0.0f, inverted?255:128, inverted?128:255, maxHeight, Vertical);
        }

        public override Size MeasureImage(Bitmap content)
        {
            ShapeParams shapeParms = Shape.GetParams(content == null ? 100 : content.Width, content == null ? 20 : content.Height, AddedBorderX, AddedBorderY);
            return new Size(shapeParms.TotalWidth, shapeParms.TotalHeight);
        }

        public LitScene MakeScene(Bitmap content)
        {
            // The margins are the added borders only, with no bevel, matching MakeBumpFunction and
            // MeasureImage.
            Bitmap basicShape = MakeBasicShape(content, AddedBorderX, AddedBorderY, fill);
            Function2D bumpFunction = MakeBumpFunction(content);
            return new LitScene(basicShape, bumpFunction, fill.MakeEnvironment());
        }

        public override Bitmap GenerateBasicImage(Bitmap content)
        {

            Bitmap basicImage = null;

            //setup lighting processor
            LightingProcessor processor = lightingSettings.MakeLightingProcessor();


            basicImage = processor.Process(MakeScene(content));

            return basicImage;

        }

        public override Size GetAdditionalSize()
        {
            return new Size(AddedBorderX, AddedBorderY);
        }

        public override string ToString()
        {
            return "Swept";
        }

    }
}
