/*
 * Reads a metadata catalog from a persister as a DataSet and turns its rows into CatalogObject,
 * Reference, IndexValue and LocalizableProperty instances, either for the whole catalog or for
 * chosen objects plus everything they pull in. Most lookups use a DataSet fetched once from the
 * persister and kept until CleanCache or Dispose, and GetById also keeps the objects it builds in
 * a dictionary keyed by id. LoadCatalog, LoadCatalogData and the shallow referer lookup read fresh
 * data sets instead. The deploy path starts at LoadObjects, which for each object recursively
 * gathers deploy-on-parent children, the ancestor chain and referenced targets into shared lists,
 * and reports ids that are referenced but absent. Static helpers rewrite guids across a loaded
 * Catalog, so that the children of a given id and all their descendants get new ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;
using PrireNor.Commons.ProgressStatus;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.CatalogServices.Deployment
{
    using Catalog = Prirenor.MD.Deployment.Catalog;

    /// <summary>
    /// Each instance owns its own two caches, so objects built here are shared only among calls on
    /// the same loader.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class CatalogLoader : ILoader, IDisposable
    {
        /// <summary>
        /// Catalog data set filled lazily by Cache; null means it has not been loaded yet or was
        /// cleared by CleanCache or Dispose.
        /// </summary>
        DataSet _cache;
        /// <summary>
        /// Catalog-type persister taken once in the constructor and used for every data read in
        /// this class.
        /// </summary>
        ICatalogPersister _persister;

        #region Properties
        /// <summary>
        /// Loads the whole catalog from the persister on first use and then serves every cached
        /// lookup from the same DataSet, so rows added to storage afterwards are not seen until
        /// CleanCache.
        /// </summary>
        DataSet Cache
        {
            get
            {
                if (_cache == null)
                {
                    _cache = _persister.GetCatalogAsDataset();
                }

                return _cache;
            }
        }

        /// <summary>
        /// Created empty on demand; holds only objects built by GetById, never those built by the
        /// name or parent lookups.
        /// </summary>
        Dictionary<Guid, CatalogObject> ObjectsCache
        {
            get
            {
                if (_objectsCache == null)
                {
                    _objectsCache = new Dictionary<Guid, CatalogObject>();
                }

                return _objectsCache;
            }

        }
        #endregion

        #region Construct/Destruct

        public CatalogLoader(ICatalogPersisterFactory persister)
        {
            _persister = persister.GetInstance(CatalogPersisterType.Catalog);
        }
        #endregion

        #region Members

        /// <summary>
        /// Id-keyed memo for GetById; every entry already carries its references, tags and
        /// localizable properties.
        /// </summary>
        Dictionary<Guid, CatalogObject> _objectsCache;

        /// <summary>
        /// Returns the same instance on every call for a given id until CleanCache. The id must
        /// exist in the catalog table, because Rows.Find returns null for an unknown key and that
        /// row goes straight to the builder; every caller in this class checks ExistsById first.
        /// </summary>
        public CatalogObject GetById(Guid guid)
        {
            if (!ObjectsCache.ContainsKey(guid))
            {
                // Rows.Find relies on the catalog table having its primary key on guidObject, as
                // the schema in GetCatalogAsDataSet sets it.
                CatalogObject newObject = BuildCatalogInstance(Cache.Tables["BABIZAGICATALOG"].Rows.Find(guid));
                newObject.References.AddRange(GetReferences(newObject.Id));
                newObject.Tags.AddRange(GetIndexValues(newObject.Id));
                newObject.LocalizableProperties.AddRange(GetLgProperties(newObject.Id));
                // Stored under the built object's Id, which comes from the row's guidObject and so
                // equals guid.
                ObjectsCache[newObject.Id] = newObject;

            }

            return ObjectsCache[guid];
        }

        public bool ExistsById(Guid guid)
        {
            // Checks the cached table only, so an id added to storage after the cache was filled
            // reports false until CleanCache.
            return Cache.Tables["BABIZAGICATALOG"].Rows.Find(guid) != null;
        }

        /// <summary>
        /// Gets the reference list by object id
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public List<CatalogObject> GetReferencedObjects(Guid id, out List<Reference> references, out List<Guid> missingObjects)
        {
            // Follows references where id is the referrer. Each existing target is returned
            // through GetById, so a repeated target comes back as the same cached instance, and
            // each absent target is added to missingObjects once per reference, duplicates
            // included.
            missingObjects = new List<Guid>();
            List<CatalogObject> targetBaObjects = new List<CatalogObject>();
            // The references are returned to the caller whether or not their targets exist.
            references = GetReferences(id);
            foreach (Reference reference in references)
            {
                if (ExistsById(reference.Target))
                {
                    targetBaObjects.Add(GetById(reference.Target));
                }
                else
                {
                    missingObjects.Add(reference.Target);
                }
            }

            return targetBaObjects;
        }

        public List<CatalogObject> GetRefererObjects(Guid id, out List<Reference> references, out List<Guid> missingObjects)
        {
            // Mirror of GetReferencedObjects in the other direction: references whose target is
            // id, resolving each referrer instead.
            missingObjects = new List<Guid>();
            List<CatalogObject> targetBaObjects = new List<CatalogObject>();
            references = GetReferer(id);
            foreach (Reference reference in references)
            {
                if (ExistsById(reference.Referrer))
                {
                    targetBaObjects.Add(GetById(reference.Referrer));
                }
                else
                {
                    missingObjects.Add(reference.Referrer);
                }
            }
            return targetBaObjects;
        }

        /// <summary>
        /// Gets the referers objects as shallow objects
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="missingObjects"></param>
        /// <returns>
        /// list with shallow objects
        /// </returns>
        /// <remarks>
        /// If an object is found it returns the shallow object Id, Name and ParentId
        /// </remarks>
        public List<CatalogObject> GetShallowRefererObjects(Guid id, out List<Guid> missingObjects)
        {
            // Reads referers from a fresh persister load rather than the cache and builds bare
            // objects without references, tags or localizable properties.
            List<CatalogObject> targetBaObjects = GetReferersNotCached(id, out missingObjects);
            return targetBaObjects;

        }

        /// <summary>
        /// Gets the objects for specific id (children/content of a parent)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<CatalogObject> GetObjects(Guid id, bool useDeployOnParent)
        {
            // Children are built fresh by GetByParentId on every call, so they are not the
            // instances held by GetById.
            List<CatalogObject> baCatalogList = GetByParentId(id);

            List<CatalogObject> retValues = new List<CatalogObject>();
            foreach (CatalogObject baCatalog in baCatalogList)
            {
                bool add = true;
                // With useDeployOnParent set, only children flagged DeployOnParent are kept;
                // without it every child is. For three children flagged true, false and true, the
                // flag gives two results and no flag gives three.
                if (useDeployOnParent && !baCatalog.DeployOnParent)
                {
                    add = false;
                }

                if (add)
                {
                    retValues.Add(baCatalog);
                }
            }

            return retValues;
        }

        /// <summary>
        /// Gets the parent objects and references
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<CatalogObject> GetParentObjects(Guid id, out List<Guid> missingObjects)
        {
            // Walks up the ParentId chain, nearest parent first, so for A under B under C the
            // result is B then C, without A itself. The walk ends at a root or at the first parent
            // id not in the catalog, which becomes the only entry of missingObjects.
            List<CatalogObject> parentBaObjects = new List<CatalogObject>();
            missingObjects = new List<Guid>();
            // Throws for an id not in the catalog, as GetById needs an existing row.
            CatalogObject baCatalog = GetById(id);
            while (baCatalog.ParentId.HasValue)
            {
                if (ExistsById(baCatalog.ParentId.Value))
                {
                    baCatalog = GetById(baCatalog.ParentId.Value);
                    parentBaObjects.Add(baCatalog);
                }
                else
                {
                    missingObjects.Add((Guid)baCatalog.ParentId);
                    break;
                }
            }

            return parentBaObjects;
        }

        /// <summary>
        /// Splits the requested ids into existing objects and absent ids, then runs the deploy
        /// load. The absent ids stay first in missingObjects, and ids found missing during the load
        /// are appended only when they are not already listed.
        /// </summary>
        public Catalog LoadObjects(List<Guid> guidObject, out List<Guid> missingObjects, IProgressStatus progress)
        {
            List<CatalogObject> baObjects = new List<CatalogObject>();
            missingObjects = new List<Guid>();
            foreach (Guid guid in guidObject)
            {
                if (ExistsById(guid))
                {
                    CatalogObject baCatalog = GetById(guid);
                    baObjects.Add(baCatalog);
                }
                else
                {
                    // Not deduplicated here, so an absent id listed twice in guidObject appears
                    // twice.
                    missingObjects.Add(guid);
                }
            }

            List<Guid> currentMissingObjects;
            Catalog newCatalog = LoadObjects(baObjects, out currentMissingObjects, progress);
            AddMissingObjects(currentMissingObjects, missingObjects);

            return newCatalog;
        }

        /// <summary>
        /// Gets the deep objects.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public List<CatalogObject> GetDeepObjects(Guid id, bool useDeployOnParent)
        {
            // Collects descendants depth-first in pre-order. With useDeployOnParent, a child
            // without the flag is skipped together with its whole subtree, because the walk never
            // descends into it.
            List<CatalogObject> deepObjects = new List<CatalogObject>();
            GetDeepObjects(id, deepObjects, useDeployOnParent);
            return deepObjects;
        }

        public void CleanCache()
        {
            // Dropping both caches makes the next Cache or ObjectsCache access reload from the
            // persister and rebuild the objects; instances handed out earlier stay usable but
            // GetById no longer returns them.
            _cache = null;
            _objectsCache = null;

            UtilCommons.CollectGC();
        }

        public Catalog LoadCatalog()
        {
            // Reads its own data set instead of the cache, so it reflects storage at call time and
            // leaves the cached state unchanged.
            DataSet data = _persister.GetCatalogAsDataset();
            try
            {
                List<CatalogObject> baCatalog = new List<CatalogObject>();
                List<Reference> references = new List<Reference>();
                List<IndexValue> indexValues = new List<IndexValue>();
                List<LocalizableProperty> localizableProperties = new List<LocalizableProperty>();

                foreach (DataRow row in data.Tables["BABIZAGICATALOG"].Rows)
                {
                    CatalogObject catalod = BuildCatalogInstance(row);

                    // Content is fetched through the persister once per catalog row and replaces
                    // anything the builder set from an objContent column.
                    catalod.Content = _persister.LoadContent(catalod.Id);

                    baCatalog.Add(catalod);
                }


                foreach (DataRow row in data.Tables["BACATALOGREFERENCE"].Rows)
                {
                    Reference referenceItem = BuildReference(row);
                    references.Add(referenceItem);
                }

                foreach (DataRow row in data.Tables["BATAGVALUE"].Rows)
                {
                    IndexValue indexValueItem = BuildIndexValue(row);
                    indexValues.Add(indexValueItem);
                }

                foreach (DataRow row in data.Tables["BALOCALIZATION"].Rows)
                {
                    LocalizableProperty localizableItem = BuildLgProperty(row);
                    localizableProperties.Add(localizableItem);
                }

                Catalog catalogResult = new Catalog(baCatalog, references, indexValues, localizableProperties);

                return catalogResult;
            }
            finally
            {
                // The data set is disposed even when a row fails to build, and a collection is
                // forced afterwards.
                data.Dispose();

                UtilCommons.CollectGC();
            }
        }

        public CatalogData LoadCatalogData()
        {
            // State and version tables come from a separate persister call; nothing here touches
            // the cache.
            DataSet data = _persister.GetCatalogData();
            try
            {
                List<CatalogState> states = new List<CatalogState>();
                List<CatalogVersion> versions = new List<CatalogVersion>();

                foreach (DataRow row in data.Tables["BAMETADATASTATE"].Rows)
                {
                    CatalogState state = BuildStateInstance(row);
                    states.Add(state);
                }

                foreach (DataRow row in data.Tables["BAMETADATAVERSION"].Rows)
                {
                    CatalogVersion version = BuildVersionInstance(row);
                    versions.Add(version);
                }

                // States and versions are gathered in table row order.
                CatalogData catalogData = new CatalogData(states, versions);

                return catalogData;
            }
            finally
            {
                data.Dispose();
            }
        }

        /// <summary>
        /// Gets the lastest ancestor for the specified CatalogObject
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public CatalogObject GetLastAncestor(Guid guid)
        {
            // Returns the topmost reachable ancestor: the object itself when it has no parent,
            // otherwise the last object found before a root or before a parent id missing from the
            // catalog. For A under B, where B's parent is absent, the result is B.
            CatalogObject baCatalog = GetById(guid);
            CatalogObject ancestorCatalog = baCatalog;
            while (ancestorCatalog.ParentId.HasValue)
            {
                if (ExistsById(ancestorCatalog.ParentId.Value))
                    ancestorCatalog = GetById(ancestorCatalog.ParentId.Value);
                else
                    break;
            }
            return ancestorCatalog;
        }

        /// <summary>
        /// Works on a loaded Catalog, not on the cached tables. When no object carries oldGuid,
        /// only the references, tags and localizations naming it are renamed to newGuid. In either
        /// case each direct child of oldGuid is moved under newGuid and then given a fresh random
        /// id of its own, which cascades to its descendants through ChangeObjectGuid.
        /// </summary>
        public static void ChangeGuid(Catalog catalog, Guid oldGuid, Guid newGuid, SortedList<Guid, Guid> changedCatalogObjects)
        {
            if (!catalog.Objects.Exists(p => p.Id == oldGuid))
            {
                ChangeReferencesGuid(catalog, oldGuid, newGuid);
                ChangeIndexesGuid(catalog, oldGuid, newGuid);
                ChangeLocalizationGuid(catalog, oldGuid, newGuid);
            }

            //Change Guid on Object Table
            foreach (CatalogObject baObject in catalog.Objects)
            {
                // Comparing a Guid? with a Guid gives false when ParentId is null, so root objects
                // never match.
                if (baObject.ParentId == oldGuid)
                {
                    baObject.ParentId = newGuid;
                    // Each old-to-new pair is recorded in changedCatalogObjects; SortedList.Add
                    // throws ArgumentException if the same old id is recorded twice.
                    ChangeObjectGuid(catalog, baObject, Guid.NewGuid(), changedCatalogObjects);
                }
            }
        }

        /// <summary>
        /// Renames one object and everything keyed by its old id. The old id is kept in a local
        /// before Id is overwritten, because the reference, tag, localization and child lookups all
        /// search by the old value.
        /// </summary>
        private static void ChangeObjectGuid(Catalog catalog, CatalogObject baObject, Guid newGuid, SortedList<Guid, Guid> changedCatalogObjects)
        {
            Guid oldGuid = baObject.Id;

            baObject.Id = newGuid;

            // Recorded before the related rows are rewritten, so the mapping exists even if a
            // later step throws.
            changedCatalogObjects.Add(oldGuid, baObject.Id);

            //Change Reference Guid
            ChangeReferencesGuid(catalog, oldGuid, baObject.Id);

            //Change indexes Guid
            ChangeIndexesGuid(catalog, oldGuid, baObject.Id);

            //Change Localization Guid
            ChangeLocalizationGuid(catalog, oldGuid, baObject.Id);

            //Change the child
            ChangeGUIDChilds(catalog, oldGuid, baObject.Id, changedCatalogObjects);
        }

        /// <summary>
        /// Changes the Child of a process that uses gui copied.
        /// </summary>
        /// It fixs all childs of a process.
        /// <param name="catalog">The catalog.</param>
        /// <param name="oldGuid">The old unique identifier.</param>
        /// <param name="newGuid">The new unique identifier.</param>
        /// <param name="changedCatalogObjects">The changed catalog objects.</param>
        private static void ChangeGUIDChilds(Catalog catalog, Guid oldGuid, Guid newGuid, SortedList<Guid, Guid> changedCatalogObjects)
        {
            // Children are found by the old parent id, so this has to run while they still point
            // at it. Each child is then repointed to newGuid and renamed recursively, giving fresh
            // ids to the whole subtree; a parent with two children and one grandchild adds three
            // new pairs.
            List<CatalogObject> childs = getChilds(catalog, oldGuid);
            foreach (CatalogObject item in childs)
            {
                item.ParentId = newGuid;
                ChangeObjectGuid(catalog, item, Guid.NewGuid(), changedCatalogObjects);
            }
        }

        /// <summary>
        /// Gets the childs.
        /// </summary>
        /// <param name="catalog">The catalog.</param>
        /// <param name="objectId">The object unique identifier.</param>
        /// <returns></returns>
        private static List<CatalogObject> getChilds(Catalog catalog, Guid objectId)
        {
            // Root objects, having no ParentId, never match.
            return catalog.Objects.FindAll(p => p.ParentId.HasValue && p.ParentId.Value == objectId);
        }

        /// <summary>
        /// A reference whose referrer and target are both oldGuid has both ends renamed.
        /// </summary>
        private static void ChangeReferencesGuid(Catalog catalog, Guid oldGuid, Guid newGuid)
        {
            foreach (Reference reference in catalog.References)
            {
                if (reference.Target == oldGuid)
                {
                    reference.Target = newGuid;
                }

                if (reference.Referrer == oldGuid)
                {
                    reference.Referrer = newGuid;
                }
            }
        }

        /// <summary>
        /// Every tag of the object is moved, whatever its tag type.
        /// </summary>
        private static void ChangeIndexesGuid(Catalog catalog, Guid oldGuid, Guid newGuid)
        {
            foreach (IndexValue value in catalog.IndexValues)
            {
                if (value.ObjectId == oldGuid)
                {
                    value.ObjectId = newGuid;
                }
            }
        }

        private static void ChangeLocalizationGuid(Catalog catalog, Guid oldGuid, Guid newGuid)
        {
            foreach (LocalizableProperty value in catalog.LocalizableProperties)
            {
                if (value.ObjectId == oldGuid)
                {
                    value.ObjectId = newGuid;
                }
            }
        }

        /// <summary>
        /// Appends in order and skips ids already present: merging {A, B} into {B} gives {B, A}.
        /// Contains is a linear scan, so the cost grows with both list sizes.
        /// </summary>
        static void AddMissingObjects(List<Guid> missing, List<Guid> allMissing)
        {
            foreach (Guid guidMissing in missing)
            {
                if (!allMissing.Contains(guidMissing))
                {
                    allMissing.Add(guidMissing);
                }
            }
        }

        static string EscapeFilterValue(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted DataTable.Select literal,
            // so it's becomes it''s. A null value stays null and formats as an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region Cache

        public List<CatalogObject> GetByName(string name)
        {
            List<CatalogObject> results = new List<CatalogObject>();
            // Every match is built fresh and is not added to ObjectsCache, so two calls return
            // distinct instances for the same row.
            DataRow[] baCatalogData = Cache.Tables["BABIZAGICATALOG"].Select(string.Format("objName = '{0}'", EscapeFilterValue(name)));
            if (baCatalogData != null)
            {
                //Recover from cache
                foreach (DataRow baCatalogRow in baCatalogData)
                {
                    results.Add(BuildCatalogInstance(baCatalogRow));
                }

                //Recover references for the objects
                foreach (CatalogObject catalogObject in results)
                {
                    catalogObject.References.AddRange(GetReferences(catalogObject.Id));
                    //Recover indexes for the objects
                    catalogObject.Tags.AddRange(GetIndexValues(catalogObject.Id));
                    //Recover localizable properties
                    catalogObject.LocalizableProperties.AddRange(GetLgProperties(catalogObject.Id));
                }
            }

            return results;
        }

        public CatalogObject GetByName(string name, Guid parentId)
        {
            CatalogObject baCatalog = null;
            // Only the first matching row is used when several children of parentId share a name;
            // the result is null when none match.
            DataRow[] rows = Cache.Tables["BABIZAGICATALOG"].Select(string.Format("objName = '{0}' and guidObjectParent = '{1}'", EscapeFilterValue(name), parentId));
            if (rows != null && rows.Length > 0)
            {
                DataRow baCatalogRow = rows[0];
                baCatalog = BuildCatalogInstance(baCatalogRow);
                //Recover references for the object
                baCatalog.References.AddRange(GetReferences(baCatalog.Id));
                //Recover indexes for the object
                baCatalog.Tags.AddRange(GetIndexValues(baCatalog.Id));
                //Recover localizable properties
                baCatalog.LocalizableProperties.AddRange(GetLgProperties(baCatalog.Id));
            }

            return baCatalog;
        }

        /// <summary>
        /// Builds every child of guid with its references, tags and localizable properties,
        /// independently of ObjectsCache.
        /// </summary>
        public List<CatalogObject> GetByParentId(Guid? guid)
        {
            List<CatalogObject> results = new List<CatalogObject>();

            //Get the childs from the cache
            DataRow[] baCatalogData = Cache.Tables["BABIZAGICATALOG"].Select(string.Format("guidObjectParent = '{0}'", guid));

            foreach (DataRow baCatalogRow in baCatalogData)
            {
                results.Add(BuildCatalogInstance(baCatalogRow));
            }


            foreach (CatalogObject catalogObject in results)
            {
                //Recover references for the object
                catalogObject.References.AddRange(GetReferences(catalogObject.Id));
                //Recover indexes for the object
                catalogObject.Tags.AddRange(GetIndexValues(catalogObject.Id));
                //Recover localizable properties
                catalogObject.LocalizableProperties.AddRange(GetLgProperties(catalogObject.Id));
            }

            return results;
        }

        public List<CatalogObject> GetByParentId(Guid? guid, Objects type)
        {
            List<CatalogObject> results = new List<CatalogObject>();

            //Get the childs from the cache
            DataRow[] baCatalogData = null;

            // A null guid selects root objects through "is null", since an equality test never
            // matches a null column.
            if (guid.HasValue)
            {
                // objType is compared with the enum's integer value, the same form that
                // BuildCatalogInstance casts back.
                baCatalogData = Cache.Tables["BABIZAGICATALOG"].Select(string.Format("guidObjectParent = '{0}' and objType = {1}", guid, Convert.ToInt32(type)));
            }
            else
            {
                baCatalogData = Cache.Tables["BABIZAGICATALOG"].Select(string.Format("guidObjectParent is null and objType = {0}", Convert.ToInt32(type)));
            }

            foreach (DataRow baCatalogRow in baCatalogData)
            {
                results.Add(BuildCatalogInstance(baCatalogRow));
            }


            foreach (CatalogObject catalogObject in results)
            {
                //Recover references for the object
                catalogObject.References.AddRange(GetReferences(catalogObject.Id));
                //Recover indexes for the object
                catalogObject.Tags.AddRange(GetIndexValues(catalogObject.Id));
                //Recover localizable properties
                catalogObject.LocalizableProperties.AddRange(GetLgProperties(catalogObject.Id));
            }

            return results;
        }
        #endregion

        #region Deploy operations

        /// <summary>
        /// Loads the object and their dependencies
        /// </summary>
        /// <param name="baObjects"></param>
        /// <returns></returns>
        public Catalog LoadObjects(List<CatalogObject> baObjects, out List<Guid> allMissingObjects, IProgressStatus progress)
        {
            // A null progress is replaced by an adapter, so the loop can always set messages.
            if (progress == null)
                progress = new ProgressStatusAdapter();

            List<CatalogObject> allObjects = new List<CatalogObject>();
            List<Reference> allReferences = new List<Reference>();
            List<IndexValue> allIndexValues = new List<IndexValue>();

            allMissingObjects = new List<Guid>();

            #region Load each Object

            // One-based position for the sub-message: with four objects it reads 1/4 through 4/4.
            int letter = 0;

            progress.CurrentMessage = "Loading additional objects...";

            foreach (CatalogObject baObject in baObjects)
            {
                letter++;

                // Start and end times are written to the console per top-level object, not per
                // recursive step.
                Console.WriteLine(baObject.Name + " BEGIN " + DateTime.Now.ToShortTimeString());

                progress.CurrentSubMessage = string.Format("{0}/{1}", letter, baObjects.Count);

                // All objects share the same accumulator lists, so an object already reached from
                // an earlier one is not loaded again.
                LoadObjects(baObject, allObjects, allReferences, allIndexValues, allMissingObjects);

                Console.WriteLine(baObject.Name + " END " + DateTime.Now.ToShortTimeString());
            }
            #endregion

            #region Build ALL Localizable Objects

            List<LocalizableProperty> localizableProperties = new List<LocalizableProperty>();
            // Localizable properties are taken from the gathered objects rather than read from the
            // tables again; objects passed in by the caller contribute whatever list they already
            // carry.
            foreach (CatalogObject baObject in allObjects)
            {
                localizableProperties.AddRange(baObject.LocalizableProperties);
            }

            #endregion

            Catalog catalog = new Catalog(allObjects, allReferences, allIndexValues, localizableProperties);

            return catalog;
        }

        /// <summary>
        /// Gets the referer objects
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        List<Reference> GetReferer(Guid guid)
        {
            List<Reference> results = new List<Reference>();
            // guidObjectTarget holds the referenced side, so this returns the references that
            // point at guid.
            DataRow[] references = Cache.Tables["BACATALOGREFERENCE"].Select(string.Format("guidObjectTarget = '{0}'", guid));
            foreach (DataRow reference in references)
            {
                results.Add(BuildReference(reference));
            }

            return results;
        }

        /// <summary>
        /// Reads a fresh shallow catalog from the persister (not the cache) and keeps the
        /// references that point at the given id and the rows of the objects holding them.
        /// </summary>
        DataSet ShallowLoadReferersTo(Guid guid)
        {
            // The fresh data set is disposed when the using block ends, and the returned one holds
            // copies, because ImportRow copies each row into the cloned tables.
            using (DataSet data = _persister.GetCatalogAsDataset())
            {
                DataSet result = new DataSet();
                // Clone copies the schema, including the primary key that the later Rows.Find on
                // objects depends on.
                DataTable objects = data.Tables["BABIZAGICATALOG"].Clone();
                DataTable references = data.Tables["BACATALOGREFERENCE"].Clone();
                result.Tables.Add(objects);
                result.Tables.Add(references);

                foreach (DataRow reference in data.Tables["BACATALOGREFERENCE"].Select(string.Format("guidObjectTarget = '{0}'", guid)))
                {
                    references.ImportRow(reference);
                    DataRow referer = data.Tables["BABIZAGICATALOG"].Rows.Find(reference["guidObjectRef"]);
                    // A referrer absent from the catalog is skipped while its reference is still
                    // kept, which is how GetReferersNotCached detects missing ids. The Find on
                    // objects keeps a single row for a referrer that holds several references.
                    if (referer != null && objects.Rows.Find(referer["guidObject"]) == null)
                    {
                        objects.ImportRow(referer);
                    }
                }

                return result;
            }
        }

        List<CatalogObject> GetReferersNotCached(Guid guid, out List<Guid> missingIds)
        {
            Dictionary<Guid, CatalogObject> results = new Dictionary<Guid, CatalogObject>();
            missingIds = new List<Guid>();


            using (DataSet dataset = ShallowLoadReferersTo(guid))
            {
                //Retrueve rows for the catalog
                //Build objects
                foreach (DataRow baObject in dataset.Tables["BABIZAGICATALOG"].Rows)
                {
                    CatalogObject temp = BuildCatalogInstance(baObject);
                    // Dictionary.Add would throw on a repeated id; the import above keeps the ids
                    // unique.
                    results.Add(temp.Id, temp);
                }

                //Retrieve rows for the references
                DataColumn columnReference = dataset.Tables["BACATALOGREFERENCE"].Columns["guidObjectRef"];

                foreach (DataRow reference in dataset.Tables["BACATALOGREFERENCE"].Rows)
                {
                    // Parsed through ToString, so the column's value must render as a guid.
                    Guid referenceID = new Guid(reference[columnReference].ToString());


                    if (!results.ContainsKey(referenceID))
                    {
                        // An absent referrer holding several references to guid is listed once per
                        // reference.
                        missingIds.Add(referenceID);
                    }
                }

                // The order follows the dictionary's enumeration rather than being sorted.
                return results.Values.ToList();
            }
        }

        /// <summary>
        /// Gets the references.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        List<Reference> GetReferences(Guid guid)
        {
            List<Reference> results = new List<Reference>();
            // guidObjectRef holds the referring side, so these are the references that guid holds.
            DataRow[] references = Cache.Tables["BACATALOGREFERENCE"].Select(string.Format("guidObjectRef = '{0}'", guid));
            foreach (DataRow reference in references)
            {
                results.Add(BuildReference(reference));
            }

            return results;
        }

        /// <summary>
        /// Gets the indexation
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        List<IndexValue> GetIndexValues(Guid guid)
        {
            List<IndexValue> results = new List<IndexValue>();
            // Tags are matched on taggedObject, the same column BuildIndexValue reads as the
            // object id.
            DataRow[] values = Cache.Tables["BATAGVALUE"].Select(string.Format("taggedObject = '{0}'", guid));
            foreach (DataRow value in values)
            {
                results.Add(BuildIndexValue(value));
            }

            return results;
        }

        /// <summary>
        /// Gets the localization strings
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns></returns>
        List<LocalizableProperty> GetLgProperties(Guid guid)
        {
            List<LocalizableProperty> results = new List<LocalizableProperty>();
            // Every localized entry for the object is returned, whatever its uri.
            DataRow[] rows = Cache.Tables["BALOCALIZATION"].Select(string.Format("idObject = '{0}'", guid));
            foreach (DataRow item in rows)
            {
                results.Add(BuildLgProperty(item));
            }

            return results;
        }
        #endregion

        #region Building methods
        /// <summary>
        /// Builds the reference
        /// </summary>
        /// <param name="baReferenceDao"></param>
        /// <returns></returns>
        static Reference BuildReference(DataRow referenceItem)
        {
            // Each guid column is converted to text and then parsed. A DBNull converts to an empty
            // string, which new Guid rejects with a FormatException, so all three columns must be
            // filled.
            string guidReferenceString = Convert.ToString(referenceItem["guidPointer"]);
            Guid guidReference = new Guid(guidReferenceString);

            string guidReferrerString = Convert.ToString(referenceItem["guidObjectRef"]);
            Guid guidReferrer = new Guid(guidReferrerString);

            string guidTargetString = Convert.ToString(referenceItem["guidObjectTarget"]);
            Guid guidTarget = new Guid(guidTargetString);

            return new Reference(guidReference, guidReferrer, guidTarget);
        }

        /// <summary>
        /// Builds the index value.
        /// </summary>
        /// <param name="indexValueItem">The index value item.</param>
        /// <returns></returns>
        static IndexValue BuildIndexValue(DataRow indexValueItem)
        {
            Guid guidValueTag = new Guid(Convert.ToString(indexValueItem["tagType"]));
            Guid guidObject = new Guid(Convert.ToString(indexValueItem["taggedObject"]));
            string value = Convert.ToString(indexValueItem["value"]);

            // Argument order is object id, then tag type; the third argument is left empty.
            IndexValue tag = new IndexValue(guidObject, guidValueTag, string.Empty, value);

            return tag;
        }

        /// <summary>
        /// Builds the lg property.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        static LocalizableProperty BuildLgProperty(DataRow item)
        {
            Guid guidObject = new Guid(Convert.ToString(item["idObject"]));
            string uri = item["uri"].ToString();
            string value = Convert.ToString(item["objContent"]);

            var tag = new LocalizableProperty(guidObject, uri, value);
            return tag;
        }

        /// <summary>
        /// Builds the catalog instance.
        /// </summary>
        /// <param name="catalogRow">The catalog row.</param>
        /// <returns></returns>
        static CatalogObject BuildCatalogInstance(DataRow catalogRow)
        {


            Guid guidObject = new Guid(Convert.ToString(catalogRow["guidObject"]));
            Guid? guidParent;

            guidParent = null;
            // An absent parent becomes null, which marks a root object for every parent walk in
            // this class.
            if (catalogRow["guidObjectParent"] != null && catalogRow["guidObjectParent"] != DBNull.Value)
            {
                guidParent = new Guid(Convert.ToString(catalogRow["guidObjectParent"]));
            }

            string objectName = Convert.ToString(catalogRow["objName"]);
            // Any integer casts to Objects, including values with no named member.
            Objects objectType = (Objects)Convert.ToInt32(catalogRow["objType"]);

            bool deployOnParent = Convert.ToBoolean(catalogRow["deployOnParent"]);
            int version = Convert.ToInt32(catalogRow["mtdVersion"]);

            CatalogObject baObject = new CatalogObject(guidObject, guidParent, objectName, objectType, deployOnParent, version);

            //If it has content load the content
            if (catalogRow.Table.Columns.Contains("objContent"))
            {
                // Only data sets that have an objContent column set Content here; the schema from
                // GetCatalogAsDataSet has none.
                baObject.Content = Convert.ToString(catalogRow["objContent"]);
            }

            return baObject;
        }

        /// <summary>
        /// Builds version catalog instances
        /// </summary>
        /// <param name="drVersion"></param>
        /// <returns></returns>
        CatalogVersion BuildVersionInstance(DataRow drVersion)
        {
            int objectType = Convert.ToInt32(drVersion["objectType"]);
            int mtdversion = Convert.ToInt32(drVersion["mtdVersion"]);

            // The integer object type is cast to Objects in the same way as objType.
            var catalogVersion = new CatalogVersion((Objects)objectType, mtdversion);

            return catalogVersion;
        }

        /// <summary>
        /// Builds state Catalog instances
        /// </summary>
        /// <param name="drState"></param>
        /// <returns></returns>
        private CatalogState BuildStateInstance(DataRow drState)
        {
            Guid objectId = new Guid(Convert.ToString(drState["objectId"]));
            var mtdState = Convert.ToInt32(drState["mtdState"]);

            // The integer state is cast to MetadataState without checking that the value names a
            // member.
            var catalogState = new CatalogState(objectId, (MetadataState)mtdState);

            return catalogState;

        }


        #endregion

        #region Recover Extra Objects from catalog
        /// <summary>
        /// Loads objects deep on the catalog
        /// </summary>
        /// <param name="baObject"></param>
        /// <param name="allObjects"></param>
        /// <param name="allReferences"></param>
        /// <param name="allIndexValues"></param>
        /// <param name="missingObjects"></param>
        void LoadObjects(CatalogObject baObject, List<CatalogObject> allObjects, List<Reference> allReferences, List<IndexValue> allIndexValues, List<Guid> missingObjects)
        {
            // Core of the deploy closure. For one object it gathers deploy-on-parent children, all
            // reachable ancestors and referenced targets, merges its references and tags into the
            // shared lists, then recurses into each gathered object not yet in allObjects. An
            // object is added before recursing, so each id is expanded once and the walk stops
            // when the closure stops growing; loading A under P pulls in P, then P's flagged
            // children, then whatever those reference.
            List<CatalogObject> tempObjects = new List<CatalogObject>();
            // A full collection is forced on every visit, before any lookup.
            UtilCommons.CollectGC();

            List<Guid> currentMissingObjects;

            //Get childs elements
            List<CatalogObject> childObjects = GetObjects(baObject.Id, true);

            //Get Deployed Parents
            List<CatalogObject> parentObjects = GetParentObjects(baObject.Id, out currentMissingObjects);
            // Missing ancestors are recorded once across the whole load.
            AddMissingObjects(currentMissingObjects, missingObjects);

            //Get referenced objects
            List<Reference> refencesToMerge;
            // Only references held by this object are merged and followed; references pointing at
            // it are not.
            List<CatalogObject> referencedObjects = GetReferencedObjects(baObject.Id, out refencesToMerge, out currentMissingObjects);
            AddMissingObjects(currentMissingObjects, missingObjects);

            //Get index values
            List<IndexValue> valuesToMerge = GetIndexValues(baObject.Id);

            AddMissingObjects(currentMissingObjects, missingObjects);

            if (refencesToMerge.Count > 0)
            {
                foreach (Reference tmpReference in refencesToMerge)
                {
                    // Deduplicated by the referrer and target pair, so two references between the
                    // same objects with different pointer ids keep only the first.
                    if (!allReferences.Exists(dReference => tmpReference.Target.Equals(dReference.Target) && tmpReference.Referrer.Equals(dReference.Referrer)))
                    {
                        allReferences.Add(tmpReference);
                    }
                }
            }

            if (valuesToMerge.Count > 0)
            {
                foreach (IndexValue tmpValue in valuesToMerge)
                {
                    // Deduplicated by object and tag type, so a second value of the same tag type
                    // on one object is dropped.
                    if (!allIndexValues.Exists(dIndex => tmpValue.ObjectId.Equals(dIndex.ObjectId) && tmpValue.TagType.Equals(dIndex.TagType)))
                    {
                        allIndexValues.Add(tmpValue);
                    }
                }
            }

            if (childObjects.Count > 0)
            {
                tempObjects.AddRange(childObjects);
            }

            if (parentObjects.Count > 0)
            {
                tempObjects.AddRange(parentObjects);
            }


            if (referencedObjects.Count > 0)
            {
                tempObjects.AddRange(referencedObjects);
            }

            // The object is added after its neighbors are computed but before recursion, so no
            // neighbor expands it again.
            if (!allObjects.Exists(entry => entry.Id.Equals(baObject.Id)))
            {
                allObjects.Add(baObject);
            }

            // Children come first, then ancestors, then referenced targets, which sets both the
            // order of allObjects and the order of recursion.
            foreach (CatalogObject closerObject in tempObjects)
            {
                if (!allObjects.Exists(entry => entry.Id.Equals(closerObject.Id)))
                {
                    allObjects.Add(closerObject);
                    // Recursion depth grows with the longest chain of newly found objects.
                    LoadObjects(closerObject, allObjects, allReferences, allIndexValues, missingObjects);
                }
            }
        }

        /// <summary>
        /// Recover the all objects deep
        /// </summary>
        /// <param name="id"></param>
        /// <param name="objects"></param>
        void GetDeepObjects(Guid id, List<CatalogObject> objects, bool useDeployOnParent)
        {
            // Handles one child's subtree fully before its next sibling. An id already listed is
            // neither added nor descended into again, so a repeated child does not loop.
            List<CatalogObject> childObjects = GetObjects(id, useDeployOnParent);

            foreach (CatalogObject childObject in childObjects)
            {
                if (!objects.Exists(entry => entry.Id.Equals(childObject.Id)))
                {
                    objects.Add(childObject);
                    GetDeepObjects(childObject.Id, objects, useDeployOnParent);
                }
            }
        }
        #endregion

        #region Create datasets
        /// <summary>
        /// Creates the sys catalog data set.
        /// </summary>
        /// <returns></returns>
        internal static DataSet GetCatalogAsDataSet()
        {
            // Builds the four-table schema for catalog data: objects keyed by guidObject,
            // references, tags and localizations, with the column names the builders read.
            DataSet dataSetHolder = new DataSet();

            try
            {
                DataTable table = dataSetHolder.Tables.Add("BABIZAGICATALOG");
                DataColumn guidObject = table.Columns.Add("guidObject", typeof(Guid));
                table.Columns.Add("objName", typeof(string));
                table.Columns.Add("guidObjectParent", typeof(Guid));
                table.Columns.Add("objType", typeof(int));
                table.Columns.Add("deployOnParent", typeof(bool));
                table.Columns.Add("mtdVersion", typeof(int));

                // The primary key on guidObject is what makes Rows.Find usable on the object
                // table.
                table.PrimaryKey = new DataColumn[] { guidObject };

                //Table for references on the catalog
                DataTable referenceTable = dataSetHolder.Tables.Add("BACATALOGREFERENCE");
                referenceTable.Columns.Add("guidPointer", typeof(Guid));
                referenceTable.Columns.Add("guidObjectRef", typeof(Guid));
                referenceTable.Columns.Add("guidObjectTarget", typeof(Guid));

                //Table for indexes on the catalog
                DataTable indexTable = dataSetHolder.Tables.Add("BATAGVALUE");
                // The integer id column is not read by BuildIndexValue.
                indexTable.Columns.Add("id", typeof(int));
                indexTable.Columns.Add("tagType", typeof(Guid));
                indexTable.Columns.Add("taggedObject", typeof(Guid));
                indexTable.Columns.Add("value", typeof(string));

                //Table for lg on the system
                DataTable lgPropertiesTable = dataSetHolder.Tables.Add("BALOCALIZATION");
                lgPropertiesTable.Columns.Add("idObject", typeof(Guid));
                lgPropertiesTable.Columns.Add("uri", typeof(string));
                lgPropertiesTable.Columns.Add("objContent", typeof(string));
            }
            finally
            {
                dataSetHolder.Dispose();
            }

            return dataSetHolder;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the cached data set; ObjectsCache is left as it is.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposable)
        {
            if (disposable)
            {
                // A repeated call finds _cache null and does nothing.
                if (_cache != null)
                {
                    _cache.Dispose();
                    _cache = null;

                    UtilCommons.CollectGC();
                }
            }
        }


        #endregion
    }
}
