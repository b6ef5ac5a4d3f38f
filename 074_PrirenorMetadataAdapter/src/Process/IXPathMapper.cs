using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to get xpath values from a json object
    /// </summary>
    internal interface IXPathMapper
    {
        /// <summary>
        /// Gets the xpath value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="jsonObject">The json object.</param>
        /// <returns></returns>
        string GetXpathValue(string propertyName, IJsonObject jsonObject);
    }
}
