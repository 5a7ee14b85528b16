using System.Drawing;
using System.Drawing.Drawing2D;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    /// <summary>
    /// An oval whose left end is cut straight: square on the left, a half disc on the right.
    /// </summary>
    public partial class OvalCutLeftButton
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            // One height of width makes room for the single round end, plus the margin on the
            // straight side.
            result.TotalWidth = width + height + 5 + addedBorderX * 2;
            result.TotalHeight = height + 5 + addedBorderY * 2;
            // Winding fill keeps the overlap of the rectangle and the pie filled.
            result.path.FillMode = FillMode.Winding;
            result.path.StartFigure();
            result.path.AddRectangle(new Rectangle(0, 0,
                                                   result.TotalWidth - result.TotalHeight / 2,
                                                   result.TotalHeight - 1));
            result.path.AddPie(result.TotalWidth - result.TotalHeight - 1, 0,
                               result.TotalHeight, result.TotalHeight,
                               270, 180);
            result.path.CloseFigure();
            AfterGetParams(result);
            return result;
        }
    }

    /// <summary>
    /// An oval whose right end is cut straight: a half disc on the left, square on the right.
    /// </summary>
    public partial class OvalCutRightButton
    {
        public override ShapeParams GetParams(int width, int height,
                                              int addedBorderX,
                                              int addedBorderY)
        {
            ShapeParams result = new ShapeParams();
            result.path = new GraphicsPath();
            result.TotalWidth = width + height + 5 + addedBorderX * 2;
            result.TotalHeight = height + 5 + addedBorderY * 2;
            result.path.FillMode = FillMode.Winding;
            result.path.StartFigure();
            result.path.AddRectangle(new Rectangle(result.TotalHeight / 2, 0,
                                                   result.TotalWidth - result.TotalHeight / 2 - 1,
                                                   result.TotalHeight - 1));
            result.path.AddPie(0, 0, result.TotalHeight,
                               result.TotalHeight, 90, 180);
            result.path.CloseFigure();
            AfterGetParams(result);
            return result;
        }
    }
}
