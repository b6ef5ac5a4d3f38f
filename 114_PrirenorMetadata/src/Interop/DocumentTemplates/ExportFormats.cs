namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// Output format chosen in a document template configuration.
    /// </summary>
    public enum ExportFormats
    {
        Native,
        Word,
        Excel,
        Pdf,
        PdfA,
        OdtPdf,
        OdsPdf,
        HtmlPdf
    }
}
