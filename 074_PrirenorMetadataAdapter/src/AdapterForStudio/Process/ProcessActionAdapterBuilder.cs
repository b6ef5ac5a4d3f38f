/*
 * Produces the adapter actions for process metadata in four steps. It loads the relational objects
 * that already exist for the given Guids and keeps only the process catalog objects among those to
 * merge. The process adapter then builds the new relational objects from both sets, and the
 * converter turns them into AdapterActions. The builder keeps no state between calls, and all four
 * collaborators are injected.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata;
using Prirenor.MD.Deployment;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class ProcessActionAdapterBuilder : IProcessActionAdapterBuilder
    {
        private readonly IProcessAdapter _processAdapter;
        private readonly IRelationalDataLoader _relationalDataLoader;
        private readonly IConverterRelationalObjectsToAdapterActions _converterRelationalObjectsToAdapterActions;
        private readonly ICatalogObjectFilter _catalogObjectFilter;

        
        public ProcessActionAdapterBuilder(IProcessAdapter processAdapter, IRelationalDataLoader relationalDataLoader, IConverterRelationalObjectsToAdapterActions converterRelationalObjectsToAdapterActions, ICatalogObjectFilter catalogObjectFilter)
        {
            _processAdapter = processAdapter;
            _relationalDataLoader = relationalDataLoader;
            _converterRelationalObjectsToAdapterActions = converterRelationalObjectsToAdapterActions;
            _catalogObjectFilter = catalogObjectFilter;
        }

        public List<AdapterAction> CreateAdapterActions(Dictionary<string, List<Guid>> relationaObjectsGuids, Dictionary<Guid, MetadataObjectAdapter> catalogObjectsToMerge)
        {
            var re = new List<AdapterAction>();
            // The existing relational state is loaded first because CreateRelationalObjects takes
            // it as input alongside the filtered catalog objects.
            var relationalObjectsPre = _relationalDataLoader.Load(relationaObjectsGuids);
            var catalogObjectsPosts = _catalogObjectFilter.GetProcessesCatalogObjects(catalogObjectsToMerge);
            var relationalObjectsPosts = _processAdapter.CreateRelationalObjects(catalogObjectsPosts, relationalObjectsPre);

            // Whatever the converter returns is copied into a new list that the caller owns.
            re.AddRange(_converterRelationalObjectsToAdapterActions.Convert(relationalObjectsPosts));

            return re;
        }
    }

}
