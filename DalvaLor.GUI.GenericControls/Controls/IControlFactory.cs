using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Summary description for IControlFactory.
	/// </summary>
	public interface IControlFactory
	{			
		/// <summary>
		/// Builds the buttons that shared editors use, so callers can supply their own look.
		/// </summary>
		Button MakeEditButton();
		Button MakeRecurseButton();
		Button MakeSaveButton();
		Button MakeLoadButton();
	}
}
