/*
 * Tracks the combined vertical extent and greatest width of the opaque content of a group of
 * buttons, supplies the edit and recurse buttons for the generic control layer, and describes the
 * application to its host framework. A ButtonContext starts empty, with smallestTop at
 * int.MaxValue. Each Digest call widens its bounds from the opaque rectangle of a content bitmap,
 * and CouldBeInfluencingSize reports whether a bitmap sits on one of those bounds. ButtonItApp
 * hands the main form and a fresh AllSettings to StdApplication and supplies the project extension
 * and names.
 */
using System;
using DalvaLor.Frameworks.ApplicationLib;
using System.Windows.Forms;

using DalvaLor.Misc.Utilities;

using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.GUI.RadControls;
using DalvaLor.GUI.GenericControls;
using System.Drawing;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.GUI;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DalvaLor.IO.IOUtils;
using DalvaLor.Collections;
using DalvaLor.Apps.ButtonIt.Dialogs;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.GUI.ScreenCapture;

namespace DalvaLor.Apps.ButtonIt
{
    /// <summary>
    /// Information maintained by the main button applet about an individual button for
    /// the purposes of scaling and alignment.
    /// </summary>
    [IO.SerializationUtils.Versionable]
    public class ButtonContext
    {
        /// <summary>
        /// The topmost point of any button with this context.
        /// </summary>
        public int SmallestTop
        {
            get { return smallestTop; }
            set { smallestTop = value; }
        }
        /// <summary>
        /// The bottommost point of any button with this context.
        /// </summary>
        public int BiggestBottom
        {
            get { return biggestBottom; }
            set { biggestBottom = value; }
        }

        /// <summary>
        /// The widest point of any button with this context.
        /// </summary>
        public int BiggestWidth
        {
            get { return biggestWidth; }
            set { biggestWidth = value; }
        }

        /// <summary>
        /// If the button is of fixed size, it should be displayed as the same size
        /// for all buttons with the same context.
        /// </summary>
        public bool FixedSize
        {
            get { return fixedSize; }
            set { fixedSize = value; }
        }

        public bool IsEmpty
        {
            // Stays true until a digest or the SmallestTop setter lowers smallestTop from its
            // int.MaxValue start, so it shows that no content has been taken in yet.
            get { return smallestTop == int.MaxValue; }
        }
        /// <summary>
        /// Width and bottom start at 1, not 0, so digesting only narrower or shorter rectangles
        /// leaves them at 1.
        /// </summary>
        private int biggestWidth = 1;

        private int smallestTop = int.MaxValue;
        private int biggestBottom = 1;

        private bool fixedSize;
        /// <summary>
        /// Fixed at construction from the static counter, so the hash differs for every instance
        /// and does not follow later changes to the bounds.
        /// </summary>
        private int hash = ++hashCnt;

        public ButtonContext(bool fixedSize)
        {
            this.fixedSize = fixedSize;
        }

        public override int GetHashCode()
        {
            return hash;
        }

        public override bool Equals(object other)
        {
            ButtonContext otherContext = other as ButtonContext;
            if (otherContext == null)
                return false;

            // Equality compares the four tracked values and ignores the per-instance hash.
            return otherContext.biggestBottom == biggestBottom
                && otherContext.smallestTop == smallestTop
                && otherContext.biggestWidth == biggestWidth
                && otherContext.fixedSize == fixedSize;
        }

        public void Digest(Bitmap contentBitmap)
        {
            Rectangle contentRect = ImageProcess.OpaqueRectangle(contentBitmap);
            Digest(contentRect);
        }
        public void Digest(Rectangle contentRect)
        {
            // Bounds only grow. Example: with smallestTop 5 and biggestBottom 30, a rectangle
            // spanning 3 to 25 sets the top to 3 and keeps the bottom at 30.
            smallestTop = Math.Min(contentRect.Top, smallestTop);
            biggestBottom = Math.Max(contentRect.Bottom, biggestBottom);
            biggestWidth = Math.Max(contentRect.Width, biggestWidth);
        }
        public void DigestHeight(Bitmap contentBitmap)
        {

            DigestHeight(ImageProcess.OpaqueRectangle(contentBitmap));
        }
        /// <summary>
        /// Widens only the vertical extent and leaves biggestWidth as it was.
        /// </summary>
        public void DigestHeight(Rectangle contentRect)
        {
            smallestTop = Math.Min(contentRect.Top, smallestTop);
            biggestBottom = Math.Max(contentRect.Bottom, biggestBottom);
        }

        static int hashCnt = 0;

        public bool CouldBeInfluencingSize(Bitmap contentBitmap)
        {
            Rectangle contentRect = ImageProcess.OpaqueRectangle(contentBitmap);
            // True when the opaque top or bottom lies exactly on a stored bound. It is also true
            // when the whole bitmap width, not the opaque width, equals biggestWidth.
            return contentRect.Top == smallestTop || contentRect.Bottom == biggestBottom || contentBitmap.Width == biggestWidth;
        }

    }

    public class ButtonItControlFactory : DalvaLor.GUI.GenericControls.Controls.IControlFactory
    {
        public Button MakeEditButton()
        {
            ImageButton returnImage = new ImageButton();
            returnImage.AutoSize = false;
            returnImage.Text = "Edit...";
            returnImage.AutoSizeNow();
            return returnImage;
        }
        public Button MakeRecurseButton()
        {
            ImageButton ret = new ImageButton();
            ret.Text = ">>";
            return ret;
        }

        /// <summary>
        /// No save or load buttons are supplied, so callers receive null from this method and the
        /// next.
        /// </summary>
        public Button MakeSaveButton()
        {
            return null;
        }

        public Button MakeLoadButton()
        {
            return null;
        }

    }
    public class ButtonItApp : StdApplication
    {
        /// <summary>
        /// The base class receives the main form and a new AllSettings instance.
        /// </summary>
        public ButtonItApp(Form1 mainForm)
            : base(mainForm, new AllSettings())
        { }

        public override string SettingsDescription
        {
            get { return "Button It! Projects"; }
        }

        public override string Extension
        {
            get { return "btn"; }
        }

        public override string AppName
        {
            get { return "Button It!"; }
        }

        public override bool HasUndo
        {
            get { return true; }
        }

    }
}
