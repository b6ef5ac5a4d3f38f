namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Define the Link Type
    /// </summary>
    public enum LinkType
    {
        /// <summary>
        /// None side link
        /// </summary>
        None = 0,

        /// <summary>
        /// Right side link
        /// </summary>
        Right = 1,

        /// <summary>
        /// Left side link
        /// </summary>
        Left = 2
    }
}
