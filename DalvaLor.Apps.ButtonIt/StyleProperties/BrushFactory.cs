/*
 * Builds the brushes and images that paint a button's face, either from a colourer alone or from a
 * disk texture recoloured by that colourer. Recoloured texture bitmaps are cached per requested
 * size. Each of the seven property setters clears that cache, so the next request rebuilds from
 * the new settings. GetImage and GetBrush(Size) both go through GetBrush(Rectangle), which uses
 * GetColouredTexture when a texture is set. The cache is not serialised, so PostDeserialise has to
 * run after loading to recreate it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.RadControls;
using DalvaLor.Collections;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.Apps.ButtonIt.UITypeEditors;

using DalvaLor.Misc.Utilities;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.GUI.GenericControls;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    #region BrushFactory
    [PostDeserialise("PostDeserialise"), TypeConverter(typeof(ExpandableObjectConverter)),
     ExpandInline, Versionable]
    [Serializable]
    public class BrushFactory
    {
        bool colourTheTexture;
        bool saturateTheTexture;
        bool setLightnessForTheTexture;
        /// <summary>
        /// Multiplier applied to the texture's pixel size before tiling; 0.5 turns a 64x48 image
        /// into a 32x24 tile.
        /// </summary>
        float scale = 1;
        ImageFromDisk texture;
        /// <summary>
        /// Cache of recoloured texture bitmaps keyed by Size, whose value equality means two
        /// requests for the same width and height share one bitmap. It is excluded from both
        /// serialisers, so it is null after loading until PostDeserialise runs.
        /// </summary>
        [System.NonSerialized, DalvaLor.IO.SerializationUtils.NonSerialized]
        Hashtable colouredTextures = new Hashtable();
        /// <summary>
        /// Default colourer is solid dark blue, which alone fills the brush when no texture is set.
        /// </summary>
        IColourer colouring = new BasicColourer(Color.DarkBlue);
        /// <summary>
        /// Controls how the scaled texture tile repeats; TileFlipXY mirrors alternate tiles in both
        /// directions so their edges match.
        /// </summary>
        WrapMode wrapMode = WrapMode.TileFlipXY;

        public BrushFactory()
        {
        }

        [DiffRecursable, DisplayName("Colour Type"),
         Description("Basic colouring for the button."), Category("Colour")]
        public IColourer Colour
        {
            get
            {
                return colouring;
            }
            set
            {
                this.colouring = value;
                RegenerateColouredTexture();
            }
        }

        [Description("If set, the hue of the texture will be determined by the selected colour."),
         Category("Texture"), DisplayName("Replace Texture Hue")]
        public bool ColourTheTexture
        {
            get
            {
                return colourTheTexture;
            }
            set
            {
                this.colourTheTexture = value;
                RegenerateColouredTexture();
            }
        }

        [DisplayName("Replace Texture Saturation"),
         Description("If set, the saturation (greyness) of the texture will be determined by the selected colour."),
         Category("Texture")]
        public bool SaturateTheTexture
        {
            get
            {
                return saturateTheTexture;
            }
            set
            {
                this.saturateTheTexture = value;
                RegenerateColouredTexture();
            }
        }

        [DisplayName("Replace Texture Lightness"), Category("Texture"),
         Description("If set, the lightness of the texture will be determined by the selected colour.")]
        public bool SetLightnessForTheTexture
        {
            get
            {
                return setLightnessForTheTexture;
            }
            set
            {
                this.setLightnessForTheTexture = value;
                RegenerateColouredTexture();
            }
        }

        [Description("Determines how the texture will be tiled"),
         Category("Texture"), DisplayName("Wrap Mode")]
        public WrapMode WrapMode
        {
            get
            {
                return this.wrapMode;
            }
            set
            {
                this.wrapMode = value;
                RegenerateColouredTexture();
            }
        }

        [DisplayName("Scale"), Category("Texture"), Editor(typeof(FloatTrackBarUITypeEditor),
          typeof(System.Drawing.Design.UITypeEditor)), FloatTrackBarUITypeEditor.FloatTrackBar(0.1f, 1)]
        public float Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
                RegenerateColouredTexture();
            }
        }

        [Editor(typeof(TextureUITypeEditor),
           typeof(System.Drawing.Design.UITypeEditor)), Category("Texture"),
         EqualityComparer(typeof(IStyle), "IsEqual"),
         Description("Button texture image")]
        public ImageFromDisk Texture
        {
            get
            {
                return this.texture;
            }
            set
            {
                this.texture = value;
                RegenerateColouredTexture();
            }
        }

        public void PostDeserialise()
        {
            if (colouredTextures == null)
            {
                colouredTextures = new Hashtable();
            }
            // A zero scale would shrink the tile to nothing, so it is treated as unset and reset
            // to 1.
            if (scale == 0)
            {
                scale = 1;
            }
        }

        /// <summary>
        /// Every cached bitmap bakes in the colour, the three flags, wrap mode, scale and texture,
        /// so any change to one of these drops them all.
        /// </summary>
        void RegenerateColouredTexture()
        {
            colouredTextures.Clear();
        }

        /// <summary>
        /// Returns null without a texture. On a cache miss it tiles the scaled texture over a new
        /// bitmap of the requested size. BitmapFilter.ColorCompletely then recolours that bitmap
        /// against a colour bitmap of the same size, using the three flags to choose hue,
        /// saturation or lightness. Later calls with the same size return the same cached Bitmap
        /// instance, so callers share it.
        /// </summary>
        public Bitmap GetColouredTexture(Size size)
        {
            if (texture == null)
            {
                return null;
            }
            if (!colouredTextures.ContainsKey(size))
            {
                Bitmap newImage = new Bitmap(size.Width, size.Height);
                // The scaled size is truncated, so a 101x50 texture at scale 0.5 gives a 50x25
                // tile.
                Brush bitmapBrush
                    = new TextureBrush(new Bitmap(texture.Image,
                                       new Size((int)(texture.Image.Size.Width * scale),
                                                (int)(texture.Image.Size.Height * scale))),
                                       wrapMode);
                Graphics g = Graphics.FromImage(newImage);
                g.FillRectangle(bitmapBrush, 0, 0, size.Width, size.Height);
                g.Dispose();
                BitmapFilter.ColorCompletely(newImage, colouring.GetColourBitmap(newImage.Size),
                                             colourTheTexture, saturateTheTexture, setLightnessForTheTexture);
                colouredTextures[size] = newImage;
            }
            return colouredTextures[size] as Bitmap;
        }

        /// <summary>
        /// Renders the brush into a fresh bitmap of exactly the given size, giving the caller its
        /// own image rather than the cached one.
        /// </summary>
        public Bitmap GetImage(Size size)
        {
            Bitmap newImage = new Bitmap(size.Width, size.Height);
            Brush bitmapBrush = GetBrush(size);
            Graphics g = Graphics.FromImage(newImage);
            g.FillRectangle(bitmapBrush, 0, 0, size.Width, size.Height);
            g.Dispose();
            return newImage;
        }

        public Brush GetBrush(Size size)
        {
            return GetBrush(new Rectangle(0, 0, size.Width, size.Height));
        }

        /// <summary>
        /// Only the rectangle's size shapes the brush. Its location is not used, so the tile starts
        /// at the drawing surface's origin.
        /// </summary>
        public Brush GetBrush(Rectangle rect)
        {
            Brush bitmapBrush = null;
            // Bitmap rejects a zero dimension, so an empty rectangle still gets a 1-pixel tile.
            if (rect.Width == 0) rect.Width = 1;
            if (rect.Height == 0) rect.Height = 1;
            if (texture != null)
            {
                bitmapBrush = new TextureBrush(GetColouredTexture(rect.Size),
                                               wrapMode);
            }
            else
            {
                // Without a texture the colourer's bitmap is tiled with TileFlipXY, whatever
                // WrapMode is set to.
                Bitmap newImage = colouring.GetColourBitmap(rect.Size);
                bitmapBrush = new TextureBrush(newImage,
                                               WrapMode.TileFlipXY);
            }
            return bitmapBrush;
        }

        public Bitmap MakeEnvironment()
        {
            // Returns a copy, so the caller may alter or dispose it without touching the cache. It
            // holds the texture recoloured at the texture's own size, or a 100x100 colour swatch
            // when there is no texture.
            return new Bitmap(texture == null ? colouring.GetColourBitmap(new Size(100, 100))
                              : GetColouredTexture(texture.Image.Size));
        }
    }

    #endregion
}
