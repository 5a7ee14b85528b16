namespace DalvaLor.Apps.ButtonIt.Styles
{
    /// <summary>
    /// The different edge types that can be applied to buttons and
    /// content surfaces.
    /// </summary>
    public enum EdgeType
    {
        /// <summary>
        /// Used by both buttons and content surfaces, so a change here affects both.
        /// </summary>
        NormalCurve,
        ReverseCurve,
        Straight
    }
}
