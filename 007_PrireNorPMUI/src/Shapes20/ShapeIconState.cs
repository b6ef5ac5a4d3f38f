namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Defines the states for a shape icon
    /// </summary>
    public enum ShapeIconState
    {
        /// <summary>
        /// The icon has no mouse over
        /// </summary>
        Normal,
        /// <summary>
        /// The icon has mouse over
        /// </summary>
        Over
    }
}
