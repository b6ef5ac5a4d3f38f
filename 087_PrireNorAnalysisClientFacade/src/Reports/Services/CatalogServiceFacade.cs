/*
 * Exposes fixed and system analytics dimensions from the metadata manager. The two list methods
 * pass the cache manager into the metadata calls, while lookups by id load the dimension fully
 * without it. The path lookups first fetch a dimension and then read its path data, so they hit
 * the metadata manager once or twice per call.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Analytics;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities;

namespace PrireNor.Analysis.ClientFacade.Reports.Services
{
    using Dimension = Prirenor.Metadata.Analytics.Dimension;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogServiceFacade : ICatalogServiceFacade
    {
        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;

        public CatalogServiceFacade(
            IMetadataManager metadataManager,
            ICacheManager cacheManager
        )
        {
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// The list is materialised with ToList, so callers get their own list rather than a
        /// deferred query over the metadata source.
        /// </summary>
        public List<Dimension> GetAllFixedDimension()
        {
            return _metadataManager.GetFixedDimensions(_cacheManager).ToList();
        }

        /// <summary>
        /// The same call as GetSystemDimensionById: nothing here checks whether the id belongs to a
        /// fixed or a system dimension.
        /// </summary>
        public Dimension GetFixedDimensionById(System.Guid guid)
        {
            return _metadataManager.GetById<Dimension>(guid, LoadType.FullLoad);
        }

        public List<Dimension> GetFixedDimensionByWorkflowClass(System.Guid wfclassGuid)
        {
            // Keeps only the fixed dimensions whose ParentId equals the given workflow class id;
            // an id with no match gives an empty list.
            return _metadataManager.GetFixedDimensions(_cacheManager).Where((Dimension dimension) => { return dimension.ParentId == wfclassGuid; }).ToList();
        }

        /// <summary>
        /// Getd an XPath to an entity property from the fix dimension guid 
        /// </summary>
        public string GetFixedDimensionEntityPathFromGuid(System.Guid guid)
        {
            var fixedDimension = GetFixedDimensionById(guid);
            // The result joins the context entity's Source and the dimension's Xpath with a dot,
            // e.g. Source "Orders" and Xpath "Customer.Name" give "Orders.Customer.Name", at the
            // cost of a second full metadata load.
            return _metadataManager.GetById<Entity>(fixedDimension.EntityXpath.ContextEntity.Value, LoadType.FullLoad).Source + "." + fixedDimension.EntityXpath.Xpath;
        }


        public List<Dimension> GetAllSystemDimension()
        {
            // Only dimensions whose Enabled compares equal to true are returned, so disabled
            // system dimensions are left out.
            return _metadataManager.GetSystemDimensions(_cacheManager).Where((Dimension dimension) => { return dimension.Enabled == true; }).ToList();
        }

        public Dimension GetSystemDimensionById(System.Guid guid)
        {
            return _metadataManager.GetById<Dimension>(guid, LoadType.FullLoad);
        }

        /// <summary>
        /// System dimensions carry their path directly in EntityPath, so unlike the fixed case no
        /// entity lookup or joining is needed.
        /// </summary>
        public string GetSystemDimensionEntityPathFromGuid(System.Guid guid)
        {
            return _metadataManager.GetById<Dimension>(guid, LoadType.FullLoad).EntityPath;
        }
    }
}
