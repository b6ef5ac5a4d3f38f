namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Represents an element with graphical properties.
    /// </summary>
    public interface IGraphicalElement :IElement
    {
        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        GraphicalProperties DefaultGraphicalProperties { get; }

        /// <summary>
        /// Gets or sets the graphical properties of the element.
        /// </summary>
        GraphicalProperties GraphicalProperties { get; set; }
    }
}
