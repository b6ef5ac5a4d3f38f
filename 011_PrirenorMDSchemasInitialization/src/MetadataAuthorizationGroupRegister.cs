/*
 * Supplies the tag schema for metadata authorization groups: each read of Definition builds a new
 * ER.Schema named by Definitions.MetadataAuthorizationGroup with one reference tag, no index
 * definitions and Version 0, and Type reports Objects.MetadataAuthorizationGroup.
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
    internal class MetadataAuthorizationGroupRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.MetadataAuthorizationGroup; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // The one tag follows
                // MetadataAuthorizationGroup/Integrants/IntegrantItem/Integrant/Id, which reaches
                // the Id of the Integrant inside each IntegrantItem entry. Its GUID literal fixes
                // the tag identifier across builds.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagReference(new System.Guid("86C33240-F217-45C7-9264-DCD1E5C162AD"), "MetadataAuthorizationGroupIntegrantReference", "MetadataAuthorizationGroup/Integrants/IntegrantItem/Integrant/Id")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version comes from the property below.
                return new ER.Schema(Definitions.MetadataAuthorizationGroup, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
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
