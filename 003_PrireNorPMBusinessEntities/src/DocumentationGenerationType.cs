namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// The output a documentation run produces (DocumentationGeneratorFactory picks the generator by it).
    /// </summary>
    public enum DocumentationGenerationType
    {
        WORD,
        PDF,
        HTML,
        XML,
        FTP,
        Sharepoint,
        Wiki
    }
}
