/*
 * Builds one provider-specific DDL script text from a catalog context of entities, attributes and
 * facts, using generators chosen by injected factories. GetScript emits table scripts first, then
 * column, business-key and fact scripts. Application entities get a second table named "PVCL" plus
 * their source minus its first two characters. Virtual or replicated entities get a second table
 * named by External.EkTableName. Table scripts are produced while the entity's PrimaryKey is
 * temporarily swapped for a random name from PrimaryKeyFakeNameProvider, and the real name is put
 * back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    /// <summary>
    /// Input bundle for one build. Entities, Attribs and Facts must be non-null because their
    /// counts and contents are read directly. RelationGuidId maps entity Guids to the numeric ids
    /// passed to the table scripts.
    /// </summary>
    internal class EntitiesCatalogContext
    {
        public List<Entity> Entities { get; set; }

        public List<Attrib> Attribs { get; set; }

        public List<Fact> Facts { get; set; }

        public EProviderType ProviderType { get; set; }

        public IRelationGuidId RelationGuidId { get; set; }
    }

    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EntitiesRelationalSchemaBuilder : IEntitiesSchemaBuilder
    {
        private readonly IEntityScriptFactory _tableScriptFactory;

        private readonly IAttribScriptFactory _attribScriptFactory;

        private readonly IFactScriptFactory _factScriptFactory;

        private readonly IBusinessKeyScriptFactory _businessKeyScriptFactory;

        private readonly IPrimaryKeyFakeNameProvider _primaryKeyFakeNameProvider;

        public EntitiesRelationalSchemaBuilder(IEntityScriptFactory tableScriptFactory, IAttribScriptFactory attribScriptFactory, IFactScriptFactory factScriptFactory, IBusinessKeyScriptFactory businessKeyScriptFactory, IPrimaryKeyFakeNameProvider primaryKeyFakeNameProvider)
        {
            _tableScriptFactory = tableScriptFactory;
            _attribScriptFactory = attribScriptFactory;
            _factScriptFactory = factScriptFactory;
            _businessKeyScriptFactory = businessKeyScriptFactory;
            _primaryKeyFakeNameProvider = primaryKeyFakeNameProvider;
        }

        /// <summary>
        /// The sections are appended in a fixed order: tables, columns, business keys, facts. Each
        /// table's creation script therefore precedes the column, key and fact scripts that name
        /// it. Every script ends with a line break.
        /// </summary>
        public string GetScript(EntitiesCatalogContext entitiesCatalogContext)
        {
            var stringBuilder = new StringBuilder();

            AppendScriptForEntities(entitiesCatalogContext, stringBuilder);
            AppendScriptForAttribs(entitiesCatalogContext, stringBuilder);
            AppendScriptForBusinessKeys(entitiesCatalogContext, stringBuilder);
            AppendScriptForFacts(entitiesCatalogContext, stringBuilder);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Nothing is emitted when there are no attributes. AppendScriptForAttribs runs first and
        /// throws a descriptive error for any attribute whose parent is not among the entities, so
        /// the dictionary lookup here only meets known keys.
        /// </summary>
        private void AppendScriptForBusinessKeys(EntitiesCatalogContext entitiesCatalogContext, StringBuilder stringBuilder)
        {
            if (entitiesCatalogContext.Attribs.Count > 0)
            {
                IBusinessKeyScript businessKeyScript = _businessKeyScriptFactory.GetScript(entitiesCatalogContext.ProviderType);
                // ToDictionary throws if two entities share an Id or an Id is null, so the entity
                // list must have unique, non-null Ids.
                Dictionary<Guid?, Entity> dictionaryOfIdsToEntities = entitiesCatalogContext.Entities.ToDictionary(e => e.Id);
                // The business-key generator receives all attributes of one entity at once, not
                // one attribute at a time.
                foreach (var entityGroup in entitiesCatalogContext.Attribs.GroupBy(a => a.ParentId)) // Entities
                {
                    Entity entity = dictionaryOfIdsToEntities[entityGroup.Key];
                    List<Attrib> attribsForEntity = entityGroup.ToList();
                    foreach (var script in businessKeyScript.GetScripts(entity, attribsForEntity))
                    {
                        stringBuilder.AppendLine(script);
                    }
                }
            }
        }

        private void AppendScriptForFacts(EntitiesCatalogContext entitiesCatalogContext, StringBuilder stringBuilder)
        {
            // Each fact gets the full entity list, so the fact generator can resolve whatever
            // entities the fact refers to. An empty Facts list emits nothing.
            IFactScript factScript = _factScriptFactory.GetScript(entitiesCatalogContext.ProviderType);
            foreach (var fact in entitiesCatalogContext.Facts)
            {
                foreach (var script in factScript.GetScripts(entitiesCatalogContext.Entities, fact))
                {
                    stringBuilder.AppendLine(script);
                }
            }
        }

        private void AppendScriptForAttribs(EntitiesCatalogContext entitiesCatalogContext, StringBuilder stringBuilder)
        {
            if (entitiesCatalogContext.Attribs.Count > 0)
            {
                IAttribScript attribScript = _attribScriptFactory.GetScript(entitiesCatalogContext.ProviderType);
                Dictionary<Guid?, Entity> dictionaryOfIdsToEntities = entitiesCatalogContext.Entities.ToDictionary(e => e.Id);
                foreach (var entityGroup in entitiesCatalogContext.Attribs.GroupBy(a => a.ParentId)) // Entities
                {
                    // Fails with the missing Guid in the message rather than a bare
                    // KeyNotFoundException. Because this section runs before business keys and
                    // facts, the whole build stops here.
                    if (!dictionaryOfIdsToEntities.ContainsKey(entityGroup.Key))
                    {
                        throw new Exception($"Entity with guid {entityGroup.Key} is not in loaded entities from EntityTablesAdapter");
                    }

                    Entity entity = dictionaryOfIdsToEntities[entityGroup.Key];

                    foreach (Attrib attrib in entityGroup)
                    {
                        // For an application entity, every attribute yields two column scripts,
                        // one for the source table and one for the PVCL table. The associated-user
                        // check does not apply to application entities.
                        if (Util.IsApplicationEntity(entity))
                        {
                            GenerateApplicationAttribsFromOne(stringBuilder, entity, attribScript, attrib);
                        }
                        else if (!IsAssociatedUserAttrib(entity, attrib))
                        {
                            // Virtual or replicated entities always get the column on the source
                            // table. The EK table also gets the column when the attribute is a
                            // business key.
                            if (entity.SourceType == EntitySourceType.Virtual || entity.SourceType == EntitySourceType.Replicated)
                            {
                                GenerateVirtualOrReplicatedAttribsFromOne(stringBuilder, entity, attribScript, attrib);
                            }
                            else
                            {
                                AppendAttribScript(stringBuilder, attribScript, entity, attrib);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All three conditions must hold. Such an attribute on a user entity produces no column
        /// script at all.
        /// </summary>
        private bool IsAssociatedUserAttrib(Entity entity, Attrib attrib)
        {
            return entity.EntityType == EntityType.User && attrib.CatalogName == "associatedUser" && attrib.AttribType == AttribType.AssociatedUser;
        }

        private void GenerateVirtualOrReplicatedAttribsFromOne(StringBuilder stringBuilder, Entity entity, IAttribScript attribScript, Attrib attrib)
        {
            AppendAttribScript(stringBuilder, attribScript, entity, attrib);
            if (Util.IsBussinesKeyAttrib(entity, attrib))
            {
                AppendAttribScript(stringBuilder, attribScript, entity, attrib, entity.External.EkTableName);
            }
        }

        private static void GenerateApplicationAttribsFromOne(StringBuilder stringBuilder, Entity entity, IAttribScript attribScript, Attrib attrib)
        {
            // For example, a Source of "ENCUSTOMER" gives "PVCLCUSTOMER". Remove throws if Source
            // has fewer than two characters.
            var pvclTable = $"PVCL{entity.Source.Remove(0, 2)}";
            AppendAttribScript(stringBuilder, attribScript, entity, attrib);
            AppendAttribScript(stringBuilder, attribScript, entity, attrib, pvclTable);
        }

        /// <summary>
        /// An empty or null table name falls back to the entity's Source, so callers pass a name
        /// only for the secondary tables.
        /// </summary>
        private static void AppendAttribScript(StringBuilder stringBuilder, IAttribScript attribScript, Entity entity, Attrib attrib, string tablename = "")
        {
            if (string.IsNullOrEmpty(tablename))
            {
                tablename = entity.Source;
            }

            string script = attribScript.GetScript(entity, attrib, tablename);
            stringBuilder.AppendLine(script);
        }

        private void AppendScriptForEntities(EntitiesCatalogContext entitiesCatalogContext, StringBuilder stringBuilder)
        {
            IEntityScript entityScript = _tableScriptFactory.GetScript(entitiesCatalogContext.ProviderType);

            // entity.Id.Value throws if an entity has no Id, so every entity must carry one before
            // this loop.
            foreach (var entity in entitiesCatalogContext.Entities)
            {
                //Get Numerict id from Relations
                var idEnt = entitiesCatalogContext.RelationGuidId.GetId(entity.Id.Value, Prirenor.Metadata.Adapter.Interfaces.TableType.Entity);

                if (Util.IsApplicationEntity(entity))
                {
                    GenerateApplicationEntitiesFromOneEntity(stringBuilder, entity, entityScript, idEnt);
                }
                else if (entity.SourceType == EntitySourceType.Virtual || entity.SourceType == EntitySourceType.Replicated)
                {
                    GenerateVirtualOrReplicatedEntitiesFromOneEntity(stringBuilder, entity, entityScript, entitiesCatalogContext.Attribs, idEnt);
                }
                else
                {
                    AppendEntityScript(stringBuilder, entity, entityScript, idEnt);
                }
            }
        }

        private void GenerateVirtualOrReplicatedEntitiesFromOneEntity(StringBuilder stringBuilder, Entity entity,
            IEntityScript entityScript, List<Attrib> attribs, int idEnt)
        {
            AppendEntityScript(stringBuilder, entity, entityScript, idEnt);
            // The second table takes the same numeric id as the source table but is named from
            // External.EkTableName, which must therefore be set for these source types.
            AppendEntityScript(stringBuilder, entity, entityScript, idEnt, entity.External.EkTableName);
        }

        private void GenerateApplicationEntitiesFromOneEntity(StringBuilder stringBuilder, Entity entity,
            IEntityScript entityScript, int idEnt)
        {
            // Same naming rule as for attributes: "PVCL" followed by Source without its first two
            // characters.
            var pvclTable = $"PVCL" + entity.Source.Remove(0, 2);
            AppendEntityScript(stringBuilder, entity, entityScript, idEnt);
            AppendEntityScript(stringBuilder, entity, entityScript, idEnt, pvclTable);
        }

        private void AppendEntityScript(StringBuilder stringBuilder, Entity entity, IEntityScript entityScript, int idEnt,
            string tablename = "")
        {
            if (string.IsNullOrEmpty(tablename))
            {
                tablename = entity.Source;
            }

            // The fake name lives on the shared entity object only while the scripts are
            // enumerated. The restore comes after the foreach, so a lazily produced sequence still
            // sees the fake name. Each call draws a new fake name, so an entity's two tables get
            // different ones.
            var oldName = entity.PrimaryKey;
            entity.PrimaryKey = _primaryKeyFakeNameProvider.GiveFakeNameForPrimaryKey();
            foreach (string script in entityScript.GetScripts(entity, idEnt, tablename))
            {
                stringBuilder.AppendLine(script);
            }
            entity.PrimaryKey = oldName;

        }

    }
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PrimaryKeyFakeNameProvider : IPrimaryKeyFakeNameProvider
    {
        /// <summary>
        /// A default Guid string has 36 characters. Dropping its 4 hyphens leaves 32 hex digits,
        /// and Substring(5) keeps 27 of them. With the "pk" prefix that gives a 29-character
        /// lowercase name that differs on every call.
        /// </summary>
        public string GiveFakeNameForPrimaryKey()
        {
            return "pk" + Guid.NewGuid().ToString().Replace("-", "").Substring(5);
        }
    }
}
