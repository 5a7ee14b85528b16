/*
 * Contract for a control that exposes its items as an IList.
 */
using System.Collections;

namespace DalvaLor.GUI.GenericControls.Interfaces
{
	public interface IListControl
	{
		IList Items{get;}
	}
}
