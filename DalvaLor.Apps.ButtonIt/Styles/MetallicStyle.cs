/*
 * Renders a button as a filled shape lit by a lighting processor. The bevel bump map is built by
 * repainting the shape outline many times, shrinking it inward one pixel per side on every third
 * layer. GenerateBasicImage builds a LitScene from the filled shape, the bump function and the
 * fill's environment, then passes it to a processor made from LightingSettings. Bevel width plus
 * the added borders is the margin given to Shape.GetParams and MakeBasicShape, and
 * GetAdditionalSize reports the same margin, so the bump map, the filled shape and the measured
 * size line up. A null content is sized as 100 by 20 pixels.
 */
using System;
using System.Drawing;
using DalvaLor.Misc.Utilities;
using DalvaLor.IO.SerializationUtils;
using System.ComponentModel;
using DalvaLor.GUI.RadControls;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.Drawing;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DalvaLor.GUI.GenericControls;
using System.Drawing.Design;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.Styles
{
    /// <summary>
    /// Style utilising shapes to frame content.
    /// </summary>
    [Serializable]
    [Versionable]
    public class MetallicStyle : ShapedStyle, IStyleWithLighting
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
        [IntTrackBarUITypeEditor.IntTrackBar(0, 75)]
        [Category("Misc")]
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
        /// <summary>
        /// Grey step between bump layers. It has no property and the constructor sets it to 1, so
        /// each layer is one level brighter than the one before.
        /// </summary>
        private int bevelHeight;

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

        #endregion
        /// <summary>
        /// Creates a default MetallicStyle.
        /// </summary>
        public MetallicStyle()
            : base()
        {
            bevelWidth = 6;
            bevelHeight = 1;
            lightingSettings = new LightingSettings();
        }
       

        public override string ToString()
        {
            return "Metallic";
        }

        public override Function2D MakeBumpFunction(Bitmap content)
        {
            int contentWidth, contentHeight;
            if (content == null)
            {
                contentWidth = 100;
                contentHeight = 20;
            }
            else
            {
                contentWidth = content.Width;
                contentHeight = content.Height;
            }

            // The margin on each side is the bevel plus the added border, the same as in
            // MeasureImage and MakeScene, so the bump map covers exactly the rendered shape.
            ShapeParams lightParams = Shape.GetParams(contentWidth, contentHeight, bevelWidth + AddedBorderX, bevelWidth + AddedBorderY);


            // The background matches the first layer's level, black normally and white when
            // inverted, so the area outside the shape continues the bevel's lowest level.
            Bitmap bump = ColourUtils.ColourBitmap(Color.FromArgb(inverted ? 255 : 0, inverted ? 255 : 0, inverted ? 255 : 0), lightParams.TotalWidth, lightParams.TotalHeight);

            //draw graphics path onto bitmap
            Graphics g = Graphics.FromImage(bump);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;


            //each step is done 3 times to avoid gaps coming through between levels, and to make shape smoother 
            int layersPerStep = 3;

            System.Drawing.Drawing2D.GraphicsPath path = lightParams.path.Clone() as System.Drawing.Drawing2D.GraphicsPath;

            for (int i = 0; i < bevelWidth * layersPerStep; ++i)
            {
                // Layer i is painted at grey i times bevelHeight, capped at 255. With bevelWidth 6
                // there are 18 layers at levels 0 to 17, or 255 down to 238 when inverted.
                int val = Math.Min(255, i * bevelHeight);
                if (inverted)
                    val = 255 - val;
                Brush solidBrush = new SolidBrush(Color.FromArgb(255, val, val, val));

                g.FillPath(solidBrush, path);

                // Integer division before conversion to float. With three layers per step, layer 2
                // has inset 0 and outset 1, and layer 3 has inset 1 and outset 1. The path
                // therefore shrinks only on layers 2, 5, 8 and so on, bevelWidth times in all.
                float inset = i / layersPerStep;
                float outset = (i + 1) / layersPerStep;

                RectangleF origBox = new RectangleF(inset, inset, lightParams.TotalWidth - inset * 2.0f, lightParams.TotalHeight - inset * 2.0f);

                System.Drawing.PointF[] destPoints = new PointF[3];
                destPoints[0] = new PointF(outset, outset);
                destPoints[1] = new PointF(lightParams.TotalWidth - outset, outset);
                destPoints[2] = new PointF(outset, lightParams.TotalHeight - outset);

                // Maps the inset box onto the outset box. When the two are equal this is the
                // identity, and the next layer repaints the same outline one grey level higher.
                System.Drawing.Drawing2D.Matrix scale = new System.Drawing.Drawing2D.Matrix(origBox, destPoints);

                path.Transform(scale);
            }

            ImageFunction2D bumpFunction = new ImageFunction2D(bump, EdgeAction.Truncate, 0, 5);
            bumpFunction.AvgArea =2;

            return bumpFunction;
        }

        public override Size MeasureImage(Bitmap content)
        {
            int contentWidth, contentHeight;

            if (content == null)
            {
                contentWidth = 100;
                contentHeight = 20;
            }
            else
            {
                contentWidth = content.Width;
                contentHeight = content.Height;
            }

            ShapeParams shapeParms = Shape.GetParams(contentWidth, contentHeight, bevelWidth + AddedBorderX, bevelWidth + AddedBorderY);

            return new Size(shapeParms.TotalWidth, shapeParms.TotalHeight);


        }

        /// <summary>
        /// Uses the same margins as MakeBumpFunction, so the shape bitmap and the bump function
        /// cover the same area.
        /// </summary>
        public LitScene MakeScene(Bitmap content)
        {
            Bitmap basicShape = MakeBasicShape(content, bevelWidth + AddedBorderX, bevelWidth + AddedBorderY, fill);
            Function2D bumpFunction = MakeBumpFunction(content);
            return new LitScene(basicShape, bumpFunction, fill.MakeEnvironment());
        }

        public override Bitmap GenerateBasicImage(Bitmap content)
        {

            Bitmap basicImage = null;

            //setup lighting processor
            LightingProcessor processor = lightingSettings.MakeLightingProcessor();


            // A new processor is built from the current lighting settings on every render, so
            // changes to the settings take effect on the next image.
            basicImage = processor.Process(MakeScene(content));

            return basicImage;

        }

        public override Size GetAdditionalSize()
        {
            // Matches the margin passed to Shape.GetParams in the other methods, so callers adding
            // this to the content size get the measured size.
            return new Size(bevelWidth + AddedBorderX, bevelWidth + AddedBorderY);
        }

    }
}
