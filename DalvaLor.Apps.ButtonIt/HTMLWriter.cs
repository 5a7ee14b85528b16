/*
 * Exports the button layout as static HTML pages. SaveHtml saves the button images into an Images
 * subfolder and writes SM.js with the image extension filled in, then writes one page per button
 * instance. Each page lists every button in its onLoad preload call and places every button,
 * either as absolutely positioned divs or as a table whose grid is built from the buttons' edges.
 * Both layouts take positions from the LayoutControl given to the constructor and emit each image
 * through ImageRef, which fills the template loaded from the embedded ImageRef.txt.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using DalvaLor.IO.IOUtils;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.Apps.ButtonIt.Controls;
using DalvaLor.GUI.ScreenCapture;

namespace DalvaLor.Apps.ButtonIt
{
    public class HTMLWriter
    {
        /// <summary>
        /// Composite format template; ImageRef passes seven arguments in this order: button file
        /// name, button text, width, height, image extension, relative URL and spec file name.
        /// </summary>
        string imageRefString = FileUtils.GetEmbeddedTextResource("ImageRef.txt");
		private LayoutControl layoutControl;
		public HTMLWriter(LayoutControl layoutControl)
		{
            this.layoutControl = layoutControl;	
		}

        void ImageRef(StreamWriter writer, ButtonInstance bi, int width, int height)
        {
            writer.WriteLine(imageRefString, 
                    bi.BaseFileName,
                    bi.Spec.Text,
                    width,
                    height, 
                    AllSettings.Instance.ImageExtension,
                        bi.RelativeUrl,
                        bi.Spec.BaseFileName

            );
        }

        void WriteHtmlLayers(StreamWriter writer)
        {
            // Layers are numbered from 1 in ButtonInstances order, giving ids Layer1, Layer2 and
            // so on; all share z-index 1, and the NormalRectangle result sets both placement and
            // image size.
            int i = 1;
            foreach(ButtonInstance bi in AllSettings.Instance.ButtonInstances)
            {
                Rectangle r = layoutControl.NormalRectangle(bi);
                writer.WriteLine("<div id=\"Layer{0}\" style=\"position:absolute; width:{1}px; height:{2}px; z-index:1; left: {3}px; top: {4}px;\">", 
                                 i++, r.Width, r.Height, 
                                 r.Left, r.Top);
                ImageRef(writer, bi, r.Width, r.Height);
                writer.WriteLine("</div>");
            }
        }

        /// <summary>
        /// One grid cell of the table layout. A cell whose spans are both 0 lies inside another
        /// image's span and is not written; a cell with buttonInstance set is that button's
        /// top-left cell and carries its spans.
        /// </summary>
        class HtmlCell
        {
            public Rectangle rect;
            public Type type;
            public int rowSpan;
            public int colSpan;
            public ButtonInstance buttonInstance;
            public enum Type
            {
                Undetermined, SpunBySpace, SpunByImage, Image
            }
            public HtmlCell(Rectangle rect)
            {
                this.rect = rect;
                type = Type.Undetermined;
                rowSpan = 1;
                colSpan = 1;
            }
        }

        void WriteHtmlTable(StreamWriter writer)
        {
            // The well-organised program attempts to work out
            // how to fit the controls into a table
            // and/or divs, taking into account their postions.

            // Firstly, wor out pure grid that all controls fit into:
            ArrayList lefts = new ArrayList();
            ArrayList tops = new ArrayList();
            // Each distinct edge becomes a grid line; ArrayList.Contains compares the boxed ints
            // by value, so edges shared by aligned buttons appear once. Buttons that only touch
            // along an edge do not intersect under Rectangle.IntersectsWith, so adjacent buttons
            // pass the pairwise check.
            foreach(ButtonInstance bi in AllSettings.Instance.ButtonInstances)
            {

                Rectangle r = layoutControl.NormalRectangle(bi);
                if(!tops.Contains(r.Top))
                    tops.Add(r.Top);
                if(!tops.Contains(r.Bottom))
                    tops.Add(r.Bottom);
                if(!lefts.Contains(r.Left))
                    lefts.Add(r.Left);
                if(!lefts.Contains(r.Right))
                    lefts.Add(r.Right);
                foreach(ButtonInstance bi2 in AllSettings.Instance.ButtonInstances)
                {
                    Rectangle r2 = layoutControl.NormalRectangle(bi2);
                    if(r.IntersectsWith(r2) && bi != bi2)
                        throw new ApplicationException("Overlapping rectangles are not allowed when exporting using HTML table layouts");
                }
            }
            lefts.Sort();
            tops.Sort();

            Rectangle rr;

            // Now make a 2D table of them, containing cells that will hold the data:
            int maxHoriz = lefts.Count -1;
            int maxVert = tops.Count -1;
            // With n distinct lefts and m distinct tops the grid has n-1 columns and m-1 rows.
            // Example: buttons at (0,0,100,30) and (100,0,80,30) give lefts 0,100,180 and tops
            // 0,30, so a 2 by 1 table with columns 0-100 and 100-180.
            HtmlCell[,] table = new HtmlCell[maxHoriz,maxVert];
            int horizSize;
            int vertSize;
            for(horizSize = 0; horizSize < maxHoriz; horizSize++)
            {
                for(vertSize = 0; vertSize < maxVert; vertSize++)
                {
                    int left = (int)lefts[horizSize];
                    int right = (int)lefts[horizSize+1];
                    int top = (int)tops[vertSize];
                    int bottom = (int)tops[vertSize+1];

                    Rectangle r = Rectangle.FromLTRB(left, top, right, bottom);

                    table[horizSize, vertSize] = new HtmlCell(r);
                }
            }

            // Now, for each uttonInstance, cross refernce it to an HtmlCell 
            // and mark the contents of the cell as being an Image.
            foreach(ButtonInstance bi in AllSettings.Instance.ButtonInstances)
            {
                rr = layoutControl.NormalRectangle(bi);
                horizSize = 0;
                // Finds the column and row whose grid line equals the button's left and top edges;
                // both were added while collecting edges, so the exception is reached only if the
                // match is not below the last grid line.
                for(; horizSize < maxHoriz; horizSize++)
                    if(rr.X == (int)lefts[horizSize]) break;
                vertSize = 0;
                for(; vertSize < maxVert; vertSize++)
                    if(rr.Y == (int)tops[vertSize]) break;
                if(horizSize == maxHoriz || vertSize == maxVert)
                    throw new ApplicationException("Failed to identify cell!");
                // At this point, horizSize and vertSize holds the indexes of the 
                // point you're looking for.
                HtmlCell cell = table[horizSize, vertSize];
                cell.type = HtmlCell.Type.Image;
                cell.buttonInstance = bi;


                // Now correct the rowSpan and colSpan of the cell association with the Image,
                // and the belonging cells:
                int s = 1;
                // Counts grid columns until the grid line reaches the button's right edge: a
                // button from 0 to 180 over lefts 0,100,180 gets s = 2. Rows are counted the same
                // way into t.
                for(;rr.Right > (int)lefts[horizSize+s];s++);
                int t = 1;
                for(;rr.Bottom > (int)tops[vertSize+t];t++);

                int x; int y;
                // x walks rows and y walks columns; every covered cell except the top-left one
                // gets spans of 0 so the writing loop skips it.
                for(x = 0; x < t; x++)
                {
                    for(y = 0; y < s; y++)
                    {
                        if(x != 0 || y != 0)
                        {
                            // not the main cell ie. the one that'll be the active <TD> 
                            HtmlCell cell2 = table[horizSize + y, vertSize + x];
                            cell2.colSpan = 0;
                            cell2.rowSpan = 0;
                            cell2.type = HtmlCell.Type.SpunByImage;
                        }
                    }
                }

                cell.colSpan = s;
                cell.rowSpan = t;
            }

            // We now have to write out the body of the html table by
            // traversing the table:
            // each table[Width,Height] holds all the information we need
            // in the HtmlCell class address by each.
            writer.Write("<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"100%\" height=\"100%\"");
            // In table mode the background goes on the table element; in layer mode SaveHtml puts
            // it on body instead.
            if(AllSettings.Instance.Background != null)
                WriteBgStyle(writer);
            writer.WriteLine(">");
            {
                for(vertSize = 0; vertSize < maxVert; vertSize++)
                {
                    writer.WriteLine("<tr height=\"{0}\">", ((int)tops[vertSize+1] - (int)tops[vertSize]));
                    for(horizSize = 0; horizSize < maxHoriz; horizSize++)
                    {
                        HtmlCell hc = table[horizSize, vertSize];
                        // Cells with no button still produce an empty td, keeping the grid's
                        // column widths.
                        if(!(hc.rowSpan == 0 || hc.colSpan == 0))
                        {
                            string cols = hc.colSpan == 1 ? "" : "colspan=\""+hc.colSpan.ToString()+"\" ";
                            string row = hc.rowSpan == 1 ? "" : "rowspan=\""+hc.rowSpan.ToString()+"\" ";

                            writer.WriteLine("<td {0}{1}width=\"{2}\">", cols, row, hc.rect.Width);
                            if(hc.buttonInstance != null)
                                ImageRef(writer, hc.buttonInstance, hc.rect.Width, hc.rect.Height);
                            writer.WriteLine("</td>");
                        }
                    }
                    // Each row ends with one extra filler cell, and a filler row follows the last
                    // row.
                    writer.WriteLine("<td>&nbsp;</td>");
                    writer.WriteLine("</tr>");
                }
                writer.WriteLine("<tr><td colspan=*>&nbsp;</td></tr>");
                writer.WriteLine("</table>");
            }
         
        }


        void WriteBgStyle(StreamWriter writer)
        {
            // Refers to the background as Images/bg plus the current image extension;
            // TileBackground chooses repeat or no-repeat.
            writer.Write(" style=\"background-image:url(Images/bg{0}); background-repeat:{1}\"", AllSettings.Instance.ImageExtension, 
                AllSettings.Instance.TileBackground ? "repeat" : "no-repeat" );
        }

        /// <summary>
        /// Saves the images, the SM.js script and one HTML page per button
        /// to directory.
        /// </summary>
        /// <param name="directory">The directory to save the HTML to</param>
        public void SaveHtml(Form1 form1, string directory, bool useLayers)
        {
            string imageDir = Path.Combine(directory, "Images");
            Directory.CreateDirectory(imageDir);
            // Images are written first, so the Images folder exists before the empty-project check
            // below can throw.
            form1.SaveImages(imageDir, true);

            if(AllSettings.Instance.ButtonInstances.Count == 0)
                throw new ApplicationException("Nothing to save!");

            string jc = FileUtils.GetEmbeddedTextResource("SM.js");

            Stream jcFilePath = new FileStream(Path.Combine(directory, "SM.js"), FileMode.Create);
            StreamWriter jcWriter = new StreamWriter(jcFilePath);
            // Only the {extension} placeholder in the embedded script is substituted.
            jcWriter.WriteLine(jc.Replace("{extension}", AllSettings.Instance.ImageExtension));
            jcWriter.Flush();
            jcFilePath.Close(); 

            foreach(ButtonInstance bi in AllSettings.Instance.ButtonInstances)
            {
                // ImageRef writes this same RelativeUrl into the pages, so each page is saved at
                // the path the links point to.
                string filePath = Path.Combine(directory, bi.RelativeUrl);
                Stream theFileStream = new FileStream(filePath, FileMode.Create);
                StreamWriter writer = new StreamWriter(theFileStream);

                string jsHead = FileUtils.GetEmbeddedTextResource("HeadScript.txt");

                writer.WriteLine("<html><head>");
                writer.WriteLine("<title>{0}</title>", bi.Spec.PageTitle);
                // {pageName} becomes this button's spec file name, which together with the title
                // is what sets the pages apart.
                writer.WriteLine(jsHead.Replace("{pageName}", bi.Spec.BaseFileName));
                writer.Write("</head><body onLoad=\"SM_preloadButtons(");
                bool first = true;
                foreach(ButtonInstance bi_ in AllSettings.Instance.ButtonInstances)
                {
                    // Writes quoted name pairs, button file name then spec file name, for every
                    // button; first suppresses the comma before the first pair.
                    if(!first)writer.Write(",");first=false;
                    writer.Write("'" + bi_.BaseFileName + "','" + bi_.Spec.BaseFileName + "'");
                }
                writer.Write(")\"");

                if(AllSettings.Instance.Background != null)
                {
                    if(useLayers) WriteBgStyle(writer);
                }

                writer.WriteLine(">");

                // This is where the images will be added:
                if(useLayers)
                {
                    WriteHtmlLayers(writer);
                }
                else
                {
                    WriteHtmlTable(writer);
                }

                writer.WriteLine("</body>");
                writer.WriteLine("</html>");
                writer.Flush();

                theFileStream.Close();
            }
        }
    }
}
