/*
 * Builds an export package for one root object by running four SQL queries, for objects, tags,
 * index entries and references, each with the root object and a changeset number. Each result is
 * mapped through the matching ExportReader method. The first Export stores its arguments in
 * instance fields, which the four private query methods read, and those methods fill the package
 * that Export returns. They therefore only work after Export has set that state. The second Export
 * runs the first one and then filters and pages the object list in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Server.Store.Sql;

namespace Prirenor.Cloud.Catalog.Server.Exporter
{
    public class Exporter
    {
        /// <summary>
        /// These fields are set on every Export call and read by the query methods, so a later call
        /// overwrites the values and the package of an earlier one.
        /// </summary>
        private int _lastChangeSet;
        private Guid _rootObject;
        private ExportImportPackage _package;
        /// <summary>
        /// The adapter is created on the first query and reused for all later queries of this
        /// instance, so constructing an Exporter does not construct the adapter.
        /// </summary>
        private readonly Lazy<ISQLAdapter> _dataAdapter;
        private readonly ICatalogConfiguration _configuration;

        public Exporter(ICatalogConfiguration configuration)
        {
            _configuration = configuration;
            _dataAdapter = new Lazy<ISQLAdapter>(() => new SQLAdapter(configuration));
        }


        public ExportImportPackage Export(Guid rootObject, int lastChangeSet)
        {
            _rootObject = rootObject;
            _lastChangeSet = lastChangeSet;
            _package = new ExportImportPackage();

            // Objects are queried first, then tags, index entries and references. Each query fills
            // its own list in the package, and none depends on another's result.
            ExportObjects();
            ExportTags();
            ExportIndexedObjects();
            ExportReferences();

            return _package;
        }

        /// <summary>
        /// The export above, narrowed to one page of objects. Deleted objects are left out unless
        /// includeDeletedObjects; includeObjectTypes keeps only those object types and
        /// excludeObjectTypes drops them. Pages are numbered from 1 and hold objectByPackage objects
        /// (NumOfRowsToSplitPackage when null); a null page returns every object. Tags, index
        /// entries and references travel whole with the first page only, so the pages together
        /// carry them once.
        /// </summary>
        public ExportImportPackage Export(Guid rootObject, int lastChangeSet, bool includeDeletedObjects, int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
        {
            // The whole unpaged package is queried on every call; the filtering and paging below
            // happen in memory.
            var package = Export(rootObject, lastChangeSet);

            IEnumerable<ExportImportObject> objects = package.Objects;
            // An object counts as deleted only when Deleted is true, and the object mapper turns a
            // null column into false, so such rows are kept.
            if (!includeDeletedObjects)
            {
                objects = objects.Where(o => o.Deleted != true);
            }
            if (includeObjectTypes != null)
            {
                // An include list drops objects that have no type, while the exclude filter below
                // keeps them. An empty include list drops every object, and an empty exclude list
                // drops none.
                objects = objects.Where(o => o.ObjectType.HasValue && includeObjectTypes.Contains(o.ObjectType.Value));
            }
            if (excludeObjectTypes != null)
            {
                objects = objects.Where(o => !o.ObjectType.HasValue || !excludeObjectTypes.Contains(o.ObjectType.Value));
            }

            if (page.HasValue)
            {
                var pageSize = objectByPackage ?? _configuration.NumOfRowsToSplitPackage;
                // Paging counts only the objects that passed the filters. For example, page 3 with
                // a page size of 50 skips 100 objects and takes up to 50, the 101st to the 150th
                // in query order. A page past the end yields an empty object list.
                objects = objects.Skip((page.Value - 1) * pageSize).Take(pageSize);
                if (page.Value > 1)
                {
                    package.Tags = new List<ExportImportTag>();
                    package.Indices = new List<ExportImportIndex>();
                    package.References = new List<ExportImportReference>();
                }
            }

            package.Objects = objects.ToList();
            return package;
        }


        /// <summary>
        /// Each query method sends the same two parameters, rootObject and changeSetId, and stores
        /// the mapped list in the package property it owns.
        /// </summary>
        private void ExportObjects()
        {
            _package.Objects = _dataAdapter.Value.ExecuteQuery(ExporterResources.ExportObjects, ExportReader.GetObjectList,
                new DatabaseQueryParameter() {Name = "rootObject", Type = SqlDbType.VarChar, Value = _rootObject.ToString()},
                new DatabaseQueryParameter() {Name = "changeSetId", Type = SqlDbType.Int, Value = _lastChangeSet});
        }

        private void ExportTags()
        {
            _package.Tags = _dataAdapter.Value.ExecuteQuery(ExporterResources.ExportTags, ExportReader.GetTagList,
                new DatabaseQueryParameter() {Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = _rootObject},
                new DatabaseQueryParameter() {Name = "changeSetId", Type = SqlDbType.Int, Value = _lastChangeSet});
        }

        private void ExportIndexedObjects()
        {
            _package.Indices = _dataAdapter.Value.ExecuteQuery(ExporterResources.ExportIndexedObjects, ExportReader.GetIndexList, 
                new DatabaseQueryParameter() {Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = _rootObject},
                new DatabaseQueryParameter() {Name = "changeSetId", Type = SqlDbType.Int, Value = _lastChangeSet});
        }

        private void ExportReferences()
        {
            _package.References = _dataAdapter.Value.ExecuteQuery(ExporterResources.ExportReferences, ExportReader.GetReferenceList,
                new DatabaseQueryParameter() {Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = _rootObject},
                new DatabaseQueryParameter() {Name = "changeSetId", Type = SqlDbType.Int, Value = _lastChangeSet});
        }
    }
}
