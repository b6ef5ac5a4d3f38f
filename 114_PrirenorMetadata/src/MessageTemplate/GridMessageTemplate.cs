namespace Prirenor.Metadata.MessageTemplate
{
    /// <summary>
    /// The data of one grid placed in a message template.
    /// </summary>
    public class GridMessageTemplate
    {
        /// <summary>The grid's columns, in the order the grid shows them.</summary>
        public System.Collections.Generic.List<GridColumnMessageTemplate> Columns { get; set; } = new System.Collections.Generic.List<GridColumnMessageTemplate>();
    }
}
