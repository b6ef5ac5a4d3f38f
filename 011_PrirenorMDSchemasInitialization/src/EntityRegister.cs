/*
 * Supplies the tag schema for entity elements: each read of Definition builds a new ER.Schema
 * named by Definitions.Entity holding one tag, no index definitions and Version 0, and Type
 * reports Objects.Entity.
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
    internal class EntityRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.Entity; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // The single tag is a string-typed TagIndex on Entity/EntityType, in the same form
                // that DefinitionRegister uses for Definition/Name. Its GUID literal keeps the tag
                // identifier the same on every build.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagIndex(new System.Guid("83C8034F-F172-4943-AF18-819D1444FC67"), "EntityType", "Entity/EntityType", ER.IndexDataType.String)
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                return new ER.Schema(Definitions.Entity, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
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
