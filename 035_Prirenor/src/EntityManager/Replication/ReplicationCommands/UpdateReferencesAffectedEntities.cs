/*
 * Updates references held by other entities that point at this entity. Relations are read from the
 * ATTRIB table, and from these it keeps attributes of Extended entities that are not excluded from
 * the external source. Those attributes go to UpdateReferencesInDB together with the temporary
 * table name and the column mapping, and the row count it returns is traced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using PrireNor.Defs;
using PrireNor.EntityManager.Replication.DA;
using PrireNor.EntityManager.Replication.Services;
using Prirenor.DA;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal class UpdateReferencesAffectedEntities : CommandBase<EntityDataModel>
    {
        private readonly UpdateReferencesInDB _updateReferencesInDB;

        public UpdateReferencesAffectedEntities(EntityDataModel commandModel)
            : base(commandModel)
        {
            var tableScriptFactory = new MergeTablesScriptFactory();
            _updateReferencesInDB = new UpdateReferencesInDB(tableScriptFactory);
        }

        public override void Execute()
        {
            var entity = CommandModel.Entity;
            TracerWrapper trace = null;
            if (CommandModel.MainTrace.IsLevelEnabled(TraceLevel.Info))
            {
                trace = new TracerWrapper(CommandModel.MainTrace);
            }

            if (trace != null)
            {
                trace.StartTracing("Updating PrimaryKey References over the Entity:" + entity.DisplayName);
            }

            var attributes = GetAllAffectedEntityRelations(entity.Id, CommandModel.Parameters.Configuration);
            // The last argument passed is -1.
            var result = _updateReferencesInDB.UpdateReferences(CommandModel.Parameters.Configuration, attributes, CommandModel.TemporalTableName, CommandModel.ColumnMapping, -1);
            if (trace != null)
            {
                trace.EndTracing(string.Concat("(", result, ") rows updated"));
            }
        }

        /// <summary>
        /// Collects the referencing attributes in the order GetAffectedEntities returns them.
        /// </summary>
        private static List<CAttribute> GetAllAffectedEntityRelations(int idEntity, CConfiguration configuration)
        {
            var attributes = new List<CAttribute>();
            foreach (var affectedEntity in GetAffectedEntities(idEntity, configuration))
            {
                var entity = CEntityManager.GetEntity(affectedEntity.IdEnt);
                // Only entities whose SourceType is Extended are kept; others are skipped
                // entirely.
                if (entity.SourceType != EntitySourceType.Extended)
                {
                    continue;
                }

                foreach (var idAttribute in affectedEntity.IdAttributes)
                {
                    CAttribute attribute = entity.AttributesID[idAttribute];
                    // Attributes excluded from the external source are dropped.
                    if (!attribute.ExcludeFromExternalSource)
                    {
                        attributes.Add(attribute);
                    }
                }
            }

            return attributes;
        }

        /// <summary>
        /// Reads the rows of other entities that relate to this one and folds consecutive rows with
        /// the same idEnt into one AffectedEntity.
        /// </summary>
        private static List<AffectedEntity> GetAffectedEntities(int idEntity, CConfiguration configuration)
        {
            var affectedEntities = new List<AffectedEntity>();
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration))
            {
                // DISTINCT drops repeated pairs and idEnt != leaves out self-references; ORDER BY
                // keeps an entity's rows together for the grouping below.
                var script = string.Format("SELECT DISTINCT idEnt, idAttrib FROM ATTRIB WHERE idEntRelated = {0} AND idEnt != {0} ORDER BY idEnt", idEntity);
                using (var dataSet = dataProvider.RunQuery(script, "ENTITIES"))
                {
                    AffectedEntity currentAffectedEntity = null;
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        var idEnt = Convert.ToInt32(row[0]);
                        var idAttribute = Convert.ToInt32(row[1]);

                        // Rows (5,10), (5,11), (7,3) give entity 5 with attributes 10 and 11, then
                        // entity 7 with 3; unordered rows could split one entity into two entries.
                        if (currentAffectedEntity == null || currentAffectedEntity.IdEnt != idEnt)
                        {
                            currentAffectedEntity = new AffectedEntity { IdEnt = idEnt };
                            affectedEntities.Add(currentAffectedEntity);
                        }

                        currentAffectedEntity.IdAttributes.Add(idAttribute);
                    }
                }
            }

            return affectedEntities;
        }

        /// <summary>
        /// Groups an entity id with the ids of its attributes that reference the replicated entity.
        /// </summary>
        private class AffectedEntity
        {
            public int IdEnt { get; set; }

            public List<int> IdAttributes
            {
                get { return _idAttributes; }
            }

            /// <summary>
            /// The list is created with the object, so IdAttributes is never null when rows are
            /// added.
            /// </summary>
            private readonly List<int> _idAttributes = new List<int>();
        }
    }
}
