/*
 * Reads the xpath string nested at propertyName.baxpath.xpath in a JSON object, returning null
 * when the named property is absent.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class XPathMapper:IXPathMapper
    {
        public string GetXpathValue(string propertyName, IJsonObject jsonObject)
        {
            string xPathValue = null;
            var xPathObject = jsonObject.GetObjectProperty(propertyName);

            if (xPathObject != null)
            {
                // Once the named property exists, its baxpath object is expected to be present
                // too.
                xPathValue = xPathObject
                    .GetObjectProperty("baxpath")
                    .GetPropertyValue<string>("xpath");
            }

            return xPathValue;
        }
    }
}
