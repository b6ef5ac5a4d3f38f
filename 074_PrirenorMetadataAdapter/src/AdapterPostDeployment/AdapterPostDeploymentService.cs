/*
 * Adapts a deployment catalog to a target database after deployment. The steps are: remove
 * language objects, add built-in system metadata, resolve each object's content, run every
 * registered adapter to build relational objects, persist them and validate the result. The
 * catalog is mutated in place throughout. The shared database configuration is switched to the
 * target for the run and restored in a finally block, even when a step throws. Stage timings are
 * reported under a single performance key, and an instance is created for it only when the
 * MeasurePerformance setting is "true".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Server.SystemMetadata.Converter;
using Prirenor.Catalog.Server.SystemMetadata.LoaderResources;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.References;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ExceptionHandling;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.MetadataValidation;
using Prirenor.Settings;
using Prirenor.Commons.PerformanceInside;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal partial class AdapterPostDeploymentService : IAdapterPostDeploymentService
    {
        private readonly IAdapterFactory _adapterFactory;
        private readonly IRelationGuidId _relationGuidId;
        private readonly IAdapterPostDeploymentPersister _adapterPostDeploymentPersister;
        private readonly Prirenor.Metadata.Interfaces.IMetadataSerializer _serializer;
        private readonly IDataBaseConfigurationProvider _dataBaseConfigurationProvider;
        private readonly ISystemMetadaResourcesLoader _systemMetadaResourcesLoader;
        private readonly IFilesToCatalogObjectsConverter _filesToCatalogObjectsConverter;
        private readonly IRelationFunctionalArea _relationFunctionalArea;
        private readonly IReferenceResolver _referenceResolver;
        private readonly IBaXPathReferenceResolver _baXPathReferenceResolver;
        private readonly IPersisterAdapter _persisterAdapter;
        private readonly IAdapterMetadataValidator _adapterMetadataValidator;
        private readonly IRelationalObjectUtil _relationalObjectUtil;
        private readonly IEntityAdapterForStudio _entityAdapterForStudio;
        /// <summary>
        /// Key under which the PerformanceLite instance is registered and every stage time is
        /// reported.
        /// </summary>
        private readonly String keyPerformance = "adapter";

        public AdapterPostDeploymentService(IAdapterFactory adapterFactory,
            IRelationGuidId relationGuidId,
            Prirenor.Metadata.Interfaces.IMetadataSerializer metadataSerializer,
            IAdapterPostDeploymentPersister adapterPostDeploymentPersister,
            IDataBaseConfigurationProvider dataBaseConfigurationProvider,
            ISystemMetadaResourcesLoader systemMetadaResourcesLoader,
            IFilesToCatalogObjectsConverter filesToCatalogObjectsConverter,
            IRelationFunctionalArea relationFunctionalArea,
            IReferenceResolver referenceResolver,
            IBaXPathReferenceResolver baXPathReferenceResolver,
            IEntityAdapterForStudio entityAdapterForStudio,
            IPersisterAdapter persisterAdapter,
            IAdapterMetadataValidator adapterMetadataValidator,
            IRelationalObjectUtil relationalObjectUtil)
        {
            _adapterFactory = adapterFactory;
            _relationGuidId = relationGuidId;
            _serializer = metadataSerializer;
            _adapterPostDeploymentPersister = adapterPostDeploymentPersister;
            _dataBaseConfigurationProvider = dataBaseConfigurationProvider;
            _systemMetadaResourcesLoader = systemMetadaResourcesLoader;
            _filesToCatalogObjectsConverter = filesToCatalogObjectsConverter;
            _relationFunctionalArea = relationFunctionalArea;
            _referenceResolver = referenceResolver;
            _baXPathReferenceResolver = baXPathReferenceResolver;
            _entityAdapterForStudio = entityAdapterForStudio;
            _persisterAdapter = persisterAdapter;
            _adapterMetadataValidator = adapterMetadataValidator;
            _relationalObjectUtil = relationalObjectUtil;
        }

        public void Execute(Prirenor.MD.Deployment.Catalog catalog, CConfiguration cConfiguration)
        {
            // Filtering first lets a catalog that holds only language objects return before the
            // configuration is switched or any adapter runs.
            FilterCatalogObjectsToAdapt(catalog);
            if (catalog.Objects.Count == 0)
            {
                return;
            }
 
            // The current configuration is captured so the finally block can put it back after the
            // target configuration is set below.
            var ccConfigurationActial = _dataBaseConfigurationProvider.GetDatabaseConfiguration();
            _dataBaseConfigurationProvider.SetDatabaseConfiguration(cConfiguration);

            try
            {
                var adapters = _adapterFactory.GetAllInstances().Values.AsEnumerable();

                //PerformanceLite Initialization
                if (Prirenor.Settings.CSettingsFactory.Settings["MeasurePerformance"] == "true")
                {
                    PerformanceLite.SetInstance(keyPerformance, new PerformanceLite("ReportAdapted_"+cConfiguration.Database ));
                    PerformanceLite.GetInstance(keyPerformance).BeginCount();
                }

                //PerformanceLite Report BDD
                PerformanceLite.CountTime(keyPerformance, "Base de datos: "+  cConfiguration.Database);

                // The filter runs again after this call because the system objects added here were
                // not present during the first pass.
                IncludeSystemMetadataInCatalog(catalog);

                //PerformanceLite Report IncludeSystemMetadataInCatalog
                PerformanceLite.CountTime(keyPerformance, "IncludeSystemMetadata");

                FilterCatalogObjectsToAdapt(catalog);

                //PerformanceLite Report FilterCatalogObjectsToAdapt
                PerformanceLite.CountTime(keyPerformance, "FilterCatalogObjectsToAdapt");

                // Content is resolved before CatalogObjectsSet is built, so adapters see resolved
                // content.
                ResolveContent(catalog);
                //PerformanceLite Report ResolveContent
                PerformanceLite.CountTime(keyPerformance, "ResolveContent");

                var catalogObjectsSet = new CatalogObjectsSet(catalog, _serializer);

                RunAdapters(adapters, catalogObjectsSet, cConfiguration);
            }
            finally
            {
                 _dataBaseConfigurationProvider.SetDatabaseConfiguration
                    (ccConfigurationActial);
                // A full collection and a finalizer wait run after every attempt, whether it
                // succeeded or threw.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Live objects with a pre-resolved string simply copy it into Content. The others get
        /// matching catalog references attached and then resolved, and business rules and maps also
        /// get XPath-based resolution against all catalog objects.
        /// </summary>
        private void ResolveContent(Prirenor.MD.Deployment.Catalog catalog)
        {
            foreach (var catObject in catalog.Objects)
            {
                if (catObject.Deleted != 0) continue;   // only deleted objects can have empty content
                if (String.IsNullOrEmpty(catObject.StringContentResolved))
                {
                    // References are matched on Referrer equal to the object's Id. An object with
                    // no such entries gets none added before resolution.
                    var references = from r in catalog.References where r.Referrer == catObject.Id select r;
                    catObject.References.AddRange(references);
                    _referenceResolver.ResolveReference(catObject);
                    if (catObject.Type == Objects.BusinessRules || catObject.Type == Objects.Maps)
                    {
                       _baXPathReferenceResolver.ResolveReference(catObject, catalog.Objects);
                    }
                }
                else
                {
                    catObject.Content = catObject.StringContentResolved;
                }
            }
        }

        /// <summary>
        /// The dictionary is built before system objects are added, and ToDictionary throws on
        /// duplicate Ids already in the catalog. A system object whose Id is already in the catalog
        /// is skipped, so catalog objects take precedence. The dictionary is not updated inside the
        /// loop, so it filters only against objects present before this call.
        /// </summary>
        private void IncludeSystemMetadataInCatalog(Prirenor.MD.Deployment.Catalog catalog)
        {
            var systemMetadaResources = _systemMetadaResourcesLoader.LoadResources();
            var catalogDictionary = catalog.Objects.ToDictionary(t => t.Id, t => t);
            foreach (var systemMetadataResource in systemMetadaResources)
            {
                // The same fixed Guid is passed to the converter for every resource.
                catalog.Objects.AddRange(
                    _filesToCatalogObjectsConverter.Convert(systemMetadataResource, new Guid("3BFD1AA2-26A9-404E-A62A-D91EEFEA9BCA"))
                    .Where(c => !catalogDictionary.ContainsKey(c.Id)));
            }
        }

        /// <summary>
        /// Removes matching objects in place, so later steps and the early-return check in Execute
        /// see the reduced list.
        /// </summary>
        private void FilterCatalogObjectsToAdapt(Prirenor.MD.Deployment.Catalog catalog)
        {
            catalog.Objects.RemoveAll(IsLanguage);
        }

        private bool IsLanguage(CatalogObject catalog)
        {
            // All three conditions must hold: ParentId must be a non-null Guid equal to the fixed
            // value, and IsSystem must be exactly true, so null fails.
            if (catalog.ParentId is Guid &&
                catalog.ParentId == new Guid("D4921485-C35B-44D0-AD14-70D8FD216A4A") &&
                catalog.IsSystem == true)
            {
                // Parsed as (Type is Objects.Resource) == false. A matching system object of type
                // Resource is kept, and one of any other type is removed.
                return catalog.Type is Objects.Resource == false;
            }
            return false;
        }


        /// <summary>
        /// Every adapter's output is collected before anything is saved, so a failing adapter stops
        /// the run before persistence. Validation runs only after a successful save, using the same
        /// target configuration.
        /// </summary>
        private void RunAdapters(IEnumerable<IAdapter> adapters, CatalogObjectsSet catalogObjectsSet, CConfiguration cConfiguration)
        {
            var relationalObjects = ExecuteAdapters(adapters, catalogObjectsSet, cConfiguration);
            _adapterPostDeploymentPersister.Save(relationalObjects, cConfiguration);

            //PerformanceLite Report Save
            PerformanceLite.CountTime(keyPerformance, "RunAdapters.Save");

            _adapterMetadataValidator.Execute(cConfiguration);

            //PerformanceLite Report RunAdapters.Validate
            PerformanceLite.CountTime(keyPerformance, "RunAdapters.Validate");

        }

        /// <summary>
        /// Adapters run in the order the sequence yields them, and their results are concatenated.
        /// The first failure ends the loop.
        /// </summary>
        private List<IRelationalObject> ExecuteAdapters(IEnumerable<IAdapter> adapters, CatalogObjectsSet catalogObjectsSet, CConfiguration cConfiguration)
        {
            try
            {
                List<IRelationalObject> relationalObjects = new List<IRelationalObject>();

                foreach (var adapter in adapters)
                {
                    try
                    {
                        relationalObjects.AddRange(adapter.GetRelationalObjects(catalogObjectsSet, _relationalObjectUtil, cConfiguration));
                    }
                    catch (Exception ex)
                    {
                        // For example, an adapter of type X failing with "bad key" yields "Error
                        // running X: bad key". The original exception is kept as the inner
                        // exception.
                        var exMessage = string.Format("Error running {0}: {1}", adapter.GetType(), ex.Message);
                        throw new ImportException(DependenciesErrorType.Adapters, exMessage, ex);
                    }

                    //PerformanceLite Report Adapter
                    PerformanceLite.CountTime(keyPerformance, adapter.GetType().Name);
                }
                
                return relationalObjects;
            }
            finally
            {
                // Both collaborators are reset whether the loop completes or throws.
                _relationGuidId.Reset();
                _relationFunctionalArea.Reset();

            }
        }
    }

}
