/*
 * Holds one dotted xpath and its XSD type name for tree building.
 */
namespace PrireNor.MappingComponent.Model
{
    class XPathData
    {
        public string XPath { get; set; }

        public string Type { get; set; } 
    }
}
