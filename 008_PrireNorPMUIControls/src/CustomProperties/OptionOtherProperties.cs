namespace PrireNor.PM.UI.Controls.CustomProperties
{
    /// <summary>
    /// Defines the editors available for other properties.
    /// </summary>
    public enum OptionOtherProperties
    {
        /// <summary>
        /// Edits values as a simple list.
        /// </summary>
        ListEditor,
        TableEditor
    }
}
