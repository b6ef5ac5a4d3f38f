/*
 * Value object holding one IECMMetadataItem, either the plain or the scoped XPath adapter as
 * chosen by ECMMetadataDepXPathManagerVO.Deserialize, whose Value gives the text that Serialize
 * stores.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs
{
    using Interfaces;
    using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs;
    using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
    using PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.ManagerVO;
    using PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs.ECMMetadataDepItem;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Value object to wrap xpaths.
    /// </summary>
    public class ECMMetadataDepXPathVO
        : IValueObject
    {
        //Xpath to generate the recipient
        [ReferencingMethod(ReferencingMethodType.ById)]
        private IECMMetadataItem _xPath;

        /// <summary>
        /// Carries ReferenceRelationUsed(false) and the same by-id referencing method as the
        /// backing field; the constructor sets it through this property, and the manager's
        /// Serialize reads XPath.Value, so it must not be null when serializing.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public IECMMetadataItem XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        /// <summary>
        /// Constructor of ECMMetadataDepXPathVO class.
        /// </summary>
        /// <param name="xpathValue">Xpath value. </param>
        public ECMMetadataDepXPathVO(IECMMetadataItem xpathValue)
        {
            XPath = xpathValue;
        }
    }
}
