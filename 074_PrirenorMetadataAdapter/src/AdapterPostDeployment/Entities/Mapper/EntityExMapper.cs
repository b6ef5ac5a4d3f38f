/*
 * Produces the extension row that stores an entity's external source filter as XML. When the
 * entity has no External block or no SourceFilter, the result is null. The entity id is resolved
 * first because it is the key for reusing a previously recorded EntityEx GUID. The EntityEx id is
 * resolved last, from that GUID.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class EntityExMapper
    {
        internal static EntityExRelationalAdapter BuildRelationalObjectFromCatalogObject(Prirenor.Metadata.Entities.Entity entityCatalog, EntityExMapperContext entityExMapperContext)
        {
            EntityExRelationalAdapter entityExRelational = null;

            if (entityCatalog.External != null && entityCatalog.External.SourceFilter != null)
            {
                entityExRelational = new EntityExRelationalAdapter();
                entityExRelational.IdEnt = entityExMapperContext.RelationGuidId.GetId(entityCatalog.Id.Value, Interfaces.TableType.Entity);
                entityExRelational.EntXml = GetEntXml(entityCatalog);
                // IdEnt must already be set at this point, because GetGuidEntityEx looks up the
                // recorded GUID by it.
                entityExRelational.GuidEntityEx = GetGuidEntityEx(entityExRelational, entityExMapperContext.EntityExGuidRelativeToEntityId);
                entityExRelational.DplyEntityEx = 0;
                entityExRelational.IdEntityEx = entityExMapperContext.RelationGuidId.GetId(entityExRelational.GuidEntityEx, Interfaces.TableType.EntityEx);
            }

            return entityExRelational;
        }

        /// <summary>
        /// When the entity id has no recorded entry, a new GUID is made, so the entity gets a fresh
        /// EntityEx identity.
        /// </summary>
        private static Guid GetGuidEntityEx(EntityExRelationalAdapter entityExRelational, Dictionary<int, Guid> entityExGuidRelativeToEntityId)
        {
            if (entityExGuidRelativeToEntityId.ContainsKey(entityExRelational.IdEnt))
                return entityExGuidRelativeToEntityId[entityExRelational.IdEnt];

            return Guid.NewGuid();
        }

        /// <summary>
        /// A null External gives null XML here. The caller only gets this far after already
        /// checking that External and SourceFilter are present.
        /// </summary>
        private static string GetEntXml(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            string entXml = null;

            if (entityCatalog.External != null)
            {
                entXml = BuildEntXml(entityCatalog.External.SourceFilter);
            }

            return entXml;
        }

        /// <summary>
        /// The EntityEx xml of an external source filter, from the metadata and from the catalog.
        /// </summary>
        internal static string BuildEntXml(string sourceFilter)
        {
            // XML special characters are escaped, then single quotes are doubled, so the XML
            // also carries SQL-style escaping, e.g. O'Brien becomes O''Brien.
            var entXml = sourceFilter.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            entXml = entXml.Replace("'", "''");
            // The escaped filter becomes the text of a single ExternalSourceFilter element inside
            // the ENTITYEX root.
            return string.Format("<ENTITYEX><ExternalSourceFilter>{0}</ExternalSourceFilter></ENTITYEX>", entXml);
        }
    }
}
