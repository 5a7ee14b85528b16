/*
 * Supplies a colour fill for a style as a bitmap of whatever size the caller asks for.
 */
using System.ComponentModel;
using System.Drawing;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.GUI.RadControls;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
    [TypeConverter(typeof(ExpandableInterfaceConverter))]
    [ExpandInline]
    public interface IColourer
    {
        Bitmap GetColourBitmap(Size size);
    }
}
