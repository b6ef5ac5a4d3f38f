namespace Prirenor.Metadata.EmailIntegration
{
    /// <summary>
    /// An XPath of the case data chosen in the modeler.
    /// </summary>
    public class XpathReference
    {
        public string Xpath { get; set; }
    }
}
