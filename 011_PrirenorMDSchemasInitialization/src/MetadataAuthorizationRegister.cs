/*
 * Supplies the tag schema for metadata authorizations: each read of Definition builds a new
 * ER.Schema named by Definitions.MetadataAuthorization with one reference tag, no index
 * definitions and Version 0, and Type reports Objects.MetadataAuthorization.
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
    internal class MetadataAuthorizationRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.MetadataAuthorization; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // The single reference tag follows
                // MetadataAuthorization/Items/MetadataAuthorizationItem/Assigned/Id, the Id of the
                // Assigned element inside each authorization item. Its GUID literal gives the same
                // identifier on every build.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagReference(new System.Guid("13B136E0-EB5F-41E7-AB8E-DFAB43175C44"), "MetadataAuthorizationItemAssignedReference", "MetadataAuthorization/Items/MetadataAuthorizationItem/Assigned/Id")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version is read from the property below on each call.
                return new ER.Schema(Definitions.MetadataAuthorization, tagDefinitions, indexDefinitions, Version,new ER.I18NDefinition());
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
