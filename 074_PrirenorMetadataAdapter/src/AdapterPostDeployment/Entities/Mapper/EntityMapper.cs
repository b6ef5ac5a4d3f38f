/*
 * Maps one catalog entity into its relational row. Most columns copy catalog fields directly.
 * Columns under External or Forms become null when that block is absent, and coded columns are
 * derived by small Calculate helpers. The entity's own id, its parent id and its extended entity
 * id come from RelationGuidId. The system GUID and the display attribute name are looked up in the
 * context's GUID-keyed dictionaries.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class EntityMapper
    {
        internal static EntityRelationalAdapter BuildRelationalObjectFromCatalogObject(Prirenor.Metadata.Entities.Entity entityCatalog, EntityMapperContext entityMapperContext)
        {
            // This call can throw before any row is built, when the provider GUID has no entry in
            // the context dictionary.
            var guidSystem = GetGuidSystem(entityCatalog, entityMapperContext.GuidSystemRelativeToProviderGuid);
            // The entity Id must have a value, since Nullable.Value throws otherwise.
            var guidEnt = entityCatalog.Id.Value;

            return new EntityRelationalAdapter
            {
                IdParentEnt = GetParentId(entityCatalog, entityMapperContext.RelationGuidId),
                IdEnt = entityMapperContext.RelationGuidId.GetId(guidEnt, Interfaces.TableType.Entity),
                EntName = entityCatalog.CatalogName,
                EntType = CalculateEntType(entityCatalog),
                EntSrc = entityCatalog.Source,
                EntSrcType = CalculateEntSrcType(entityCatalog),
                GuidEnt = guidEnt,
                EntAdministrable = entityCatalog.WebAdministration ?? false,
                EntContentType = CalculateEntContentType(entityCatalog),
                EntLogged = CalculateEntLogged(entityCatalog),
                EntReplicated = CalculateEntReplicated(entityCatalog),
                EntDisplayName = entityCatalog.DisplayName,
                EntSurrogateKey = entityCatalog.SurrogateKey,
                EntDisplayAttrib = GetDisplayAttributeName(entityCatalog, entityMapperContext.DisplayAttributeRelativeToGuid),
                EntDescription = entityCatalog.Description,
                FormsVersion = entityCatalog.FormsVersion,
                IdAddForm = GetAddForm(entityCatalog),
                IdDisplayForm = GetDisplayForm(entityCatalog),
                IdEditForm = GetEditForm(entityCatalog),
                PkName = entityCatalog.PrimaryKey,
                HasIdentity = CalculateHasIdentity(entityCatalog),
                Extend = GetExtendId(entityCatalog, entityMapperContext.RelationGuidId),
                EntSrcCacheTimeOut = GetEntSrcCacheTimeOut(entityCatalog),
                EntExtSrc = GetEntExtSrc(entityCatalog),
                EntSrcGlobalTimeOut = GetEntSrcGlobalTimeOut(entityCatalog),
                EntEKSrc = GetEkTableName(entityCatalog),
                GuidSrcClass = GetGuidSrcClass(entityCatalog),
                IdSrcAssembly = null,
                GuidSystem = guidSystem,
                GuidReplication = GetGuidSrcReplication(entityCatalog),
                GuidSrcProvider = GetGuidSrcProvider(entityCatalog),
                IsSystem = entityCatalog.IsSystem
            };
        }

        /// <summary>
        /// The provider GUID is returned as it stands, unlike GetGuidSystem, which maps it through
        /// the dictionary.
        /// </summary>
        private static Guid? GetGuidSrcProvider(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            if (entityCatalog.External != null)
                return entityCatalog.External.Provider;

            return null;
        }

        /// <summary>
        /// The result is null without an External block or Provider. Otherwise the provider GUID is
        /// read through the dictionary indexer, so every provider in use must be a key, or
        /// KeyNotFoundException is thrown.
        /// </summary>
        private static Guid? GetGuidSystem(Prirenor.Metadata.Entities.Entity entityCatalog, Dictionary<Guid?, Guid> guidSystemRelativeToProviderGuid)
        {
            if (entityCatalog.External != null)
                if (entityCatalog.External.Provider != null)
                    return guidSystemRelativeToProviderGuid[entityCatalog.External.Provider];

            return null;
        }

        private static Guid? GetGuidSrcReplication(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            if (entityCatalog.External != null)
                return entityCatalog.External.ReplicationConfig;

            return null;
        }

        private static Guid? GetGuidSrcClass(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            if (entityCatalog.External != null)
                return entityCatalog.External.Class;

            return null;
        }

        /// <summary>
        /// This getter and the getters up to GetEntSrcCacheTimeOut all return null when the entity
        /// has no External block.
        /// </summary>
        private static string GetEkTableName(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            if (entityCatalog.External == null) return null;

            return entityCatalog.External.EkTableName;
        }

        private static int? GetEntSrcGlobalTimeOut(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            if (entityCatalog.External == null) return null;

            return entityCatalog.External.GlobalTimeOut;
        }

        private static string GetEntExtSrc(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            if (entityCatalog.External == null) return null;

            return entityCatalog.External.Source;
        }

        private static int? GetEntSrcCacheTimeOut(Prirenor.Metadata.Entities.Entity entityCatalog)
        {
            if (entityCatalog.External == null) return null;

            return entityCatalog.External.CacheTimeOut;
        }

        /// <summary>
        /// All three form GUIDs are null when the entity has no Forms block.
        /// </summary>
        private static Guid? GetAddForm(Prirenor.Metadata.Entities.Entity entity)
        {
            if (entity.Forms == null)
                return null;

            return entity.Forms.AddForm;
        }

        private static Guid? GetDisplayForm(Prirenor.Metadata.Entities.Entity entity)
        {
            if (entity.Forms == null)
                return null;

            return entity.Forms.DisplayForm;
        }

        private static Guid? GetEditForm(Prirenor.Metadata.Entities.Entity entity)
        {
            if (entity.Forms == null)
                return null;

            return entity.Forms.EditForm;
        }

        /// <summary>
        /// ETYPE001 and ETYPE1ToN are both stored under the COLLECTION code. Every other entity
        /// type keeps its own enum value, cast to short.
        /// </summary>
        private static short CalculateEntType(Prirenor.Metadata.Entities.Entity entity)
        {
            if (entity.EntityType == EntityType.ETYPE001 ||
                entity.EntityType == EntityType.ETYPE1ToN)
                return (short)EntityType.COLLECTION;

            return (short)entity.EntityType;
        }

        /// <summary>
        /// Only two codes are produced: 1 for Internal and 3 for any other source type, so Virtual
        /// and Replicated both give 3.
        /// </summary>
        private static short CalculateEntSrcType(Prirenor.Metadata.Entities.Entity entity)
        {
            return (short)((entity.SourceType == EntitySourceType.Internal) ? 1 : 3);
        }

        /// <summary>
        /// The result is 1 for FOLDER or ETYPE1ToN entities unless the catalog name is exactly
        /// WFUSER, and 2 otherwise. For example, a FOLDER named WFUSER gives 2, and a COLLECTION
        /// gives 2.
        /// </summary>
        private static short CalculateEntContentType(Prirenor.Metadata.Entities.Entity entity)
        {
            if (entity.EntityType == EntityType.FOLDER || entity.EntityType == EntityType.ETYPE1ToN)
            {
                if (entity.CatalogName != "WFUSER") return 1;
            }

            return 2;
        }

        private static short CalculateEntLogged(Prirenor.Metadata.Entities.Entity entity)
        {
            return (short)((entity.Logged) ? 1 : 0);
        }

        private static bool CalculateEntReplicated(Prirenor.Metadata.Entities.Entity entity)
        {
            return (entity.SourceType == EntitySourceType.Replicated);
        }

        /// <summary>
        /// The result is never null despite the bool? type. It is true only for a FOLDER not named
        /// WFUSER, the same name exception used by CalculateEntContentType.
        /// </summary>
        private static bool? CalculateHasIdentity(Prirenor.Metadata.Entities.Entity entity)
        {
            return (entity.EntityType == EntityType.FOLDER && entity.CatalogName != "WFUSER");
        }

        /// <summary>
        /// The result is null when the entity extends no other entity; otherwise the base entity's
        /// GUID is resolved under the Entity table type.
        /// </summary>
        private static int? GetExtendId(Prirenor.Metadata.Entities.Entity entityCatalog, Interfaces.IRelationGuidId relationGuidId)
        {
            if (!entityCatalog.ExtendsFrom.HasValue) return null;

            return relationGuidId.GetId(entityCatalog.ExtendsFrom.Value, Interfaces.TableType.Entity);
        }

        private static int? GetParentId(Prirenor.Metadata.Entities.Entity entityCatalog, Interfaces.IRelationGuidId relationGuidId)
        {
            if (!entityCatalog.ParentEntity.HasValue) return null;

            return relationGuidId.GetId(entityCatalog.ParentEntity.Value, Interfaces.TableType.Entity);
        }

        /// <summary>
        /// A missing display attribute, or one absent from the dictionary, gives null rather than
        /// throwing, which differs from how GetGuidSystem treats a missing key.
        /// </summary>
        private static string GetDisplayAttributeName(Prirenor.Metadata.Entities.Entity entityCatalog, Dictionary<Guid?, String> displayAttributeRelativeToGuid)
        {
            if (entityCatalog.DisplayAttribute.HasValue && displayAttributeRelativeToGuid.ContainsKey(entityCatalog.DisplayAttribute))
                return displayAttributeRelativeToGuid[entityCatalog.DisplayAttribute];

            return null;
        }
    }
}
