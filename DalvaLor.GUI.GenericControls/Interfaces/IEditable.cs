using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Interfaces
{
	/// <summary>
	/// Summary description for IEditable.
	/// </summary>
	public interface IEditable
	{
		/// <summary>
		/// GetEditControl supplies the editing UI. UpdateTarget writes the edits back.
		/// </summary>
		Control GetEditControl();
		void UpdateTarget();
	}
}
