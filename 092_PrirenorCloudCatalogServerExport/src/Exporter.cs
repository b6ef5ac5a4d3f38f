using System;
using System.Data;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Server.Store.Sql;

namespace Prirenor.Cloud.Catalog.Server.Exporter
{
    /// <summary>
    /// Builds one export package for a single root item. Each call to Export replaces the root,
    /// change set and package fields, so one instance must not run two exports at the same time.
    /// </summary>
    public class Exporter
    {
        private int _lastChangeSet;
        private Guid _rootObject;
        private ExportImportPackage _package;
        private readonly Lazy<ISQLAdapter> _dataAdapter;

        public Exporter(ICatalogConfiguration configuration)
        {
            // The SQL adapter is created only when the first query runs, so constructing an
            // exporter does not touch the store.
            _dataAdapter = new Lazy<ISQLAdapter>(() => new SQLAdapter(configuration));
        }


        /// <summary>
        /// Objects and tags are limited to rows whose change set is at or above lastChangeSet.
        /// Index entries and references are filtered by root object only and ignore the change set.
        /// </summary>
        public ExportImportPackage Export(Guid rootObject, int lastChangeSet)
        {
            _rootObject = rootObject;
            _lastChangeSet = lastChangeSet;
            _package = new ExportImportPackage();

            ExportObjects();
            ExportTags();
            ExportIndexedObjects();
            ExportReferences();

            return _package;
        }


        private void ExportObjects()
        {
            // The root is sent here as VarChar text, while the other queries send it as
            // UniqueIdentifier. The query casts the change set to ROWVERSION, so the int is
            // compared as a four-byte row version.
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
