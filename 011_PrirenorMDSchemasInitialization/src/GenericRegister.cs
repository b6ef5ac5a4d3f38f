using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas = Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Register of a generic entity
    /// </summary>
    public class GenericRegister : IRegister
    {
        /// <summary>
        /// Version of a generic entity
        /// </summary>
        private readonly int _version;
        /// <summary>
        /// Type object of a generic entity
        /// </summary>
        private readonly Objects _objectType;
        /// <summary>
        /// Generic register ctor
        /// </summary>
        public GenericRegister(Objects objectType, int version)
        {
            // Type and version come from the caller, so one class can serve any object type that
            // uses CommonMapping with no tags.
            _objectType = objectType;
            // The value is stored unchecked and passed straight into the schema, so zero or
            // negative versions pass through unchanged.
            _version = version;
        }

        /// <summary>
        /// Generic register of a type at version 0, as the initializer builds it from the type alone
        /// </summary>
        public GenericRegister(Objects objectType) : this(objectType, 0)
        {
        }

        /// <summary>
        /// Type of a generic entity
        /// </summary>
        public Objects Type
        {
            get {
                return _objectType;
            }
        }

        /// <summary>
        /// Definition of the metadata entity
        /// </summary>
        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> indexes = new List<IndexDefinition>();

                // Every generic register shares CommonMapping and empty tag lists; only the type
                // and version tell them apart.
                var schema = new Schema(Schemas.Definitions.CommonMapping, tags, indexes, this.Version, new I18NDefinition());
                return schema;
            }
        }

        public int Version
        {
            get { return _version; }
        }
    }

}
