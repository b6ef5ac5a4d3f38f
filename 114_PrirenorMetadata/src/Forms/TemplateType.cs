namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// Which templates of an entity a search reads.
    /// </summary>
    public enum TemplateType
    {
        Unknown,
        All
    }
}
