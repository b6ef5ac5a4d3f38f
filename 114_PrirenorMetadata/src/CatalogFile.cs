namespace Prirenor.Metadata
{
    /// <summary>
    /// A file kept inside a catalog object.
    /// </summary>
    public class CatalogFile
    {
        public byte[] File { get; set; }
    }
}
