/*
 * Gives lazily created shared access to settings kept in the plain file AppSettings.resx, outside
 * isolated storage.
 */
namespace DalvaLor.Misc.Utilities
{
	public class AppSettings : ResX
	{
		private static AppSettings instance = null;
		public static AppSettings Instance
		{
			get
			{
				if(instance == null)
					instance = new AppSettings();
				return instance;
			}
		}
	
		public AppSettings() : base("AppSettings.resx", false)
		{
		}
	}
}
