/*
 * Exposes one shared ResX instance backed by settings.xml; the private constructor forces all
 * access through Instance.
 */
using DalvaLor.Misc.Utilities;

namespace DalvaLor.Apps.ButtonIt
{
	public class ResXSettings : ResX
	{
        private static ResXSettings instance = new ResXSettings();

        public static ResXSettings Instance
        {
            get
            {
                return instance;
            }
        }

		private ResXSettings() : base("settings.xml", false)
		{
		}
	}
}
