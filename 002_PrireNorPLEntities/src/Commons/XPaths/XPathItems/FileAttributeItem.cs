/*
 * Represents an XPath step carrying a raw string value and a position. It implements only the two
 * SOA item interfaces, so unlike the entity attribute and fact items it is not an ISimpleXPathItem
 * or an ISimpleXPathWithScopeItem.
 */
namespace PrireNor.PL.Entities.Commons.XPaths.XPathItems
{
    public class FileAttributeItem :  ISOASimpleXPathItem, ISOASimpleXPathWithScopesItem
    {
        private int _position;
        private string _value;

        public int Position
        {
            get { return _position; }
        }

        public XPathItemType Type
        {
            get { return XPathItemType.FileAttribute; }
        }

        /// <summary>
        /// ToPrireNorXpathString leaves these values out when they appear before a fact.
        /// </summary>
        public string ValueItem
        {
            get { return _value; }
        }

        public FileAttributeItem(string value, int position)
        {
            _value = value;
            _position = position;
        }
    }
}
