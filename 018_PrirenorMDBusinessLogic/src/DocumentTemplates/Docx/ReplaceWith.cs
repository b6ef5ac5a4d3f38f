namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Docx
{
    /// <summary>
    /// Replacement Choices.
    /// </summary>
    public enum ReplaceWith
    {

        /// <summary>
        /// Replace TAGS FOR MERGEFIELDS
        /// </summary>
        MERGEFIELDS,

        /// <summary>
        ///  Replace for colors (GIMMICK)
        /// </summary>
        COLOR
    }
}
