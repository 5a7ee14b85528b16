using System.ComponentModel;
using System.Drawing;
using DalvaLor.GUI.RadControls;

namespace DalvaLor.Apps.ButtonIt.StyleProperties
{
	/// <summary>
	/// Interface for the post-processors - they take a single
	/// finished image, and after applying the styles, apply a filter
	/// or effect, or scale the image, or whatever.
	/// </summary>
    [TypeConverter(typeof(ExpandableInterfaceConverter))]
    [ExpandInline]
	public interface IPostProcessor
	{
        Bitmap Process(Bitmap bmp);
        /// <summary>
        /// Should report the size Process will return for an image of origSize, so sizes can be
        /// planned before processing.
        /// </summary>
        Size AdjustedSize(Size origSize);
    }
}
