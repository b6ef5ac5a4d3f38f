/*
 * Gathers catalog objects into one deployment catalog for dependency calculation.
 * CalculateDependenciesContent widens the requested ids with the children of ids the loader does
 * not find directly. On the first call only, it also adds root-level global objects and extended
 * resources. It then loads everything through the loader and merges each object not yet held, with
 * its references, tags and localizable properties, into the catalog exposed as Content. Loaded ids
 * are also recorded on each call, and Dispose drops the held state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.Deployment;
using Prirenor.UtilCommon;
using PrireNor.Commons.ProgressStatus;
using PrireNor.PL.Entities.Validations.Advise;
using Prirenor.Injection.Attributes;
using Prirenor.Catalog.API.V2.metadataSchema;

namespace Prirenor.MD.CatalogServices.Dependencies
{
    
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    public class DependenciesCatalogManager : IDependencyServices, IDisposable
    {
        ILoader _loader;
        ICatalogResourcesMultilanguageFacade _lang;
        List<Guid> _executionObjectsFound;
        AdviseDictionary _advises;
        Prirenor.MD.Deployment.Catalog _catalog;
        /// <summary>
        /// Set on the first LoadGlobalObjects call, so global objects are added once per instance
        /// and stay in the catalog for later calls.
        /// </summary>
        bool _loadGlobalObjects;

        internal DependenciesCatalogManager(ILoader catalogLoader
            , ICatalogResourcesMultilanguageFacade lang)
        {
            _advises = new AdviseDictionary();
            _loader = catalogLoader;
            _lang = lang;
            _executionObjectsFound = new List<Guid>();
            _catalog = new Prirenor.MD.Deployment.Catalog();
        }
        
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases state only when called with true; the inner catalog is disposed before its
        /// reference is cleared, and a garbage collection is requested last.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (disposed)
            {
                _loader = null;
                _executionObjectsFound = null;
                _advises = null;
                _catalog.Dispose();
                _catalog = null;
                _loadGlobalObjects = false;
                UtilCommons.CollectGC();
            }
        }

        #region Properties

        public IDependencyContent Content
        {
            get
            {
                return _catalog;
            }
        }

        public AdviseDictionary Advises
        {
            get
            {
                return _advises;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Mutates the caller's ids list: children and, on the first call, global ids are appended
        /// before loading, so the caller sees the expanded list afterwards.
        /// </summary>
        public void CalculateDependenciesContent(List<Guid> ids, IAdvancedOptions advanceOptions,
                                                             out List<Guid> toReview,
            IProgressStatus progress)
        {
            //Adding childs in the case of folders
            List<Guid> objectsToCheck = new List<Guid>();
            foreach (Guid id in ids)
            {
                // An id the loader cannot find as an object is expanded: its children, fetched
                // with the second argument true, are queued for checking, and the id itself stays
                // in the list.
                if (!_loader.ExistsById(id))
                {
                    List<CatalogObject> childs = _loader.GetObjects(id, true);
                    foreach (CatalogObject child in childs)
                    {
                        objectsToCheck.Add(child.Id);
                    }
                }
            }

            // Children are appended after the loop because adding to ids while enumerating it with
            // foreach would throw.
            ids.AddRange(objectsToCheck);
            
            LoadGlobalObjects(ids);

            Prirenor.MD.Deployment.Catalog loadedObjects = _loader.LoadObjects(ids, out toReview, progress);
            //add and review objects found
            foreach (CatalogObject catalogObject in loadedObjects.Objects)
            {
                // Matches by Id against objects already merged, including ones added earlier in
                // this same loop, so an object loaded twice or across calls contributes its
                // references, tags and localizable properties only once.
                bool found = _catalog.Objects.Exists(delegate(CatalogObject objTmp) { return objTmp.Id == catalogObject.Id; });
                //adding to the list if is not already added
                if (!found)
                {
                    _catalog.Objects.Add(catalogObject);
                    _catalog.References.AddRange(catalogObject.References);
                    _catalog.IndexValues.AddRange(catalogObject.Tags);
                    _catalog.LocalizableProperties.AddRange(catalogObject.LocalizableProperties);
                }
            }

            // Every loaded id is recorded, including those skipped above as already merged.
            List<Guid> objectFound = new List<Guid>();
            foreach (CatalogObject obj in loadedObjects.Objects)
            {
                objectFound.Add(obj.Id);
            }

            AddObjects(objectFound);
        }

        /// <summary>
        /// Appends the ids of root-level processes, global language definitions, localizations and
        /// forms (parent id null), plus extended resource ids, to ids.
        /// </summary>
        void LoadGlobalObjects(List<Guid> ids)
        {
            if (!_loadGlobalObjects)
            {
                _loadGlobalObjects = true;
                // load global process
                List<CatalogObject> processList = _loader.GetByParentId(null, Objects.Process);
                foreach (CatalogObject catalogProcess in processList)
                {
                    ids.Add(catalogProcess.Id);
                }

                // load global language
                List<CatalogObject> languageList = _loader.GetByParentId(null, Objects.GlobalLanguageDefinition);
                foreach (CatalogObject catalogProcess in languageList)
                {
                    ids.Add(catalogProcess.Id);
                }

                // load global localization
                List<CatalogObject> localizationList = _loader.GetByParentId(null, Objects.PrirenorLocalization);
                ids.AddRange(localizationList.Select(globalLanguage => globalLanguage.Id));

                List<CatalogObject> globalFormList = _loader.GetByParentId(null, Objects.Form);
                ids.AddRange(globalFormList.Select(globalLocalization => globalLocalization.Id));

                // load global resources
                List<CatalogResource> extendedResources = _lang.GetExtendedResources();
                // A null resource list is skipped; an empty one adds nothing.
                if (extendedResources != null)
                {
                    ids.AddRange(extendedResources.Select(globalResource => globalResource.Id.Value));
                }
            }
        }

        void AddObjects(List<Guid> ids)
        {
            // Recreated when null, which is the state Dispose leaves it in.
            if (_executionObjectsFound == null)
            {
                _executionObjectsFound = new List<Guid>();
            }
            _executionObjectsFound.AddRange(ids);
        }
        #endregion
    }
}
