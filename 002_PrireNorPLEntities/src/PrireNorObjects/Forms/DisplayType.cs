namespace PrireNor.PL.Entities.PrireNorObjects.Forms
{
    /// <summary>
    /// Enumeration of the diferents visibilities to a form display item
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// Values start at 1; a zero value of this type names no display mode.
        /// </summary>
        Both = 1, // Visible label and value
        Label = 2, // Visible just label
        Value = 3, // Visible just value
        Reversed = 4, // Visible label and value in reverse format
        Vertical = 5 // Visible label and value vertically
    }
}
