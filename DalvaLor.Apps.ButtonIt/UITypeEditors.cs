/*
 * Property-grid editors for the shape, style and texture properties, each opening a dialog through
 * DialogBasedUITypeEditor. The style editor works on a deep copy, and the texture editor also
 * draws a small preview for its button. The style and texture editors return the original value
 * when the dialog is cancelled or no file is chosen.
 */
using System;
using System.Drawing.Design;

using DalvaLor.Apps.ButtonIt.StyleProperties;
using System.IO;
using DalvaLor.GUI.RadControls;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.Misc.Utilities;
using DalvaLor.Apps.ButtonIt.Dialogs;
using DalvaLor.Apps.ButtonIt.Styles;
using System.Drawing;
using DalvaLor.GUI;

namespace DalvaLor.Apps.ButtonIt
{
    namespace UITypeEditors
    {
        public class ShapeUITypeEditor : DialogBasedUITypeEditor
        {
            public override bool CanChangeProperties
            {
                get
                {
                    return true;
                }
            }
            public override object ShowDialog(object value)
            {

                ShapeSelector ssDef = new ShapeSelector();
                // The edited instance is passed as a renderer only if it implements
                // IShapeRenderer; otherwise the cast gives null.
                ShapeSelector.IShapeRenderer renderer = instance as ShapeSelector.IShapeRenderer;

                value = ShapeSelector.ChooseShape(renderer, (value as IButtonShape));

                return value;
            }
        }

        public class StyleUITypeEditor : DialogBasedUITypeEditor
        {
            #region UITypeEditor Members


            public override object ShowDialog(object value)
            {
                DockingStyleEditor editor = new DockingStyleEditor();

                // Editing a deep copy leaves the original style untouched when the dialog is
                // cancelled.
                editor.Style = (IStyle)DalvaLor.Misc.Utilities.ObjUtils.DeepCopy(value);

                if (editor.ShowDialog() == DialogResult.OK)
                    return editor.Style;
                else
                    return value;
            }

            #endregion
        }
        public class TextureUITypeEditor : DialogBasedUITypeEditor
        {
            #region UITypeEditor Members

            public override object ShowDialog(object value)
            {
                string startLocation = null;
                ImageFromDisk currentFile = (ImageFromDisk)value;
                if (currentFile != null)
                {
                    startLocation = currentFile.FileName;
                }
                else
                {
                    // With no current texture, browsing starts in an Images folder under the
                    // working directory.
                    startLocation = Path.Combine(Directory.GetCurrentDirectory(), "Images");
                }

                string selection = BrowseForImageDialog.ShowDialog(startLocation);
                // A null selection means nothing was chosen, so the current value is kept.
                if (selection != null)
                    value = new ImageFromDisk(selection);

                return value;
            }


            public override string NullifyText
            {
                get
                {
                    return "Remove Texture";
                }
            }

            public override Image MakeButtonImage(object curVal)
            {
                ImageFromDisk file = curVal as ImageFromDisk;
                if (file == null)
                    return null;

                // The preview is the image's top-left corner, clipped to at most 100 by 50 pixels,
                // with no scaling.
                int width = Math.Min(file.Image.Width, 100);
                int height = Math.Min(file.Image.Height, 50);


                Image returnImage = new Bitmap(width, height);

                Graphics g = Graphics.FromImage(returnImage);

                g.DrawImage(file.Image, 0, 0);

                return returnImage;

            }

            #endregion
        }

    }
}
