/*
 * Writes catalog change sets to the database and reads catalog objects back from it.
 * ExecuteChangeSet splits the actions into batches so that each delete gets a batch of its own,
 * expands deletes into their whole object trees and checks references to them. It runs the
 * generated scripts and blob writes for each batch, and then syncs the index tables once through
 * staging tables and stored procedures. It commits or rolls back only a transaction that it opened
 * itself. Query picks a query builder from the upgrade and application state, and loads index
 * names on the result. SaveContentResolved bulk-copies UTF-16 content for objects that are neither
 * overridden nor system objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Properties;
using Prirenor.MD.PersistenceServices.Util;
using Prirenor.Settings;
using Reference = Prirenor.Catalog.Entities.Reference;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// QL Helper
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DatabaseQLPersister : IQLPersister
    {
        /// <summary>
        /// Collaborators injected through the constructor. Each ExecuteChangeSet, ExecuteSelect and
        /// BuildContentResolvedDataTable call asks _dataProviderFactory for a provider.
        /// </summary>
        protected IQueryBuilderFactory _queryBuilderFactory;
        private IFileRepository _repository;
        private IObjectBuilder _objectBuilder;
        private IDataProviderFactory _dataProviderFactory;
        private IScriptGeneratorFactory _scriptGeneratorFactory;
        private IQueryUtil _queryUtil;
        private IDependencyLoader _dependencyLoader;
        private IDataBaseQLHelper _dataBaseQLHelper;
        private IMergeActionsParser _mergeActionsParser;
        private IEnvironmentServices _environmentServices;
        private IResolvePersistence _resolvePersistence;

        /// <summary>
        /// Staging table names. ExecuteIndexInsert and ExecuteIndexDelete rename their DataTables
        /// to these names before the bulk insert.
        /// </summary>
        private const string INDEX_ENTRANCE_TABLE = "CQL_IndexingInsertInput";
        private const string INDEX_DELETE_TABLE = "CQL_IndexingDeleteInput";
        /// <summary>
        /// Compared case-insensitively with an action's Type, not its Action verb. When they match,
        /// ValidateDeleteActions rejects any reference to the deleted objects.
        /// </summary>
        private const string LIVE_PROCESS_USER_GROUP_ACTION = "UserGroup";

        /// <summary>
        /// True in a development environment or while persistence is upgrading. ExecuteChangeSet
        /// uses it to choose the Catalog or Override script generator and the blob target table.
        /// </summary>
        private bool IsDevelopmentEnvironment
        {
            get
            {
                return _environmentServices.IsDevelopmentEnvironment() || _resolvePersistence.IsUpgrading;
            }
        }

        /// <summary>
        /// Workspace Guid, read by running Resources.ScriptGetGuidWorkSpace the first time Value is
        /// used inside ExecuteChangeSet. The value is then kept for the life of this instance. A
        /// scalar result that does not parse as a Guid throws FormatException at that first use.
        /// </summary>
        private readonly System.Lazy<Guid> _WorkSpace;
        /// <summary>
        /// Serializes, within this instance, the sequence for each batch: generate scripts, run
        /// them, write blobs, clear blobs.
        /// </summary>
        private readonly object _lockingObject = new object();    

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseQLPersister"/> class.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="queryBuilderFactory">QueryBuilder factory</param>
        /// <param name="objectBuilder">The object builder.</param>
        /// <param name="dataProviderFactory">The data provider builder.</param>
        /// <param name="scriptGeneratorFactory">The script generator factory.</param>
        /// <param name="environmentServices">The environment services</param>
        /// <param name="resolvePersistence">The resolution components</param>
        /// <param name="queryUtil">The query util.</param>
        /// <param name="dependencyLoader">The dependency loader.</param>
        /// <param name="mergeActionsParser">The Merge actions parse helper.</param>
        /// <param name="dataBaseQLHelper">The QL database helper.</param>
        public DatabaseQLPersister(IFileRepository repository, IQueryBuilderFactory queryBuilderFactory, IObjectBuilder objectBuilder, 
                                        IDataProviderFactory dataProviderFactory, IScriptGeneratorFactory scriptGeneratorFactory, IEnvironmentServices environmentServices,
                                        IResolvePersistence resolvePersistence, IQueryUtil queryUtil, IDependencyLoader dependencyLoader,
                                        IMergeActionsParser mergeActionsParser, IDataBaseQLHelper dataBaseQLHelper)
        {
            _repository = repository;
            _queryBuilderFactory = queryBuilderFactory;
            _objectBuilder = objectBuilder;
            _dataProviderFactory = dataProviderFactory;
            _scriptGeneratorFactory = scriptGeneratorFactory;
            _queryUtil = queryUtil;
            _dependencyLoader = dependencyLoader;
            _mergeActionsParser = mergeActionsParser;
            _dataBaseQLHelper = dataBaseQLHelper;
            _environmentServices = environmentServices;
            _resolvePersistence = resolvePersistence;
            // The Lazy wrapper keeps the constructor from touching the database. The query runs
            // only when a change set actually needs the workspace id.
            _WorkSpace = new System.Lazy<Guid>(() => new Guid(_dataProviderFactory.GetDataProvider().RunQueryScalar(Resources.ScriptGetGuidWorkSpace).ToString()));
        }

        /// <summary>
        /// Saves fully resolved forms in the database
        /// </summary>
        /// <param name="changeSet">The object set.</param>
        public void SaveContentResolved(List<Prirenor.Catalog.CatalogObject> changeSet)
        {
            // The check is a case-sensitive string comparison. Only the exact value "false" skips
            // the save, so "False" or any other value lets it run.
            if("false".Equals(CSettingsFactory.Settings["SaveContentResolved"])) return;            
            // The table passed here already leaves out objects whose HasOverride or IsSystem is
            // true.
            _dataProviderFactory.GetDataProvider().BulkCopyAndMerge(BuildContentResolvedDataTable(changeSet), "objContentResolved IS NULL", true);
        }

        /// <summary>
        /// Executes the change set.
        /// </summary>
        /// <param name="changeSet">changeSet server as container to execute.</param>
        /// <exception cref="ArgumentException">Change set invalid.</exception>
        public virtual bool ExecuteChangeSet(ChangeSet changeSet)
        {
            // An empty action list must be rejected here, because the do-while below reads
            // Actions[0] before it checks the count.
            if (changeSet == null || changeSet.Actions == null || changeSet.Actions.Count == 0)
            {
                throw new ArgumentException("Changeset invalid. The changeset should have actions.");
            }
            
            IDataProvider dataProvider = _dataProviderFactory.GetDataProvider();

            // The catalog may weigh a lot and that can make the transaction process timeout, so set this
            // dataprovider timeout to 10 mins as a workaround.
            dataProvider.CommandTimeout = 600;
            
            // Scripts target the Catalog persistence in development or during an upgrade, and the
            // Override persistence otherwise. The blob table name further down follows the same
            // rule.
            IScriptGenerator scriptGenerator = _scriptGeneratorFactory.GetInstance(IsDevelopmentEnvironment ? CatalogPersisterType.Catalog : CatalogPersisterType.Override);
           
            // If the caller already holds a transaction, this method joins it and leaves the
            // commit or rollback to the caller.
            bool transactionInProgress = dataProvider.InTransaction;
            if (!transactionInProgress)
            {
                dataProvider.BeginTransaction();
            }

            // Both tables collect rows across all batches and are flushed once, after the loop.
            DataTable dtIndexedObjects = DefineIndexedObjectsDataTable();
            DataTable dtDeletedObjects = DefineDeletedObjectsDataTable();
            DataRow indexedObjectsDataRow = null;
            DataRow deletedObjectsDataRow = null;

            try
            {   
                int i = 0;
                ChangeSet batchedChangeSetNoMerge = new ChangeSet();
                ChangeSetAction tmpAction;
                string lastAction;

                // Computed once for the whole change set. The same ids are passed to
                // FillDeletedObjectsDataTable at each batch flush.
                List<Guid> merge_action_existing_objects_ids = _mergeActionsParser.GetMergeExistingObjectsIds(changeSet);

                // A batch is flushed after the last action, after a delete, and before a delete.
                // Example: insert A, update B, delete C, insert D gives the batches {A,B}, {C} and
                // {D}. A delete therefore never shares a batch.
                do
                {
                    tmpAction = changeSet.Actions[i];
                    // The action's Type, not its verb, is kept for the user-group check. At a
                    // flush it belongs to the batch's last action, which is the delete itself when
                    // the batch holds a delete.
                    lastAction = changeSet.Actions[i].Type;
                    i++;

                    // "merge" is matched case-sensitively, while "delete" is matched ignoring
                    // case. Parsed merges are compared against the existing ids gathered above.
                    if (tmpAction.Action.Equals("merge"))
                        batchedChangeSetNoMerge.Actions.Add(_mergeActionsParser.GetParsedAction(tmpAction, merge_action_existing_objects_ids));
                    else
                        batchedChangeSetNoMerge.Actions.Add(tmpAction);
                        
                    // Index rows are gathered from every action as it is read, regardless of batch
                    // boundaries.
                    if (tmpAction.Indexes != null)
                        AddIndexedObjectsToDataTable(dtIndexedObjects, indexedObjectsDataRow, tmpAction);

                    // The i == Count test comes first, so the short-circuit keeps Actions[i] from
                    // being read past the end when the last action is reached.
                    if (i == changeSet.Actions.Count || string.Compare(tmpAction.Action, "delete", true) == 0 || string.Compare(changeSet.Actions[i].Action, "delete", true) == 0)
                    {
                        List<Reference> existingReferences = new List<Reference>();
                        List<Guid> allDeleteObjects = new List<Guid>();

                        // Replaces each delete in the batch with one single-id delete per object
                        // of its loaded tree. It also fills the two lists used by the next two
                        // steps.
                        ParseDeleteActions(batchedChangeSetNoMerge, existingReferences, allDeleteObjects);
                        // Throws DeleteReferencedElementsException before any script of this batch
                        // runs. Earlier batches have already been executed inside the transaction,
                        // so the catch below rolls them back.
                        ValidateDeleteActions(existingReferences, allDeleteObjects, string.Compare(lastAction, LIVE_PROCESS_USER_GROUP_ACTION, true) == 0);
                        FillDeletedObjectsDataTable(dtDeletedObjects, deletedObjectsDataRow, allDeleteObjects, merge_action_existing_objects_ids);
                        
                        lock (_lockingObject)
                        {
                            // Generate the SQL script
                            IEnumerable<QLScript> qlScripts = scriptGenerator.CreateScript(batchedChangeSetNoMerge, _WorkSpace.Value);

                            // Execute QL scripts
                            foreach (QLScript qlScript in qlScripts)
                            {
                                // Each script's own parameters are added to the provider just
                                // before that script runs.
                                foreach (QLParameter qlParameter in qlScript.Parameters)
                                {
                                    dataProvider.AddParameter(
                                        qlParameter.ParameterName,
                                        qlParameter.DataType,
                                        qlParameter.Size,
                                        qlParameter.Content);
                                }

                                // RunQueryScalar only executes the script here; its return value
                                // is ignored.
                                dataProvider.RunQueryScalar(qlScript.Script);
                            }

                            // Now let's exec the operations for blobs
                            foreach (CatalogBlobUpdate blobUpdate in scriptGenerator.GetBlobUpdates())
                            {
                                // Build an in-memory data stream
                                dataProvider.ExecuteBlobUpdateQuery(
                                    IsDevelopmentEnvironment ? "BABIZAGICATALOG" : "BAOVERRIDE",
                                    "GUIDOBJECT",
                                    blobUpdate.ColumnName,
                                    blobUpdate.ObjectGuid.ToString().ToLower(),
                                    new System.IO.MemoryStream(blobUpdate.ContentValue));
                            }

                            // Clearing the generator's pending blob writes keeps the next batch
                            // from writing them again.
                            scriptGenerator.CleanBlobUpdates();
                        }

                        // A fresh container is needed for the next batch, because
                        // ParseDeleteActions has already replaced the Actions list of the current
                        // one.
                        batchedChangeSetNoMerge = new ChangeSet();
                    }
                } while (i < changeSet.Actions.Count);

                // Index changes are applied once for the whole change set, and only if either
                // table has rows.
                if (dtIndexedObjects.Rows.Count > 0 || dtDeletedObjects.Rows.Count > 0)
                    ProcessIndexesDeleteAndInsert(dataProvider, dtIndexedObjects, dtDeletedObjects);

                // Commits only the transaction opened above. A transaction the caller opened is
                // left open.
                if (!transactionInProgress)
                {
                    dataProvider.Commit();
                }
                return true;
            }
            catch (Exception)
            {
                // Rolls back only its own transaction. The bare throw keeps the original exception
                // and stack trace.
                if (!transactionInProgress)
                {
                    dataProvider.Rollback(true);
                }
                throw;
            }
            finally
            {
                // The provider is disposed on both the success and the failure path.
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Executes a query, resolves the query types and performs
        /// any referencing inside the catalog.
        /// </summary>
        /// <param name="select">The select.</param>
        /// <param name="loadIndexes">Includes indexes in the response.</param>
        /// <returns>List of objects resolved by the query</returns>
        /// <exception cref="System.ArgumentNullException">Query cannot be null.</exception>
        /// <exception cref="System.ArgumentException">A single query cannot receive multiple types and contents at the same time.</exception>
        public virtual List<Prirenor.Catalog.CatalogObject> Query(Select select, bool loadIndexes = true)
        {
            List<Prirenor.Catalog.CatalogObject> result = new List<Prirenor.Catalog.CatalogObject>();
            // The Catalog builder is created up front for the upgrade path. Outside an upgrade, a
            // view builder is used instead.
            IQueryBuilder queryBuilder = _queryBuilderFactory.GetInstance(CatalogPersisterType.Catalog);

            if (_resolvePersistence.IsUpgrading)
            {
                if (IsDevelopmentEnvironment)
                {
                    result = ExecuteSelect(select, queryBuilder, loadIndexes);
                }
                else
                {
                    var overrideQueryBuilder = _queryBuilderFactory.GetInstance(Prirenor.MD.Persistence.CatalogPersisterType.Override);
                    result = this.ExecuteSelect(select, overrideQueryBuilder, loadIndexes);                    
                    var catalogObjects = ExecuteSelect(select, queryBuilder, loadIndexes);

                    foreach (var co in catalogObjects)
                    {
                        if(!result.Exists(p => p.Id == co.Id))
                            result.Add(co);
                    }
                }
            }
            else
            {
                // Outside an upgrade, reads go through a view builder. The BAS catalog view is
                // used when the application type supports it, and the plain catalog view
                // otherwise.
                var persisterType = Prirenor.Catalog.PrirenorCatalogApplicationType.IsBasCatalogViewSupported
                    ? CatalogPersisterType.ViewBasCatalog
                    : CatalogPersisterType.ViewCatalog;

                IQueryBuilder queryBuilder2 = _queryBuilderFactory.GetInstance(persisterType);
                result = ExecuteSelect(select, queryBuilder2, loadIndexes);
            }
            // Index names are loaded on every result, whichever branch produced it.
            _dataBaseQLHelper.LoadIndexesNames(result);

            return result;
        }

        #region Private methods        

        /// <summary>
        /// Builds the content resolved DataTable.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>A data table to insert in the database with the fully resolved forms</returns>
        private DataTable BuildContentResolvedDataTable(IEnumerable<Prirenor.Catalog.CatalogObject> data)
        {
            // The provider type decides both the guid column type and the text encoding. Oracle
            // gets a string key with big-endian UTF-16; other providers get a Guid key with
            // little-endian UTF-16.
            EProviderType dataProviderType = _dataProviderFactory.GetDataProvider().ProviderType;

            DataTable dtContentResolved = new DataTable("BABIZAGICATALOG");
            dtContentResolved.Columns.Add("guidObject", dataProviderType == EProviderType.Oracle ? typeof(string) : typeof(Guid));
            dtContentResolved.Columns.Add("objContentResolved", typeof(byte[]));
            // guidObject is the primary key, so two objects with the same Id in the data make
            // Rows.Add throw a ConstraintException.
            dtContentResolved.PrimaryKey = new[] { dtContentResolved.Columns["guidObject"] };            
            
            foreach (var co in data)
            {
                // A null HasOverride or IsSystem counts as false, so the object is kept. Only an
                // explicit true skips it.
                if (co.HasOverride.HasValue)
                {
                    if (co.HasOverride.Value)
                        continue;
                }

                if (co.IsSystem.HasValue)
                {
                    if(co.IsSystem.Value)
                        continue;
                }

                DataRow tmpRow = dtContentResolved.NewRow();
                tmpRow["guidObject"] = co.Id;
                tmpRow["objContentResolved"] = dataProviderType == EProviderType.Oracle ? System.Text.Encoding.BigEndianUnicode.GetBytes(co.Content) : System.Text.Encoding.Unicode.GetBytes(co.Content);
                dtContentResolved.Rows.Add(tmpRow);
            }
            dtContentResolved.AcceptChanges();
            return dtContentResolved;
        }
         
        /// <summary>
        /// Both steps run whenever a connection string is set, even if one of the two tables is
        /// empty. Deletes are applied before inserts.
        /// </summary>
        private void ProcessIndexesDeleteAndInsert(IDataProvider dataProvider, DataTable indexedObjetsDataTable, DataTable deletedObjetsDataTable)
        {
            if (dataProvider.ConnectionString != null)
            {
                ExecuteIndexesDelete(deletedObjetsDataTable, dataProvider);
                ExecuteIndexInsert(indexedObjetsDataTable, dataProvider);
            }
        }

        private void ExecuteIndexInsert(DataTable indexedObjetsDataTable, IDataProvider dataProvider)
        {
            // Renaming the table changes the caller's DataTable, so the bulk insert writes to the
            // staging table.
            indexedObjetsDataTable.TableName = INDEX_ENTRANCE_TABLE;
            Guid executionId = Guid.NewGuid();
            DataColumn executionColumn = new DataColumn("executionId", typeof (Guid))
            {
                DefaultValue = executionId
            };
            // Adding a column that has a DefaultValue fills it into the rows already in the table,
            // so every staged row carries this run's executionId. The same id is then passed to
            // the procedure as a lowercase string.
            indexedObjetsDataTable.Columns.Add(executionColumn);
            dataProvider.ExecuteBulkInsert(indexedObjetsDataTable, null);
            dataProvider.AddParameter("executionId", executionId.ToString().ToLower());
            dataProvider.RunProc("spBA_DB_IndexedObjectsInsert");
        }

        private void ExecuteIndexesDelete(DataTable deletedObjetsDataTable, IDataProvider dataProvider)
        {
            // Mirrors ExecuteIndexInsert. The table is renamed to the delete staging table and
            // tagged with a fresh executionId, which is passed to spBA_DB_IndexedObjectsDelete.
            deletedObjetsDataTable.TableName = INDEX_DELETE_TABLE;
            Guid executionId = Guid.NewGuid();
            DataColumn executionColumn = new DataColumn("executionId", typeof(Guid))
            {
                DefaultValue = executionId
            };
            deletedObjetsDataTable.Columns.Add(executionColumn);
            dataProvider.ExecuteBulkInsert(deletedObjetsDataTable, null);
            dataProvider.AddParameter("executionId", executionId.ToString().ToLower());
            dataProvider.RunProc("spBA_DB_IndexedObjectsDelete");
        }

        /// <summary>
        /// Adds one guidObject row for each id of the deleted trees, then one for each id in the
        /// merge list. The row parameter serves only as a scratch variable.
        /// </summary>
        private void FillDeletedObjectsDataTable(DataTable deletedObjetsDataTable, DataRow deletedObjectsDataRow, List<Guid> allDeleteObjects, List<Guid> mergeActionsExintingObjects)
        {
            allDeleteObjects.ForEach(deletedObjectGuid =>
            {
                deletedObjectsDataRow = deletedObjetsDataTable.NewRow();
                deletedObjectsDataRow["guidObject"] = deletedObjectGuid;
                deletedObjetsDataTable.Rows.Add(deletedObjectsDataRow);
            });

            mergeActionsExintingObjects.ForEach(mergedObjectGuid =>
            {
                deletedObjectsDataRow = deletedObjetsDataTable.NewRow();
                deletedObjectsDataRow["guidObject"] = mergedObjectGuid;
                deletedObjetsDataTable.Rows.Add(deletedObjectsDataRow);
            });
        }

        /// <summary>
        /// Adds one row per index of the action. A missing SourceGuid is stored as DBNull, and
        /// TargetGuid is copied as is.
        /// </summary>
        private void AddIndexedObjectsToDataTable(DataTable indexedObjets, DataRow indexedObjectsDataRow, ChangeSetAction tempAction)
        {
            foreach (var index in tempAction.Indexes)
            {
                indexedObjectsDataRow = indexedObjets.NewRow();
                indexedObjectsDataRow["IndexName"] = index.IndexName;
                if (!index.SourceGuid.HasValue)
                {
                    indexedObjectsDataRow["sourceGuid"] = DBNull.Value;
                }
                else
                {
                    indexedObjectsDataRow["sourceGuid"] = (Guid)index.SourceGuid;
                }
                indexedObjectsDataRow["targetGuid"] = index.TargetGuid;
                indexedObjets.Rows.Add(indexedObjectsDataRow);
            }
        }

        /// <summary>
        /// The column names here must match those written by AddIndexedObjectsToDataTable.
        /// ExecuteIndexInsert later renames the table and adds executionId.
        /// </summary>
        private DataTable DefineIndexedObjectsDataTable()
        {
            return new DataTable("BaCatalogIndexedObjects")
            {
                Columns =
        {
            new DataColumn {DataType = typeof (string), ColumnName = "IndexName"},
            new DataColumn {DataType = typeof (Guid), ColumnName = "sourceGuid"},
            new DataColumn {DataType = typeof (Guid), ColumnName = "targetGuid"}
        }
            };
        }

        /// <summary>
        /// Holds one guidObject column, which FillDeletedObjectsDataTable fills.
        /// ExecuteIndexesDelete later renames the table and adds executionId.
        /// </summary>
        private DataTable DefineDeletedObjectsDataTable()
        {
            return 
                new DataTable("DeletedCatalogObjects")
                {
                    Columns =
                    {
                        new DataColumn {DataType = typeof (Guid), ColumnName = "guidObject"}
                    }
                };            
        }

        /// <summary>
        /// Only the first select item decides the path: if it has Indexes, the index query handles
        /// everything. Otherwise the result table named after the builder's catalog table becomes
        /// the objects. References are then loaded only when content is required, and indexes only
        /// when loadIndexes is set.
        /// </summary>
        private List<CatalogObject> ExecuteSelect(Select select, IQueryBuilder queryBuilder, bool loadIndexes = true)
        {
            var catalogObjects = new List<Prirenor.Catalog.CatalogObject>();
            IDataProvider dataProvider = _dataProviderFactory.GetDataProvider();

            DataSet dataSetAux = new DataSet();

            try
            {
                if (select.Items != null && select.Items.Length != 0 &&
                    select.Items[0].Indexes != null)
                {
                    return ExecuteIndexSelect(select, queryBuilder, catalogObjects, dataProvider, dataSetAux);
                }

                string sql = queryBuilder.BuildSelectSql(select, dataProvider, _repository);
                // If the named table is missing, the empty list created above is what gets
                // returned.
                var dataTable = dataProvider.RunQuery(sql, queryBuilder.CatalogTableName, false, dataSetAux).Tables[queryBuilder.CatalogTableName];

                // Build the objects resolved by the query
                if (dataTable != null)
                {
                    catalogObjects = _objectBuilder.BuildCatalogObjects(dataTable);
                }

                if (_queryUtil.IsRequiredContent(select.Items))
                {
                    _dataBaseQLHelper.LoadReferences(catalogObjects, queryBuilder, select, _repository);
                }

                if (loadIndexes)
                {
                    _dataBaseQLHelper.LoadIndexes(catalogObjects, select, queryBuilder);
                }

                return catalogObjects;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Disposal runs on every path, including the early return through
                // ExecuteIndexSelect.
                dataProvider.Dispose();
                dataSetAux.Dispose();
            }
        }

        /// <summary>
        /// On SQL Server, one batch returns three result sets: objects, references and tags. Other
        /// providers run the three Oracle statements one after another. This path loads no indexes
        /// itself, whatever loadIndexes says.
        /// </summary>
        private List<CatalogObject> ExecuteIndexSelect(Select select, IQueryBuilder queryBuilder,
                                    List<CatalogObject> catalogObjects, IDataProvider dataProvider, DataSet dataSetAux)
        {
            DataSet dataSet = null;

            if (dataProvider.ProviderType == EProviderType.MSSqlClient)
            {
                string sql = queryBuilder.BuildSelectIndexesSql(select, dataProvider, _repository);

                dataSet = dataProvider.RunQuery(sql, queryBuilder.CatalogTableName, false, dataSetAux);

                // Build the objects resolved by the query
                if (dataSet.Tables[0] != null)
                {
                    catalogObjects = _objectBuilder.BuildCatalogObjects(dataSet.Tables[0]);
                    _dataBaseQLHelper.LoadReferencesByIndex(catalogObjects, dataSet.Tables[1]);
                    _dataBaseQLHelper.LoadTagsByIndexes(catalogObjects, dataSet.Tables[2]);
                }
            }
            else
            {
                dataSet = new DataSet();
                string[] sentences = queryBuilder.BuildSelectIndexesOracle(select, dataProvider, _repository);

                dataSet = dataProvider.RunQuery(sentences[0], queryBuilder.CatalogTableName);

                // Build the objects resolved by the query
                if (dataSet.Tables[0] != null)
                {
                    catalogObjects = _objectBuilder.BuildCatalogObjects(dataSet.Tables[0]);
                    dataSet = dataProvider.RunQuery(sentences[1], queryBuilder.CatalogTableName);
                    _dataBaseQLHelper.LoadReferencesByIndex(catalogObjects, dataSet.Tables[0]);
                    dataSet = dataProvider.RunQuery(sentences[2], queryBuilder.CatalogTableName);
                    _dataBaseQLHelper.LoadTagsByIndexes(catalogObjects, dataSet.Tables[0]);
                }
            }

            return catalogObjects;
        }

        /// <summary>
        /// Example: deleting X, whose tree is X and Y, becomes two single-id deletes for X and Y,
        /// and allDeleteObjects gains X and Y. References are looked up only for the ids named in
        /// the action. Non-delete actions keep their order.
        /// </summary>
        private void ParseDeleteActions(ChangeSet changeSet, List<Reference> existingReferences, List<Guid> allDeleteObjects)
        {
            List<ChangeSetAction> actionsWithoutDelete = new List<ChangeSetAction>();
            foreach (ChangeSetAction action in changeSet.Actions)
            {
                if (string.Compare(action.Action, "delete", true) == 0)
                {
                    // Each id must parse as a Guid, or new Guid throws a FormatException.
                    Guid[] ids = new Guid[action.Ids.Length];
                    for (int index = 0; index < action.Ids.Length; index++)
                        ids[index] = new Guid(action.Ids[index]);

                    existingReferences.AddRange(_dependencyLoader.GetReferencesToObjects(ids));

                    List<Prirenor.Catalog.CatalogObject> cTree = _dependencyLoader.LoadTree(ids);
                    cTree.ForEach(d => actionsWithoutDelete.Add(new ChangeSetAction { Action = "delete", Type = d.Type.ToString(), Ids = new string[] { d.Id.ToString() } }));
                    allDeleteObjects.AddRange(cTree.ConvertAll(co => co.Id));
                }
                else actionsWithoutDelete.Add(action);
            }
            changeSet.Actions = actionsWithoutDelete;
        }

        /// <summary>
        /// For a user-group action, any reference at all is rejected. Otherwise, example: deleting
        /// {X,Y}, a reference from Y to X is allowed, but one from Z to X adds X to the exception.
        /// </summary>
        private void ValidateDeleteActions(List<Reference> refsToDeleteObjects, List<Guid> allDeleteObjects, bool isLiveProcessUserGroupAction)
        {
            DeleteReferencedElementsException refException = new DeleteReferencedElementsException();

            if (isLiveProcessUserGroupAction && refsToDeleteObjects.Any())
            {
                throw refException;
            }

            foreach (Reference item in refsToDeleteObjects)
            {
                bool isInCatalogTree = false;
                foreach (Guid itemGuid in allDeleteObjects)
                {
                    // A reference is allowed when its referrer lies within the deleted trees;
                    // otherwise its target is reported.
                    if (item.Referrer == itemGuid)
                    {
                        isInCatalogTree = true;
                        break;
                    }
                }
                if (!isInCatalogTree)
                {
                    refException.References.Add(item.Target);
                }
            }

            if (refException.References.Count > 0)
            {
                throw refException;
            }
        }
        #endregion
    }
}
