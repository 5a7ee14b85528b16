using DalvaLor.Misc.Utilities;

namespace DalvaLor.GUI.GenericControls
{
	///<summary>
	/// Provides access to localised strings. Do not use this class
	/// if you want to handle string localisation yourself.
	///</summary>
	public class UserConf
	{
		///<summary>
		/// Gets the Instance that is being used to obtain
		/// the text for the library.
		///</summary>
		public static ResX Instance
		{
			get
			{
				return instance;
			}
		}
		/// <summary>
		/// Created once when the class is first used and shared by every control in the library.
		/// </summary>
		private static ResX instance = new ResX("GenericControls.resx");
	
	}
}
