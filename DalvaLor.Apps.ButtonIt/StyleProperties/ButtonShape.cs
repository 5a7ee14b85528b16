/*
 * Defines the outlines a button can take. Each GetParams override here takes a content size and a
 * border for each side, and sizes the button, usually with fixed padding. It then builds a
 * GraphicsPath inside a TotalWidth x TotalHeight box starting at 0,0 and calls AfterGetParams,
 * which shears the path and shifts it back to non-negative coordinates. ShapeParams carries the
 * result: the path, the matrix used and the final totals, whose setters clamp them to at least 1.
 * Rounded shapes read four corner sizes from RoundnessParms, which the property grid edits through
 * a drop-down RoundnessControl.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using DalvaLor.IO.SerializationUtils;

using DalvaLor.GUI.RadControls;
using DalvaLor.GUI.GenericControls;
using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    /// <summary>
    /// Result of GetParams. The matrix starts as identity and collects the shear and shift applied
    /// to the path.
    /// </summary>
    [Versionable]
    public class ShapeParams
    {
        /// <summary>
        /// Outline in final button coordinates once AfterGetParams has run.
        /// </summary>
        public GraphicsPath path;
        public Rectangle centreText = Rectangle.Empty;
        public Matrix transformationMatrix = new Matrix();
        int totalWidth;
        int totalHeight;

        public int TotalWidth
        {
            get
            {
                return totalWidth;
            }
            set
            {
                // Zero or negative values are stored as 1, so setting -3 yields 1.
                totalWidth = value > 0 ? value : 1;
            }
        }

        public int TotalHeight
        {
            get
            {
                return totalHeight;
            }
            set
            {
                // Same clamp as TotalWidth.
                totalHeight = value > 0 ? value : 1;
            }
        }
    }

    /// <summary>
    /// Abstract base holding the shear amounts and the post-processing step that GetParams
    /// overrides run after building their path.
    /// </summary>
    [Serializable, ExpandInline, Versionable,
     TypeConverter(typeof(ExpandableInterfaceConverter))]
    public abstract class IButtonShape
    {
        /// <summary>
        /// Horizontal shear factor, under which each point moves right by shearX times its y.
        /// </summary>
        float shearX = 0;
        /// <summary>
        /// Vertical shear factor, passed to Matrix.Shear together with shearX.
        /// </summary>
        float shearY = 0;

        /// <summary>
        /// The track bar limits edits to -2..2; at 1, a 30-pixel-tall button leans 30 pixels
        /// sideways.
        /// </summary>
        [FloatTrackBarUITypeEditor.FloatTrackBar(-2, 2),
         Editor(typeof(FloatTrackBarUITypeEditor),
               typeof(System.Drawing.Design.UITypeEditor)),
         Category("Misc"), DisplayName("Shear X")]
        public float ShearX
        {
            get
            {
                return shearX;
            }
            set
            {
                shearX = value;
            }
        }

        /// <summary>
        /// Hashes by concrete type only, so every shape of the same class hashes alike whatever its
        /// shear or roundness.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        /// <summary>
        /// Builds the shape around a content area of width x height, with the given border added on
        /// each side.
        /// </summary>
        public abstract ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY);

        /// <summary>
        /// Must come last in GetParams, once the path is complete, because it transforms the path
        /// in place.
        /// </summary>
        protected void AfterGetParams(ShapeParams parms)
        {
            PerformTransformations(parms);
        }

        /// <summary>
        /// Shears the four corners of the unsheared box, takes their bounding box, shifts the
        /// matrix so that box starts at 0,0 and stores its size as the new totals. For example, a
        /// 100x40 box with shearX -0.5 moves the bottom corners to x -20 and 80. That gives left
        /// -20 and right 100, so the totals become 120x40 and the path moves 20 pixels right.
        /// </summary>
        protected virtual void PerformTransformations(ShapeParams parms)
        {
            parms.transformationMatrix.Shear(shearX, shearY);
            Point[] points = new Point[]
            {
                new Point(0,0),
                new Point(parms.TotalWidth,0),
                new Point(0,parms.TotalHeight),
                new Point(parms.TotalWidth,parms.TotalHeight),
            };
            parms.transformationMatrix.TransformPoints(points);
            int left = int.MaxValue, right = int.MinValue,
                top = int.MaxValue, bottom = int.MinValue;
            for (int i = 0; i < 4; i++)
            {
                left = Math.Min(left, points[i].X);
                right = Math.Max(right, points[i].X);
                top = Math.Min(top, points[i].Y);
                bottom = Math.Max(bottom, points[i].Y);
            }
            parms.transformationMatrix.Translate(-left, -top);
            parms.TotalWidth = right - left;
            parms.TotalHeight = bottom - top;
            // Applies the combined shear and shift to the path in place.
            parms.path.Transform(parms.transformationMatrix);
        }
    }

    /// <summary>
    /// Rectangle whose four corners are each rounded by an elliptical arc sized from Roundness.
    /// </summary>
    [PostDeserialise("PostDeserialise"),Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class RoundedRectangleButton : IButtonShape
    {
        [Editor(typeof(RoundnessUITypeEditor),
               typeof(System.Drawing.Design.UITypeEditor)),
         Category("Misc"), DisplayName("Corner Roundness")]
        public RoundnessParms Roundness
        {
            get
            {
                return roundness;
            }
            set
            {
                roundness = value;
            }
        }

        /// <summary>
        /// Sizes for each corner: a Size gives the width and height of the ellipse whose quarter
        /// forms that corner.
        /// </summary>
        [Versionable, Serializable]
        public class RoundnessParms
        {
            public Size topLeft;
            public Size topRight;
            public Size bottomLeft;
            public Size bottomRight;

            /// <summary>
            /// Uses equal width and height, so SetAll(15) makes every corner a quarter of a 15x15
            /// ellipse.
            /// </summary>
            public void SetAll(int size)
            {
                SetAll(new Size(size, size));
            }

            public void SetAll(Size size)
            {
                topLeft = size;
                topRight = size;
                bottomLeft = size;
                bottomRight = size;
            }
        }

        /// <summary>
        /// Starts with all four corners at 0x0, so a new shape draws square corners until Roundness
        /// is set.
        /// </summary>
        RoundnessParms roundness = new RoundnessParms();


        /// <summary>
        /// Loaded data without a roundness object gets 15x15 corners, unlike the square corners of
        /// a new instance.
        /// </summary>
        public void PostDeserialise()
        {
            if (roundness == null)
            {
                roundness = new RoundnessParms();
                roundness.SetAll(new Size(15, 15));
            }
        }

        /// <summary>
        /// Property-grid editor that shows a RoundnessControl and converts between it and
        /// RoundnessParms.
        /// </summary>
        public class RoundnessUITypeEditor : RealTimeDropDownUITypeEditor
        {
            public override Type AttributeType
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// Builds a new RoundnessParms from the control's four corners instead of changing the
            /// current one, so the property setter receives a distinct object.
            /// </summary>
            public override object GetValue(Control c)
            {
                DalvaLor.Apps.ButtonIt.Controls.RoundnessControl roundness
                    = c as DalvaLor.Apps.ButtonIt.Controls.RoundnessControl;
                RoundnessParms result = new RoundnessParms();
                result.topLeft = roundness.TopLeft;
                result.topRight = roundness.TopRight;
                result.bottomLeft = roundness.BottomLeft;
                result.bottomRight = roundness.BottomRight;
                return result;
            }

            /// <summary>
            /// Copies the current corners from curval, expected to be a RoundnessParms, into a
            /// 250x60 control. It also forwards the control's ShapeChanged event to ValueChanged,
            /// so edits are reported as they happen.
            /// </summary>
            public override Control MakeControl(Attribute attribute, object curval)
            {
                DalvaLor.Apps.ButtonIt.Controls.RoundnessControl roundness
                    = new DalvaLor.Apps.ButtonIt.Controls.RoundnessControl();
                RoundnessParms parm = curval as RoundnessParms;
                roundness.TopLeft = parm.topLeft;
                roundness.TopRight = parm.topRight;
                roundness.BottomLeft = parm.bottomLeft;
                roundness.BottomRight = parm.bottomRight;
                roundness.ShapeChanged += ValueChanged;
                roundness.Size = new Size(250, 60);
                roundness.Name = propertyInfo.Name;
                return roundness;
            }
        }

        /// <summary>
        /// Traces the outline clockwise from the top edge: top line, top-right arc, right line,
        /// bottom-right arc, bottom line, bottom-left arc, left line, top-left arc, then closes the
        /// figure. Each line is inset at both ends by the neighbouring corners' sizes. Each arc
        /// sweeps 90 degrees of an ellipse whose box has that corner's size and sits in that
        /// corner.
        /// </summary>
        public static void AddRoundedRect(GraphicsPath gp, Rectangle rect,
                                          int tlRadiusX, int tlRadiusY,
                                          int trRadiusX, int trRadiusY,
                                          int blRadiusX, int blRadiusY,
                                          int brRadiusX, int brRadiusY)
        {
            int left = rect.Left;
            int top = rect.Top;
            int wid = rect.Width;
            int hgt = rect.Height;
            gp.AddLine(left + tlRadiusX, top, left + wid - trRadiusX, top);
            // A corner gets an arc only when both of its sizes are positive; the same test guards
            // the other three corners.
            if (trRadiusX > 0 && trRadiusY > 0)
            {
                gp.AddArc(left + wid - trRadiusX, top,
                          trRadiusX, trRadiusY, 270, 90);
            }
            gp.AddLine(left + wid, top + trRadiusY, left + wid, top + hgt - brRadiusY);
            if (brRadiusX > 0 && brRadiusY > 0)
            {
                gp.AddArc(left + wid - brRadiusX, top + hgt - brRadiusY,
                          brRadiusX, brRadiusY, 0, 90);
            }
            gp.AddLine(left + wid - brRadiusX, top + hgt, left + blRadiusX, top + hgt);
            if (blRadiusX > 0 && blRadiusY > 0)
            {
                gp.AddArc(left, top + hgt - blRadiusY,
                          blRadiusX, blRadiusY, 90, 90);
            }
            gp.AddLine(left, top + hgt - blRadiusY, left, top + tlRadiusY);
            if (tlRadiusX > 0 && tlRadiusY > 0)
            {
                gp.AddArc(left, top, tlRadiusX, tlRadiusY, 180, 90);
            }
            gp.CloseFigure();
        }

        /// <summary>
        /// Applies this shape's Roundness to all four corners.
        /// </summary>
        public void AddRoundedRect(GraphicsPath gp, Rectangle rect)
        {
            AddRoundedRect(gp, rect,
                           roundness.topLeft.Width, roundness.topLeft.Height,
                           roundness.topRight.Width, roundness.topRight.Height,
                           roundness.bottomLeft.Width, roundness.bottomLeft.Height,
                           roundness.bottomRight.Width, roundness.bottomRight.Height
                          );
        }

        /// <summary>
        /// Adds 5 pixels of padding plus the border on both sides. The rectangle is one pixel
        /// smaller than the totals so its right and bottom edges land on the last pixel. For
        /// example, 80x20 content with a 3-pixel border gives 91x31 totals and a 90x30 rectangle.
        /// </summary>
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            result.TotalWidth = width + 5 + addedBorderX * 2;
            result.TotalHeight = height + 5 + addedBorderY * 2;
            this.AddRoundedRect(result.path,
                                new Rectangle(0, 0, result.TotalWidth - 1,
                                              result.TotalHeight - 1));
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            // Text the property grid shows for this shape choice; the other shapes' ToString
            // overrides play the same role.
            return "Rounded Rectangle";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class OvalButton : IButtonShape
    {
        /// <summary>
        /// Builds a stadium: a rectangle between two half-discs whose diameter is the full height.
        /// The width gains twice the content height to make room for the rounded ends. For example,
        /// 60x20 content with no border gives totals of 100x25, a rectangle from x 12 spanning 75,
        /// a left half-disc in 0..25 and a right one starting at x 74.
        /// </summary>
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            result.TotalWidth = width + height * 2 + addedBorderX * 2;
            result.TotalHeight = height + 5 + addedBorderY * 2;
            // Winding fill makes the overlapping rectangle and pies fill as one region; under the
            // alternate rule the overlaps would be left unfilled.
            result.path.FillMode = FillMode.Winding;
            result.path.StartFigure();
            result.path.AddRectangle(new Rectangle(result.TotalHeight / 2, 0,
                                                   result.TotalWidth - result.TotalHeight,
                                                   result.TotalHeight));
            // The pie from 90 through 270 degrees is the left half of the circle; the right pie
            // sweeps from 270 through 450.
            result.path.AddPie(0, 0, result.TotalHeight,
                               result.TotalHeight, 90, 180);
            result.path.AddPie(result.TotalWidth - result.TotalHeight - 1, 0,
                               result.TotalHeight, result.TotalHeight,
                               270, 180);
            result.path.CloseFigure();
            AfterGetParams(result);
            return result;
        }
        public override string ToString()
        {
            return "Oval";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class RectangleButton : IButtonShape
    {
        /// <summary>
        /// Same sizing as the rounded rectangle, but with square corners and no arcs.
        /// </summary>
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            result.TotalWidth = width + 5 + addedBorderX * 2;
            result.TotalHeight = height + 5 + addedBorderY * 2;
            result.path.AddRectangle(new Rectangle(0, 0, result.TotalWidth - 1,
                                                   result.TotalHeight - 1));
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            return "Rectangle";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public partial class OvalCutLeftButton : IButtonShape
    {
        public override string ToString()
        {
            return "Oval Cut Left";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public partial class OvalCutRightButton : IButtonShape
    {
        public override string ToString()
        {
            return "Oval Cut Right";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class EllipticalButton : IButtonShape
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();

            // Adds 20 pixels to the width and 30 to the height, plus the border on both sides,
            // before fitting the ellipse inside the totals.
            result.TotalWidth = width + 20 + addedBorderX * 2;
            result.TotalHeight = height + 30 + addedBorderY * 2;
            result.path.AddEllipse(0, 0, result.TotalWidth - 1,
                                   result.TotalHeight - 1);
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            return "Ellipse";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class OctagonButton : IButtonShape
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            result.TotalWidth = width + 10 + addedBorderX * 2;
            result.TotalHeight = height + 15 + addedBorderY * 2;
            int hgt = result.TotalHeight;
            int left = 0, right = result.TotalWidth - 1;
            int top = 0, bottom = result.TotalHeight - 1;
            //this octagon is an octagon inscribed in a square that is cut at
            //a forty five degree angle in the corners
            double sqrt2 = Math.Sqrt(2);
            // Cut length for a regular octagon in a square of side hgt: each cut leg is
            // side/(2+√2), which makes the straight edges as long as the diagonals. A height of 45
            // gives 45/3.414 = 13.2, truncated to 13. Only the height is used, so a wide button
            // keeps 45-degree cuts but has longer top and bottom edges.
            int offset = (int)(hgt / (sqrt2 + 2));
            // Vertices run clockwise from the left end of the top edge.
            result.path.AddPolygon(new Point[]{new Point(left + offset, top),
                                               new Point(right - offset, top),
                                               new Point(right, top + offset),
                                               new Point(right, bottom - offset),
                                               new Point(right - offset, bottom),
                                               new Point(left + offset, bottom),
                                               new Point(left, bottom-offset),
                                               new Point(left, top + offset)
                                              });
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            return "Octagon";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class HexagonButton : IButtonShape
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            result.TotalWidth = width + 10 + addedBorderX * 2;
            result.TotalHeight = height + 15 + addedBorderY * 2;
            int hgt = result.TotalHeight;
            int left = 0, right = result.TotalWidth - 1;
            int top = 0, bottom = result.TotalHeight - 1;
            // Fixed 10-pixel indent for the slanted sides, whatever the size. For example, 80x20
            // content with no border gives totals of 90x35 and points (10,0), (79,0), (89,17),
            // (79,34), (10,34), (0,17).
            int offset = 10;
            result.path.AddPolygon(new Point[]{new Point(left+offset, top),
                                              new Point(right-offset, top),
                                              new Point(right, top+hgt/2),
                                              new Point(right-offset, bottom),
                                              new Point(left+offset, bottom),
                                              new Point(left, top+hgt/2)
                                             });
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            return "Hexagon";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class BumpyButton : IButtonShape
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            result.TotalWidth = width + 10 + addedBorderX * 2;
            result.TotalHeight = height + 15 + addedBorderY * 2;
            int hgt = result.TotalHeight;
            // Same eight points as the octagon, but inset 2 pixels on each side.
            int left = 2, right = result.TotalWidth - 2;
            int top = 2, bottom = result.TotalHeight - 2;
            double sqrt2 = Math.Sqrt(2);
            int offset = (int)(hgt / (sqrt2 + 2));
            // AddClosedCurve draws a smooth closed cardinal spline through the points, so the cut
            // corners become rounded and the straight edges bow.
            result.path.AddClosedCurve(new Point[]{new Point(left + offset, top),
                                                   new Point(right - offset, top),
                                                   new Point(right, top + offset),
                                                   new Point(right, bottom - offset),
                                                   new Point(right - offset, bottom),
                                                   new Point(left + offset, bottom),
                                                   new Point(left, bottom-offset),
                                                   new Point(left, top + offset)
                                                  });
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            return "Bumpy";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class RoundedSquareButton : RoundedRectangleButton
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            // The square's side is the larger bordered dimension, with no extra padding; 80x20
            // content with a 3-pixel border gives max(86, 26) = 86.
            int max = Math.Max(width + addedBorderX * 2, height + addedBorderY * 2);
            result.TotalWidth = result.TotalHeight = max;
            this.AddRoundedRect(result.path, new Rectangle(0, 0, result.TotalWidth - 1,
                                                           result.TotalHeight - 1));
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            return "Rounded Square";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class SquareButton : RoundedSquareButton
    {
        public SquareButton()
        {
            // Sets every corner to 0x0 so the rounded-square outline gets sharp corners. Roundness
            // already exists here because the inherited field initialiser runs before this body.
            Roundness.SetAll(0);
        }

        public override string ToString()
        {
            return "Square";
        }
    }

    [Versionable,
     TypeConverter(typeof(ExpandableObjectConverter))]
    public class CircularButton : IButtonShape
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            // Uses the same square sizing as the rounded square, so the ellipse drawn in that
            // square is a circle.
            int max = Math.Max(width + addedBorderX * 2, height + addedBorderY * 2);
            result.TotalWidth = result.TotalHeight = max;
            result.path.AddEllipse(0, 0, result.TotalWidth - 1, result.TotalHeight - 1);
            AfterGetParams(result);
            return result;
        }

        public override string ToString()
        {
            return "Circle";
        }
    }
}
