using System;

namespace DalvaLor.Apps.ButtonIt.ProjectClasses
{
    /// <summary>
    /// Identifies which version of the image the
    /// button operates on
    /// </summary>
    [Serializable]
	public enum Bpp
	{
        /// <summary>
        /// Serializable, so renaming or reordering members can change how stored values load.
        /// </summary>
        Eight,
        TwentyFour
	}
}
