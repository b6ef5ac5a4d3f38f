/*
 * Adapts a SimpleXpathWrapper to IECMMetadataItem so the dependency VO can read and write its
 * XPath as plain text through Value.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs.ECMMetadataDepItem
{
    using PersistenceEngine.Attributes;
    using Commons.XPaths.XPathSimple.VOs;
    using Validations.Advise;

    internal class ECMMetadataXpathSimple : IECMMetadataItem
    {
        //Xpath to generate the recipient
        private SimpleXpathWrapper _simpleXpath;

        public SimpleXpathWrapper SimpleXpath
        {
            get { return _simpleXpath; }
            set { _simpleXpath = value; }
        }

        public string Value
        {
            //Get the xpath as string
            get
            {

                // Only when the wrapper parsed without errors is its value object read and
                // assigned back to itself before Format is returned, passing it through the
                // setter; when parsing failed, Format is returned from the wrapper as it stands.
                if (_simpleXpath.IsParsedSuccesfully)
                {
                    //Force the format by deserialize
                    _simpleXpath.ValueObject = _simpleXpath.ValueObject;
                }

                return _simpleXpath.Format;

            }
            set
            {
                //Set the format
                _simpleXpath.Format = value;
            }
        }

        //Constructor
        public ECMMetadataXpathSimple(SimpleXpathWrapper simpleXpath)
        {
            _simpleXpath = simpleXpath;
        }
    }
}
