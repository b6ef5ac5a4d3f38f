using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;
using Prirenor.Catalog.API.V2.metadataSchema;
using Prirenor.MD.Persistence;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.Commons.ProgressStatus;

namespace Prirenor.MD.CatalogServices.Deployment
{
    /// <summary>
    /// A new instance is built per request, so the review cache in _revised lives for a single
    /// Deploy call.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DeploymentServices : IDeploymentServices
    {
        private readonly IDependencyServices _relationalDependenciesServices;
        private readonly IDependencyServices _catalogDependenciesServices;
        /// <summary>
        /// Records which analyzers have already processed each id. It is reset at the start of
        /// Deploy.
        /// </summary>
        private List<AnalyzedObject> _revised;
        private IMetadataStore _internalSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeploymentServices"/> class.
        /// </summary>
        /// <param name="dependencyServicesMapFactory">Dependency services abstract factory.</param>
        /// <param name="metadataStoreFactory">Metadata store abstract factory.</param>
        internal DeploymentServices(IDependencyServicesFactory dependencyServicesMapFactory, 
            IMetadataStoreFactory metadataStoreFactory)
        {
            _relationalDependenciesServices = dependencyServicesMapFactory.GetInstance(DependencyServicesType.Relational);
            _catalogDependenciesServices = dependencyServicesMapFactory.GetInstance(DependencyServicesType.Catalog);
            _internalSource = metadataStoreFactory.GetInstance(MetadataStoreType.Internal);
        }

        /// <summary>
        /// Mirror corresponding contents with dependencies of metadata objects, that will be deployed with a given list.
        /// </summary>
        /// <param name="idWorkflows">List of workflow to review.</param>
        /// <param name="advanceOptions">Like switch options.</param>
        /// <param name="progress">Progress</param>
        /// <returns>Contents with dependenices.</returns>
        public List<IDependencyContent> Deploy(List<Guid> idWorkflows, IAdvancedOptions advanceOptions, IProgressStatus progress)
        {
            // The list order sets which analyzer runs on each pass: index 0 runs first in the
            // loop, then the passes alternate.
            var services = new List<IDependencyServices>()
            {
                _catalogDependenciesServices,
                _relationalDependenciesServices
            };

            _revised = new List<AnalyzedObject>();
            List<Guid> nextToReview;
            // The seed pass on the chosen workflows is not recorded in _revised, so those ids can
            // come back for review later.
            _relationalDependenciesServices.CalculateDependenciesContent(idWorkflows, advanceOptions, out nextToReview, progress);

            var toReview = FilterReviewObjects(nextToReview, ServiceType.Catalog);
            // Ids from LoadAll are added without filtering, so every stored object is reviewed on
            // the first loop pass.
            toReview.AddRange(_internalSource.LoadAll());

            int iteratorService = 0;
            
            // The loop ends only when filtering returns nothing. Each id can be reviewed at most
            // once per analyzer before it is marked RelationalAndCatalog, which bounds the number
            // of passes.
            while (toReview.Count > 0)
            {
                var current = services[iteratorService];
                current.CalculateDependenciesContent(toReview, advanceOptions, out nextToReview, progress);

                // The index is cast straight to ServiceType, so the enum's numeric values must
                // stay in step with this list order.
                AddToCacheOfReviewObjects(toReview, (ServiceType)iteratorService);

                int newIterator = (iteratorService == 0) ? 1 : 0;
                toReview = FilterReviewObjects(nextToReview, (ServiceType)newIterator);
                iteratorService = newIterator;
            }

            List<IDependencyContent> response = new List<IDependencyContent>();

            var cont = _relationalDependenciesServices.Content;
            var catalogServicesContent = _catalogDependenciesServices.Content;

            // The advisory messages are appended into each analyzer's own Content object, which is
            // then returned.
            cont.Advises.AddRange(_relationalDependenciesServices.Advises.Values);
            catalogServicesContent.Advises.AddRange(_catalogDependenciesServices.Advises.Values);

            response.Add(cont);
            response.Add(catalogServicesContent);

            return response;
        }

        /// <summary>
        /// Analyzed the object revised and update the cache.
        /// </summary>
        /// <param name="revised">Objects revised dependencies with current service.</param>
        /// <param name="serviceType">Current service</param>
        private void AddToCacheOfReviewObjects(List<Guid> revised, ServiceType serviceType)
        {
            foreach (var id in revised)
            {
                // This is a linear search per id, so each pass costs about ids times cache size.
                var processed = _revised.Find(r => r.Id == id);

                if (processed != null)
                {
                    // A second review by a different analyzer promotes the entry to
                    // RelationalAndCatalog, which excludes it from all later passes.
                    if (processed.ReviewByService != serviceType)
                    {
                        processed.ReviewByService = ServiceType.RelationalAndCatalog;
                    }
                }
                else
                {
                    _revised.Add(new AnalyzedObject(id, serviceType));
                }
            }
        }

        /// <summary>
        /// Return the only objects that need to review deppending of services
        /// </summary>
        /// <param name="toReview">Object that needs to review.</param>
        /// <param name="nextServiceToReview">Fist service that going to review the objects.</param>
        /// <returns>List of the object filtered.</returns>
        private List<Guid> FilterReviewObjects(List<Guid> toReview, ServiceType nextServiceToReview)
        {
            List<Guid> response = new List<Guid>();
            bool exists;
            AnalyzedObject processed;

            foreach (var id in toReview)
            {
                // A stored id that no analyzer has reviewed is dropped here. Stored ids are only
                // reviewed through the LoadAll seed.
                exists = _internalSource.ExistsById(id);
                processed = _revised.Find(r => r.Id.Equals(id));

                if (processed == null && !exists)
                {
                    response.Add(id);
                    continue;
                }

                // A known id passes again only when the next analyzer has not seen it yet. For
                // example, an id reviewed only as Relational passes when the next type is Catalog.
                if ((processed != null) && processed.ReviewByService != nextServiceToReview && 
                    processed.ReviewByService != ServiceType.RelationalAndCatalog)
                {
                    response.Add(id);
                }
            }

            return response;
        }
    }
}
