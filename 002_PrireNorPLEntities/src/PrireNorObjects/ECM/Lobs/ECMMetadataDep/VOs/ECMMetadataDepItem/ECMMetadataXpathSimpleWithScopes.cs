/*
 * Adapts an XPathSimpleWithScopesWrapper to IECMMetadataItem, exposing its XPath text through
 * Value just as ECMMetadataXpathSimple does for the unscoped wrapper.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs.ECMMetadataDepItem
{
    using PersistenceEngine.Attributes;
    using Commons.XPaths.XPathSimpleWithScopes.VOs;
    using Validations.Advise;

    internal class ECMMetadataXpathSimpleWithScopes : IECMMetadataItem
    {
        //Xpath to generate the recipient
        private XPathSimpleWithScopesWrapper _xPathSimpleWithScopes;

        public XPathSimpleWithScopesWrapper XPathSimpleWithScopes
        {
            get { return _xPathSimpleWithScopes; }
            // Assignments to XPathSimpleWithScopes are discarded, so the wrapper given to the
            // constructor is the only one this item ever uses.
            set { /*Do nothing */}
        }

        public string Value
        {
            //Get the xpath as string
            get
            {

                // A successfully parsed value object is written back through the wrapper's setter
                // before Format is read; a failed parse skips this and returns the wrapper's
                // stored format.
                if (_xPathSimpleWithScopes.IsParsedSuccesfully)
                {

                    //Force the format by deserialize
                    _xPathSimpleWithScopes.ValueObject = _xPathSimpleWithScopes.ValueObject;
                }

                return _xPathSimpleWithScopes.Format;

            }
            set
            {
                //Set the format
                _xPathSimpleWithScopes.Format = value;
            }
        }

        //Constructor
        public ECMMetadataXpathSimpleWithScopes(XPathSimpleWithScopesWrapper xPathSimpleWithScopes)
        {
            _xPathSimpleWithScopes = xPathSimpleWithScopes;
        }
    }
}
