using System;

namespace Prirenor.Persistence.KeyGenerator
{
    /// <summary>
    /// Metadata for entity manager
    /// </summary>
    struct EntityMetadata
    {
        /// <summary>
        /// Type of the entity
        /// </summary>
        public int EntityType;

        /// <summary>
        /// Table of the entity
        /// </summary>
        public string TableName;

        /// <summary>
        /// Name of the table PK
        /// </summary>
        public string PkColumn;
    }
}
