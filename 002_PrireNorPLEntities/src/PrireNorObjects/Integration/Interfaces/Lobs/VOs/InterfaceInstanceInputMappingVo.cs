using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs
{
    /// <summary>
    /// Based on Vo
    /// </summary>
    public class InterfaceInstanceInputMappingVo : IValueObject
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
        /// The list is held by reference, so changes made by the caller or through MappingXPaths
        /// show up here.
        /// </summary>
        private List<MappingXPath> _paths;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="valueLob">Lob value</param>
        /// <param name="mapDirection">Direction</param>
        /// <param name="paths">Paths</param>
        public InterfaceInstanceInputMappingVo(byte[] valueLob, PrireNorMapDirection mapDirection, List<MappingXPath> paths)
        {
            // The LOB bytes are stored without parsing and are not copied, so later changes to the
            // caller's array are seen here.
            _origValue = valueLob;
            _direction = mapDirection;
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
        /// There is no setter, but callers can still add to or remove from the returned list.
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
    /// Used to deserilize and serilize to InterfaceInstance
    /// </summary>
    public class InterfaceInstanceInputMappingVoWrapper : ValueObjectWrapper<InterfaceInstance, InterfaceInstanceInputMappingVo, InterfaceInstanceInputMappingManagerVo, byte[]>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bussinessEntity">BusinessEntityInstance</param>
        /// <param name="formatSerialize">Format</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        public InterfaceInstanceInputMappingVoWrapper(InterfaceInstance bussinessEntity, byte[] formatSerialize, IPersistenceManager persistenceManager)
             : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bussinessEntity">BusinessEntityInstance</param>
        /// <param name="valueObject"></param>
        /// <param name="persistenceManager">Persistence Manager</param>
        public InterfaceInstanceInputMappingVoWrapper(InterfaceInstance bussinessEntity, InterfaceInstanceInputMappingVo valueObject, IPersistenceManager persistenceManager)
             : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
