using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Constant
{
    /// <summary>
    /// Final class that works as interface enumeration with entitites
    /// </summary>
    [Table("BAInterfaceType", TableContentType.Constant)]
    public class InterfaceType
    {
        /// <summary>
        /// Interface type id
        /// </summary>
        [Column("idInterfaceType", CanBeNull = false)]
        public int Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Interface type Name
        /// </summary>
        [Column("intTypeName", CanBeNull = false)]
        public string IntTypeName
        {
            get
            {
                return _intTypeName;
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public InterfaceTypeDefinition Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Soa constant
        /// </summary>
        public static readonly InterfaceType SOA = new InterfaceType(1, "SOA", InterfaceTypeDefinition.SOA);

        /// <summary>
        /// Component constant
        /// </summary>
        public static readonly InterfaceType Component = new InterfaceType(2, "Component", InterfaceTypeDefinition.Component);

        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="idInterfaceType">Interface Type Id</param>
        /// <param name="intTypeName">Interface type name</param>
        /// <param name="type">Interface type definition</param>
        private InterfaceType(int idInterfaceType, string intTypeName, InterfaceTypeDefinition type)
        {
            // Only reachable from the static fields above, so SOA and Component are the only
            // instances. Id, name and definition cannot change after construction since no
            // property has a setter.
            _id = idInterfaceType;
            _intTypeName = intTypeName;
            _type = type;
        }

        private int _id;
        private string _intTypeName;
        private InterfaceTypeDefinition _type;

        private static CDictionary<int, InterfaceType> _constants;
        /// <summary>
        /// Gets dictionary with constants.
        /// </summary>
        /// <value>The constants dictionary.</value>
        public static CDictionary<int, InterfaceType> Constants
        {
            get
            {
                // Built on first read and never rebuilt, so a new InterfaceType constant also
                // needs an Add line here or it will be missing from lookups by id. The null check
                // has no lock, so two threads on first access may each build a dictionary.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, InterfaceType>();

                    // Keys are the constants' own ids (SOA 1, Component 2). Two constants sharing
                    // an id would make Add fail here, if CDictionary follows Dictionary on
                    // duplicate keys.
                    _constants.Add(InterfaceType.SOA.Id, InterfaceType.SOA);
                    _constants.Add(InterfaceType.Component.Id, InterfaceType.Component);
                }

                return _constants;
            }
        }
    }
}
