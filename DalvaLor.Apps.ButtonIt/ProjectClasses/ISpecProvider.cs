namespace DalvaLor.Apps.ButtonIt.ProjectClasses
{
	/// <summary>
	/// Interface that specifies an object has a ButtonSpec.
	/// </summary>
	public interface ISpecProvider
	{
		/// <summary>
		/// Only a getter is required; this interface never replaces the spec.
		/// </summary>
		ButtonSpec Spec{get;}
    }
}
