namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Modos de usuario definidos.
    /// </summary>
    public enum UserMode
    {
        /// <summary>
        /// Explicit values keep a stored mode mapping to the same member.
        /// </summary>
        Basic = 0,
        Advanced = 1
    }
}
