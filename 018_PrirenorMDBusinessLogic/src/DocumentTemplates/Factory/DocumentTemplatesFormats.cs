namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Factory
{
    /// <summary>
    /// Defines diferent formats that Document templates can take to find the templates and zip files
    /// </summary>
    public enum DocumentTemplatesFormats
    {
        /// <summary>
        /// Not defined
        /// </summary>
        NOT_DEFINED = 0,

        /// <summary>
        /// Document
        /// </summary>
        DOCX = 1,

        /// <summary>
        /// Template Document
        /// </summary>
        DOTX = 2,

        /// <summary>
        /// Excel Document
        /// </summary>
        XLSX = 3,

        /// <summary>
        /// Excel template
        /// </summary>
        XLTX = 4,

        /// <summary>
        /// Text file
        /// </summary>
        TXT = 5
    }
}
