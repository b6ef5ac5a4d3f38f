/*
 * Loads form metadata through a cache. Each lookup rejects the empty guid, builds an upper-case
 * key under a prefix, and passes the cache manager a loader delegate for the data. Single forms
 * come from the metadata manager, and child lists from the metadata facade with the Form object
 * type.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Catalog;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Logger.EventLogCore;
using System.Collections.Generic;

namespace PrireNor.Defs.Render
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class FormsMetadataManager : IFormsMetadataManager
    {
        private readonly ICacheManager _cacheManager;
        private readonly IFormsMetadataFacade _metadataFacade;
        private readonly IMetadataManager _metadataManager;
        private readonly IEventLogService _eventLogService;

        public FormsMetadataManager(ICacheManager cacheManager,
            IFormsMetadataFacade formsMetadataFacade,
            IMetadataManager metadataManager,
            IEventLogService eventLogService)
        {
            this._cacheManager = cacheManager;
            this._metadataFacade = formsMetadataFacade;
            this._metadataManager = metadataManager;
            this._eventLogService = eventLogService;
        }
        #region IFormsMetadataManager implementation

        /// <summary>
        /// Keys are the upper-case guid text under the prefix FCMt unless another prefix is given,
        /// so callers using different prefixes read separate entries.
        /// </summary>
        public T GetForm<T>(Guid guid, string cachePrefix = "FCMt") where T : Form
        {
            // Check for default id
            if (Guid.Empty.Equals(guid))
            {
                throw new ArgumentException(string.Format("Invalid form id: {0}", guid), "guid");
            }
            var key = guid.ToString().ToUpper();

            return _cacheManager.Get(cachePrefix, key, () => GetFormFromCatalog<T>(guid));
        }

        /// <summary>
        /// Checks existence first and returns null for an unknown id instead of throwing.
        /// </summary>
        private T GetFormFromCatalog<T>(Guid guid) where T : Form
        {
            if (_metadataManager.ExistsById<T>(guid))
            {
                return _metadataManager.GetById<T>(guid);
            }

            return null;
        }

        public IList<Form> GetByParentId(Guid parentId, string cachePrefix = "FCMDPT",
            LoadType loadType = LoadType.FullLoad)
        {
            // Check for default id
            if (Guid.Empty.Equals(parentId))
            {
                throw new ArgumentException(string.Format("Invalid form parent id: {0}", parentId), "parentId");
            }

            // A full load adds the load type to the key, e.g. "<GUID>-FullLoad", while every other
            // load type uses the bare guid and so reads the same cache entry.
            var key = loadType == LoadType.FullLoad
                ? string.Format("{0}-{1}", parentId.ToString().ToUpper(), loadType)
                : parentId.ToString().ToUpper();

            return _cacheManager.Get<IList<Form>>(cachePrefix, key, () =>_metadataFacade.GetByParentId(parentId, Objects.Form, loadType));
        }

        #endregion
    }
}
