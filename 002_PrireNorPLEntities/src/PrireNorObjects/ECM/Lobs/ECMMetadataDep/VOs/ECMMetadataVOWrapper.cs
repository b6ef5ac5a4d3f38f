namespace PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs
{
    using Interfaces;
    using PersistenceEngine;
    using PersistenceEngine.Attributes;
    using PrireNor.PL.Entities.PrireNorObjects.Entities;
    using PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.ManagerVO;

    /// <summary>
    /// Value object to wrap xpaths. The xpaths has many types therefore the ValueObjectWrapper to control the types
    /// </summary>
    public class ECMMetadataVOWrapper
        : ValueObjectWrapper<ECMMetaData, ECMMetadataDepXPathVO, ECMMetadataDepXPathManagerVO, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ECMMetadataVOWrapper"/> class.
        /// constructor by serialize format
        /// </summary>
        /// <param name="ecmMetaData">The business entity</param>
        /// <param name="serializeFormat">The serializeFormat to store in the attribute</param>
        /// <param name="persistenceManager">The persistenceManager to access the database</param>
        public ECMMetadataVOWrapper(ECMMetaData ecmMetaData, string serializeFormat, IPersistenceManager persistenceManager)
            : base(ecmMetaData, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMMetadataVOWrapper"/> class.
        /// constructor by value object
        /// </summary>
        /// <param name="ecmMetaData">The business entity</param>
        /// <param name="ecmMetadataVo">The valueObject to store in the attribute</param>
        /// <param name="persistenceManager">The persistenceManager to access the database</param>
        public ECMMetadataVOWrapper(ECMMetaData ecmMetaData, ECMMetadataDepXPathVO ecmMetadataVo, IPersistenceManager persistenceManager)
            : base(ecmMetaData, ecmMetadataVo, persistenceManager)
        {
        }
    }
}
