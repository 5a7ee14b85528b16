/*
 * Draws content into a given path and reports its geometry: an offset for the path, extra size
 * needed, and measured bounds for a path.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using DalvaLor.Apps.ButtonIt.ProjectClasses;
using DalvaLor.GUI.RadControls;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
	[TypeConverter(typeof(ExpandableInterfaceConverter))]
    [ExpandInline]
    public interface IContentRenderer
    {
        void RenderContent(Graphics graphics, GraphicsPath contentPath);
        Point PathOffset();
        Size AdditionalSize();
        Rectangle Measure(GraphicsPath contentPath);
    }
}
