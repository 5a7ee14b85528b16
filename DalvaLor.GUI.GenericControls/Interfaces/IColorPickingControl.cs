using System.Drawing;

namespace DalvaLor.GUI.GenericControls.Interfaces
{
	/// <summary>
	/// Summary description for IColorPickingControl.
	/// </summary>
	public interface IColorPickingControl
	{
		/// <summary>
		/// Read or set the colour the control currently shows.
		/// </summary>
		Color Colour{get;set;}
	}
}
