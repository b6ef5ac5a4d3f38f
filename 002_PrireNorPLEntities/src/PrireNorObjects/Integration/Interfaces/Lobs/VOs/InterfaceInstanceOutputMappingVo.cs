using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs
{
    /// <summary>
    /// Value object
    /// </summary>
    public class InterfaceInstanceOutputMappingVo : IValueObject
    {
        /// <summary>
        /// This value represents the Lob and is unparsed
        /// </summary>
        private byte[] _origValue;

        /// <summary>
        /// The direction is settable after construction and is not checked against the stored
        /// paths.
        /// </summary>
        private PrireNorMapDirection _direction;
        /// <summary>
        /// The list is held by reference and shared with the caller who built this object.
        /// </summary>
        private List<MappingXPath> _paths;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Lob value</param>
        /// <param name="curDirection">Direction</param>
        public InterfaceInstanceOutputMappingVo(byte[] value, PrireNorMapDirection curDirection, List<MappingXPath> paths)
        {
            // The raw bytes are stored as given, without parsing or copying.
            _origValue = value;
            _direction = curDirection;
            _paths = paths;
        }

        public PrireNorMapDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
            }
        }

        /// <summary>
        /// The same list instance is returned each time, so edits made through it are kept.
        /// </summary>
        public List<MappingXPath> MappingXPaths
        {
            get
            {
                return _paths;
            }
        }

        /// <summary>
        /// This value represents the Lob and is unparsed
        /// </summary>
        public byte[] OrigValue
        {
            get
            {
                return _origValue;
            }

            set
            {
                _origValue = value;
            }
        }
    }

    /// <summary>
    /// Wrapper to support serilization and deserilization of out mappings objects
    /// </summary>
    public class InterfaceInstanceOutputMappingVoWrapper : ValueObjectWrapper<InterfaceInstance, InterfaceInstanceOutputMappingVo, InterfaceInstanceOutputMappingManagerVo, byte[]>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bussinessEntity">BusinessEntityInstance</param>
        /// <param name="formatSerialize">Format</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        public InterfaceInstanceOutputMappingVoWrapper(InterfaceInstance bussinessEntity, byte[] formatSerialize, IPersistenceManager persistenceManager)
             : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bussinessEntity">BusinessEntityInstance</param>
        /// <param name="valueObject"></param>
        /// <param name="persistenceManager">Persistence Manager</param>
        public InterfaceInstanceOutputMappingVoWrapper(InterfaceInstance bussinessEntity, InterfaceInstanceOutputMappingVo valueObject, IPersistenceManager persistenceManager)
             : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
