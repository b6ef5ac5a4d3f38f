namespace Prirenor.Metadata.MetadataManager
{
    /// <summary>
    /// An xpath a metadata object reads.
    /// </summary>
    public class BaXpath
    {
        public string Xpath { get; set; }
    }
}
