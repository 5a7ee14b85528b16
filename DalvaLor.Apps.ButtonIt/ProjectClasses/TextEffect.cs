using System;

namespace DalvaLor.Apps.ButtonIt.ProjectClasses
{
    /// <summary>
    /// The style of the text on the button.
    /// </summary>
    [Serializable]
    public enum TextEffect
    {
        /// <summary>
        /// Serializable, so renaming or reordering members can change how stored values load.
        /// </summary>
        Normal,
        DropShadow,
        Etched,
        Emboss,
        NoColEmboss,
        Metallic
    }
}
