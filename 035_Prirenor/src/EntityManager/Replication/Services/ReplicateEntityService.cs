/*
 * Runs the legacy replication of one entity as a fixed sequence of commands over one shared
 * EntityDataModel. The model is built from the attributes not excluded from the external source.
 * The commands run in list order, and each one works on the state the earlier ones left in the
 * model and in the database. If any command throws, the undo list, which holds only
 * CleanTemporalTable, runs and the original exception is rethrown. The model is disposed in both
 * cases. TracerWrapper is the timing helper the commands use to log start, end and duration.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using Prirenor.Trace;
using PrireNor.Defs;
using PrireNor.EntityManager.Replication.ReplicationCommands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PrireNor.EntityManager.Replication.Services
{
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    class ReplicateEntityService : IReplicateEntityService
    {
        private Tracer _tracer;

        public void DoReplicateEntity(CEntity oEntity, ReplicationEntityParameters replicationParameters)
        {
            // Only attributes with ExcludeFromExternalSource false reach the data model.
            var entityAttributes = oEntity.Attributes.Values.Cast<CAttribute>().Where(attrib => attrib.ExcludeFromExternalSource == false).ToArray();
            using (var dataModel = new EntityDataModel(Tracer, oEntity, replicationParameters, entityAttributes))
            {
                // The eleven commands run strictly in this order. The temporary table is created
                // first and cleaned last, so no command between them may drop it.
                var commands = new List<ReplicationCommands.IReplicationCommand>
                {
                    new CreateTemporalTable(dataModel),
                    new GetEntityDataFromExternalSource(dataModel),
                    new FillTemporalEntityTable(dataModel),
                    new SetSurrogateKeyValueOnKeyAttributesWhichAreRelationsToOtherEntities(dataModel),
                    new MarkUpdatedEntityInstances(dataModel),
                    new MarkDeletedEntityInstances(dataModel),
                    new UpdateEntityInstances(dataModel),
                    new GetMissingEntityKeyInstances(dataModel),
                    new BuildMissingEntityKeyInstances(dataModel),
                    new UpdateRelatedReferences(dataModel),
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
                    // If cleanup itself throws, that exception propagates instead of the original
                    // one.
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
            // Created on first use and reused afterwards.
            get { return _tracer ?? (_tracer = TraceManager.GetTrace(PrireNorTraces.Replication)); }
        }
    }

    /// <summary>
    /// Times one traced step at a time and writes Start and End lines to the replication trace.
    /// StartTracing must come before EndTracing for the duration to mean anything.
    /// </summary>
    class TracerWrapper
    {
        private Stopwatch _watch;
        private string _message;
        private Tracer _tracer;

        public TracerWrapper(Tracer tracer)
        {
            _tracer = tracer;
        }

        public void StartTracing(string traceMessage)
        {
            if (_watch == null)
            {
                _watch = new Stopwatch();
            }
            // Reset in EndTracing makes each Start begin from zero; two Starts without an End keep
            // adding to the same elapsed time and keep only the newest message.
            _watch.Start();
            _message = traceMessage;
            Tracer.TraceInformation("Start - " + traceMessage);
        }

        public void EndTracing()
        {
            // An EndTracing before any StartTracing writes nothing.
            if (_watch == null)
            {
                return;
            }

            _watch.Stop();
            // Integer division truncates, so 1999 ms is logged as 1 second and anything under 1000
            // ms as 0.
            Tracer.TraceInformation("End - " + _message + ". Duration: " + _watch.ElapsedMilliseconds / 1000 + " seconds");
            _watch.Reset();
        }

        internal void EndTracing(string moreInfo)
        {
            if (_watch == null)
            {
                return;
            }

            _watch.Stop();
            // Same as EndTracing, with the extra text (the callers pass a row count) placed before
            // the duration.
            Tracer.TraceInformation("End - " + _message + ". " + moreInfo + ". Duration: " + _watch.ElapsedMilliseconds / 1000 + " seconds");
            _watch.Reset();
        }

        public void RestartTracing(string message)
        {
            // Closes the current span without extra info and starts the next one on the same
            // stopwatch.
            EndTracing();
            StartTracing(message);
        }

        public Tracer Tracer
        {
            // Falls back to the replication trace when the wrapper was built with a null tracer.
            get { return _tracer ?? (_tracer = TraceManager.GetTrace(PrireNorTraces.Replication)); }
        }
    }
}
