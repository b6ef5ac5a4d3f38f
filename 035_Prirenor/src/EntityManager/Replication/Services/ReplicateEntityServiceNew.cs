/*
 * Runs the new-logic replication of one entity as twelve commands over a shared EntityDataModel,
 * with the injected IReBuildEntityKey passed to the business key rebuild step. Compared with the
 * legacy service, it may rebuild the entity key table right after creating the temporary table. It
 * also resolves references inside the temporary table before the update and delete marking, and it
 * updates entity instances near the end instead of before the missing-key steps. Failure handling
 * matches the legacy service: CleanTemporalTable runs, the exception is rethrown, and the model is
 * disposed.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Trace;
using PrireNor.Defs;
using PrireNor.EntityManager.Replication.ReplicationCommands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.EntityManager.Replication.Services
{
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    class ReplicateEntityServiceNew : IReplicateEntityService
    {
        private Tracer _tracer;
        private readonly IReBuildEntityKey _rebuildEntityKey;

        public ReplicateEntityServiceNew(IReBuildEntityKey rebuildEntityKey)
        {
            _rebuildEntityKey = rebuildEntityKey;
        }

        public void DoReplicateEntity(CEntity oEntity, ReplicationEntityParameters replicationParameters)
        {
            var entityAttributes = oEntity.Attributes.Values.Cast<CAttribute>().Where(attrib => attrib.ExcludeFromExternalSource == false).ToArray();
            using (var dataModel = new EntityDataModel(Tracer, oEntity, replicationParameters, entityAttributes))
            {
                // Order matters. The references are written into the temporary table after it is
                // filled and before the mark commands join on its business key columns.
                // BuildMissingEntityKeyInstancesNew reads EntityKeyData.Tables[0], so that table
                // must be populated by the time it runs.
                var commands = new List<ReplicationCommands.IReplicationCommand>
                {
                    new CreateTemporalTable(dataModel),
                    new TryToBuildBuildBusinessKeys(dataModel, _rebuildEntityKey),
                    new GetEntityDataFromExternalSource(dataModel),
                    new FillTemporalEntityTable(dataModel),
                    new UpdateBkReferencesInTemporalTable(dataModel),
                    new MarkUpdatedEntityInstancesNew(dataModel),
                    new MarkDeletedEntityInstancesNew(dataModel),
                    new GetMissingEntityKeyInstancesNew(dataModel),
                    new BuildMissingEntityKeyInstancesNew(dataModel),
                    new UpdateRelatedReferencesNewLogic(dataModel),
                    new UpdateEntityInstancesNewLogic(dataModel),
                    new CleanTemporalTable(dataModel),
                };

                try
                {
                    foreach (var command in commands)
                    {
                        command.Execute();
                    }
                }
                catch (Exception)
                {
                    // If cleanup throws here, its exception replaces the one that started the
                    // undo.
                    UndoReplication(dataModel);
                    throw;
                }
            }
        }

        static void UndoReplication(EntityDataModel dataModel)
        {
            var undoCommands = new List<ReplicationCommands.IReplicationCommand>
            {
                new CleanTemporalTable(dataModel),
            };

            foreach (var command in undoCommands)
            {
                command.Execute();
            }
        }

        public Tracer Tracer
        {
            get { return _tracer ?? (_tracer = TraceManager.GetTrace(PrireNorTraces.Replication)); }
        }
    }
}
