/*
 * Supplies the schema for metadata authorization configurations: Type reports
 * Objects.MetadataAuthorizationConfiguration, and each read of Definition returns a new ER.Schema
 * named by Definitions.MetadataAuthorizationConfiguration. That schema has no tag definitions, no
 * index definitions, Version 0 and a new I18NDefinition.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog.Tags.Entities;

using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Initialize the core definitions
    /// </summary>
    internal class MetadataAuthorizationConfigurationRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.MetadataAuthorizationConfiguration; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // Both lists are empty but non-null, so the schema carries a name and a version
                // with zero tags and zero indexes.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                return new ER.Schema(Definitions.MetadataAuthorizationConfiguration, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
            }
        }

        /// <summary>
        /// Schema version is 0
        /// </summary>
        public int Version
        {
            get { return 0; }
        }
        #endregion
    }
}
