/*
 * Splits relational objects into deleted and live ones, runs generated delete scripts for the
 * deleted ones first, and then bulk-copies and merges the live ones. Deleted objects are pushed on
 * a stack, so their scripts are built and run in reverse of their input order. Live objects go
 * into a shared DataSet through _dataRowable, with entity-value adapters taking their own path.
 * The data shaper derives a second DataSet from the first, and it is merged after the first.
 * GetScriptsBulkCopy builds the same merge as script text without running it, and it does not drop
 * system objects.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AdapterPostDeploymentPersister : IAdapterPostDeploymentPersister
    {
        private IDataRowable _dataRowable;
        private IDataProviderFactory _dataProviderFactory;
        private IShapeDataAccordingToForeignKeys _dataShaper;

        private IDeleteScriptsGenerator _deleteScriptsGenerator;

        public AdapterPostDeploymentPersister(IDataRowable dataRowable,
            IDataProviderFactory dataProviderFactory,
            IShapeDataAccordingToForeignKeys dataShaper,
            IDeleteScriptsGenerator deleteScriptsGenerator)
        {
            _dataRowable = dataRowable;
            _dataProviderFactory = dataProviderFactory;
            _dataShaper = dataShaper;
            _deleteScriptsGenerator = deleteScriptsGenerator;
        }

        /// <summary>
        /// Deletions are applied before creations in every call; the two sets are disjoint because
        /// each object goes to exactly one collection based on its Deleted flag.
        /// </summary>
        public void Save(IEnumerable<IRelationalObject> relationalObjects, CConfiguration configuration)
        {
            var createdObjects = new List<IRelationalObject>();
            // A stack reverses order: deleted inputs A, B, C are popped and scripted as C, B, A.
            var createdObjectsDeleted = new Stack<IRelationalObject>();

            foreach (var relObject in relationalObjects)
            {
                if (relObject.Deleted)
                {
                    createdObjectsDeleted.Push(relObject);
                }
                else
                {
                    createdObjects.Add(relObject);
                }
            }

            SaveDeletedObjects(createdObjectsDeleted, configuration);
            SaveCreatedObjects(createdObjects, configuration);
        }

        /// <summary>
        /// Unlike SaveCreatedObjects, this keeps objects whose IsSystem is true. It returns the
        /// scripts for the main tables followed by those for the shaped tables.
        /// </summary>
        public List<string> GetScriptsBulkCopy(IEnumerable<IRelationalObject> relationalObjects, CConfiguration configuration)
        {
            List<string> scripts = new List<string>();
            var createdObjects = relationalObjects;
            var dataToAdapt = ConvertRelationalObjectsToDataset(createdObjects, configuration);

            var provider = _dataProviderFactory.CreateDataProvider(configuration);
            provider.CommandTimeout = 600;
            // The shaped DataSet is derived from dataToAdapt before any script is generated. Its
            // scripts are appended after the main ones, matching the merge order in
            // SaveCreatedObjects.
            var dataDuplicatedPk = _dataShaper.GetDataWithforeignKeysToAdapt(dataToAdapt);

            scripts.AddRange( AdaptTablesScripts(dataToAdapt, provider));
            scripts.AddRange( AdaptTablesScripts(dataDuplicatedPk, provider));
            return scripts;
        }


        /// <summary>
        /// The stack is drained by GetDeletedScripts, so the caller's stack is empty afterwards.
        /// </summary>
        public void SaveDeletedObjects(Stack<IRelationalObject> relationalObjects, CConfiguration configuration)
        {
            // All scripts are generated before the provider is created. They then run one query at
            // a time in stack-pop order.
            var deleteScripts = GetDeletedScripts(relationalObjects, configuration);
            using (var provider = _dataProviderFactory.CreateDataProvider(configuration))
            {
                foreach (var script in deleteScripts)
                {
                    provider.RunQuery(script);
                }
            }
        }

        public void SaveCreatedObjects(IEnumerable<IRelationalObject> relationalObjects, CConfiguration configuration)
        {
            // Keeps objects whose IsSystem is null or false and drops those where it is true.
            var createdObject = relationalObjects.Where(x => !x.IsSystem.HasValue || !x.IsSystem.Value);

            var dataToAdapt = ConvertRelationalObjectsToDataset(createdObject, configuration);

            // This provider is disposed at the end, like the one in SaveDeletedObjects.
            using (var provider = _dataProviderFactory.CreateDataProvider(configuration))
            {
                provider.CommandTimeout = 600;
                // The shaped set is computed from the main set before either is merged. It is then
                // merged second, after every main table.
                var dataDuplicatedPk = _dataShaper.GetDataWithforeignKeysToAdapt(dataToAdapt);

                AdaptTables(dataToAdapt, provider);
                AdaptTables(dataDuplicatedPk, provider);
            }
        }

        /// <summary>
        /// Tables are merged one at a time in the DataSet's table order, all through the same
        /// provider.
        /// </summary>
        private void AdaptTables(DataSet dataToAdapt, IDataProvider provider)
        {
            foreach (DataTable table in dataToAdapt.Tables)
            {
                provider.BulkCopyAndMerge(table, false);
            }
        }

        /// <summary>
        /// Mirrors AdaptTables, but it collects each table's scripts in table order instead of
        /// executing the merge.
        /// </summary>
        private List<string> AdaptTablesScripts(DataSet dataToAdapt, IDataProvider provider)
        {
            var listScripts = new List<string>();
            foreach (DataTable table in dataToAdapt.Tables)
            {
                listScripts.AddRange(provider.BulkCopyAndMergeOnlyScripts(table, false));
            }

            return listScripts;
        }

        /// <summary>
        /// Both calls write into the same DataSet, so rows from many objects can accumulate in
        /// shared tables. An empty input yields a DataSet with no tables, so nothing is merged.
        /// </summary>
        private DataSet ConvertRelationalObjectsToDataset(IEnumerable<IRelationalObject> relationalObjects, CConfiguration configuration)
        {
            var dataToAdapt = new DataSet();
            foreach (var relationalObject in relationalObjects)
            {
                if (relationalObject is EntityValuesRelationalAdapter)
                {
                    _dataRowable.AddEntityValue(relationalObject, dataToAdapt, configuration);
                    continue;
                }

                _dataRowable.Add(relationalObject, dataToAdapt, configuration);
            }

            return dataToAdapt;
        }

        private List<string> GetDeletedScripts(Stack<IRelationalObject> relationalObjects, CConfiguration configuration)
        {
            List<string> deleteScripts = new List<string>();
            string script = string.Empty;
            // Pops until the stack is empty, choosing the generator method by object type.
            while (relationalObjects.Any())
            {
                IRelationalObject deleteRelationalObject = relationalObjects.Pop();
                if (deleteRelationalObject is EntityValuesRelationalAdapter)
                {
                    script = _deleteScriptsGenerator.GetScriptForEntityValue(deleteRelationalObject, configuration);
                }
                else
                {
                    script = _deleteScriptsGenerator.GetGenericScript(deleteRelationalObject);
                }
                // A null or empty script is dropped, so an object for which the generator returns
                // nothing causes no query.
                if (!string.IsNullOrEmpty(script))
                {
                    deleteScripts.Add(script);
                }
            }

            return deleteScripts;
        }
    }
}
