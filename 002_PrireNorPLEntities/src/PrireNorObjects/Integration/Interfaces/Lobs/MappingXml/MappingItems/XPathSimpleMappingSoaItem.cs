/*
 * Exposes an XPathSimpleMappingSoaWrapper through the IMappingItem contract. Mapping code reads
 * and writes the path as text through Value, while the wrapper keeps both the text and any parsed
 * object.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.Commons.XPaths;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.MappingItems
{
    internal class XPathSimpleMappingSoaItem : IMappingItem
    {
        private XPathSimpleMappingSoaWrapper _xpath;

        public XPathSimpleMappingSoaItem(XPathSimpleMappingSoaWrapper xPath)
        {
            this._xpath = xPath; 
        }

        public XPathSimpleMappingSoaWrapper XPath
        {
            get { return _xpath; }
        }


        public string Value
        {
            get
            {
                // When the wrapper holds a parsed object, that object is passed back through the
                // ValueObject setter before Format is read.
                if (_xpath.IsParsedSuccesfully)
                {
                    _xpath.ValueObject = _xpath.ValueObject;
                }

                return _xpath.Format;
            }
            set
            {
                _xpath.Format = value;
            }
        }
    }
}
