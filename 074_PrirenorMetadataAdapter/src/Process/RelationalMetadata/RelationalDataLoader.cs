/*
 * Loads relational objects for several tables at once and merges them into one dictionary keyed by
 * guid. The input maps a table name to the guids wanted from that table. Each recognised name is
 * passed, together with its relational type, to the table loader, which runs one query per table,
 * in a fixed order. Names other than the six checked here are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RelationalDataLoader : IRelationalDataLoader
    {
        private readonly IRelationalDataTableLoader _relationalDataTableLoader;

        public RelationalDataLoader(IRelationalDataTableLoader relationalDataTableLoader)
        {
            _relationalDataTableLoader = relationalDataTableLoader;
        }

        public Dictionary<Guid, IRelationalObject> Load(Dictionary<string, List<Guid>> tablesToLoad)
        {
            // Holds one dictionary per loaded table; these are flattened into a single dictionary
            // at the end.
            var loadedRelationalObjects = new List<Dictionary<Guid, IRelationalObject>>();

            if (tablesToLoad.ContainsKey("WFCLASS"))
            {
                loadedRelationalObjects.Add(_relationalDataTableLoader.Load(typeof(WfClassRelational),
                    tablesToLoad["WFCLASS"]));
            }

            if (tablesToLoad.ContainsKey("WORKFLOW"))
            {
                loadedRelationalObjects.Add(_relationalDataTableLoader.Load(typeof(WorkflowRelational),
                    tablesToLoad["WORKFLOW"]));
            }

            if (tablesToLoad.ContainsKey("TASK"))
            {
                loadedRelationalObjects.Add(_relationalDataTableLoader.Load(typeof(TaskRelational),
                    tablesToLoad["TASK"]));
            }

            if (tablesToLoad.ContainsKey("TRANSITION"))
            {
                loadedRelationalObjects.Add(_relationalDataTableLoader.Load(typeof(TransitionRelational),
                    tablesToLoad["TRANSITION"]));
            }

            // The position table's guids are loaded as FunctionalAreaRelational, whose generator
            // joins positions to their areas and filters by position guid.
            if (tablesToLoad.ContainsKey("FUNCTIONALAREAPOSITION"))
            {
                loadedRelationalObjects.Add(_relationalDataTableLoader.Load(typeof(FunctionalAreaRelational),
                    tablesToLoad["FUNCTIONALAREAPOSITION"]));
            }

            if (tablesToLoad.ContainsKey("PHASE"))
            {
                loadedRelationalObjects.Add(_relationalDataTableLoader.Load(typeof(PhaseRelational),
                    tablesToLoad["PHASE"]));
            }
            // ToDictionary throws ArgumentException if the same guid comes back from two tables;
            // when no key is recognised, the result is empty.
            return loadedRelationalObjects.SelectMany(dict => dict).ToDictionary(pair => pair.Key, pair => pair.Value);
        }
    }
}
