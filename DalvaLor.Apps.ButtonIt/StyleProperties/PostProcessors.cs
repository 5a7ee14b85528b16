/*
 * Defines image post-processing steps that turn a rendered bitmap into a modified one, each step
 * wrapping one call into BitmapFilter and, for some, ImageProcess. A caller goes through
 * StandardPostProcessor.Process, which checks Enabled and otherwise hands the bitmap to the
 * subclass's DoProcess, whose returned bitmap is the result. AdjustedSize reports the output size
 * for steps that add a transparent border before filtering, so it must stay in step with the
 * border each DoProcess adds. LevelPostProcessor adds one shared 0–1 Level value that each
 * subclass scales into its own filter's parameter range, while the property attributes give each
 * setting a category, a display name and a bounded track-bar editor.
 */
using System;
using System.Drawing;
using DalvaLor.Drawing.ImageUtils;
using System.ComponentModel;
using System.ComponentModel.Design;
using DalvaLor.GUI.RadControls;
using DalvaLor.GUI.GenericControls;
using DalvaLor.Misc.Utilities;
using System.Drawing.Design;
using DalvaLor.IO.SerializationUtils;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    /// <summary>
    /// Base for every processor here: subclasses supply DoProcess and, if they change the image
    /// size, AdjustedSize, while the Enabled switch and the Process entry point are shared.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class StandardPostProcessor : IPostProcessor
    {
        /// <summary>
        /// Starts true, so a newly created processor takes effect until it is switched off.
        /// </summary>
        bool enabled = true;
        public abstract Bitmap DoProcess(Bitmap bmp);

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Default for steps that keep the image size. Any subclass whose DoProcess grows the
        /// bitmap overrides this so callers can predict the final size.
        /// </summary>
        public virtual Size AdjustedSize(Size origSize)
        {
            return origSize;
        }

        /// <summary>
        /// Callers should use this rather than DoProcess, so that a disabled step is skipped.
        /// </summary>
        public Bitmap Process(Bitmap bmp)
        {
            // A disabled step hands back the very bitmap object it was given, so callers cannot
            // rely on receiving a different instance.
            if (!enabled)
                return bmp;
            return DoProcess(bmp);
        }
    }

    /// <summary>
    /// Adds a transparent border, then runs BitmapFilter.Emboss tinted with a user-chosen colour.
    /// PostDeserialise is named in the attribute so that the method runs after loading.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [PostDeserialise("PostDeserialise")]
    public class EmbossPostProcessor : StandardPostProcessor
    {
        Color embossColour = Color.Black;
        /// <summary>
        /// Light direction in radians; the default π/6 is about 0.524, inside the 0–2π track-bar
        /// range.
        /// </summary>
        float azimuth = (float)(Math.PI / 6);
        float elevation = (float)(Math.PI / 6);
        /// <summary>
        /// Backing field for BumpHeight, whose editor allows 1 to 32.
        /// </summary>
        int width45 = 3;

        [Category("Content Processing")]
        [DisplayName("Emboss Colour")]
        public Color EmbossColour
        {
            get { return embossColour; }
            set { embossColour = value; }
        }

        [Category("Content Processing")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(0,(float)(Math.PI*2))]
        [DisplayName("Azimuth")]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Azimuth
        {
            get { return azimuth; }
            set { azimuth = value; }
        }

        [Category("Content Processing")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(0, (float)(Math.PI * 2))]
        [DisplayName("Elevation")]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }

        [Category("Content Processing")]
        [IntTrackBarUITypeEditor.IntTrackBar(1,32)]
        [DisplayName("Bump Height")]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int BumpHeight
        {
            get { return width45; }
            set { width45 = value; }
        }

        public override string ToString()
        {
            return "Emboss with colouring";
        }

        /// <summary>
        /// The border is added before embossing, so the filter works on a bitmap that is larger
        /// than the input.
        /// </summary>
        public override Bitmap DoProcess(Bitmap bmp)
        {
            bmp = ImageProcess.AddTransparentBorder(bmp, 4, 4);
            // width45 is cast to ushort. The editor's 1–32 range keeps it positive, but a value
            // set in code is not checked here.
            bmp = BitmapFilter.Emboss(azimuth, elevation, (ushort)width45, bmp, null, new BitmapFilter.BumpTransparencyEmbossType(embossColour));
            return bmp;
        }

        /// <summary>
        /// A loaded value of 0 falls outside the editor's 1–32 range, so it is reset to the default
        /// of 3.
        /// </summary>
        public void PostDeserialise()
        {
            if (width45 == 0)
            {
                width45 = 3;
            }
        }

        /// <summary>
        /// Adds 4 to each dimension, matching the 4, 4 passed to AddTransparentBorder in DoProcess.
        /// Change both together.
        /// </summary>
        public override Size AdjustedSize(Size origSize)
        {
            return new Size(origSize.Width + 4, origSize.Height + 4);
        }
    }

    /// <summary>
    /// Same pipeline as EmbossPostProcessor, but it takes no colour setting. The emboss style is
    /// built from fixed arguments instead.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [PostDeserialise("PostDeserialise")]
    public class NoColEmbossPostProcessor : StandardPostProcessor
    {
        float azimuth = (float)(Math.PI / 6);
        float elevation = (float)(Math.PI / 6);
        int width45 = 3;
        
        [Category("Content Processing")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(0,(float)(Math.PI*2))]
        [DisplayName("Azimuth")]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Azimuth
        {
            get { return azimuth; }
            set { azimuth = value; }
        }

        [Category("Content Processing")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(0, (float)(Math.PI * 2))]
        [DisplayName("Elevation")]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }

        [Category("Content Processing")]
        [IntTrackBarUITypeEditor.IntTrackBar(1, 32)]
        [DisplayName("Bump Height")]
        [Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
        public int BumpHeight
        {
            get { return width45; }
            set { width45 = value; }
        }

        public override string ToString()
        {
            return "Emboss no colouring";
        }

        public override Bitmap DoProcess(Bitmap bmp)
        {
            bmp = ImageProcess.AddTransparentBorder(bmp, 4, 4);
            bmp = BitmapFilter.Emboss(azimuth, elevation, (ushort)width45, bmp, null, new BitmapFilter.BumpTransparencyOverlayEmbossType(128, 0xFFFFFF));
            return bmp;
        }

        /// <summary>
        /// Applies the same repair for a zero bump height as the coloured emboss does.
        /// </summary>
        public void PostDeserialise()
        {
            if (width45 == 0)
            {
                width45 = 3;
            }
        }

        /// <summary>
        /// Must stay in step with the 4, 4 border added in DoProcess.
        /// </summary>
        public override Size AdjustedSize(Size origSize)
        {
            return new Size(origSize.Width + 4, origSize.Height + 4);
        }
    }

    /// <summary>
    /// Holds the single Level setting shared by the subclasses below. It defaults to 0, and the
    /// editor limits it to 0.0–1.0.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class LevelPostProcessor : StandardPostProcessor
    {
        float level;

        [Category("Settings")]
        [DisplayName("Level")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(0.0f, 1.0f)]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Level
        {
            get { return level; }
            set { level = value; }
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SetSaturationPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Set Saturation (Greyness)";
        }
        /// <summary>
        /// Builds a colour whose saturation is Level, with hue and lightness fixed at 0.5. Only the
        /// second flag is set on ColorCompletely, matching the component this step changes.
        /// </summary>
        public override Bitmap DoProcess(Bitmap bmp)
        {
            Color colour = ColourUtils.HSLToColour(0.5f, Level, 0.5f, 255);
            BitmapFilter.ColorCompletely(bmp, colour, false, true, false);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SetLightnessPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Set Lightness";
        }
        /// <summary>
        /// Same approach as the saturation step, but Level goes into the lightness slot and only
        /// the third flag is set.
        /// </summary>
        public override Bitmap DoProcess(Bitmap bmp)
        {
            Color colour = ColourUtils.HSLToColour(0.5f, 0.5f, Level, 255);
            BitmapFilter.ColorCompletely(bmp, colour, false, false, true);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SetHuePostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Set Hue";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Level is scaled by 5, so hue runs from 0 to 5. That is the same magnitude
            // AdjustHSLPostProcessor allows for its hue offset.
            Color colour = ColourUtils.HSLToColour(Level * 5, 0.5f, 0.5f, 255);
            BitmapFilter.ColorCompletely(bmp, colour, true, false, false);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SetTransparencyPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Set Transparency";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Maps Level 0–1 onto 0–255. For example, 0.5 gives (int)127.5, which is 127.
            BitmapFilter.SetTransparency(bmp, (int)(Level * 255));
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SmoothPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Smooth";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // At Level 0 the filter is skipped and the bitmap is returned untouched. Otherwise the
            // weight is 10 − Level×10, so Level 0.25 gives 7.5 and Level 1 gives 0.
            if (Level != 0)
            {
                //higher level lower smoothing
                BitmapFilter.Smooth(bmp, 10 - Level * 10);
            }
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GaussianBlurPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Gaussian Blur";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Uses the same skip at 0 and the same 10 − Level×10 mapping as SmoothPostProcessor.
            // For example, Level 0.6 gives 4.
            if (Level != 0)
            {
                //higher level lower smoothing
                BitmapFilter.GaussianBlur(bmp, 10 - Level * 10);
            }
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MeanRemovalPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Mean Removal";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Skipped at Level 0. The cast truncates, so Level 0.37 gives 3, and any Level below
            // 0.1 passes 0.
            if (Level != 0)
            {
                BitmapFilter.MeanRemoval(bmp, (int)(Level * 10));//0-10, actually the same range as smoothing
            }
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SharpenPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Sharpen";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Skipped at Level 0. Otherwise the strength is Level×25 truncated, so Level 0.5 gives
            // 12.
            if (Level != 0)
            {
                BitmapFilter.Sharpen(bmp, (int)(Level *25));
            }
            return bmp;
        }
    }


    /// <summary>
    /// Has no settings of its own; only Enabled controls it.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class LaplacianEmbossPostProcessor : StandardPostProcessor
    {
        public override string ToString()
        {
            return "Laplacian Emboss";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            BitmapFilter.EmbossLaplacian(bmp);
            return bmp;
        }
    }

    /// <summary>
    /// Has no settings; this is the non-directional variant of the three edge-detect steps.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class EdgeDetectPostProcessor : StandardPostProcessor
    {
        public override string ToString()
        {
            return "Edge detect";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            BitmapFilter.EdgeDetectQuick(bmp);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HorzEdgeDetectPostProcessor : StandardPostProcessor
    {
        public override string ToString()
        {
            return "Edge detect horiztonal";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            BitmapFilter.EdgeDetectHorizontal(bmp);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class VertEdgeDetectPostProcessor : StandardPostProcessor
    {
        public override string ToString()
        {
            return "Edge detect vertical";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            BitmapFilter.EdgeDetectVertical(bmp);
            return bmp;
        }
    }

    /// <summary>
    /// Applies three independent offsets in one call. Each defaults to 0, and hue has a wider
    /// editor range (−5 to 5) than saturation and lightness (−1 to 1).
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AdjustHSLPostProcessor : StandardPostProcessor
    {
        float saturation;
        float lightness;
        float hue;
        
        [Category("Adjustments")]
        [DisplayName("Saturation")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(-1, 1)]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Saturation
        {
            get { return saturation; }
            set { saturation = value; }
        }

        [Category("Adjustments")]
        [DisplayName("Lightness")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(-1, 1)]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Lightness
        {
            get { return lightness; }
            set { lightness = value; }
        }

        [Category("Adjustments")]
        [DisplayName("Hue")]
        [FloatTrackBarUITypeEditor.FloatTrackBar(-5, 5)]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        public float Hue
        {
            get { return hue; }
            set { hue = value; }
        }

        public override string ToString()
        {
            return "Adjust Color Balance";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Hue comes first in this call, while the properties are declared in a different
            // order.
            BitmapFilter.ColorAdjust(bmp, hue, saturation, lightness);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ContrastPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Contrast";
        }
        /// <summary>
        /// Unlike the filters above, this step has no skip at Level 0.
        /// </summary>
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Maps Level 0–1 onto −100…100, which fits in sbyte. Level 0 gives −100, 0.5 gives 0
            // and 1 gives 100, so the default Level of 0 applies the most negative contrast.
            BitmapFilter.Contrast(bmp, (sbyte)(Level * 200 - 100));
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RandomJitterPostProcessor : LevelPostProcessor
    {
        public override string ToString()
        {
            return "Random Jitter";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Maps Level onto 0–255, which fits in short. The default Level of 0 passes 0.
            BitmapFilter.RandomJitter(bmp, (short)(Level * 255));
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SwirlJitterPostProcessor : LevelPostProcessor
    {
        /// <summary>
        /// Passed to the filter on every call; it defaults to true.
        /// </summary>
        bool smooth = true;

        [Category("Settings")]
        [DisplayName("Smooth")]
        public bool Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }
        public override string ToString()
        {
            return "Swirl";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Centres the amount on Level 0.5. The range is −0.1 at Level 0, 0 at 0.5 and +0.1 at
            // 1, and the 0.5 literal makes the arithmetic double.
            BitmapFilter.Swirl(bmp, (Level - 0.5) / 5, smooth);
            return bmp;
        }
    }

    /// <summary>
    /// Takes no Level; only the Smooth flag reaches the filter.
    /// </summary>
    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SpherePostProcessor : StandardPostProcessor
    {
        bool smooth = true;
        
        [Category("Settings")]
        [DisplayName("Smooth")]
        public bool Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }
        public override string ToString()
        {
            return "Sphere";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            BitmapFilter.Sphere(bmp, smooth);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TimeWarpPostProcessor : LevelPostProcessor
    {
        bool smooth = true;
        
        [Category("Settings")]
        [DisplayName("Smooth")]
        public bool Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }
        public override string ToString()
        {
            return "Warp";
        }
        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Maps Level to 0–32 and truncates it to a byte. For example, Level 0.5 gives 16.
            BitmapFilter.TimeWarp(bmp, (byte)(Level * 32), smooth);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WaterPostProcessor : LevelPostProcessor
    {
        bool smooth = true;
        
        [Category("Settings")]
        [DisplayName("Smooth")]
        public bool Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }

        public override string ToString()
        {
            return "Water";
        }

        /// <summary>
        /// Both dimensions grow by Level×64 truncated, so Level 0.5 adds 32. The +3 added to the
        /// border in DoProcess is not included here.
        /// </summary>
        public override Size AdjustedSize(Size origSize)
        {
            return new Size(origSize.Width+(short)(Level * 64), origSize.Height+(short)(Level * 64));
        }

        public override Bitmap DoProcess(Bitmap bmp)
        {
            // The same truncated Level×64 (0–64) is used both to size the border and as the
            // filter's strength.
            short extras = (short)(Level * 64);
            // Pads by extras + 3 in both directions, so Level 0.5 gives a border argument of 35.
            bmp = ImageProcess.AddTransparentBorder(bmp, extras+3, extras+3);
            BitmapFilter.Water(bmp, extras, smooth);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HorizontalWavePostProcessor : LevelPostProcessor
    {
        bool smooth = true;
        /// <summary>
        /// Wave frequency, defaulting to 10; the editor allows 1–256.
        /// </summary>
        float frequency = 10;

        [Category("Settings")]
        [DisplayName("Smooth")]
        public bool Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }

        [Category("Settings")]
        [DisplayName("Frequency")]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        [FloatTrackBarUITypeEditor.FloatTrackBar(1,256)]
        public float Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        public override string ToString()
        {
            return "Horizontal Wave";
        }

        /// <summary>
        /// Only the width grows, because the horizontal wave pads only along x.
        /// </summary>
        public override Size AdjustedSize(Size origSize)
        {
            return new Size(origSize.Width + (short)(Level * 64), origSize.Height);
        }

        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Kept as a float so that the filter receives the unrounded amplitude. Only the border
            // size is truncated: Level 0.3 gives 19.2, a border argument of 22, and an amplitude
            // of 19.2.
            float extras = Level * 64;
            bmp = ImageProcess.AddTransparentBorder(bmp, (int)extras+3, 0);
            BitmapFilter.HorizontalWave(bmp, extras, frequency, smooth);
            return bmp;
        }
    }

    [Serializable]
    [Versionable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class VerticalWavePostProcessor : LevelPostProcessor
    {
        bool smooth = true;
        /// <summary>
        /// Wave frequency, defaulting to 10, with the same 1–256 editor range as the horizontal
        /// wave.
        /// </summary>
        float frequency = 10;
        
        [Category("Settings")]
        [DisplayName("Smooth")]
        public bool Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }

        [Category("Settings")]
        [DisplayName("Frequency")]
        [Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
        [FloatTrackBarUITypeEditor.FloatTrackBar(1, 256)]
        public float Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }
        public override string ToString()
        {
            return "Vertical Wave";
        }

        /// <summary>
        /// Only the height grows, because this wave pads only along y.
        /// </summary>
        public override Size AdjustedSize(Size origSize)
        {
            return new Size(origSize.Width, origSize.Height+(short)(Level * 64));
        }

        public override Bitmap DoProcess(Bitmap bmp)
        {
            // Mirrors the horizontal wave with the axes swapped. The border is padded by
            // (int)extras + 3 along y, while the filter gets the float amplitude.
            float extras = Level * 64;
            bmp = ImageProcess.AddTransparentBorder(bmp, 0, (int)extras+3);
            BitmapFilter.VerticalWave(bmp, extras, frequency, smooth);
            return bmp;
        }
    }
}
