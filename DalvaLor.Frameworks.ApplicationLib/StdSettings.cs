using System;
using DalvaLor.Misc.Utilities;
using DalvaLor.IO.SerializationUtils;

namespace DalvaLor.Frameworks.ApplicationLib
{
	/// <summary>
	/// Application-wide settings with a shared instance and a blank template.
	/// </summary>
	[Serializable]
		public class StdSettings
	{
		/// <summary>
		/// Blank template settings copied when a fresh instance is needed
		/// </summary>
		static StdSettings blankSettings = null;

		/// <summary>
		/// Native class instance of this StdSettings object
		/// </summary>
		static StdSettings instance = null;

		/// <summary>
		/// Access to BlankSettings
		/// </summary>
		public static StdSettings BlankSettings
		{
			get
			{
				return blankSettings;
			}
			set
			{
				blankSettings = value;
			}
		}

		/// <summary>
		/// Reference to the shared StdSettings object instance.
		/// 
		/// Also checks that the static instance is set. If not, copies
		/// Blank settings and throws error if Blank settings isn't set.
		/// </summary>
		public static StdSettings Instance
		{
			get
			{
				if (instance == null)
				{
					if (blankSettings == null)
						throw new ApplicationException("No blank settings to copy!");
					
					// The shared instance is created lazily from a deep copy, so changes to it
					// never touch the blank template.
					instance = ObjUtils.DeepCopy(blankSettings) as StdSettings;
				}
				
				return instance;
			}
			set
			{
				instance = value;
			}
		}
		
		/// <summary>
		/// Loads the shared instance from a serialized file.
		/// </summary>
		/// <param name="fileName">The file to load from</param>
		public static void Load ( string fileName )
		{
			// If the file does not hold a StdSettings, instance becomes null. The next Instance
			// read then rebuilds it from the blank template, or throws if there is none.
			instance = Serialize.Load(fileName) as StdSettings;
		}
		
		/// <summary>
		/// Used to destroy the static StdSettings.Instance reference
		/// and copy the BlankSettings ref if it's set. It throws an
		/// exception if BlankSettings isn't set. Use this the first
		/// time you load a file or set the reference in a signal
		/// handler or something.
		/// </summary>
		public static void Clear()
		{
			if (blankSettings == null)
				throw new ApplicationException("No blank settings to copy!");
			
			// Unlike Instance, this always replaces an existing instance. It throws before
			// touching instance if there is no template.
			instance = ObjUtils.DeepCopy(blankSettings) as StdSettings;
		}
	}
}
