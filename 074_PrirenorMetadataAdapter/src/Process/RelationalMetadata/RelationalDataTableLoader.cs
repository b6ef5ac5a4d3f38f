/*
 * Loads all objects of one relational type for a list of guids. The type selects the query
 * generator, and the generated SQL runs through the data services. The same type then selects the
 * specific loader that turns the resulting DataTable into objects keyed by guid. The steps run in
 * this order because each one consumes the output of the step before.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RelationalDataTableLoader : IRelationalDataTableLoader
    {
        private readonly ISpecificRelationalDataLoaderFactory _specificDataLoaderFactory;
        private readonly IProcessesDataServices _processesDataServices;
        private readonly IQueryGeneratorFactory _queryGeneratorFactory;

        public RelationalDataTableLoader(ISpecificRelationalDataLoaderFactory specificDataLoaderFactory,
            IProcessesDataServices processesDataServices,
            IQueryGeneratorFactory queryGeneratorFactory)
        {
            _specificDataLoaderFactory = specificDataLoaderFactory;
            _processesDataServices = processesDataServices;
            _queryGeneratorFactory = queryGeneratorFactory;
        }

        public Dictionary<Guid, IRelationalObject> Load(Type relationalType, List<Guid> guids)
        {
            var queryGenerator = _queryGeneratorFactory.GetInstance(relationalType);
            var loadQuery = queryGenerator.GetLoadQuery(guids);
            // The table name given here is the type's name, e.g. "PhaseRelational", not the
            // database table PHASE.
            var relationalDataTable = _processesDataServices.Query(loadQuery, relationalType.Name);
            var loader = _specificDataLoaderFactory.GetInstance(relationalType);
            return loader.Load(relationalDataTable);
        }
    }
}
