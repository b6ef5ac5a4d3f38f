using System;

namespace Prirenor.Cloud.Catalog.Common.Processor.XPath
{
    /// <summary>
    /// Outcome of looking a child up by name: the element found, or that the name is a surrogate key.
    /// </summary>
    public class XPathFinding
    {
        public Guid? ElementFound { get; set; }
        public bool IsSurrogateKey { get; set; }
    }
}
