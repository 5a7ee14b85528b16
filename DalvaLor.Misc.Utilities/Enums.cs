/*
 * Declares shared GUI types: a selection and mouse-over state enum, a layout-constraint interface,
 * and a parameterless void delegate.
 */
using System;

namespace DalvaLor.Misc.Utilities
{
	public enum GuiState
	{
		/// <summary>
		/// Being first, this is zero, so it is the default GuiState value.
		/// </summary>
		Undefined,
		Unselected,
		UnselectedMouseOver,
		Selected,
		SelectedMouseOver
	}

    public interface ILayoutConstrainer
    {
        System.Drawing.Size  AttemptResize (Object obj, System.Drawing.Size desiredSize);
        System.Drawing.Point AttemptMove   (Object obj, System.Drawing.Point desiredPos);
    }

    public delegate void VoidParamterlessDelegate();
}
