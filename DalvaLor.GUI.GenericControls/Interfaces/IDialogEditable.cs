/*
 * Extends IEditable with what a dialog host reads: the confirmation messages, the tokens that
 * suppress those confirmations, and a title.
 */
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Interfaces
{
	/// <summary>
	/// Summary description for IDialogEditable.
	/// </summary>
	public interface IDialogEditable : IEditable
	{
		string ConfirmOkText{get;}
		string ConfirmCancelText{get;}
		string SuppressConfirmCancelToken{get;}
		string SuppressConfirmOkToken{get;}
		string DialogTitle{get;}
	}
}
