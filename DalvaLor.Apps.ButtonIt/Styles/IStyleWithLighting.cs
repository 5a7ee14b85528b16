/*
 * Styles that build a LitScene from a content bitmap implement this.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DalvaLor.Drawing.ImageUtils;

namespace DalvaLor.Apps.ButtonIt.Styles
{
	public interface IStyleWithLighting
	{
        LitScene MakeScene(Bitmap content);
	}
}
