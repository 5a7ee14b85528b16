/*
 * Renderers here paint a button's content path onto a Graphics and report how much extra room
 * their effect needs. StandardRenderer.RenderContent runs a fixed sequence: the PreRender hook, a
 * fill with the TextFill brush under the chosen quality settings, then the PostRender hook.
 * Subclasses add effects by overriding the hooks, so shadows, etches and pre-outlines sit beneath
 * the fill and outlines sit on top. Measure, PathOffset and AdditionalSize describe the effect's
 * extent: the grown bounds, how far to shift the path, and how much to enlarge the canvas.
 * MetallicRenderer implements the same interface directly and renders a bevel through a lighting
 * processor at double resolution.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using DalvaLor.GUI.RadControls;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Misc.Utilities;
using DalvaLor.GUI.GenericControls;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    /// <summary>
    /// Base for the fill-based renderers; subclasses change only the hooks and the three extent
    /// methods, and all of them share the fill step in RenderContent.
    /// </summary>
    [Serializable]
    [Versionable]
    [PostDeserialise("PostDeserialise")]
    public abstract class StandardRenderer
    {
        /// <summary>
        /// Replaced with a gold BasicColourer in the constructor, so a new renderer fills in gold
        /// until the user picks another colour.
        /// </summary>
        private BrushFactory textFill = new BrushFactory();
        private System.Drawing.Text.TextRenderingHint textRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        private SmoothingMode smoothingMode = SmoothingMode.HighQuality;
        private InterpolationMode interpolationMode = InterpolationMode.HighQualityBicubic;

        [Category("Content")]
        [DisplayName("Fill")]
        [DiffRecursable]
        public BrushFactory TextFill
        {
            get { return textFill; }
            set { textFill = value; }
        }

        public StandardRenderer()
        {
            textFill.Colour = new BasicColourer(Color.Gold);
        }

        /// <summary>
        /// Named by the PostDeserialise attribute on the class; it forces the three quality
        /// settings back to their high-quality defaults after loading, so any saved values for them
        /// are discarded.
        /// </summary>
        public void PostDeserialise()
        {
            textRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            smoothingMode = SmoothingMode.HighQuality;
            interpolationMode = InterpolationMode.HighQualityBicubic;
        }

        [DisplayName("Text Rendering")]
        [Category("Content")]
        public System.Drawing.Text.TextRenderingHint TextRenderingHint
        {
            get { return textRenderingHint; }
            set { textRenderingHint = value; }
        }

        [DisplayName("Smoothing Mode")]
        [Category("Content")]
        public SmoothingMode SmoothingMode
        {
            get { return smoothingMode; }
            set { smoothingMode = value; }
        }

        [Category("Content")]
        [DisplayName("Interpolation Mode")]
        public System.Drawing.Drawing2D.InterpolationMode InterpolationMode
        {
            get { return interpolationMode; }
            set { interpolationMode = value; }
        }

        /// <summary>
        /// Runs before the fill, so anything drawn here ends up underneath the content; the base
        /// does nothing.
        /// </summary>
        public virtual void PreRender(Graphics graphics, GraphicsPath contentPath)
        {
        }

        /// <summary>
        /// Runs after the fill, so anything drawn here ends up on top of the content; the base does
        /// nothing.
        /// </summary>
        public virtual void PostRender(Graphics graphics, GraphicsPath contentPath)
        {
        }

        /// <summary>
        /// The quality settings are applied only after PreRender, so a PreRender override draws
        /// with the Graphics' earlier state unless it sets its own.
        /// </summary>
        public virtual void RenderContent(Graphics graphics, GraphicsPath contentPath)
        {
            PreRender(graphics, contentPath);

            RectangleF bounds = contentPath.GetBounds();
            // The casts truncate, for example bounds (10.7, 4.2, 50.9, 20.5) give the integer
            // rectangle (10, 4, 50, 20) used to size the brush.
            Rectangle myBounds = new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height);

            Brush b = textFill.GetBrush(myBounds);

            graphics.SmoothingMode = SmoothingMode;
            graphics.InterpolationMode = InterpolationMode;
            graphics.TextRenderingHint = TextRenderingHint;

            graphics.FillPath(b, contentPath);

            PostRender(graphics, contentPath);
        }

        /// <summary>
        /// The +1 on width and height makes up for truncation: a width of 50.9 becomes 51 rather
        /// than 50.
        /// </summary>
        public virtual Rectangle Measure(GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();
            return new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width + 1, (int)bounds.Height + 1);
        }

        /// <summary>
        /// Zero by default because the plain fill draws nothing outside the path.
        /// </summary>
        public virtual Point PathOffset()
        {
            return new Point(0, 0);
        }

        public virtual Size AdditionalSize()
        {
            return new Size(0, 0);
        }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Versionable]
    public class NormalRenderer : StandardRenderer, IContentRenderer
    {
        public override string ToString()
        {
            return "Normal";
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DropShadowRenderer : StandardRenderer, IContentRenderer
    {
        /// <summary>
        /// Pixels the shadow is shifted right and down; negative values move it up and left, and
        /// the editor allows -8 to 8.
        /// </summary>
        private int dropShadowDistance = 3;

        [Category("Content")]
        [DisplayName("Drop Shadow Offset")]
        [IntTrackBarUITypeEditor.IntTrackBar(-8, 8)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int DropShadowDistance
        {
            get { return dropShadowDistance; }
            set { dropShadowDistance = value; }
        }

        /// <summary>
        /// The shadow is 50%-alpha black (alpha 128). The caller's path is moved in place and then
        /// moved back, so it must be restored before RenderContent fills it, or the content would
        /// be drawn at the shadow's position.
        /// </summary>
        public override void PreRender(Graphics graphics, GraphicsPath contentPath)
        {
            Brush dropShadowBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 0));

            contentPath.Transform(MatrixUtils.Translation(dropShadowDistance, dropShadowDistance));
            graphics.FillPath(dropShadowBrush, contentPath);

            contentPath.Transform(MatrixUtils.Translation(-dropShadowDistance, -dropShadowDistance));
            dropShadowBrush.Dispose();
        }

        public override string ToString()
        {
            return "Drop Shadow";
        }

        public override Point PathOffset()
        {
            // A positive offset puts the shadow below and right, so no shift is needed; a negative
            // one puts it above and left, so the path is pushed in by its size, for example -3
            // gives (3, 3).
            return dropShadowDistance > 0 ? new Point(0, 0) : new Point(-dropShadowDistance, -dropShadowDistance);
        }

        public override Size AdditionalSize()
        {
            // Always the offset's absolute value on both axes, for example 3 and -3 both give (3,
            // 3), and 0 gives (0, 0).
            return dropShadowDistance > 0 ? new Size(dropShadowDistance, dropShadowDistance) : new Size(-dropShadowDistance, -dropShadowDistance);
        }

        public override Rectangle Measure(GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();

            Size offset = AdditionalSize();

            // For a negative offset the rectangle also starts further up and left. With bounds
            // (10, 5, 40, 20) and an offset of -3 the result is (7, 2, 44, 24). Width and height
            // of the offset are equal, so either one fits both axes.
            if (dropShadowDistance > 0)
                return new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width + 1 + offset.Width, (int)bounds.Height + 1 + offset.Height);
            else
                return new Rectangle((int)bounds.Left - offset.Width, (int)bounds.Top - offset.Width, (int)bounds.Width + 1 + offset.Width, (int)bounds.Height + 1 + offset.Height);
        }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Versionable]
    public class FuzzyDropShadowRenderer : StandardRenderer, IContentRenderer
    {
        private int dropShadowDistance = 3;
        /// <summary>
        /// Downsampling divisor for the blur; it must be at least 1 because PreRender divides by
        /// it.
        /// </summary>
        private int fuzzFactor = 3;
        /// <summary>
        /// Spread radius in pixels: the shadow is stamped at every offset from -addedScale to
        /// +addedScale on both axes.
        /// </summary>
        private int addedScale = 0;
        /// <summary>
        /// Total shadow alpha before it is split among the stamps; the editor allows 0 to 256.
        /// </summary>
        private int transparency = 128;

        [Category("Content")]
        [DisplayName("Drop Shadow Offset")]
        [IntTrackBarUITypeEditor.IntTrackBar(-8, 8)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int DropShadowDistance
        {
            get { return dropShadowDistance; }
            set { dropShadowDistance = value; }
        }

        [Category("Content")]
        [DisplayName("Fuzz Factor")]
        [IntTrackBarUITypeEditor.IntTrackBar(1, 5)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int FuzzFactor
        {
            get { return fuzzFactor; }
            set { fuzzFactor = value; }
        }

        [Category("Content")]
        [DisplayName("Scale")]
        [IntTrackBarUITypeEditor.IntTrackBar(0, 10)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int AddedScale
        {
            get { return addedScale; }
            set { addedScale = value; }
        }

        [Category("Content")]
        [DisplayName("Transparency")]
        [IntTrackBarUITypeEditor.IntTrackBar(0, 256)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int Transparency
        {
            get { return transparency; }
            set { transparency = value; }
        }

        public override void PreRender(Graphics graphics, GraphicsPath contentPath)
        {
            // Each stamp's alpha is transparency / (addedScale² + 1), capped at 255, so the more
            // stamps the loop below draws, the fainter each one is. For example, 128 with a scale
            // of 2 gives 25 per stamp.
            Brush dropShadowBrush = new SolidBrush(Color.FromArgb(Math.Min(255, transparency / (addedScale * addedScale + 1)), 0, 0, 0));
            RectangleF bounds = contentPath.GetBounds();

            // The bitmap covers the path from the origin, not from bounds.Left, shrunk by
            // fuzzFactor plus a 2-pixel margin. For example, Right 100 with fuzzFactor 3 gives a
            // width of 35.
            Bitmap bMap = new Bitmap((int)(bounds.Right / fuzzFactor) + 2, (int)(bounds.Bottom / fuzzFactor) + 2, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            Graphics g = Graphics.FromImage(bMap);
            g.TextRenderingHint = TextRenderingHint;
            g.SmoothingMode = SmoothingMode;
            g.InterpolationMode = InterpolationMode;

            // Scales the path by 1/fuzzFactor so it fits the small bitmap; enlarging it again
            // later with interpolation is what softens the edges.
            g.Transform = new Matrix(1f / fuzzFactor, 0, 0, 1f / fuzzFactor, 0, 0);
            g.FillPath(dropShadowBrush, contentPath);
            g.Dispose();

            graphics.SmoothingMode = SmoothingMode;
            graphics.InterpolationMode = InterpolationMode;
            graphics.TextRenderingHint = TextRenderingHint;

            // Draws (2·addedScale+1)² stamps, for example 9 for a scale of 1, each scaled back up
            // by fuzzFactor (35 × 3 = 105 wide) and placed from the origin plus the shadow offset,
            // so it lines up with the path.
            for (int x = -addedScale; x <= addedScale; x++)
                for (int y = -addedScale; y <= addedScale; y++)
                    graphics.DrawImage(bMap, new Rectangle(dropShadowDistance + x, dropShadowDistance + y, bMap.Width * fuzzFactor, bMap.Height * fuzzFactor), new Rectangle(0, 0, bMap.Width, bMap.Height), GraphicsUnit.Pixel);

            bMap.Dispose();
        }

        public override string ToString()
        {
            return "Fuzzy Drop Shadow";
        }

        public override Point PathOffset()
        {
            return dropShadowDistance > 0 ? new Point(0, 0) : new Point(-dropShadowDistance, -dropShadowDistance);
        }

        public override Size AdditionalSize()
        {
            // The offset's absolute value plus the spread on both sides, for example an offset of
            // 3 and a scale of 2 give (7, 7).
            return dropShadowDistance > 0 ? new Size(dropShadowDistance + addedScale * 2, dropShadowDistance + addedScale * 2) : new Size(-dropShadowDistance + addedScale * 2, -dropShadowDistance + addedScale * 2);
        }

        public override Rectangle Measure(GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();

            Size offset = AdditionalSize();

            // Moves the top-left out by addedScale for the spread above and left, and adds the
            // spread again to width and height. With bounds (10, 5, 40, 20), an offset of 3 and a
            // scale of 2, the result is (8, 3, 52, 32).
            if (dropShadowDistance > 0)
                return new Rectangle((int)bounds.Left - addedScale, (int)bounds.Top - addedScale, (int)bounds.Width + 1 + offset.Width + addedScale * 2, (int)bounds.Height + 1 + offset.Height + addedScale * 2);
            else
                return new Rectangle((int)bounds.Left - offset.Width - addedScale, (int)bounds.Top - offset.Width - addedScale, (int)bounds.Width + 1 + offset.Width + addedScale * 2, (int)bounds.Height + 1 + offset.Height + addedScale * 2);
        }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Versionable]
    public class EtchedRenderer : StandardRenderer, IContentRenderer
    {
        /// <summary>
        /// Fixed at 1 and not exposed; PathOffset, AdditionalSize and Measure assume a one-pixel
        /// etch.
        /// </summary>
        int etchSize = 1;
        Color topLeftColour = Color.Black;
        Color bottomRightColour = Color.White;
        int transparency = 128;

        [Category("Content")]
        [DisplayName("Top Left Colour")]
        public Color TopLeftColour
        {
            get { return topLeftColour; }
            set { topLeftColour = value; }
        }

        [Category("Content")]
        [DisplayName("Bottom Right Colour")]
        public Color BottomRightColour
        {
            get { return bottomRightColour; }
            set { bottomRightColour = value; }
        }

        [Category("Content")]
        [DisplayName("Etch transparency")]
        [IntTrackBarUITypeEditor.IntTrackBar(0, 255, TickFrequency = 30)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int Transparency
        {
            get { return transparency; }
            set { transparency = value; }
        }

        /// <summary>
        /// Fills the path shifted up-left in topLeftColour, then shifted down-right in
        /// bottomRightColour, then moves it back. The net move is -1 + 2 - 1 = 0, so the later main
        /// fill covers the middle and leaves thin coloured rims. FromArgb replaces each colour's
        /// alpha with transparency.
        /// </summary>
        public override void PreRender(Graphics graphics, GraphicsPath contentPath)
        {
            Color c = Color.FromArgb(transparency, topLeftColour);

            Brush b;

            contentPath.Transform(MatrixUtils.Translation(-etchSize, -etchSize));
            b = new SolidBrush(c);
            graphics.FillPath(b, contentPath);

            contentPath.Transform(MatrixUtils.Translation(etchSize * 2, etchSize * 2));
            c = Color.FromArgb(transparency, bottomRightColour);
            b = new SolidBrush(c);
            graphics.FillPath(b, contentPath);

            contentPath.Transform(MatrixUtils.Translation(-etchSize, -etchSize));
        }

        public override string ToString()
        {
            return "Etched";
        }

        public override Point PathOffset()
        {
            return new Point(1, 1);
        }

        public override Size AdditionalSize()
        {
            return new Size(2, 2);
        }

        public override Rectangle Measure(GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();

            // One pixel of etch on each side plus one for truncation gives +3, for example bounds
            // (10, 5, 40, 20) become (9, 4, 43, 23).
            return new Rectangle((int)bounds.Left - 1, (int)bounds.Top - 1, (int)bounds.Width + 3, (int)bounds.Height + 3);
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PreOutlineRenderer : StandardRenderer, IContentRenderer
    {
        private Color outlineColour = Color.White;
        private int outlineWidth = 2;

        [Category("Content")]
        [DisplayName("Content Outline Colour")]
        public Color OutlineColour
        {
            get { return outlineColour; }
            set { outlineColour = value; }
        }

        [Category("Content")]
        [DisplayName("Content Outline Width")]
        [IntTrackBarUITypeEditor.IntTrackBar(0, 12)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int OutlineWidth
        {
            get { return outlineWidth; }
            set { outlineWidth = value; }
        }

        /// <summary>
        /// The stroke is centred on the path and drawn before the main fill, so RenderContent's
        /// fill then covers its inner half and only the outer part shows around the content.
        /// </summary>
        public override void PreRender(Graphics graphics, GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();
            Rectangle myBounds = new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height);

            Brush b = TextFill.GetBrush(myBounds);
            Pen pen = new Pen(outlineColour, outlineWidth);

            graphics.FillPath(b, contentPath);
            graphics.DrawPath(pen, contentPath);
        }

        public override string ToString()
        {
            return "Pre-Outline";
        }

        /// <summary>
        /// Shifts by the whole outline width even though only part of the stroke lies outside the
        /// path.
        /// </summary>
        public override Point PathOffset()
        {
            return new Point(outlineWidth, outlineWidth);
        }

        public override Size AdditionalSize()
        {
            return new Size(outlineWidth * 2, outlineWidth * 2);
        }

        public override Rectangle Measure(GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();
            // Grows the bounds by outlineWidth on each side plus 1 for truncation, for example
            // bounds (10, 5, 40, 20) with width 2 become (8, 3, 45, 25).
            return new Rectangle((int)bounds.Left - outlineWidth, (int)bounds.Top - outlineWidth, (int)bounds.Width + 1 + outlineWidth * 2, (int)bounds.Height + 1 + outlineWidth * 2);
        }
    }

    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Versionable]
    public class OutlineRenderer : StandardRenderer, IContentRenderer
    {
        private Color outlineColour = Color.White;
        private int outlineWidth = 2;

        [Category("Content")]
        [DisplayName("Content Outline Colour")]
        public Color OutlineColour
        {
            get { return outlineColour; }
            set { outlineColour = value; }
        }

        [Category("Content")]
        [DisplayName("Content Outline Width")]
        [IntTrackBarUITypeEditor.IntTrackBar(0, 12)]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int OutlineWidth
        {
            get { return outlineWidth; }
            set { outlineWidth = value; }
        }

        /// <summary>
        /// Drawn after the fill, so the whole stroke, inner half included, sits on top of the
        /// content.
        /// </summary>
        public override void PostRender(Graphics graphics, GraphicsPath contentPath)
        {
            Pen pen = new Pen(outlineColour, outlineWidth);
            graphics.DrawPath(pen, contentPath);
        }

        public override string ToString()
        {
            return "Outlined";
        }

        public override Point PathOffset()
        {
            return new Point(outlineWidth, outlineWidth);
        }

        public override Size AdditionalSize()
        {
            return new Size(outlineWidth * 2, outlineWidth * 2);
        }

        public override Rectangle Measure(GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();
            return new Rectangle((int)bounds.Left - outlineWidth, (int)bounds.Top - outlineWidth, (int)bounds.Width + 1 + outlineWidth * 2, (int)bounds.Height + 1 + outlineWidth * 2);
        }
    }

    /// <summary>
    /// Does not derive from StandardRenderer, so it has no TextFill and does not use the shared
    /// fill sequence; it keeps its own smoothing and interpolation settings.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [PostDeserialise("PostDeserialise")]
    public class MetallicRenderer : IContentRenderer
    {
        private int bevelSize = 2;
        private ImageFromDisk texture;
        private Drawing.ImageUtils.LightingSettings lightingSettings = new Drawing.ImageUtils.LightingSettings();

        private SmoothingMode smoothingMode = SmoothingMode.HighQuality;
        private InterpolationMode interpolationMode = InterpolationMode.HighQualityBicubic;

        [Category("Content")]
        [DisplayName("Bevel Size")]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        [IntTrackBarUITypeEditor.IntTrackBar(1, 12)]
        public int BevelSize
        {
            get { return bevelSize; }
            set { bevelSize = value; }
        }

        [Category("Content")]
        [DisplayName("Reflected Texture")]
        [Description("Button texture image")]
        [Editor(typeof(Apps.ButtonIt.UITypeEditors.TextureUITypeEditor), typeof(UITypeEditor))]
        [Collections.EqualityComparerAttribute(typeof(Styles.IStyle), "IsEqual")]
        public ImageFromDisk Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        [Category("Content")]
        [DisplayName("Lighting")]
        [DiffRecursable]
        public Drawing.ImageUtils.LightingSettings LightingSettings
        {
            get { return lightingSettings; }
            set { lightingSettings = value; }
        }

        [Category("Content")]
        [DisplayName("Smoothing Mode")]
        public SmoothingMode SmoothingMode
        {
            get { return smoothingMode; }
            set { smoothingMode = value; }
        }

        [Category("Content")]
        [DisplayName("Interpolation Mode")]
        public InterpolationMode InterpolationMode
        {
            get { return interpolationMode; }
            set { interpolationMode = value; }
        }

        /// <summary>
        /// Named by the PostDeserialise attribute; it resets both quality settings to high-quality
        /// defaults after loading.
        /// </summary>
        public void PostDeserialise()
        {
            smoothingMode = SmoothingMode.HighQuality;
            interpolationMode = InterpolationMode.HighQualityBicubic;
        }

        public virtual void RenderContent(Graphics graphics, GraphicsPath contentPath)
        {
            // Works at twice the resolution and scales down at the end, which smooths the bevel's
            // edges.
            int upSample = 2;

            Brush startBrush = new SolidBrush(Color.White);
            RectangleF bounds = contentPath.GetBounds();
            // Like the path, the bitmap covers from the origin to Right and Bottom plus 2, all
            // doubled.
            Bitmap bMap = new Bitmap(((int)bounds.Right + 2) * upSample, ((int)bounds.Bottom + 2) * upSample);
            Graphics g = Graphics.FromImage(bMap);

            // Works on a clone so that scaling up does not alter the caller's path.
            GraphicsPath gPath = contentPath.Clone() as GraphicsPath;
            gPath.Transform(MatrixUtils.Scale(upSample, upSample));

            g.FillPath(startBrush, gPath);

            int upBevelSize = bevelSize * upSample;
            // Inset pens from widest to narrowest, each drawn over the last, so pixels i deep keep
            // the colour for pen i. With a bevel of 2 (4 after upsampling) the Lighten amounts run
            // 0, -0.25, -0.5, -0.75, with -0.75 at the outer edge.
            for (int i = upBevelSize; i > 0; i--)
            {
                Color penColor = ColourUtils.Lighten(Color.White, -1 + (float)i / (float)upBevelSize);
                Pen p = new Pen(penColor, i);
                p.Alignment = PenAlignment.Inset;
                g.DrawPath(p, gPath);
                p.Dispose();
            }

            Drawing.ImageUtils.LightingProcessor lit = lightingSettings.MakeLightingProcessor();
            // Copies the texture so processing works on its own bitmap; the copy is disposed at
            // the end.
            Bitmap textureCopy = texture != null ? new Bitmap(texture.Image) : null;
            // bMap is passed both as the scene image and, through ImageFunction2D, as its surface
            // function.
            Drawing.ImageUtils.LitScene scene = new Drawing.ImageUtils.LitScene(bMap, new Drawing.ImageUtils.ImageFunction2D(bMap, Drawing.ImageUtils.EdgeAction.Zero, 0),
                textureCopy);

            Bitmap returnBMap = lit.Process(scene);

            graphics.SmoothingMode = SmoothingMode;
            graphics.InterpolationMode = InterpolationMode;
            // Draws the processed image at half size, bringing the doubled coordinates back to the
            // caller's scale.
            graphics.DrawImage(returnBMap, new Rectangle(0, 0, bMap.Width / upSample, bMap.Height / upSample),
                new Rectangle(0, 0, bMap.Width, bMap.Height), GraphicsUnit.Pixel);

            // Disposes every temporary object, including the bitmap returned by Process, only
            // after it has been drawn.
            g.Dispose();
            gPath.Dispose();
            startBrush.Dispose();
            returnBMap.Dispose();
            bMap.Dispose();
            if (textureCopy != null)
            {
                textureCopy.Dispose();
            }
        }

        public override string ToString()
        {
            return "Metallic";
        }

        public Point PathOffset()
        {
            return new Point(1, 1);
        }

        public Size AdditionalSize()
        {
            return new Size(2, 2);
        }

        public Rectangle Measure(GraphicsPath contentPath)
        {
            RectangleF bounds = contentPath.GetBounds();

            // One pixel on each side plus one for truncation, matching PathOffset (1, 1) and
            // AdditionalSize (2, 2).
            return new Rectangle((int)bounds.Left - 1, (int)bounds.Top - 1, (int)bounds.Width + 1 + 2, (int)bounds.Height + 1 + 2);
        }
    }
}
