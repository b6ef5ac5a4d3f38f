/*
 * Holds a scoped XPath either as a list of parsed step items or as raw text that was not parsed;
 * IsParsed is derived from the raw text alone.
 */
using System.Collections.Generic;

namespace PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs
{
    public class SOAXPathWithScopes
    {
        private List<ISOASimpleXPathWithScopesItem> _xpathItems;
        private string _unparsedXpathText; 

        public List<ISOASimpleXPathWithScopesItem> Items
        {
            get { return _xpathItems; }
            set { _xpathItems = value; }
        }

        public bool IsParsed
        {
            get
            {
                System.Console.WriteLine("");
                // True when the raw text is null or empty, whatever Items holds;
                // ToPrireNorXpathString returns the raw text otherwise.
                return string.IsNullOrEmpty(_unparsedXpathText); 
            }
        }

        public string UnparsedXpathText
        {
            get { return _unparsedXpathText; }
            set { _unparsedXpathText = value; }
        }
    }
}
