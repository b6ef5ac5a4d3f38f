/*
 * Keeps a local relational copy of catalog objects for one root and turns catalog operations into
 * SQL run through an IDatabasePersister. Writes go through BulkMerge or BulkUpdate. Each call
 * takes a mapping callback that turns one object, tag, index or id into a ParameterizedQuery, and
 * most root-scoped statements bind the _root Guid fixed at construction. Reads run queries from
 * Resource.Queries and turn the returned DataRows into catalog objects, tags or indexes through
 * the shared CatalogObjectBuilder, either fully or as headers only. The children, parents,
 * dependency and tag lookups first fill a temporary GUIDS set with BulkTempGuids and then run a
 * query without parameters, so those two calls must stay in that order on the same persister. The
 * session methods pass straight to the persister so that callers can group several writes and roll
 * them back together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Cql;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.Util;

namespace Prirenor.Cloud.Catalog.Client.Persistence
{
    /// <summary>
    /// Manager of a Sqlite local Store for general catalog objects
    /// Execute CRUD opertions
    /// </summary>
    internal class CatalogLocalStore : ICatalogStore, IDisposable
    {
        /// <summary>
        /// Every statement in this class goes through this persister. Dispose disposes it, so the
        /// store owns it whether it was injected or created by the second constructor.
        /// </summary>
        private readonly IDatabasePersister _persister;
        /// <summary>
        /// Shared by all the ConvertRow helpers. It is built once per store from the same
        /// definition manager the store uses.
        /// </summary>
        private CatalogObjectBuilder _objectBuilder;
        /// <summary>
        /// Set up for the local environment. It turns CQL text into SQL plus a parameter list for
        /// Query and QueryDetectingIndexes.
        /// </summary>
        private readonly Cql2SqlParser _cqlParser;
        /// <summary>
        /// Resolves type ids, type names and tag ids. Query uses it to drop rows of unknown types,
        /// and the mappings use it to fill objType when an object has no positive TypeId.
        /// </summary>
        private readonly ObjectDefinitionManager _objectDefinitionManager;
        /// <summary>
        /// Root whose objects this store manages. It is bound as rootObject or root in every
        /// root-scoped query and written into each merged object row.
        /// </summary>
        private readonly Guid _root;

        /// <summary>
        /// Set to true at the end of UpdateObjectStructures, and also when that method gets an
        /// empty list. Nothing in this class sets it back to false.
        /// </summary>
        public bool Synchronized { get; set; }

        /// <summary>
        /// Words that ExecuteCustomQuery rejects. They are compared case-insensitively against
        /// whole whitespace-separated tokens of the query text.
        /// </summary>
        private string[] badSqlList = new string[] { "INSERT", "UPDATE", "DELETE", "DROP", "TRUNCATE", "CREATE", "ALTER" };

        /// <summary>
        /// This method is internal because more validations are needed at the factory level
        /// </summary>
        /// <param name="objectDefinitionManager"></param>
        /// <param name="persister"></param>
        /// <param name="root"></param>
        internal CatalogLocalStore(ObjectDefinitionManager objectDefinitionManager, IDatabasePersister persister, Guid root)
        {
            // Uses the caller's persister as given. The parser and builder are created the same
            // way in both constructors.
            _objectDefinitionManager = objectDefinitionManager;
            _persister = persister;
            _cqlParser = new Cql2SqlParser(Prirenor.Cloud.Catalog.Common.Environment.LOCAL);
            _objectBuilder = CatalogObjectBuilder.ForClient(objectDefinitionManager);
            _root = root;
        }

        /// <summary>
        /// This method is internal because more validations are needed at the factory level
        /// </summary>
        /// <param name="objectDefinitionManager"></param>
        /// <param name="configuration"></param>
        /// <param name="root"></param>
        /// <param name="isDataBaseCreated"></param>
        internal CatalogLocalStore(ObjectDefinitionManager objectDefinitionManager, CatalogClientConfiguration configuration, Guid root, out bool isDataBaseCreated)
        {
            _objectDefinitionManager = objectDefinitionManager;
            // Creates the SQLite persister for this root. The out flag reports from the persister
            // whether it had to create the database file and is handed straight back to the
            // caller.
            _persister = new SqLitePersister(configuration, root, out isDataBaseCreated);
            _cqlParser = new Cql2SqlParser(Prirenor.Cloud.Catalog.Common.Environment.LOCAL);
            _objectBuilder = CatalogObjectBuilder.ForClient(objectDefinitionManager);
            _root = root;
        }

        /// <summary>
        /// Returns last changeset in table to update local Store
        /// </summary>
        /// <returns></returns>
        public int GetLastChangesetForRoot()
        {
            // Reads the changeset number stored for this root, which tells the caller where to
            // resume updating the local store.
            var query = Resource.Queries.GetChangesetForRoot;
            var queryParams = new DatabaseQueryParameter[]
            {
                new DatabaseQueryParameter
                {
                    Type = SqlDbType.UniqueIdentifier,
                    Name = "root",
                    Value = _root
                },
            };

            var result = _persister.ExecuteScalar(query, queryParams);

            // When Utils.IsNull reports the scalar as null, the method returns 0, so a store with
            // nothing recorded for the root starts from changeset 0.
            if (Utils.IsNull(result))
            {
                return 0;
            }

            // Convert.ToInt32 accepts any numeric scalar, so a stored 42 of a wider integer type
            // becomes 42. A value above int.MaxValue throws OverflowException.
            return Convert.ToInt32(result);
        }

        public void GetObjects(List<CatalogObject> objects)
        {
        }

        /// <summary>
        /// Merges the object structures into the local store and refreshes their tags and indexes
        /// </summary>
        /// <param name="changesetId"></param>
        /// <param name="list"></param>
        public void UpdateObjectStructures(int changesetId, List<CatalogObject> list)
        {
            // A null or empty batch writes nothing but still marks the store synchronized.
            if (list is null || list.Count == 0)
            {
                Synchronized = true;
                return;
            }

            // Merges each object's header row without content. GetQueryMappingForUpdateObjects
            // writes these rows with synchronized false.
            _persister.BulkMerge(list, "BABIZAGICATALOG",
                (o) =>
                {
                    return GetQueryMappingForUpdateObjects(changesetId, o);
                });

            // Runs the root-scoped cleanup after the merge and before tags and indexes are
            // rebuilt.
            DeleteUnusedObjects();

            // Builds quoted id literals for a SQL IN list. For example, two objects give 'id1' and
            // 'id2', which DeleteTagsAndIndexesFor joins as 'id1','id2'.
            string[] sGuids = list.Select(o => "'" + o.Id + "'").ToArray();

            // Old tags and indexes of these objects are removed before the new ones are merged, so
            // the batch replaces them instead of adding to them. Running the delete after the
            // merge would wipe the new rows.
            DeleteTagsAndIndexesFor(sGuids);


            // Pairs every tag with its owning object. The merge is skipped when no object in the
            // batch carries tags.
            var allTagsInBatch = GetAllTagsInBatch(list);
            if (allTagsInBatch.Count > 0)
            {
                _persister.BulkMerge(
                    allTagsInBatch,
                    "BATAGVALUE",
                    (o) =>
                    {
                        return GetQueryMappingForTags(o.Item1, o.Item2);
                    });
            }

            // Same flattening for indexes. The owning object becomes the index target in
            // GetQueryMappingForIndexes.
            var allIndexesInBatch = GetAllIndexesInBatch(list);
            if (allIndexesInBatch.Count > 0)
            {
                _persister.BulkMerge(
                    allIndexesInBatch,
                    "BACATALOGINDEXEDOBJECTS",
                    (o) =>
                    {
                        return GetQueryMappingForIndexes(o.Item1, o.Item2);
                    });
            }

            // Reached only when every step above succeeded. If any step throws, the flag keeps its
            // earlier value.
            Synchronized = true;
        }

        /// <summary>
        /// Runs the resource cleanup query scoped to this root. Both UpdateObjectStructures and
        /// RemovePendingObjectsMark call it after their main write.
        /// </summary>
        private void DeleteUnusedObjects()
        {
            var query = Resource.Queries.DeleteUnusedObjects;
            var queryParams = new DatabaseQueryParameter[]
                {
                    new DatabaseQueryParameter
                        {
                            Name = "rootObject",
                            Type = SqlDbType.UniqueIdentifier,
                            Value = _root
                        }
                };

            _persister.Execute(query, queryParams);
        }

        /// <summary>
        /// Joins the already quoted literals with commas and formats them into the {0} slot of both
        /// delete queries, with no bound parameters. For example, 'a' and 'b' become 'a','b'. Every
        /// caller returns early on an empty list before reaching this method.
        /// </summary>
        private void DeleteTagsAndIndexesFor(string[] sGuids)
        {
            var quotedSGuids = String.Join(",", sGuids);

            // Tag rows are deleted before index rows. Both statements use the same id list.
            _persister.Execute(
                string.Format(Resource.Queries.DeleteAllTagsForGuids, quotedSGuids),
                Array.Empty<DatabaseQueryParameter>());

            _persister.Execute(
                string.Format(Resource.Queries.DeleteAllIndexesForGuids, quotedSGuids),
                Array.Empty<DatabaseQueryParameter>());
        }

        /// <summary>
        /// Rebuilds tags and indexes the same way UpdateObjectStructures does, but it neither
        /// merges object rows nor changes Synchronized.
        /// </summary>
        public void UpdateObjectIndexesAndTags(List<CatalogObject> list)
        {
            if (list is null || list.Count == 0)
            {
                return;
            }

            var sGuids = list.Select(o => "'" + o.Id + "'").ToArray();

            DeleteTagsAndIndexesFor(sGuids);

            var allTagsInBatch = GetAllTagsInBatch(list);
            if (allTagsInBatch.Count > 0)
            {
                _persister.BulkMerge(
                    allTagsInBatch,
                    "BATAGVALUE",
                    (o) =>
                    {
                        return GetQueryMappingForTags(o.Item1, o.Item2);
                    });
            }

            var allIndexesInBatch = GetAllIndexesInBatch(list);
            if (allIndexesInBatch.Count > 0)
            {
                _persister.BulkMerge(
                    allIndexesInBatch,
                    "BACATALOGINDEXEDOBJECTS",
                    (o) =>
                    {
                        return GetQueryMappingForIndexes(o.Item1, o.Item2);
                    });
            }
        }

        /// <summary>
        /// Merges full object rows including content. The mapping stamps the current time and
        /// synchronized true, and tags and indexes are left untouched.
        /// </summary>
        public void UpdateObjectsWithContent(int changesetId, List<CatalogObject> list)
        {
            _persister.BulkMerge(list, "BABIZAGICATALOG",
                (o) =>
                {
                    return GetQueryMappingForUpdateObjectsWithContent(changesetId, o);
                });
        }

        /// <summary>
        /// Updates only the content, hash, modified date and synchronized columns of rows that
        /// already exist, keyed by guidObject.
        /// </summary>
        public void UpdateObjectsWithOnlyContent(int changesetId, List<CatalogObject> list)
        {
            _persister.BulkUpdate(list,
                (o) =>
                {
                    return GetQueryMappingForUpdateObjectsWithOnlyContent(o);
                });
        }

        /// <summary>
        /// Get CatalogObjects that matches query in local Store
        /// </summary>
        /// <param name="cql"></param>
        /// <returns></returns>
        public Dictionary<Guid, CatalogObject> Query(string cql)
        {
            // ParseCql returns the SQL text together with its parameter list. Both are handed
            // unchanged to the persister.
            var query = _cqlParser.ParseCql(cql);
            var c = _persister.Query(query.Sql, query.Parameters.ToArray());

            // Drops rows whose objType has no definition name, then keys the rest by guidObject.
            // If two rows share a guid, ToDictionary throws ArgumentException.
            var result =
                c
                   .AsEnumerable()
                   .Where(r =>
                       _objectDefinitionManager
                       .GetDefinitionName(r.Field<int>("objType")) != null)
                   .ToDictionary(
                       r => r.Field<Guid>("guidObject"),
                       r => ConvertRowToCatalogObject(r));

            return result;
        }

        public QueryResponse QueryDetectingIndexes(string cql, List<Guid> indexedBy)
        {
            // The indexedBy ids are passed to the parser along with the CQL. The parser's output
            // may produce one or two result tables.
            var query = _cqlParser.ParseCql(cql, indexedBy);
            var ds =_persister.QueryMultiple(query.Sql, query.Parameters.ToArray());

            var queryResponse=new QueryResponse();
            Dictionary<Guid, CatalogObject> resultObj;
            // With two tables, the first holds the total count in a single cell and the second
            // holds the object rows. With one table, Count keeps its default value.
            if (ds.Tables.Count > 1)
            {
                // Reads the first cell of the first row as text and converts it to int. An empty
                // count table would throw here.
                queryResponse.Count = Convert.ToInt32(ds.Tables[0].Rows[0].ItemArray[0].ToString());

                resultObj = ds.Tables[1]
                    .AsEnumerable()
                    .ToDictionary(
                        r => r.Field<Guid>("guidObject"),
                        r => ConvertRowToCatalogObject(r));
            }
            else
            {
                // Single result set case. Unlike Query, rows are not filtered by known definition
                // names.
                resultObj = ds.Tables[0]
                    .AsEnumerable()
                    .ToDictionary(
                        r => r.Field<Guid>("guidObject"),
                        r => ConvertRowToCatalogObject(r));
            }
            queryResponse.BaseObjects = resultObj;

            return queryResponse;
        }


        /// <summary>
        /// Merges pending objects into the local store
        /// </summary>
        public void UpdatePendingObjects(List<CatalogObject> list)
        {
            // Each object is mapped by GetQueryMappingForUpdatePending. Deleted objects get a
            // minimal pending row, and all others get a full row marked pending.
            _persister.BulkMerge(list, "BABIZAGICATALOG",
                (o) =>
                {
                    return GetQueryMappingForUpdatePending(o);
                });
        }

        /// <summary>
        /// Flags each listed id through BulkUpdate. usePreviousValue chooses between the two mark
        /// queries, and pending is always set to true.
        /// </summary>
        public void MarkMetadataLocalObjects(IList<Guid> guidList, bool isInProduction, bool usePreviousValue)
        {
            _persister.BulkUpdate(guidList,
                (o) =>
                {
                    return GetQueryMappingForMarkMetadataPending(o, isInProduction, usePreviousValue);
                });
        }

        /// <summary>
        /// Clears the pending marks for this root and then runs the same cleanup as
        /// UpdateObjectStructures.
        /// </summary>
        public void RemovePendingObjectsMark(int changesetId)
        {
            var queryParams = new DatabaseQueryParameter[]
            {
                new DatabaseQueryParameter
                {
                    Name = "rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = _root
                },
                new DatabaseQueryParameter
                {
                    Name = "changesetId",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = changesetId
                }
            };

            _persister.Execute(Resource.Queries.RemovePendingObjectsMark, queryParams);

            DeleteUnusedObjects();
        }

        /// <summary>
        /// Returns the ids of the pending objects of the root
        /// </summary>
        /// <returns></returns>
        public List<Guid> GetPendingObjects()
        {
            // Parses each guidObject from its text form. new Guid throws FormatException when a
            // value is not a valid GUID.
            var result = _persister.Query(Resource.Queries.GetPendingObjectIds, new DatabaseQueryParameter[]
                {
                    new DatabaseQueryParameter
                    {
                        Name = "rootObject",
                        Type = SqlDbType.UniqueIdentifier,
                        Value = _root
                    }
                }).AsEnumerable()
                .Select(r => new Guid(r["guidObject"].ToString()))
                .ToList();

            return result;
        }

        public List<CatalogObject> GetPendingCatalogObjects()
        {
            // Creates a fresh client builder for every row instead of reusing _objectBuilder. Both
            // are built from the same definition manager, and full content is read as text.
            var result = _persister.Query(Resource.Queries.GetPendingObjects, new DatabaseQueryParameter[]
                {
                    new DatabaseQueryParameter
                    {
                        Name = "rootObject",
                        Type = SqlDbType.UniqueIdentifier,
                        Value = _root
                    }
                }).AsEnumerable()
                .Select(r => CatalogObjectBuilder.ForClient(_objectDefinitionManager).FromDataRow(r, CatalogObjectBuilder.ContentTypeSerializer.Text))
                .ToList();

            return result;
        }


        /// <summary>
        /// Returns null when no row matches the id. Content columns are left out by the query.
        /// </summary>
        public CatalogObject GetCatalogObjectWithoutContent(Guid id)
        {
            var result = _persister.Query(Resource.Queries.GetObjectWithoutContent, new DatabaseQueryParameter[]
               {
                    new DatabaseQueryParameter
                    {
                        Name = "guidObject",
                        Type = SqlDbType.UniqueIdentifier,
                        Value = id
                    }
              }).AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObject)
                .FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Formats the quoted ids into the query's placeholder. The method returns true as soon as
        /// the query yields at least one row, so a single matching id is enough.
        /// </summary>
        public bool CheckIfObjectsAreInProduction(List<Guid> ids)
        {
            var sGuids = ids.Select(o => "'" + o + "'").ToArray();

            var quotedSGuids = String.Join(",", sGuids);

            var query = string.Format(Resource.Queries.CheckIfObjectsAreInProduction, quotedSGuids);

            var result = _persister.Query(query, Array.Empty<DatabaseQueryParameter>());

            if (result.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each row goes through ConvertRowToCatalogId, so a null or unparsable guidObject throws
        /// instead of being skipped.
        /// </summary>
        public List<Guid> GetUnsynchronizedCatalogObjects()
        {
            var result = _persister.Query(Resource.Queries.GetUnsynchronizedCatalogObjects, new DatabaseQueryParameter[]
            {
                new DatabaseQueryParameter
                {
                    Name = "rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = _root
                }
            }).AsEnumerable()
            .Select<DataRow, Guid>(ConvertRowToCatalogId)
            .ToList();

            return result;
        }

        /// <summary>
        /// Returns the raw DataTable of all objects under this root without converting the rows.
        /// </summary>
        public DataTable GetTreeByRoot()
        {
            var result = _persister.Query(Resource.Queries.GetAllObjectsByRoot, new DatabaseQueryParameter[]
            {
                new DatabaseQueryParameter
                {
                    Name = "rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = _root
                }
            });

            return result;
        }

        /// <summary>
        /// Deletes tags and indexes before the object rows themselves, using one quoted id list for
        /// all three statements.
        /// </summary>
        public void RemoveObjects(List<CatalogObject> objects)
        {
            if (objects is null || objects.Count == 0)
            {
                return;
            }
            // Same quoted literal form as in UpdateObjectStructures, for example 'id1','id2' after
            // joining.
            var sGuids = objects.Select(o => "'" + o.Id + "'").ToArray();

            DeleteTagsAndIndexesFor(sGuids);

            var quotedSGuids = String.Join(",", sGuids);

            _persister.Execute(string.Format(Resource.Queries.DeleteObjectsForGuids, quotedSGuids), Array.Empty<DatabaseQueryParameter>());
        }

        /// <summary>
        /// Starts a persister session so that several writes can be ended or rolled back together.
        /// </summary>
        public void BeginSession()
        {
            _persister.BeginSession();
        }

        public void EndSession()
        {
            _persister.EndSession();
        }

        public void RollbackSession()
        {
            _persister.RollbackSession();
        }

        /// <summary>
        /// Full object by id, including content. Returns null when the id has no row.
        /// </summary>
        public CatalogObject GetCatalogObject(Guid id)
        {
            var result = _persister.Query(Resource.Queries.GetObject, new DatabaseQueryParameter[]
                {
                    new DatabaseQueryParameter
                    {
                        Name = "guidObject",
                        Type = SqlDbType.UniqueIdentifier,
                        Value = id
                    }
                }).AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObject)
                .FirstOrDefault();

            return result;
        }

        public List<CatalogObject> GetCatalogObjectsByTypes(List<string> types)
        {
            var queryParams = new DatabaseQueryParameter[types.Count];
            string[] idParam = new string[types.Count];

            for (int i = 0; i < types.Count; i++)
            {
                idParam[i] = "@type" + i;
                queryParams[i] = new DatabaseQueryParameter
                {
                    Name = idParam[i],
                    Type = SqlDbType.VarChar,
                    Value = types[i]
                };
            }

            var queryString = string.Format(Resource.Queries.GetCatalogObjectsByTypes, String.Join(",", idParam));

            var result = _persister.Query(queryString, queryParams).AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObject)
                .ToList();

            return result;
        }

        public void RemoveLocalDataBase()
        {
            _persister.RemoveLocalDataBase();
        }

        /// <summary>
        /// Ends the current session first so that the persister can recreate the database while no
        /// session is open.
        /// </summary>
        public void RecreateLocalDataBase()
        {
            this.EndSession();
            _persister.RecreateLocalDataBase();
        }

        /// <summary>
        /// Returns whatever text the persister reports after compressing the database.
        /// </summary>
        public string CompressDataBase()
        {
            return _persister.CompressDataBase();
        }

        /// <summary>
        /// Fills the temporary GUIDS set with the requested ids, then runs the children query that
        /// reads from it. When full is true, the content query and full conversion are used;
        /// otherwise only headers are returned.
        /// </summary>
        public List<CatalogObject> GetChildren(IList<Guid> objectIdList, bool full = false)
        {
            _persister.BulkTempGuids(objectIdList, "GUIDS", GetQueryMappingForGuids);

            var queryString = full ? Resource.Queries.GetChildrenListWithContent : Resource.Queries.GetChildrenList;

            var result = _persister.Query(queryString, Array.Empty<DatabaseQueryParameter>());

            if (!full)
            {
                return result.AsEnumerable()
                    .Select<DataRow, CatalogObject>(ConvertRowToCatalogObjectJustHeader)
                    .ToList();
            }

            return result.AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObject)
                .ToList();
        }

        public List<CatalogObject> GetDirectChildrenByType(Guid parent, List<string> types)
        {
            var queryParams = new DatabaseQueryParameter[types.Count + 1];
            queryParams[0] = new DatabaseQueryParameter
            {
                Name = "guidObjectParent",
                Type = SqlDbType.UniqueIdentifier,
                Value = parent
            };

            string[] idParam = new string[types.Count];

            for (int i = 0; i < types.Count; i++)
            {
                idParam[i] = "@type" + i;
                queryParams[i + 1] = new DatabaseQueryParameter
                {
                    Name = idParam[i],
                    Type = SqlDbType.VarChar,
                    Value = types[i]
                };
            }

            var queryString = string.Format(Resource.Queries.GetDirectChildrenByType, String.Join(",", idParam));

            var result = _persister.Query(queryString, queryParams).AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObjectJustHeader)
                .ToList();

            return result;
        }

        /// <summary>
        /// Same temporary GUIDS pattern as GetChildren. Results are always headers only.
        /// </summary>
        public List<CatalogObject> GetParents(IList<Guid> objectIdList)
        {
            _persister.BulkTempGuids(objectIdList, "GUIDS", GetQueryMappingForGuids);

            var queryString = Resource.Queries.GetParentsList;

            var result = _persister.Query(queryString, Array.Empty<DatabaseQueryParameter>());

            return result.AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObjectJustHeader)
                .ToList();
        }

        /// <summary>
        /// Single-id form that binds guidObject directly instead of using the temporary GUIDS set.
        /// </summary>
        public List<CatalogObject> GetParents(Guid objectId)
        {
            var queryString = Resource.Queries.GetParentsListById;

            var queryParams = new DatabaseQueryParameter[]
            {
                new DatabaseQueryParameter
                {
                    Name = "guidObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = objectId
                }
            };

            var result = _persister.Query(queryString, queryParams);

            return result.AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObjectJustHeader)
                .ToList();
        }

        /// <summary>
        /// Temporary GUIDS pattern again. full switches both the query and the converter, exactly
        /// as in GetChildren.
        /// </summary>
        public List<CatalogObject> GetDeployOnParentDependencies(IList<Guid> objectIdList, bool full = false)
        {
            _persister.BulkTempGuids(objectIdList, "GUIDS", GetQueryMappingForGuids);

            var queryString = full ? Resource.Queries.GetDeployOnParentDependencyListWithContent : Resource.Queries.GetDeployOnParentDependencyList;

            var result = _persister.Query(queryString, Array.Empty<DatabaseQueryParameter>());

            if (full)
            {
                return result.AsEnumerable()
                    .Select<DataRow, CatalogObject>(ConvertRowToCatalogObject)
                    .ToList();
            }

            return result.AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObjectJustHeader)
                .ToList();
        }

        /// <summary>
        /// Returns an ExpandoObject holding the input tree as Objects, plus Tags and Indexes read
        /// after the tree's object ids are loaded into the temporary GUIDS set.
        /// </summary>
        public dynamic LoadCatalogDependencies(IList<CatalogObject> tree)
        {
            dynamic result = new ExpandoObject();

            result.Objects = tree;

            var treeCatalog = tree ?? tree.ToList();

            _persister.BulkTempGuids(treeCatalog, "GUIDS", GetQueryMappingForGuids);

            // Tags and indexes are read only after BulkTempGuids, so they follow the ids just
            // loaded.
            result.Tags = GetObjectTags();

            result.Indexes = GetObjectIndexes();

            return result;
        }

        /// <summary>
        /// Loads the ids of the tree's objects into the temporary GUIDS set through the Guid
        /// overload, then reads their tags.
        /// </summary>
        public List<CatalogObject.Tag> LoadTagDependencies(IList<CatalogObject> tree)
        {
            var treeCatalog = tree ?? tree.ToList();

            _persister.BulkTempGuids(treeCatalog.Select(o => o.Id).ToList(), "GUIDS", GetQueryMappingForGuids);

            return GetObjectTags();
        }

        /// <summary>
        /// Returns full objects selected by the int changeset parameter.
        /// </summary>
        public List<CatalogObject> GetLastModifiedData(int changeSetId)
        {
            var queryParams = new DatabaseQueryParameter[]
                {
                    new DatabaseQueryParameter
                    {
                        Name = "changesetId",
                        Type = SqlDbType.Int,
                        Value = changeSetId
                    }
                };

            var result = _persister.Query(Resource.Queries.GetLastModifedData, queryParams)
                .AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObject)
                .ToList();

            return result;
        }

        public List<CatalogObject> GetAllMetadata()
        {
            var result = _persister.Query(Resource.Queries.GetAllMetadata, Array.Empty<DatabaseQueryParameter>()).AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObject)
                .ToList();

            return result;

        }

        /// <summary>
        /// Splits on whitespace and throws when any token equals one of the listed words, ignoring
        /// case. For example, "select * from t" runs, while "delete from t" is rejected before
        /// reaching the persister.
        /// </summary>
        public DataTable ExecuteCustomQuery(string customQuery)
        {
            if (customQuery.Split().Intersect(badSqlList, StringComparer.InvariantCultureIgnoreCase).Any())
            {
                throw new CatalogClientException("Query must not have a sentence to modify the database");
            }
            return _persister.Query(customQuery, Array.Empty<DatabaseQueryParameter>());
        }

        /// <summary>
        /// Returns the system metadata rows as headers only.
        /// </summary>
        public List<CatalogObject> GetSystemMetadata()
        {
            var result = _persister.Query(Resource.Queries.GetSystemMetadata, Array.Empty<DatabaseQueryParameter>()).AsEnumerable()
                .Select<DataRow, CatalogObject>(ConvertRowToCatalogObjectJustHeader)
                .ToList();

            return result;
        }

        /// <summary>
        /// Reads tags with no parameters. Inside this class, it runs only right after
        /// BulkTempGuids.
        /// </summary>
        private List<CatalogObject.Tag> GetObjectTags()
        {
            var result = _persister.Query(Resource.Queries.GetTags, Array.Empty<DatabaseQueryParameter>())
                .AsEnumerable()
                .Select<DataRow, CatalogObject.Tag>(ConvertRowToTag)
                .ToList();

            return result;
        }

        private List<CatalogObject.Index> GetObjectIndexes()
        {
            var result = _persister.Query(Resource.Queries.GetIndexes, Array.Empty<DatabaseQueryParameter>())
                .AsEnumerable()
                .Select<DataRow, CatalogObject.Index>(ConvertRowToIndex)
                .ToList();

            return result;
        }

        /// <summary>
        /// Flattens a batch into (object, tag) pairs and skips objects whose Tags is null. For
        /// example, one object with two tags and one with null tags give two pairs.
        /// </summary>
        private static List<Tuple<CatalogObject, CatalogObject.Tag>> GetAllTagsInBatch(List<CatalogObject> list)
        {
            var result = new List<Tuple<CatalogObject, CatalogObject.Tag>>();

            foreach (var catalogObject in list)
            {
                if (catalogObject.Tags != null)
                {
                    result.AddRange(catalogObject.Tags.Select(tag => new Tuple<CatalogObject, CatalogObject.Tag>(catalogObject, tag)));
                }
            }

            return result;
        }

        /// <summary>
        /// Same flattening for IndexedBy. Objects with a null list contribute nothing.
        /// </summary>
        private static List<Tuple<CatalogObject, CatalogObject.Index>> GetAllIndexesInBatch(List<CatalogObject> list)
        {
            var result = new List<Tuple<CatalogObject, CatalogObject.Index>>();

            foreach (var catalogObject in list)
            {
                if (catalogObject.IndexedBy != null)
                {
                    result.AddRange(catalogObject.IndexedBy.Select(index => new Tuple<CatalogObject, CatalogObject.Index>(catalogObject, index)));
                }
            }

            return result;
        }

        /// <summary>
        /// Header row mapping. objType uses TypeId when it is positive and otherwise looks the id
        /// up by Type name, so 0 falls back to the lookup. Rows are written unsynchronized and keep
        /// the object's own modified date.
        /// </summary>
        private Query GetQueryMappingForUpdateObjects(int changesetId, CatalogObject o)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = Resource.Queries.InsertCatalogObject,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = o.Id },
                    new DatabaseQueryParameter { Name = "guidObjectParent", Type = SqlDbType.UniqueIdentifier, Value = o.ParentId },
                    new DatabaseQueryParameter { Name = "objName", Type = SqlDbType.VarChar, Value = o.Name },
                    new DatabaseQueryParameter { Name = "objType", Type = SqlDbType.Int, Value = o.TypeId > 0 ? o.TypeId : _objectDefinitionManager.GetDefinitionId(o.Type) },
                    new DatabaseQueryParameter { Name = "objTypeName", Type = SqlDbType.VarChar, Value = o.Type },
                    new DatabaseQueryParameter { Name = "deployOnParent", Type = SqlDbType.Bit, Value = o.DeployOnParent },
                    new DatabaseQueryParameter { Name = "modifiedDate", Type = SqlDbType.DateTime, Value = o.ModifiedDate },
                    new DatabaseQueryParameter { Name = "modifiedByUser", Type = SqlDbType.VarChar, Value = o.ModifiedByUser },
                    new DatabaseQueryParameter { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = _root },
                    new DatabaseQueryParameter { Name = "changeSetId", Type = SqlDbType.VarChar, Value = o.ChangeSetId },
                    new DatabaseQueryParameter { Name = "synchronized", Type = SqlDbType.Bit, Value = false },
                    new DatabaseQueryParameter { Name = "deleted", Type = SqlDbType.Bit, Value = o.Deleted },
                    new DatabaseQueryParameter { Name = "isOverride", Type = SqlDbType.Bit, Value = o.HasOverride },
                    new DatabaseQueryParameter { Name = "isSystem", Type = SqlDbType.Bit, Value = o.IsSystem },
                    new DatabaseQueryParameter { Name = "isInProduction", Type = SqlDbType.Bit, Value = o.IsInProduction }
                }
            };

            return queryResult;
        }
        /// <summary>
        /// Full row mapping. Unlike the header mapping, it stamps DateTime.Now, stores content and
        /// hash, and writes synchronized true.
        /// </summary>
        private Query GetQueryMappingForUpdateObjectsWithContent(int changesetId, CatalogObject o)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = Resource.Queries.InsertCatalogObjectWithContent,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter() { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = o.Id },
                    new DatabaseQueryParameter() { Name = "guidObjectParent", Type = SqlDbType.UniqueIdentifier, Value = o.ParentId },
                    new DatabaseQueryParameter() { Name = "objName", Type = SqlDbType.VarChar, Value = o.Name },
                    new DatabaseQueryParameter() { Name = "objContent", Type = SqlDbType.VarChar, Value = o.Content },
                    new DatabaseQueryParameter() { Name = "objType", Type = SqlDbType.Int, Value = o.TypeId > 0 ? o.TypeId : _objectDefinitionManager.GetDefinitionId(o.Type) },
                    new DatabaseQueryParameter() { Name = "objTypeName", Type = SqlDbType.VarChar, Value = o.Type },
                    new DatabaseQueryParameter() { Name = "deployOnParent", Type = SqlDbType.Bit, Value = o.DeployOnParent },
                    new DatabaseQueryParameter() { Name = "modifiedDate", Type = SqlDbType.DateTime, Value = DateTime.Now },
                    new DatabaseQueryParameter() { Name = "modifiedByUser", Type = SqlDbType.VarChar, Value = o.ModifiedByUser },
                    new DatabaseQueryParameter() { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = _root },
                    new DatabaseQueryParameter() { Name = "changeSetId", Type = SqlDbType.Int, Value = o.ChangeSetId },
                    new DatabaseQueryParameter() { Name = "hashCode", Type = SqlDbType.VarChar, Value = o.HashCode },
                    new DatabaseQueryParameter() { Name = "synchronized", Type = SqlDbType.Bit, Value = true },
                    new DatabaseQueryParameter() { Name = "deleted", Type = SqlDbType.Bit, Value = o.Deleted },
                    new DatabaseQueryParameter() { Name = "isOverride", Type = SqlDbType.Bit, Value = o.HasOverride },
                    new DatabaseQueryParameter() { Name = "isSystem", Type = SqlDbType.Bit, Value = o.IsSystem },
                    new DatabaseQueryParameter() { Name = "isInProduction", Type = SqlDbType.Bit, Value = o.IsInProduction }
                }
            };

            return queryResult;
        }

        /// <summary>
        /// Update mapping with only content, hash, current time and synchronized true, keyed by
        /// guidObject.
        /// </summary>
        private Query GetQueryMappingForUpdateObjectsWithOnlyContent(CatalogObject o)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = Resource.Queries.UpdateCatalogObjectWithContent,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter() { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = o.Id },
                    new DatabaseQueryParameter() { Name = "objContent", Type = SqlDbType.VarChar, Value = o.Content },
                    new DatabaseQueryParameter() { Name = "modifiedDate", Type = SqlDbType.DateTime, Value = DateTime.Now },
                    new DatabaseQueryParameter() { Name = "hashCode", Type = SqlDbType.VarChar, Value = o.HashCode },
                    new DatabaseQueryParameter() { Name = "synchronized", Type = SqlDbType.Bit, Value = true }
                }
            };

            return queryResult;
        }

        /// <summary>
        /// Chooses the row shape by Deleted. A live object gets a full row with content and pending
        /// true, while a deleted one gets only its id, root and flags.
        /// </summary>
        private Query GetQueryMappingForUpdatePending(CatalogObject o)
        {
            if (!o.Deleted)
            {
                var queryResult = new ParameterizedQuery
                {
                    Sql = Resource.Queries.InsertPendingCatalogObject,
                    Parameters = new List<DatabaseQueryParameter>()
                    {
                        new DatabaseQueryParameter() { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = o.Id },
                        new DatabaseQueryParameter() { Name = "guidObjectParent", Type = SqlDbType.UniqueIdentifier, Value = o.ParentId },
                        new DatabaseQueryParameter() { Name = "objName", Type = SqlDbType.VarChar, Value = o.Name },
                        new DatabaseQueryParameter() { Name = "objContent", Type = SqlDbType.VarChar, Value = o.Content },
                        new DatabaseQueryParameter() { Name = "objType", Type = SqlDbType.Int, Value = o.TypeId > 0 ? o.TypeId : _objectDefinitionManager.GetDefinitionId(o.Type) },
                        new DatabaseQueryParameter() { Name = "objTypeName", Type = SqlDbType.VarChar, Value = o.Type },
                        new DatabaseQueryParameter() { Name = "deployOnParent", Type = SqlDbType.Bit, Value = o.DeployOnParent },
                        new DatabaseQueryParameter() { Name = "modifiedDate", Type = SqlDbType.DateTime, Value = o.ModifiedDate },
                        new DatabaseQueryParameter() { Name = "modifiedByUser", Type = SqlDbType.VarChar, Value = o.ModifiedByUser },
                        new DatabaseQueryParameter() { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = _root },
                        new DatabaseQueryParameter() { Name = "synchronized", Type = SqlDbType.Bit, Value = true },
                        new DatabaseQueryParameter() { Name = "hashCode", Type = SqlDbType.VarChar, Value = o.HashCode },
                        new DatabaseQueryParameter() { Name = "pending", Type = SqlDbType.Bit, Value = true },
                        new DatabaseQueryParameter() { Name = "deleted", Type = SqlDbType.Bit, Value = o.Deleted },
                        new DatabaseQueryParameter() { Name = "isOverride", Type = SqlDbType.Bit, Value = o.HasOverride },
                        new DatabaseQueryParameter() { Name = "isSystem", Type = SqlDbType.Bit, Value = o.IsSystem },
                        new DatabaseQueryParameter() { Name = "isInProduction", Type = SqlDbType.Bit, Value = o.IsInProduction }
                    }
                };

                return queryResult;
            }

            // Deleted branch. Deleted is bound from the object, so it is always true here.
            var queryResultForDeleted = new ParameterizedQuery
            {
                Sql = Resource.Queries.InsertPendingDeletedCatalogObject,
                Parameters = new List<DatabaseQueryParameter>()
                        {
                            new DatabaseQueryParameter() { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = o.Id },
                            new DatabaseQueryParameter() { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = _root },
                            new DatabaseQueryParameter() { Name = "synchronized", Type = SqlDbType.Bit, Value = true },
                            new DatabaseQueryParameter() { Name = "pending", Type = SqlDbType.Bit, Value = true },
                            new DatabaseQueryParameter() { Name = "deleted", Type = SqlDbType.Bit, Value = o.Deleted }
                        }
            };

            return queryResultForDeleted;
        }

        /// <summary>
        /// Chooses MarkMetadataWithPreviousState or MarkMetadata from usePreviousValue. The same
        /// three parameters are bound to both queries.
        /// </summary>
        private Query GetQueryMappingForMarkMetadataPending(Guid o, bool isInProduction, bool usePreviousValue)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = usePreviousValue ? Resource.Queries.MarkMetadataWithPreviousState : Resource.Queries.MarkMetadata,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter() { Name = "isInProduction", Type = SqlDbType.Bit, Value = isInProduction },
                    new DatabaseQueryParameter() { Name = "pending", Type = SqlDbType.Bit, Value = true },
                    new DatabaseQueryParameter() { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = o }
                }
            };

            return queryResult;
        }

        /// <summary>
        /// The tag type id is looked up by the owner's type and the tag name, then bound as
        /// lowercase text. New tags are always written with deleted 0.
        /// </summary>
        private Query GetQueryMappingForTags(CatalogObject o, CatalogObject.Tag t)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = Resource.Queries.InsertTag,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter() { Name = "tagType", Type = SqlDbType.UniqueIdentifier, Value = _objectDefinitionManager.GetTagIdByName(o.Type, t.Name).ToString().ToLower() },
                    new DatabaseQueryParameter() { Name = "tagName", Type = SqlDbType.VarChar, Value = t.Name },
                    new DatabaseQueryParameter() { Name = "taggedObject", Type = SqlDbType.UniqueIdentifier, Value = o.Id },
                    new DatabaseQueryParameter() { Name = "value", Type = SqlDbType.VarChar, Value = t.Value },
                    new DatabaseQueryParameter() { Name = "deleted", Type = SqlDbType.Bit, Value = 0 }
                }
            };

            return queryResult;
        }

        /// <summary>
        /// The index's Source becomes sourceGuid and the owning object becomes targetGuid. New
        /// indexes are always written with deleted 0.
        /// </summary>
        private Query GetQueryMappingForIndexes(CatalogObject o, CatalogObject.Index i)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = Resource.Queries.InsertIndex,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter() { Name = "name", Type = SqlDbType.VarChar, Value = i.Name },
                    new DatabaseQueryParameter() { Name = "sourceGuid", Type = SqlDbType.UniqueIdentifier, Value = i.Source },
                    new DatabaseQueryParameter() { Name = "targetGuid", Type = SqlDbType.UniqueIdentifier, Value = o.Id },
                    new DatabaseQueryParameter() { Name = "deleted", Type = SqlDbType.Bit, Value = 0 }
                }
            };

            return queryResult;
        }

        /// <summary>
        /// Row mapping for BulkTempGuids when it is given whole objects, as in
        /// LoadCatalogDependencies.
        /// </summary>
        private Query GetQueryMappingForGuids(CatalogObject o)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = Resource.Queries.InsertGuids,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter() { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = o.Id }
                }
            };

            return queryResult;
        }

        /// <summary>
        /// Row mapping for BulkTempGuids when it is given bare ids.
        /// </summary>
        private Query GetQueryMappingForGuids(Guid id)
        {
            var queryResult = new ParameterizedQuery
            {
                Sql = Resource.Queries.InsertGuids,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter() { Name = "guidObject", Type = SqlDbType.UniqueIdentifier, Value = id }
                }
            };

            return queryResult;
        }

        /// <summary>
        /// Full conversion that reads content with the text serializer.
        /// </summary>
        private CatalogObject ConvertRowToCatalogObject(DataRow r)
        {
            return _objectBuilder.FromDataRow(r, CatalogObjectBuilder.ContentTypeSerializer.Text);
        }

        private CatalogObject.Tag ConvertRowToTag(DataRow r)
        {
            return _objectBuilder.TagFromDataRow(r, CatalogObjectBuilder.ContentTypeSerializer.Text);
        }

        private CatalogObject.Index ConvertRowToIndex(DataRow r)
        {
            return _objectBuilder.IndexFromDataRow(r, CatalogObjectBuilder.ContentTypeSerializer.Text);
        }

        /// <summary>
        /// Header-only conversion, used wherever content is not requested.
        /// </summary>
        private CatalogObject ConvertRowToCatalogObjectJustHeader(DataRow r)
        {
            return _objectBuilder.FromDataRowJustHeader(r);
        }

        /// <summary>
        /// Throws for a missing or DBNull guidObject and for text that Guid.TryParse rejects. The
        /// error message includes the rejected value.
        /// </summary>
        private Guid ConvertRowToCatalogId(DataRow r)
        {
            if (r["guidObject"] is null || r["guidObject"] == DBNull.Value)
            {
                throw new CatalogClientException("a guidObject can not be null");
            }

            if (Guid.TryParse(r["guidObject"].ToString(), out Guid result))
            {
                return result;
            }

            throw new CatalogClientException($"can not parse guidObject {r["guidObject"].ToString()}");
        }

        /// <summary>
        /// Disposing the store disposes its persister, including one that was injected.
        /// </summary>
        public void Dispose()
        {
            _persister.Dispose();
        }
    }
}
