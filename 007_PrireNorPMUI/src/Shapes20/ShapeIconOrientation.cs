namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Defines the o possible orientation for a shape icon
    /// </summary>
    public enum ShapeIconOrientation
    {
        /// <summary>
        /// Positions icon in the left side of the shape
        /// </summary>
        Left,
        /// <summary>
        /// Positions icon in the right side of the shape
        /// </summary>
        Right,
        /// <summary>
        /// Positions icon in the top
        /// </summary>
        Top,
        /// <summary>
        /// Positions icon in the bottom
        /// </summary>
        Bottom,
        /// <summary>
        /// Positions icon in the top left corner
        /// </summary>
        TopLeft,
        /// <summary>
        /// Positions icon in the  top right corner
        /// </summary>
        TopRight,
        /// <summary>
        /// Positions icon in the bottom left corner
        /// </summary>
        BottomLeft,
        /// <summary>
        /// Positions icon in the bottom right corner
        /// </summary>
        BottomRight
    }
}
