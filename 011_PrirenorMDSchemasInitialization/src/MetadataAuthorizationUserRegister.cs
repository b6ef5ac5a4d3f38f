/*
 * Supplies the schema for metadata authorization users: Type reports
 * Objects.MetadataAuthorizationUser, and each read of Definition returns a new ER.Schema named by
 * Definitions.MetadataAuthorizationUser. That schema has no tag definitions, no index definitions,
 * Version 0 and a new I18NDefinition.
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
    internal class MetadataAuthorizationUserRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.MetadataAuthorizationUser; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // The tag list is empty but non-null, so the schema carries only its name and
                // version.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                return new ER.Schema(Definitions.MetadataAuthorizationUser, tagDefinitions, indexDefinitions, Version,new ER.I18NDefinition());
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
