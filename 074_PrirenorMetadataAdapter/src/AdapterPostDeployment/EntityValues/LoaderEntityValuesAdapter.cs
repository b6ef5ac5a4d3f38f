/*
 * Builds the lookup set for entity-value mapping: GUID-keyed dictionaries of entity and attribute
 * relational adapters. Caller-supplied adapters are loaded first. System rows from a resource SQL
 * query are then added only for GUIDs not already present, so caller entries win on conflicts. The
 * two public loaders differ only in the attribute query they run, and each query opens and
 * disposes its own data provider.
 */
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using Newtonsoft.Json;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational.Set;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using System.Collections.Generic;
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LoaderEntityValuesAdapter : ILoaderEntityValuesAdapter
    {
        private readonly IDataProviderFactory _dataProviderFactory;

        public LoaderEntityValuesAdapter(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        /// <summary>
        /// Uses Attrib_ToAdapter for the system attribute query.
        /// </summary>
        public EntityValuesRelationalSetAdapter LoadData(IEnumerable<EntityRelationalAdapter> relationalAdaptedEntities,
            IEnumerable<AttribRelationalAdapter> relationalAdaptedAttribs, CConfiguration dbConfig)
        {
            var entityValuesRelationalSetAdapter = new EntityValuesRelationalSetAdapter();

            BuildEntityRelationalDictionary(relationalAdaptedEntities, entityValuesRelationalSetAdapter, dbConfig, EntityValuesAdapterResources.Entities_ToAdapter);
            BuildAttribRelationalDictionary(relationalAdaptedAttribs, entityValuesRelationalSetAdapter, dbConfig, EntityValuesAdapterResources.Attrib_ToAdapter);

            return entityValuesRelationalSetAdapter;
        }
        /// <summary>
        /// Same entity query as LoadData, but attributes come from Attribs_From_Parameter.
        /// </summary>
        public EntityValuesRelationalSetAdapter LoadDataParameterEntities(IEnumerable<EntityRelationalAdapter> relationalAdaptedEntities,
            IEnumerable<AttribRelationalAdapter> relationalAdaptedAttribs, CConfiguration dbConfig)
        {
            var entityValuesRelationalSetAdapter = new EntityValuesRelationalSetAdapter();
            BuildEntityRelationalDictionary(relationalAdaptedEntities, entityValuesRelationalSetAdapter, dbConfig, EntityValuesAdapterResources.Entities_ToAdapter);
            BuildAttribRelationalDictionary(relationalAdaptedAttribs, entityValuesRelationalSetAdapter, dbConfig, EntityValuesAdapterResources.Attribs_From_Parameter);

            return entityValuesRelationalSetAdapter;
        }
        private void BuildEntityRelationalDictionary(IEnumerable<EntityRelationalAdapter> relationalAdaptedEntities, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, CConfiguration dbConfig, string sqlEntity)
        {
            // Replaces any existing dictionary. ToDictionary throws on a null input or on two
            // caller adapters with the same GuidEnt.
            entityValuesRelationalSetAdapter.EntityRelationals = relationalAdaptedEntities.ToDictionary(e => e.GuidEnt);
            foreach (EntityRelationalAdapter entAdapt in GetSystemRelationalEntities(dbConfig, sqlEntity))
            {
                // A system row whose GUID is already present is skipped, so a caller adapter
                // overrides the system one.
                if (!entityValuesRelationalSetAdapter.EntityRelationals.ContainsKey(entAdapt.GuidEnt))
                {
                    entityValuesRelationalSetAdapter.EntityRelationals.Add(entAdapt.GuidEnt, entAdapt);
                }
            }
        }
        private void BuildAttribRelationalDictionary(IEnumerable<AttribRelationalAdapter> relationalAdaptedAttribs, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, CConfiguration dbConfig, string sqlAttrib)
        {
            // Same rules as the entity dictionary, keyed by GuidAttrib.
            entityValuesRelationalSetAdapter.AttribRelational = relationalAdaptedAttribs.ToDictionary(a => a.GuidAttrib);
            foreach (AttribRelationalAdapter attrAdapt in GetSystemRelationalAttributes(dbConfig, sqlAttrib))
            {
                if (!entityValuesRelationalSetAdapter.AttribRelational.ContainsKey(attrAdapt.GuidAttrib))
                {
                    entityValuesRelationalSetAdapter.AttribRelational.Add(attrAdapt.GuidAttrib, attrAdapt);
                }
            }
        }
        /// <summary>
        /// Runs the query with a result table named "x" and reads that table back by the same name.
        /// Each row becomes an adapter marked IsSystem. Convert.ToInt32 or ToInt16 on a DBNull
        /// column throws InvalidCastException, and Guid.Parse throws FormatException on malformed
        /// text.
        /// </summary>
        private List<EntityRelationalAdapter> GetSystemRelationalEntities(CConfiguration dbConfig, string Entity)
        {
            var entities = new List<EntityRelationalAdapter>();
            using (IDataProvider dataProvider = _dataProviderFactory.CreateDataProvider(dbConfig))
            {
                var entitiesResults = dataProvider.RunQuery(Entity, "x");


                foreach (DataRow entity in entitiesResults.Tables["x"].Rows)
                {
                    var entAppadapter = new EntityRelationalAdapter
                    {
                        IsSystem = true,
                        IdEnt = Convert.ToInt32(entity["idEnt"]),
                        GuidEnt = Guid.Parse(Convert.ToString(entity["GuidEnt"])),
                        EntSrc = Convert.ToString(entity["EntSrc"]),
                        EntType = Convert.ToInt16(entity["EntType"]),
                        EntDisplayName = Convert.ToString(entity["EntDisplayName"]),
                        EntSurrogateKey = Convert.ToString(entity["EntSurrogateKey"]),
                        EntContentType = Convert.ToInt16(entity["EntContentType"]),
                        HasIdentity = Convert.ToBoolean(entity["HasIdentity"])
                    };

                    entities.Add(entAppadapter);
                }

                // Returning inside the using block still disposes the provider once the list has
                // been built.
                return entities;
            }
        }
        /// <summary>
        /// Same query pattern as the entity loader, with one adapter per attribute row.
        /// </summary>
        private List<AttribRelationalAdapter> GetSystemRelationalAttributes(CConfiguration dbConfig, string attribs)
        {
            var attributesToAdapt = new List<AttribRelationalAdapter>();

            using (IDataProvider dataProvider = _dataProviderFactory.CreateDataProvider(dbConfig))
            {
                var attributesResults = dataProvider.RunQuery(attribs, "x");

                foreach (DataRow attribute in attributesResults.Tables["x"].Rows)
                {
                    var attAdapter = new AttribRelationalAdapter
                    {
                        IsSystem = true,
                        IdAttrib = Convert.ToInt32(attribute["idAttrib"]),
                        IdEnt = Convert.ToInt32(attribute["idEnt"]),
                        GuidAttrib = Guid.Parse(Convert.ToString(attribute["GuidAttrib"])),
                        AttribSrc = Convert.ToString(attribute["AttribSrc"]),
                        AttribType = Convert.ToInt32(attribute["AttribType"]),
                    };

                    // idEntRelated is the only column checked for DBNull; when it is null,
                    // IdEntRelated keeps its default value.
                    if (attribute["idEntRelated"] != DBNull.Value)
                    {
                        attAdapter.IdEntRelated = Convert.ToInt32(attribute["idEntRelated"]);
                    }

                    attributesToAdapt.Add(attAdapter);
                }
            }

            return attributesToAdapt;
        }
    }
}
