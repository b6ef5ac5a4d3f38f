namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    /// <summary>
    /// Enum to store the format of a Document Template
    /// </summary>
    public enum DocumentTemplatesFormats
    {
        /// <summary>
        /// 0 is the default and means the template's format is not defined.
        /// </summary>
        NOT_DEFINED = 0,
        DOCX = 1,
        DOTX = 2,
        XLSX = 3,
        XLTX = 4,
        TXT = 5
    }
}
