/*
 * Stores and reads catalog objects in a SQL Server database for the catalog service, together with
 * their tags, indexes, references, object definitions, metadata state and per-client sync marks.
 * Write methods turn lists of CatalogObject into DataTables cloned from lazily loaded table
 * schemas. They send these as table-valued parameters to stored procedures or text batches,
 * stamping each row with a changeset id one above the root's current one. Read methods run query
 * texts taken from a QueryFacade and pass the data reader to CatalogObjectBuilder or to the
 * private Build helpers. Configuration picks between on-premises and cloud procedure and
 * table-type names, and in on-premises production it adds writes to the override tables. Most
 * public methods wrap failures in CatalogServiceException with a short error code such as CP001.
 */
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Cql;
using Prirenor.Cloud.Catalog.Common.Exceptions;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Common.Util;
using Prirenor.Cloud.Catalog.Server.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Enum = Prirenor.Cloud.Catalog.Common.Enum;

namespace Prirenor.Cloud.Catalog.Server.Store.Sql
{
    /// <summary>
    /// The only state kept between calls is the lazily created adapter and table schemas, so public
    /// methods can be called in any order. The one ordering rule is inside the class:
    /// BuildStatisticsDatatable reads _statisticsSchema, which only SaveStatistics creates.
    /// </summary>
    public class SqlServerCatalogPersister : ICatalogPersister
    {
        /// <summary>
        /// Column names shared by two sides: the reader helpers look up ordinals by these names,
        /// and the DataTable builders set row cells by them. A rename must therefore match both the
        /// query result columns and the fetched table schemas.
        /// </summary>
        internal const string GUIDPOINTER_COLUMN = "guidPointer";
        internal const string GUIDOBJECTREF_COLUMN = "guidObjectRef";
        internal const string GUIDOBJECTTARGET_COLUMN = "guidObjectTarget";
        internal const string TAGTYPE_COLUMN = "tagType";
        internal const string TAGGEDOBJECT_COLUMN = "taggedObject";
        internal const string TAGNAME_COLUMN = "tagName";
        internal const string VALUE_COLUMN = "value";
        internal const string NAME_COLUMN = "name";
        internal const string SOURCEGUID_COLUMN = "sourceGuid";
        internal const string TARGETGUID_COLUMN = "targetGuid";
        /// <summary>
        /// Read only by BuildReferencesValidation, as the key column and the count column of the
        /// validation query result.
        /// </summary>
        internal const string GUID_PARENT = "guidParent";
        internal const string HAS_REFERENCE = "hasReference";
        /// <summary>
        /// GUID_OBJECT also keys the rows of the change-set, content-resolved and statistics
        /// tables; the next three are read only by BuildDeploymentObjects.
        /// </summary>
        internal const string GUID_OBJECT = "guidObject";
        internal const string METADATA_STATE = "mtdState";
        internal const string DEV_CHANGESET_ID = "devChangesetId";
        internal const string PROD_CHANGESET_ID = "prodChangesetId";

        /// <summary>
        /// The adapter is created on first access to Value, so constructing the persister opens
        /// nothing. Every query, and every schema loader below, goes through this single instance.
        /// </summary>
        private Lazy<ISQLAdapter> _dataAdapter;
        /// <summary>
        /// Each schema is fetched from the database once, on first use. The builders then call
        /// Clone, which copies columns but no rows, so each call starts from an empty table with
        /// the stored layout.
        /// </summary>
        private Lazy<DataTable> _catalogSchema;
        private Lazy<DataTable> _tagsSchema;
        private Lazy<DataTable> _indexesSchema;
        private readonly ICatalogConfiguration _configuration;
        private readonly Cql2SqlParser _cqlParser;
        private readonly CatalogObjectBuilder _objectBuilder;
        /// <summary>
        /// Table name passed to GetTableSchema for the change-set layout and formatted into the
        /// cloud variant of the references-with-name query.
        /// </summary>
        private const string CatalogName = "BABIZAGICATALOG";
        private QueryFacade _queryFacade;
        /// <summary>
        /// Stays null until SaveStatistics first runs and assigns it; nothing else sets it.
        /// </summary>
        private Lazy<DataTable> _statisticsSchema;

        public SqlServerCatalogPersister(ICatalogConfiguration configuration, CatalogObjectBuilder objectBuilder)
        {
            this._configuration = configuration;
            this._dataAdapter = new Lazy<ISQLAdapter>(() =>
            {
                return new SQLAdapter(this._configuration);

            });

            // Every column named here is filled by BuildChangeSetDataTable. After cloning, that
            // method also adds an updateContent column that the stored table does not supply.
            string catalogSchemaSelectClause = "guidObject,guidObjectParent,objName,objContent,objType,objTypeName,deployOnParent,modifiedDate,modifiedByUser,mtdVersion,rootObject,changeSetId,objContentResolved,deleted,contentFormat";
            this._catalogSchema = new Lazy<DataTable>(() =>
            {
                return _dataAdapter.Value.GetTableSchema(CatalogName, catalogSchemaSelectClause);
            });
            this._tagsSchema =
                new Lazy<DataTable>(() =>
                {
                    // Fetched without a column list; BuildTagsDataTable sets only rootObject,
                    // tagType, tagName, taggedObject and value, and any other column keeps its
                    // default.
                    return _dataAdapter.Value.GetTableSchema("BATAGVALUE");
                });
            this._indexesSchema =
                new Lazy<DataTable>(() =>
                {
                    // BuildIndexesDataTable sets rootObject, name, sourceGuid and targetGuid in
                    // rows cloned from this layout.
                    return _dataAdapter.Value.GetTableSchema("BACATALOGINDEXEDOBJECTS");
                });
            this._cqlParser = new Cql2SqlParser(Prirenor.Cloud.Catalog.Common.Environment.SERVER, configuration);
            // The facade receives only UseTypesFromVersion_11_2. The table-type getters below also
            // require IsOnPremises before they use the 11.2 names.
            this._queryFacade = new QueryFacade(this._configuration.UseTypesFromVersion_11_2);
            this._objectBuilder = objectBuilder;
        }


        public string GetConnectionString()
        {
            return this._configuration.GetConnectionString();
        }

        /// <summary>
        /// Loads the objects under a root for a changeset, keyed by id. The result comes from
        /// BuildObjectTree, which tells the builder whether the configured environment is
        /// production.
        /// </summary>
        public Dictionary<Guid, CatalogObject> GetObjectTree(string rootObject, int lastChangeSetId, int numOfChangesets)
        {
            // Validation runs outside the try, so its exceptions reach the caller unwrapped. A
            // rootObject that is not a valid GUID passes the check, then fails in Guid.Parse
            // inside the try and comes back as CP001.
            this.CheckGetObjectTreeParameters(rootObject, lastChangeSetId);
            try
            {
                // Any positive numOfChangesets selects the split tree query, and zero or a
                // negative value selects the full tree query. For example, 3 gives the split query
                // and 0 the full one. All three parameters are sent in both cases.
                return this._dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(numOfChangesets > 0 ? this._queryFacade.GetSplitObjectTree : this._queryFacade.GetObjectTree,
                    this.BuildObjectTree,
                    new DatabaseQueryParameter { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = Guid.Parse(rootObject) },
                    new DatabaseQueryParameter { Name = "changeSetId", Type = SqlDbType.Int, Value = lastChangeSetId },
                    new DatabaseQueryParameter { Name = "numOfChangesets", Type = SqlDbType.Int, Value = numOfChangesets }
                    );

            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP001", string.Format("Error retrieving object tree. RootObject {0}, Last Changeset {1}.", rootObject, lastChangeSetId), ex);
            }
        }

        /// <summary>
        /// Returns the root's objects as headers, built by BuildHeaderFromDataReader with the
        /// production flag. Any failure, including an unknown root, comes back as CP001 with the
        /// original exception inside.
        /// </summary>
        public List<CatalogObject> GetTreeByRoot(Guid rootObject)
        {
            try
            {
                return this._dataAdapter.Value.ExecuteQuery<List<CatalogObject>>(this._queryFacade.GetSimpleObjectTree,
                        (IDataReader reader) =>
                        {
                            return this._objectBuilder.BuildHeaderFromDataReader(reader, this._configuration.Environment == Enum.EnvironmentType.Production);
                        },
                        new DatabaseQueryParameter { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = rootObject }
                    );

            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP001", string.Format("Error retrieving object tree. RootObject {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Fetches the content of the listed objects within one root, through BuildObjectsContent.
        /// When onlyExpanded is true the expanded-content query is used instead of the plain one.
        /// </summary>
        public List<CatalogObject> GetObjectContent(string rootObject, List<Guid> objects, bool onlyExpanded = false)
        {
            // The parameters are built before the try, so a rootObject that is not a GUID throws
            // FormatException directly rather than CP002.
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
            {
              new DatabaseQueryParameter(){ Type = SqlDbType.UniqueIdentifier, Name = "@RootObject", Value = Guid.Parse(rootObject)},              
              new DatabaseQueryParameter(){ Type= SqlDbType.Structured, Name = "@GuidList", Value = Utils.BuildGuidListStructered(objects), TypeName = this.GetCatalogGuidListTableTypeName()}
            };

            try
            {
                return this._dataAdapter.Value.ExecuteQuery<List<CatalogObject>>(onlyExpanded ? this._queryFacade.GetObjectContentExpanded : this._queryFacade.GetObjectContent,
                      this.BuildObjectsContent, databaseQueryParameters.ToArray());
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP002", string.Format("Error retrieving objects content. RootObject {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Same parameter shape as GetObjectContent, but the root arrives as a Guid and rows become
        /// full objects through BuildObjects, which uses the JSON content serializer.
        /// </summary>
        public List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects)
        {
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
            {
              new DatabaseQueryParameter(){ Type = SqlDbType.UniqueIdentifier, Name = "@RootObject", Value = rootObject},              
              new DatabaseQueryParameter(){ Type= SqlDbType.Structured, Name = "@GuidList", Value = Utils.BuildGuidListStructered(objects), TypeName = this.GetCatalogGuidListTableTypeName()}
            };

            try
            {
                return this._dataAdapter.Value.ExecuteQuery<List<CatalogObject>>(this._queryFacade.GetObjectsByIds,
                      this.BuildObjects, databaseQueryParameters.ToArray());
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP002", string.Format("Error retrieving objects. RootObject {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Writes a change set in a fixed order. First the merge procedure receives the objects,
        /// tags and indexes tables. Then, if enabled, statistics are saved. Finally, in on-premises
        /// production, deleted overridden objects are removed from overrides and the root is copied
        /// into the override table. Any failure in these steps surfaces as CP003 with the original
        /// as inner exception, and the returned id is the one stamped on every row.
        /// </summary>
        public int SaveChangeSet(List<CatalogObject> changeSet, string rootObject)
        {
            // Assigned through the out parameter of BuildChangeSetDataTable while the first list
            // element is built. Collection initializer elements are evaluated in order, so it
            // already holds current+1 when @ChangeSetId is added below. Example: if the root's
            // current changeset is 41, every row and the return value carry 42.
            int changeSetId;
            try
            {
                List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
                {
                          new DatabaseQueryParameter{
                            Type= SqlDbType.Structured,
                            Name = "@ObjectCatalog",
                            Value = this.BuildChangeSetDataTable(changeSet, rootObject, out changeSetId),
                            TypeName = GetCatalogTableTypeName()
                          },
                          new DatabaseQueryParameter{
                            Type = SqlDbType.Structured,
                            Name = "@ObjectTags",
                            Value = this.BuildTagsDataTable(changeSet, rootObject),
                            TypeName= GetTagTableTypeName()
                          },
                          new DatabaseQueryParameter {
                            Type= SqlDbType.Structured,
                            Name = "@ObjectIndexes",
                            Value = this.BuildIndexesDataTable(changeSet, rootObject),
                            TypeName = this.GetCatalogIndexedObjectsTableTypeName()
                          }
                    };

                // Root and changeset go as separate parameters only when the change set does not
                // contain the root object itself. When the root is among the objects, neither is
                // added and the procedure receives just the three tables. rootObject is parsed
                // once per element during this check.
                if (!changeSet.Exists(obj => obj.Id.Equals(Guid.Parse(rootObject))))
                {
                    databaseQueryParameters.Add(new DatabaseQueryParameter()
                    {
                        Type = SqlDbType.UniqueIdentifier,
                        Name = "@RootObject",
                        Value = Guid.Parse(rootObject)
                    });

                    databaseQueryParameters.Add(new DatabaseQueryParameter()
                    {
                        Type = SqlDbType.Int,
                        Name = "@ChangeSetId",
                        Value = changeSetId
                    });

                    // @IsOverride is sent only on premises, where it is true in the production
                    // environment and false elsewhere.
                    if (this._configuration.IsOnPremises)
                    {
                        databaseQueryParameters.Add(new DatabaseQueryParameter()
                        {
                            Type = SqlDbType.Bit,
                            Name = "@IsOverride",
                            Value = this._configuration.Environment == Enum.EnvironmentType.Production
                        });
                    }
                }

                // GetStoredProcedure maps the logical name to the on-premises or cloud merge
                // procedure.
                SQLCommand command = new SQLCommand
                {
                    Type = CommandType.StoredProcedure,
                    Text = this.GetStoredProcedure("PrirenorCatalogMerge"),
                    Parameters = databaseQueryParameters
                };

                // The merge runs first; statistics and override work below happen only after it
                // returns without throwing.
                this._dataAdapter.Value.ExecuteBatch(command);

                // SaveStatistics wraps its own failures as CP005, and the catch below wraps that
                // again as CP003.
                if (this._configuration.ServerPersistenceStatisticsEnabled)
                {
                    this.SaveStatistics(changeSet);
                }

                if (this._configuration.IsOnPremises && this._configuration.Environment == Enum.EnvironmentType.Production)
                {
                    //Delete dev overrides
                    var guids = changeSet.Where(o => o.HasOverride == true && o.Deleted == true);
                    if (guids.Count() > 0)
                    {
                        // Builds a quoted list separated by comma and space; ids a and b give 'a',
                        // 'b'. This text replaces the <GUIDS> marker in the delete query. The
                        // Count() guard matters because Aggregate without a seed throws on an
                        // empty sequence.
                        var stringQuery = guids.Select(c => "'" + c.Id.ToString() + "'").Aggregate((c1, c2) => c1 + ", " + c2);
                        this._dataAdapter.Value.ExecuteScalar(this._queryFacade.DeleteOverrides.Replace("<GUIDS>", stringQuery));
                    }

                    //Insert to overrides table
                    SaveChangesetInOverrides(Guid.Parse(rootObject),changeSetId);
                }
                
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP003", string.Format("Error saving changeset. RootObject: {0}.", rootObject), ex);
            }
            return changeSetId;
        }

        /// <summary>
        /// Copies the root object's own catalog row into BAOVERRIDE, with the new changeset id in
        /// place of the stored one. The copy happens only when BAOVERRIDE has no row for that root
        /// yet; a later call for the same root leaves the existing override row as it is. Errors
        /// come out as CP008, which SaveChangeSet then wraps again as CP003.
        /// </summary>
        private void SaveChangesetInOverrides(Guid rootObject, int changeSetId)
        {
            try
            {
                string rawQuery = @"IF NOT EXISTS(SELECT 1 FROM BAOVERRIDE WHERE rootObject = @RootObject AND guidObject = @RootObject) BEGIN " +
                              "  INSERT INTO BAOVERRIDE " +
                              @" SELECT guidObject,guidObjectParent,objName,objContent,objType,objTypeName,deployOnParent,modifiedDate,modifiedByUser, " +
                            @" mtdVersion,rootObject,@ChangeSetId,objContentResolved,deleted,contentFormat FROM BABIZAGICATALOG " +
                            @" WHERE rootObject = @RootObject AND guidObject = @RootObject" +
                            " END; ";
                this._dataAdapter.Value.ExecuteScalar(rawQuery,
                new DatabaseQueryParameter { Type = SqlDbType.UniqueIdentifier, Name = "@RootObject", Value = rootObject },
                new DatabaseQueryParameter { Type = SqlDbType.Int, Name = "@ChangeSetId", Value = changeSetId });
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP008", string.Format("Error verify workspace  in BAOVERRIDE "), ex);
            }
        }

        /// <summary>
        /// Every table-type getter here follows the same rule: the 11.2 name only when both
        /// IsOnPremises and UseTypesFromVersion_11_2 are set, otherwise the default TableTypes
        /// name. For example, a cloud configuration with the 11.2 flag on still gets the default
        /// names.
        /// </summary>
        private string GetCatalogIndexedObjectsTableTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
                return TableTypes_11_2.CatalogIndexedObjectsType;
            }

            return TableTypes.CatalogIndexedObjectsType;
        }

        /// <summary>
        /// Type name for the single-column typeName table built by BuildTypeListStructered.
        /// </summary>
        private string GetCatalogListTableTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
                return TableTypes_11_2.TypeList;
            }

            return TableTypes.TypeList;
        }

        /// <summary>
        /// Used for structured guid-list parameters in content, tree, children, parents and history
        /// calls. MarkMetadata, metadata state, reference, tag and index queries use
        /// TableTypes.GuidList directly regardless of configuration.
        /// </summary>
        private string GetCatalogGuidListTableTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
                return TableTypes_11_2.GuidList;
            }

            return TableTypes.GuidList;
        }

        private string GetReferencesTableTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
                return TableTypes_11_2.ReferencesTable;
            }

            return TableTypes.ReferencesTable;
        }

        private string GetTagTableTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
                return TableTypes_11_2.TagValueType;
            }

            return TableTypes.TagValueType;
        }

        /// <summary>
        /// Type name for the parent-to-dependency list sent by ValidateReferences.
        /// </summary>
        private string GetComposedGuidListTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
                return TableTypes_11_2.ComposedGuidList;
            }

            return TableTypes.ComposedGuidList;
        }

        /// <summary>
        /// Used by SaveReferences together with GetReferencesTableTypeName for its two caller-built
        /// tables.
        /// </summary>
        private string GetNewContentsTableTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
                return TableTypes_11_2.NewContentsTable;
            }

            return TableTypes.NewContentsTable;
        }

        /// <summary>
        /// This is the only getter with three outcomes. On premises with the 11.2 flag it returns
        /// the 11.2 type, on premises without it the on-premises type, and in the cloud the default
        /// type whatever the flag.
        /// </summary>
        private string GetCatalogTableTypeName()
        {
            if (this._configuration.IsOnPremises && this._configuration.UseTypesFromVersion_11_2)
            {
               return TableTypes_11_2.PrirenorCatalogType;
            }
            if (this._configuration.IsOnPremises)
            {
                return TableTypesOnPremises.PrirenorCatalogType;
            }

            return TableTypes.PrirenorCatalogType;
        }

        /// <summary>
        /// Sets a new metadata state for the listed objects, or clears it when unMark is true,
        /// under a new changeset id that is also returned. The id is read before the try. A failure
        /// reading it, or a rootObject that is not a GUID, therefore propagates unwrapped instead
        /// of as CP009. Example: current changeset 7 gives 8, both to the procedure and to the
        /// caller.
        /// </summary>
        public int MarkMetadata(List<Guid> objectToMark, string rootObject, int metadataState, bool unMark, bool updateDetails)
        {
            int changeSetId = this.GetCurrentChangeSetId(Guid.Parse(rootObject)) + 1;
            try
            {
                List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
                {
                          new DatabaseQueryParameter
                          {
                            Type= SqlDbType.Structured,
                            Name= "@ObjectGuids",
                            Value = Utils.BuildGuidListStructered(objectToMark),
                            TypeName = TableTypes.GuidList
                          },
                          new DatabaseQueryParameter
                          {
                            Type= SqlDbType.UniqueIdentifier,
                            Name = "@RootObject",
                            Value = Guid.Parse(rootObject)
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.Int,
                            Name = "@ChangeSetId",
                            Value = changeSetId
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.Int,
                            Name = "@NewMetadataState",
                            Value = metadataState
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.Bit,
                            Name = "@UnMark",
                            Value = unMark
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.Bit,
                            Name = "@UpdateDetails",
                            Value = updateDetails
                          }
                    };

                SQLCommand command = new SQLCommand
                {
                    Type = CommandType.StoredProcedure,
                    Text = this.GetStoredProcedure("PrirenorMarkMetadata"),
                    Parameters = databaseQueryParameters
                };

                this._dataAdapter.Value.ExecuteBatch(command);

            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP009", string.Format("Error marking metadata. RootObject: {0}.", rootObject), ex);
            }
            return changeSetId;
        }

        /// <summary>
        /// Reads the metadata state of the listed objects in a root, one DeploymentObject per
        /// result row through BuildDeploymentObjects. Failures come back as CP010.
        /// </summary>
        public List<DeploymentObject> GetMetadataState(Guid rootObject, List<Guid> objects)
        {
            try
            {
                List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter
                    {
                        Name = "@RootObject",
                        Type = SqlDbType.UniqueIdentifier,
                        Value = rootObject
                    },
                    new DatabaseQueryParameter
                    {
                        Name = "@GuidObjects",
                        Type = SqlDbType.Structured,
                        Value = Utils.BuildGuidListStructered(objects),
                        TypeName = TableTypes.GuidList
                    }
                };

                return this._dataAdapter.Value.ExecuteQuery<List<DeploymentObject>>(this._queryFacade.GetMetadataState,
                      this.BuildDeploymentObjects, databaseQueryParameters.ToArray());
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP010", string.Format("Error retrieving metadata state. RootObject {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Stores resolved content for the given objects under a new changeset, using the same
        /// current+1 numbering as SaveChangeSet. It runs as a text batch: the facade's query on
        /// premises, and a query from the project's resources in the cloud. The table type name is
        /// the literal BAContentType in every configuration.
        /// </summary>
        public int SaveContentResolved(List<CatalogObject> changeSet, string rootObject)
        {
            int changeSetId;
            try
            {
                List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
                {
                          new DatabaseQueryParameter{
                            Type= SqlDbType.Structured,
                            Name = "@ObjectCatalog",
                            Value = this.BuildContentResolvedDataTable(changeSet, rootObject, out changeSetId),
                            TypeName = "BAContentType"
                          },new DatabaseQueryParameter{
                            Type = SqlDbType.Int,
                            Name = "@ChangeSetId",
                            Value = changeSetId
                          },new DatabaseQueryParameter{
                            Type = SqlDbType.UniqueIdentifier,
                            Name= "@RootObject",
                            Value = Guid.Parse(rootObject)
                          }
                    };

                SQLCommand command = new SQLCommand
                {
                    Type = CommandType.Text,
                    Text = this._configuration.IsOnPremises ? this._queryFacade.UpdateContentResolved : Resources.Queries.UpdateCloudContentResolved,
                    Parameters = databaseQueryParameters
                };

                this._dataAdapter.Value.ExecuteBatch(command);
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP003", string.Format("Error saving content resolved. RootObject: {0}.", rootObject), ex);
            }
            return changeSetId;
        }

        /// <summary>
        /// Looks up a stored definition by hash. When maxDataVersion is given, only a row with
        /// dataVersion strictly earlier than it can match; a limit of 10:00 excludes a row stamped
        /// exactly 10:00. Nothing here catches exceptions.
        /// </summary>
        public string GetObjectDefinition(string hash, DateTime? maxDataVersion)
        {
            string query;
            List<DatabaseQueryParameter> databaseQueryParameters;

            query = "SELECT objectDefinition FROM BACATALOGDEFINITIONS WHERE hashValue = @hash";
            databaseQueryParameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter()
                {
                    Name = "@hash",
                    Type = SqlDbType.VarChar,
                    Value = hash
                },                
            };

            // The filter and its parameter are added together, so the query never references
            // @maxDataVersion without a value bound to it.
            if (maxDataVersion.HasValue)
            {
                databaseQueryParameters.Add(new DatabaseQueryParameter()
                {
                    Name = "@maxDataVersion",
                    Type = SqlDbType.DateTime,
                    Value = maxDataVersion
                });

                query += " AND dataVersion < @maxDataVersion";
            }           

            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = query,
                Parameters = databaseQueryParameters
            };

            return this._dataAdapter.Value.ExecuteBatch<string>(
                command,
                (IDataReader reader) =>
                {
                    // Only the first row is read. Both a missing row and a NULL column yield an
                    // empty string, so callers cannot tell the two apart.
                    if (reader.Read())
                    {
                        string objDef = string.Empty;
                        if (!reader.IsDBNull(0)) {
                            objDef = reader.GetString(0);
                        }
                        
                        return objDef;
                    }

                    return string.Empty;
                }, 
                60);
        }

        /// <summary>
        /// Inserts a definition only when no row has that hash yet. The first definition stored for
        /// a hash stays, and later calls with different text or dataVersion change nothing. Errors
        /// are not wrapped.
        /// </summary>
        public void AddObjectDefinition(string hash, string objectDefinition, DateTime dataVersion)
        {
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter()
                {
                    Name = "@hash",
                    Type = SqlDbType.VarChar,
                    Value = hash
                },
                new DatabaseQueryParameter()
                {
                    Name = "@objDef",
                    Type = SqlDbType.NVarChar,
                    Value = objectDefinition
                },
                new DatabaseQueryParameter()
                {
                    Name = "@dataVersion",
                    Type = SqlDbType.DateTime,
                    Value = dataVersion
                }
            };

            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = "IF NOT EXISTS(SELECT 1 FROM BACATALOGDEFINITIONS WHERE hashValue = @hash) INSERT INTO BACATALOGDEFINITIONS(hashValue, objectDefinition, dataVersion)" +
                        "VALUES(@hash, @objDef, @dataVersion)",
                Parameters = databaseQueryParameters
            };

            this._dataAdapter.Value.ExecuteBatch(command);
        }

        /// <summary>
        /// Replaces the tags and indexes of the given objects and stores new root content and
        /// format under a new changeset id, which is returned. Unlike in MarkMetadata, the id is
        /// read inside the try, so a failure there also comes back as CP008.
        /// </summary>
        public int SyncIndexes(List<CatalogObject> objectsToSync, string rootObject, byte[] workspaceContent, int format)
        {
            try
            {
                int newChangeSetId = this.GetCurrentChangeSetId(Guid.Parse(rootObject)) +1;

                List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
                {
                          new DatabaseQueryParameter
                          {
                            Type= SqlDbType.Structured,
                            Name= "@ObjectTags",
                            Value = this.BuildTagsDataTable(objectsToSync, rootObject),
                            TypeName= GetTagTableTypeName()
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.Structured,
                            Name = "@ObjectIndexes",
                            Value = this.BuildIndexesDataTable(objectsToSync, rootObject),
                            TypeName = this.GetCatalogIndexedObjectsTableTypeName()
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.UniqueIdentifier,
                            Name = "@RootObject",
                            Value = Guid.Parse(rootObject)
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.Int,
                            Name = "@ChangesetId",
                            Value = newChangeSetId
                          },
                          new DatabaseQueryParameter
                          {
                            Type = SqlDbType.VarBinary,
                            Name = "@RootContent",
                            Value = workspaceContent
                          },
                          new DatabaseQueryParameter{
                              Type = SqlDbType.TinyInt,
                              Name = "@Format",
                              Value = format
                          }
                    };

                string query;
                // On-premises production uses its own synchronization query; every other
                // combination uses the common one.
                if (this._configuration.IsOnPremises && this._configuration.Environment == Enum.EnvironmentType.Production)
                {
                    query = this._queryFacade.SynchronizeIndexesProduction;
                }
                else
                {
                    query = this._queryFacade.SynchronizeIndexes;
                }

                SQLCommand command = new SQLCommand
                {
                    Type = CommandType.Text,
                    Text = query,
                    Parameters = databaseQueryParameters
                };

                this._dataAdapter.Value.ExecuteBatch(command);

                return newChangeSetId;
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP008", string.Format("Error synchronizing indexes. RootObject: {0}.", rootObject), ex);
            }

        }

        /// <summary>
        /// Returns full objects of a root whose type name is in the given list, with content read
        /// through the JSON serializer. The type names go as a one-column table from
        /// BuildTypeListStructered, and an empty list sends an empty table. Errors are not wrapped.
        /// </summary>
        public List<CatalogObject> GetObjectsByTypes(IEnumerable<string> types, Guid guidRootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetObjectsByTypes
            };
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>();

            var paramTipoAplicacion = new DatabaseQueryParameter
            {
                Type= SqlDbType.Structured,
                Name= "@TypeNames",
                Value = this.BuildTypeListStructered(types),
                TypeName = this.GetCatalogListTableTypeName()
            };
            databaseQueryParameters.Add(paramTipoAplicacion);

            databaseQueryParameters.Add(new DatabaseQueryParameter
            {
                Type= SqlDbType.UniqueIdentifier,
                Name = "@RootObject",
                Value = guidRootObject
            });

            command.Parameters = databaseQueryParameters;

            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject>>(command, 
                (IDataReader reader) => {
                    return this._objectBuilder.FromDataReader(reader, CatalogObjectBuilder.ContentTypeSerializer.Json, this._configuration.Provider);
                }, 
                60);
        }

        /// <summary>
        /// Loads the dependency tree that starts from the given ids, as full objects with JSON
        /// content. When filterByDeployOnParent is true, the clause restricting sources to
        /// deployOnParent = 1 is formatted into the {0} placeholder of the facade query; otherwise
        /// that placeholder becomes empty.
        /// </summary>
        public List<CatalogObject> GetChildren(IEnumerable<Guid> objectsToDelete, Guid guidRootObject, bool filterByDeployOnParent)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = string.Format(this._queryFacade.GetDependencyTree, filterByDeployOnParent ? " AND depSource.deployOnParent = 1 " : "")
            };
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>();

            var paramTipoAplicacion = new DatabaseQueryParameter
            {
                Type = SqlDbType.Structured,
                Name = "@GuidObjects",
                Value = Utils.BuildGuidListStructered(objectsToDelete),
                TypeName = this.GetCatalogGuidListTableTypeName()
            };
            databaseQueryParameters.Add(paramTipoAplicacion);

            databaseQueryParameters.Add(new DatabaseQueryParameter
            {
                Type = SqlDbType.UniqueIdentifier,
                Name = "@RootObject",
                Value = guidRootObject
            });

            command.Parameters = databaseQueryParameters;

            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject>>(command,
                (IDataReader reader) => {
                    return this._objectBuilder.FromDataReader(reader, CatalogObjectBuilder.ContentTypeSerializer.Json, this._configuration.Provider);
                },
                60);
        }

        /// <summary>
        /// Same query shape and deployOnParent filter as GetChildren, but it uses the header
        /// variant of the query and builds headers with the production flag instead of full
        /// objects.
        /// </summary>
        public List<CatalogObject> GetChildrenHeaders(IEnumerable<Guid> objectsToDelete, Guid guidRootObject, bool filterByDeployOnParent)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = string.Format(this._queryFacade.GetDependencyTreeHeader, filterByDeployOnParent ? " AND depSource.deployOnParent = 1 " : "")
            };
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>();

            var paramTipoAplicacion = new DatabaseQueryParameter
            {
                Type= SqlDbType.Structured,
                Name= "@GuidObjects",
                Value = Utils.BuildGuidListStructered(objectsToDelete),
                TypeName = this.GetCatalogGuidListTableTypeName()
            };
            databaseQueryParameters.Add(paramTipoAplicacion);

            databaseQueryParameters.Add(new DatabaseQueryParameter
            {
                Type= SqlDbType.UniqueIdentifier,
                Name = "@RootObject",
                Value = guidRootObject
            });

            command.Parameters = databaseQueryParameters;

            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject>>(command,
                (IDataReader reader) => {
                    return this._objectBuilder.BuildHeaderFromDataReader(reader, this._configuration.Environment == Enum.EnvironmentType.Production);
                },
                60);
        }

        public List<CatalogObject> GetDirectChildrenByType(Guid guidRootObject, Guid parent, List<string> types)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetDirectChildrenByType
            };
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>();

            DatabaseQueryParameter paramTypeList = new DatabaseQueryParameter
            {
                Type= SqlDbType.Structured,
                Name= "@TypeNames",
                Value = this.BuildTypeListStructered(types),
                TypeName = this.GetCatalogListTableTypeName()
            };
            databaseQueryParameters.Add(paramTypeList);

            databaseQueryParameters.Add(new DatabaseQueryParameter
            {
                Type= SqlDbType.UniqueIdentifier,
                Name = "@RootObject",
                Value = guidRootObject
            });

            databaseQueryParameters.Add(new DatabaseQueryParameter
            {
                Type = SqlDbType.UniqueIdentifier,
                Name = "@guidObjectParent",
                Value = parent
            });

            command.Parameters = databaseQueryParameters;

            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject>>(command, 
                (IDataReader reader) => {
                    return this._objectBuilder.BuildHeaderFromDataReader(reader, this._configuration.Environment == Enum.EnvironmentType.Production);
                }, 
                60);
        }

        /// <summary>
        /// Returns headers for the parents of the given objects, narrowed by objTypeName, which is
        /// sent as a VarChar parameter.
        /// </summary>
        public List<CatalogObject> GetParentsList(IEnumerable<Guid> guidObjects, Guid rootObject, string objTypeName)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetParentsList
            };
            List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>();

            DatabaseQueryParameter paramList = new DatabaseQueryParameter
            {
                Type= SqlDbType.Structured,
                Name= "@GuidList",
                Value = Utils.BuildGuidListStructered(guidObjects),
                TypeName = this.GetCatalogGuidListTableTypeName()
            };
            databaseQueryParameters.Add(paramList);

            databaseQueryParameters.Add(new DatabaseQueryParameter
            {
                Type= SqlDbType.UniqueIdentifier,
                Name = "@rootObject",
                Value = rootObject
            });

            databaseQueryParameters.Add(new DatabaseQueryParameter
            {
                Type = SqlDbType.VarChar,
                Name = "@objTypeName",
                Value = objTypeName
            });

            command.Parameters = databaseQueryParameters;

            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject>>(command, 
                (IDataReader reader) => {
                    return this._objectBuilder.BuildHeaderFromDataReader(reader, this._configuration.Environment == Enum.EnvironmentType.Production);
                }, 
                60);
        }

        /// <summary>
        /// Runs SQL already produced from CQL and builds a dictionary keyed by object id with the
        /// chosen content serializer. Only SqlException is caught. It is logged and replaced by a
        /// CatalogCQLException that carries the CQL text, while the SqlException itself goes only
        /// to the log. Any other exception propagates unchanged.
        /// </summary>
        public Dictionary<Guid, CatalogObject> Query(string rootObject, ParameterizedQuery queryDefinition, CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text)
        {
            try
            {
                return this._dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(queryDefinition.Sql,
                 (IDataReader dataReader) =>
                {
                    return this._objectBuilder.FromDataReaderToDictionary(dataReader, serializer, this._configuration.Provider);

                }, queryDefinition.Parameters.ToArray());
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                Logger.WriteError(ex);
                throw new CatalogCQLException(string.Format("Error parsing CQL: '{0}'.", queryDefinition.Cql), string.Empty);
            }
        }

        /// <summary>
        /// Like Query, but objects that are not yet saved can be passed in as parameters, and the
        /// result is built with the local-dictionary builder using the production flag.
        /// </summary>
        public Dictionary<Guid, CatalogObject> QueryAsLocal(string rootObject, ParameterizedQuery queryDefinition, CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text)
        {
            try
            {
                queryDefinition.Parameters.ForEach((x) =>
                {
                    // A structured parameter tagged SystemMetaData must hold a
                    // List<CatalogObject>. It is replaced by a change-set DataTable and retyped to
                    // the configured catalog table type. Each such parameter triggers its own
                    // changeset lookup, and the computed id is discarded. Because the
                    // ParameterizedQuery is changed in place, calling again with the same instance
                    // no longer finds the SystemMetaData tag and sends the table as already built.
                    if (x.Type == SqlDbType.Structured && x.TypeName == "SystemMetaData")
                    {
                        x.Value = this.BuildChangeSetDataTable((List<CatalogObject>)x.Value, rootObject, out int changeSetId);
                        x.TypeName = this.GetCatalogTableTypeName();
                    }
                });

                return this._dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(queryDefinition.Sql,
                 (IDataReader dataReader) =>
                {
                    return this._objectBuilder.FromDataReaderToDictionaryAsLocal(dataReader, serializer, this._configuration.Provider, 
                        this._configuration.Environment == Enum.EnvironmentType.Production);

                }, queryDefinition.Parameters.ToArray());
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                Logger.WriteError(ex);
                throw new CatalogCQLException(string.Format("Error parsing CQL: '{0}'.", queryDefinition.Cql), string.Empty);
            }
        }

        /// <summary>
        /// Returns the parent object together with every object the parent references, keyed by id.
        /// The CTE PARENT selects the parent row within the root. The second half of the UNION ALL
        /// joins references whose guidObjectRef is the parent and returns their targets with
        /// guidObjectParent replaced by the parent's id, so they appear as its children. Errors are
        /// not wrapped.
        /// </summary>
        public Dictionary<Guid, CatalogObject> QueryReferences(string rootObject, string parentId, List<Guid> indexedBy = null, CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text)
        {
            string query = " WITH PARENT AS (" 
                            + "SELECT c.guidObject AS guidObject, c.guidObjectParent AS guidObjectParent, " 
                            + "c.objName AS objName, c.objType AS objType, c.objTypeName AS objTypeName, "
                            + "c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat "
                            + "FROM BABIZAGICATALOG c "
                            + "WHERE(c.guidObject = @parentId AND c.rootObject = @rootObject)) "

                            + "SELECT c.guidObject AS guidObject, c.guidObjectParent AS guidObjectParent, "
                            + "c.objName AS objName, c.objType AS objType, c.objTypeName AS objTypeName,  "
                            + "c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat "
                            + "FROM PARENT c "

                            + "UNION ALL "

                            + "SELECT c.guidObject AS guidObject, "
                            + "p.guidObject AS guidObjectParent, c.objName AS objName, c.objType AS objType, c.objTypeName AS objTypeName, "
                            + "  c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat"
                            + " FROM BABIZAGICATALOG c "
                            + "INNER JOIN vwBA_Catalog_BAREFERENCE r ON c.guidObject = r.guidObjectTarget"
                            + " INNER JOIN PARENT p ON r.guidObjectRef = p.guidObject ";

            return this._dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(query,
                (IDataReader dataReader) =>
                {
                    return this._objectBuilder.FromDataReaderToDictionary(dataReader, serializer, this._configuration.Provider);

                }, new DatabaseQueryParameter()
                {
                    Name = "@rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = Guid.Parse(rootObject)
                },
                new DatabaseQueryParameter()
                {
                    Name = "@parentId",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = Guid.Parse(parentId)
                });
        }

        /// <summary>
        /// Calls the clean-up procedure repeatedly, at most MaxCleaningExecutionCycles times. It
        /// stops early when a run reports false in the first column of its first row. Example: with
        /// a maximum of 5 and results true, true, false, the procedure runs three times. A maximum
        /// of zero or less runs it never.
        /// </summary>
        public void RemoveDeletedRecords()
        {
            try
            {
                int maxCleaningExecutionCycles = this._configuration.MaxCleaningExecutionCycles;
                SQLCommand storedProcedure = new SQLCommand() { Type = CommandType.StoredProcedure, Text = this.GetStoredProcedure("CleanCatalog") };

                for (int index = 0; index < maxCleaningExecutionCycles; index++)
                {
                    // The trailing 600000 is passed to ExecuteBatch for this procedure instead of
                    // the 60 used by the other batch reads.
                    bool history = this._dataAdapter.Value.ExecuteBatch<bool>(storedProcedure, (IDataReader dataReader) =>
                    {
                        dataReader.Read();
                        return dataReader.GetBoolean(0);
                    }, 600000);

                    if (!history)
                        break;
                }
            }
            catch (Exception ex)
            {
                // GetStoredProcedure is called again here only to put the procedure name into the
                // CP006 message.
                throw new CatalogServiceException("CP006", string.Format("Error deleting catalog objects. Error executing Stored procedure '{0}'.", this.GetStoredProcedure("CleanCatalog")), ex);
            }
        }

        /// <summary>
        /// Reads the root's current changeset number. Callers add one to it for every write. If the
        /// adapter returns null, Convert.ToInt32 gives 0 and the first write is numbered 1.
        /// </summary>
        public int GetCurrentChangeSetId(Guid rootObject)
        {
            return Convert.ToInt32(this._dataAdapter.Value.ExecuteScalar(_queryFacade.GetChangesetForRoot, new DatabaseQueryParameter { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = rootObject }));
        }

        /// <summary>
        /// Returns content for the listed objects that conflict with a client at clientChangeSetId.
        /// The ids are formatted into the query as quoted text joined by commas without spaces: ids
        /// a and b become 'a','b'. An empty list inserts an empty string. Failures come back as
        /// CP004.
        /// </summary>
        public List<CatalogObject> GetCatalogConflicts(string rootObject, List<Guid> objects, int clientChangeSetId)
        {
            string[] guids = objects.Select(guid =>
            {
                return string.Concat("'", guid.ToString(), "'");
            }).ToArray<string>();
            string stringGuids = String.Join(",", guids);

            try
            {
                return this._dataAdapter.Value.ExecuteQuery<List<CatalogObject>>(string.Format(this._queryFacade.GetCatalogConflicts, stringGuids),
                      this.BuildObjectsContent, new DatabaseQueryParameter { Name = "rootObject", Type = SqlDbType.UniqueIdentifier, Value = Guid.Parse(rootObject) },
                      new DatabaseQueryParameter { Name = "changeSetId", Type = SqlDbType.Int, Value = clientChangeSetId }
                      );

            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP004", string.Format("Error retrieving catalog conflicts. RootObject: {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Returns references of the listed objects together with an object name. On premises, the
        /// view name fills the single placeholder. In the cloud, the catalog table name and an
        /// extra rootObject filter fill two placeholders. The rootObject parameter is sent in both
        /// cases.
        /// </summary>
        public List<CatalogReference> GetReferencesWithObjName(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._configuration.IsOnPremises ? string.Format(this._queryFacade.GetReferencesWithObjName, "vwBA_Catalog_CATALOGTARGETS") : string.Format(this._queryFacade.GetReferencesWithObjName, CatalogName, "AND c.rootObject = @rootObject")
            };

            command.Parameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter
                    {
                        Type= SqlDbType.Structured,
                        Name = "@GuidObjects",
                        Value = Utils.BuildGuidListStructered(objectIdList),
                        TypeName =  TableTypes.GuidList
                    },
                    new DatabaseQueryParameter
                    {
                        Name = "rootObject",
                        Type = SqlDbType.UniqueIdentifier,
                        Value = rootObject
                    }
            };


            // Rows become CatalogReference values through BuildListReferencesWithName, which reads
            // the first three columns as GUIDs and the fourth as a nullable name.
            return this._dataAdapter.Value.ExecuteBatch<List<CatalogReference>>(command, this.BuildListReferencesWithName, 60);
        }

        /// <summary>
        /// Returns external references of the listed objects as CatalogReference values built from
        /// the first three columns of each row.
        /// </summary>
        public List<CatalogReference> GetExternalReferences(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetExternalReferences
            };

            command.Parameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter
                    {
                        Type= SqlDbType.Structured,
                        Name = "@GuidObjects",
                        Value = Utils.BuildGuidListStructered(objectIdList),
                        TypeName =  TableTypes.GuidList
                    },
                    new DatabaseQueryParameter
                    {
                        Name = "rootObject",
                        Type = SqlDbType.UniqueIdentifier,
                        Value = rootObject
                    }
            };


            return this._dataAdapter.Value.ExecuteBatch<List<CatalogReference>>(command, this.BuildListExternalReferences, 60);
        }

        /// <summary>
        /// Returns headers of externally referenced objects; unlike GetExternalReferences, rows are
        /// built into CatalogObject headers through BuildObjectsHeader.
        /// </summary>
        public List<CatalogObject> GetExternalObjectReferences(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetExternalObjectReferences
            };

            command.Parameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter
                {
                    Type = SqlDbType.Structured,
                    Name = "@GuidObjects",
                    Value = Utils.BuildGuidListStructered(objectIdList),
                    TypeName =  TableTypes.GuidList
                },
                new DatabaseQueryParameter
                {
                    Name = "rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = rootObject
                }
            };


            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject>>(command, this.BuildObjectsHeader, 60);
        }

        /// <summary>
        /// Same parameters and header building as GetExternalObjectReferences, but with the object
        /// references query.
        /// </summary>
        public List<CatalogObject> GetObjectReferences(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetObjectReferences
            };

            command.Parameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter
                {
                    Type = SqlDbType.Structured,
                    Name = "@GuidObjects",
                    Value = Utils.BuildGuidListStructered(objectIdList),
                    TypeName =  TableTypes.GuidList
                },
                new DatabaseQueryParameter
                {
                    Name = "rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = rootObject
                }
            };


            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject>>(command, this.BuildObjectsHeader, 60);
        }

        /// <summary>
        /// Returns true only when the first column of the first row is a non-null integer above
        /// zero. A value of 2 gives true, while 0, NULL or no rows at all give false. Errors are
        /// not wrapped.
        /// </summary>
        public bool CanBeDeleted(List<Guid> guidList, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.CanBeDeleted
            };

            command.Parameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter()
                {
                    Type = SqlDbType.Structured,
                    Name = "@GuidObjects",
                    Value = Utils.BuildGuidListStructered(guidList), TypeName = TableTypes.GuidList
                },
                new DatabaseQueryParameter()
                {
                    Name = "@rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = rootObject
                }
            };


            return this._dataAdapter.Value.ExecuteBatch<bool>(
                command,
                (IDataReader reader) =>
                {
                    if (reader.Read())
                    {
                        return reader.IsDBNull(0) ? false : reader.GetInt32(0) > 0 ? true : false;
                    }
                    return false;
                },
                60);
        }

        /// <summary>
        /// Checks, for each parent id, whether any of its dependency ids has a reference. The
        /// dictionary of parent to dependency list is flattened into one composed-guid table
        /// parameter, and BuildReferencesValidation maps each result row back to its parent id.
        /// </summary>
        public Dictionary<Guid, bool> ValidateReferences(Dictionary<Guid, List<Guid>> dependencyGuids, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.ValidateReferences
            };

            command.Parameters = new List<DatabaseQueryParameter>()
            {
                new DatabaseQueryParameter()
                {
                    Type = SqlDbType.Structured,
                    Name = "@GuidObjects",
                    Value = Utils.BuildComposedGuidListStructered(dependencyGuids),
                    TypeName =  GetComposedGuidListTypeName()
                },
                new DatabaseQueryParameter()
                {
                    Name = "@rootObject",
                    Type = SqlDbType.UniqueIdentifier,
                    Value = rootObject
                }
            };


            return this._dataAdapter.Value.ExecuteBatch<Dictionary<Guid, bool>>(command, this.BuildReferencesValidation, 60);
        }

        /// <summary>
        /// Returns a dynamic object with Objects, Tags and Indexes. Objects holds the tree exactly
        /// as passed in. Tags and Indexes come from two queries over the same ids. The tree is
        /// enumerated into a list once, or used directly when it already implements IList, so both
        /// queries see the same objects.
        /// </summary>
        public object LoadCatalogDependencies(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            dynamic response = new ExpandoObject();
            response.Objects = tree;

            IList<CatalogObject> objectList = tree as IList<CatalogObject> ?? tree.ToList();

            response.Tags = this.GetObjectTags(objectList, rootObject);
            response.Indexes = this.GetObjectIndexes(objectList, rootObject);

            return response;
        }

        public void CleanPersister()
        {
           
        }

        /// <summary>
        /// Creates the history table first, then copies the rows whose filterColumn matches one of
        /// the keys from tableNameSource into tableNameTarget. Both table names and the column are
        /// formatted into the facade queries as text. Only the keys and root go as parameters.
        /// Failures in either step come back as CP002.
        /// </summary>
        public void SaveHistory(List<Guid> keys, string filterColumn, string tableNameSource, string tableNameTarget, Guid rootObject)
        {
            try
            {
                this.CreateHistorytable(tableNameSource, tableNameTarget);
                var parameters = new List<DatabaseQueryParameter> {
                    new DatabaseQueryParameter()
                    {
                      Type = SqlDbType.UniqueIdentifier,
                      Name= "@RootObject",
                      Value = rootObject
                    },
                   new DatabaseQueryParameter
                    {
                        Type= SqlDbType.Structured,
                        Name= "@GuidList",
                        Value = Utils.BuildGuidListStructered(keys),
                        TypeName = this.GetCatalogGuidListTableTypeName()
                    }
                };

                var sqlquery = string.Format(this._queryFacade.SaveHistory,tableNameTarget,tableNameSource,filterColumn);
                this._dataAdapter.Value.ExecuteScalar(sqlquery, parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP002",
                   string.Format("Error creating history logs. RootObject {0}, table {1}.", rootObject, tableNameSource), ex);
            }
        }

        private void CreateHistorytable(string tableNameSource, string tableNameTarget)
        {
            // The target and source names fill placeholders {0} and {1}, in the same order
            // SaveHistory uses for its query.
            var sqlquery = string.Format(this._queryFacade.CreateHistoryTable,tableNameTarget,tableNameSource);
            this._dataAdapter.Value.ExecuteScalar(sqlquery);
        }

        /// <summary>
        /// Reads the first three columns of each row by position as GUIDs, so the queries that use
        /// this builder must return those three columns first and in that order.
        /// </summary>
        private List<CatalogReference> BuildListExternalReferences(IDataReader reader)
        {
            List<CatalogReference> references = new List<CatalogReference>();

            while (reader.Read())
            {
                CatalogReference reference = new CatalogReference(reader.GetGuid(0), reader.GetGuid(1), reader.GetGuid(2));
                references.Add(reference);
            }

            return references;
        }

        private List<CatalogReference> BuildListReferencesWithName(IDataReader reader)
        {
            List<CatalogReference> references = new List<CatalogReference>();

            while (reader.Read())
            {
                // Same positional layout as BuildListExternalReferences, plus a fourth column with
                // the name; a NULL there leaves ObjName null.
                CatalogReference reference = new CatalogReference(reader.GetGuid(0), reader.GetGuid(1), reader.GetGuid(2))
                {
                    ObjName = reader.IsDBNull(3) ? null : reader.GetString(3),
                };
                references.Add(reference);
            }

            return references;
        }

        /// <summary>
        /// Ordinals are resolved once by column name before the loop, so the tag query may return
        /// its columns in any order but must use these names.
        /// </summary>
        private List<CatalogObject.Tag> BuildListObjectTags(IDataReader reader)
        {
            int tagTypePos = reader.GetOrdinal(TAGTYPE_COLUMN);
            int taggedObjectPos = reader.GetOrdinal(TAGGEDOBJECT_COLUMN);
            int tagNamePos = reader.GetOrdinal(TAGNAME_COLUMN);
            int valuePos = reader.GetOrdinal(VALUE_COLUMN);

            List<CatalogObject.Tag> objectTags = new List<CatalogObject.Tag>();

            while (reader.Read())
            {
                var tag = new CatalogObject.Tag()
                {
                    Type = reader.GetGuid(tagTypePos),
                    ObjectId = reader.GetGuid(taggedObjectPos),
                    Name = reader.GetString(tagNamePos),
                    Value = reader.GetString(valuePos)
                };

                objectTags.Add(tag);
            }

            return objectTags;
        }

        private List<CatalogObject.Index> BuildListObjectIndexes(IDataReader reader)
        {
            // The target column becomes the indexed object's id and the source column becomes
            // Index.Source, mirroring how BuildIndexesDataTable writes them.
            int namePos = reader.GetOrdinal(NAME_COLUMN);
            int sourcePos = reader.GetOrdinal(SOURCEGUID_COLUMN);
            int taggedObjectPos = reader.GetOrdinal(TARGETGUID_COLUMN);

            List<CatalogObject.Index> objectTags = new List<CatalogObject.Index>();

            while (reader.Read())
            {
                var tag = new CatalogObject.Index()
                {
                    Name = reader.GetString(namePos),
                    Source = reader.GetGuid(sourcePos),
                    ObjectId = reader.GetGuid(taggedObjectPos)
                };

                objectTags.Add(tag);
            }

            return objectTags;
        }

        private Dictionary<Guid, bool> BuildReferencesValidation(IDataReader reader)
        {
            int guidParentPos = reader.GetOrdinal(GUID_PARENT);
            int hasReferencePos = reader.GetOrdinal(HAS_REFERENCE);

            Dictionary<Guid, bool> references = new Dictionary<Guid, bool>();

            while (reader.Read())
            {
                // A count above zero maps to true. Dictionary.Add throws ArgumentException if the
                // query returns the same guidParent twice.
                references.Add(reader.GetGuid(guidParentPos), reader.GetInt32(hasReferencePos) > 0 ? true : false);
            }

            return references;
        }

        private List<DeploymentObject> BuildDeploymentObjects(IDataReader reader)
        {
            List<DeploymentObject> protoObjects = new List<DeploymentObject>();

            int pguidObject = reader.GetOrdinal(GUID_OBJECT);
            int pmtdState = reader.GetOrdinal(METADATA_STATE);
            int pdevChangesetId = reader.GetOrdinal(DEV_CHANGESET_ID);
            int pprodChangesetId = reader.GetOrdinal(PROD_CHANGESET_ID);

            while (reader.Read())
            {
                // The constructor receives the values in the order object id, metadata state,
                // development changeset, production changeset.
                DeploymentObject deploymentObject = new DeploymentObject(reader.GetGuid(pguidObject), reader.GetInt32(pmtdState), reader.GetInt32(pdevChangesetId), reader.GetInt32(pprodChangesetId));

                protoObjects.Add(deploymentObject);
            }

            return protoObjects;
        }

        /// <summary>
        /// Maps a logical procedure name to the on-premises or cloud procedure name. An unknown
        /// name gives an empty string. UpdateContentResolved gives null outside on-premises
        /// installations, since this switch names no cloud procedure for it.
        /// </summary>
        private string GetStoredProcedure(string name)
        {
            switch (name)
            {
                case "PrirenorCatalogMerge":
                    return (this._configuration.IsOnPremises ? StoredProceduresOnPremises.PrirenorCatalogMerge : StoredProcedures.PrirenorCatalogMerge);
                case "GetReferences":
                    return (this._configuration.IsOnPremises ? StoredProceduresOnPremises.GetReferences : StoredProcedures.GetReferences);
                case "GetDependencyTree":
                    return (this._configuration.IsOnPremises ? StoredProceduresOnPremises.GetDependencyTree : StoredProcedures.GetDependencyTree);
                case "CleanCatalog":
                    return (this._configuration.IsOnPremises ? StoredProceduresOnPremises.CleanCatalog : StoredProcedures.CleanCatalog);
                case "UpdateRefsAndContents":
                    return (this._configuration.IsOnPremises ? StoredProceduresOnPremises.UpdateRefsAndContents : StoredProcedures.UpdateRefsAndContents);
                case "UpdateContentResolved":
                    return (this._configuration.IsOnPremises ? StoredProceduresOnPremises.UpdateContentResolved : null);
                case "PrirenorMarkMetadata":
                    return (this._configuration.IsOnPremises ? StoredProceduresOnPremises.PrirenorMarkMetadata : StoredProcedures.PrirenorMarkMetadata);
            }
            return string.Empty;
        }

        /// <summary>
        /// Loads tags for all ids in the tree within one root; rows are built by
        /// BuildListObjectTags. The tree is enumerated once here to collect its ids.
        /// </summary>
        public List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetTags,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter
                    {
                        Type= SqlDbType.Structured,
                        Name= "@GuidObjects",
                        Value = Utils.BuildGuidListStructered(tree.Select(r=>r.Id)),
                        TypeName =  TableTypes.GuidList
                    },
                    new DatabaseQueryParameter
                    {
                        Type= SqlDbType.UniqueIdentifier,
                        Name = "@RootObject",
                        Value = rootObject
                    }
                }
            };

            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject.Tag>>(command, this.BuildListObjectTags, 60);
        }

        /// <summary>
        /// Index counterpart of GetObjectTags, with rows built by BuildListObjectIndexes.
        /// </summary>
        private List<CatalogObject.Index> GetObjectIndexes(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            SQLCommand command = new SQLCommand
            {
                Type = CommandType.Text,
                Text = this._queryFacade.GetIndexes,
                Parameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter
                    {
                        Type= SqlDbType.Structured,
                        Name= "@GuidObjects",
                        Value = Utils.BuildGuidListStructered(tree.Select(r=>r.Id)),
                        TypeName =  TableTypes.GuidList
                    },
                    new DatabaseQueryParameter
                    {
                        Type= SqlDbType.UniqueIdentifier,
                        Name = "@RootObject",
                        Value = rootObject
                    }
                }
            };

            return this._dataAdapter.Value.ExecuteBatch<List<CatalogObject.Index>>(command, this.BuildListObjectIndexes, 60);
        }
        /// <summary>
        /// Builds a one-column typeName table with one row per name, in input order; duplicates are
        /// kept and an empty sequence yields an empty table.
        /// </summary>
        private DataTable BuildTypeListStructered(IEnumerable<string> types)
        {
            var table = new DataTable();

            table.Columns.Add("typeName", typeof(string));
            foreach (string type in types)
            {
                var customer = table.NewRow();
                customer["typeName"] = type;
                table.Rows.Add(customer);
            }

            return table;
        }

        /// <summary>
        /// Rejects a null rootObject with ArgumentNullException, an empty one with
        /// ApplicationException, and a negative changeset with ApplicationException. A changeset of
        /// zero is accepted. Whether rootObject is a valid GUID is not checked here.
        /// </summary>
        private void CheckGetObjectTreeParameters(string rootObject, int lastChangeSetId)
        {
            if (rootObject == null)
            {
                throw new ArgumentNullException("rootObject invalid.");
            }

            if (string.IsNullOrEmpty(rootObject))
            {
                throw new ApplicationException("rootObject cannot be null or empty");
            }

            if (lastChangeSetId < 0)
            {
                throw new ApplicationException("lastChangeSetId must be positive");
            }
        }

        private Dictionary<Guid, CatalogObject> BuildObjectTree(IDataReader reader)
        {
            return this._objectBuilder.BuildObjectTreeFromDataReader(reader, this._configuration.Environment == Enum.EnvironmentType.Production);
        }


        /// <summary>
        /// Builds content-only objects with the configured provider; used by both content queries
        /// and by GetCatalogConflicts.
        /// </summary>
        private List<CatalogObject> BuildObjectsContent(IDataReader reader)
        {
            return this._objectBuilder.FromDataReaderJustContent(reader, this._configuration.Provider);
        }

        /// <summary>
        /// Header-only objects, with the production flag taken from the configured environment.
        /// </summary>
        private List<CatalogObject> BuildObjectsHeader(IDataReader reader)
        {
            return this._objectBuilder.BuildHeaderFromDataReader(reader, this._configuration.Environment == Enum.EnvironmentType.Production);
        }

        /// <summary>
        /// Full objects whose content is read with the JSON serializer.
        /// </summary>
        private List<CatalogObject> BuildObjects(IDataReader reader)
        {
            return this._objectBuilder.FromDataReader(reader, CatalogObjectBuilder.ContentTypeSerializer.Json, this._configuration.Provider);
        }

        /// <summary>
        /// Builds one row per object on a clone of the catalog schema, all stamped with the same
        /// new changeset id, and returns that id through changeSetId. Each call reads the current
        /// changeset, so two calls for the same root before a save return the same id.
        /// </summary>
        private DataTable BuildChangeSetDataTable(IEnumerable<CatalogObject> data, string rootObject, out int changeSetId)
        {
            DataTable dataTable = this._catalogSchema.Value.Clone();
            // The extra updateContent column carries each object's UpdateContent flag alongside
            // the stored columns.
            dataTable.Columns.Add("updateContent", System.Type.GetType("System.Boolean"));

            changeSetId = this.GetCurrentChangeSetId(Guid.Parse(rootObject)) + 1;

            foreach (CatalogObject item in data)
            {
                DataRow row = dataTable.NewRow();
                row[GUID_OBJECT] = item.Id;
                row["modifiedByUser"] = (object)item.ModifiedByUser ?? DBNull.Value;
                // objContent is always left NULL; the object's content goes only to
                // objContentResolved, with its format in contentFormat, or NULL when Content is
                // null.
                row["objContent"] = DBNull.Value;
                row["objContentResolved"] = (object)(this._objectBuilder.GetBytesFromContent(item.Content, this._configuration.Provider)) ?? DBNull.Value;
                row["contentFormat"] = (item.Content != null) ? (object)this._objectBuilder.GetContentPersistenceFormatForContent(item.Content) : DBNull.Value;
                // Local server time, not UTC.
                row["modifiedDate"] = DateTime.Now;
                row["rootObject"] = rootObject;
                row["changeSetId"] = changeSetId;
                row["updateContent"] = item.UpdateContent;
                row["guidObjectParent"] = (item.ParentId.HasValue ? (object)item.ParentId.GetValueOrDefault() : DBNull.Value);
                // Missing values get fixed substitutes: a null Name becomes "deleted", a null
                // TypeId becomes its type's default, and a null DeployOnParent becomes false.
                row["objName"] = item.Name ?? "deleted";
                row["objType"] = item.TypeId.GetValueOrDefault();
                row["objTypeName"] = item.Type;
                row["deployOnParent"] = (item.DeployOnParent.HasValue ? item.DeployOnParent.Value : false);
                row["mtdVersion"] = item.Version;
                row["deleted"] = item.Deleted;
                dataTable.Rows.Add(row);
            }

            // AcceptChanges marks every added row as unchanged before the table is sent.
            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Builds the content-resolved table by hand rather than from a fetched schema. It has one
        /// row per object, with root, id, resolved content bytes and the RemoveExpandedContent
        /// flag. objContentExpanded is never set, so it stays NULL in every row. The new changeset
        /// id is returned through changeSetId, computed as current+1.
        /// </summary>
        private DataTable BuildContentResolvedDataTable(IEnumerable<CatalogObject> data, string rootObject, out int changeSetId)
        {
            DataTable dataTable = new DataTable("BAContentType");

            dataTable.Columns.Add("rootObject", typeof(Guid));
            dataTable.Columns.Add(GUID_OBJECT, typeof(Guid));
            dataTable.Columns.Add("objContentExpanded", typeof(byte[]));
            dataTable.Columns.Add("objContentResolved", typeof(byte[]));
            dataTable.Columns.Add("removeExpandedContent", typeof(bool));

            changeSetId = this.GetCurrentChangeSetId(Guid.Parse(rootObject)) + 1;
            foreach (CatalogObject item in data)
            {
                DataRow row = dataTable.NewRow();

                row["rootObject"] = rootObject;
                row[GUID_OBJECT] = item.Id;
                row["objContentResolved"] = (object)(this._objectBuilder.GetBytesFromContent(item.Content, this._configuration.Provider));
                row["removeExpandedContent"] = item.RemoveExpandedContent;

                dataTable.Rows.Add(row);
            }

            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Flattens tags into one row per tag, keyed by the owning object's id. Objects with null
        /// Tags are skipped: two objects with three and zero tags give three rows.
        /// </summary>
        private DataTable BuildTagsDataTable(IEnumerable<CatalogObject> data, string rootObject)
        {
            DataTable dataTable = this._tagsSchema.Value.Clone();

            foreach (CatalogObject item in data
                .Where(obj => obj.Tags != null))
            {
                foreach (CatalogObject.Tag tag in item.Tags)
                {
                    DataRow row = dataTable.NewRow();

                    row["rootObject"] = Guid.Parse(rootObject);
                    row[TAGTYPE_COLUMN] = tag.Type;
                    row[TAGNAME_COLUMN] = tag.Name;
                    row[TAGGEDOBJECT_COLUMN] = item.Id;
                    row[VALUE_COLUMN] = tag.Value;

                    dataTable.Rows.Add(row);
                }
            }

            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Flattens indexes into one row per index. The owning object's id is written as targetGuid
        /// and Index.Source as sourceGuid, and objects with null IndexedBy are skipped.
        /// </summary>
        private DataTable BuildIndexesDataTable(IEnumerable<CatalogObject> data, string rootObject)
        {
            DataTable dataTable = this._indexesSchema.Value.Clone();

            foreach (CatalogObject item in data
                .Where(obj => obj.IndexedBy != null))
            {
                foreach (CatalogObject.Index index in item.IndexedBy)
                {
                    DataRow row = dataTable.NewRow();

                    row["rootObject"] = Guid.Parse(rootObject);
                    row[NAME_COLUMN] = index.Name;
                    row[SOURCEGUID_COLUMN] = index.Source;
                    row[TARGETGUID_COLUMN] = item.Id;

                    dataTable.Rows.Add(row);
                }
            }

            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Sends size and timing figures for every object in the change set to the statistics
        /// procedure. The table type and procedure names are the default ones, whether or not the
        /// installation is on premises.
        /// </summary>
        private void SaveStatistics(List<CatalogObject> changeSet)
        {
            // The statistics schema is created here on first use, before BuildStatisticsDatatable
            // reads it below.
            if (this._statisticsSchema == null)
            {
                this._statisticsSchema = new System.Lazy<DataTable>(() =>
               {
                   return _dataAdapter.Value.GetTableSchema("BACATALOGSTATISTICS");
               });
            }

            try
            {
                List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
                       {
                          new DatabaseQueryParameter{
                            Type= SqlDbType.Structured,
                            Name= "@statistics",
                            Value = this.BuildStatisticsDatatable(changeSet),
                            TypeName = TableTypes.BaCatalogStatisticsType
                          }
                    };

                SQLCommand command = new SQLCommand
                {
                    Type = CommandType.StoredProcedure,
                    Text = StoredProcedures.SaveStatistics,
                    Parameters = databaseQueryParameters
                };

                this._dataAdapter.Value.ExecuteBatch(command);
            }

            catch (Exception ex)
            {
                throw new CatalogServiceException("CP005", string.Format("Error executing stored procedure '{0}'.", StoredProcedures.SaveStatistics), ex);
            }
        }

        /// <summary>
        /// Builds one statistics row per object from the figures GetBytesFromContent reports: plain
        /// size, compressed size, and time spent converting and compressing.
        /// </summary>
        private object BuildStatisticsDatatable(List<CatalogObject> changeSet)
        {
            DataTable dataTable = this._statisticsSchema.Value.Clone();

            foreach (var catalogObject in changeSet)
            {
                TimeSpan timetoConvert, timeToCompress;
                int size, compressedSize;
                this._objectBuilder.GetBytesFromContent(catalogObject.Content, out size, out compressedSize, out timetoConvert, out timeToCompress);
                DataRow row = dataTable.NewRow();
                row[GUID_OBJECT] = catalogObject.Id;
                row["size"] = size;
                row["compressedSize"] = compressedSize;
                // TimeSpan ticks are 100 ns each, so Ticks * 100 gives nanoseconds. Example: 1 ms
                // is 10,000 ticks, which is stored as 1,000,000.
                row["timeConvertToBytes"] = timetoConvert.Ticks * 100;
                row["timeCompressBytes"] = timeToCompress.Ticks * 100;
                dataTable.Rows.Add(row);
            }

            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Marks every row of the workspace as deleted in the catalog, indexed-objects, tag and
        /// reference tables, without removing any. On premises a second, separate batch does the
        /// same in the three override tables. No exception is wrapped, so a failure in either batch
        /// reaches the caller as it is.
        /// </summary>
        public void DeleteWorkspace(Guid workspaceId)
        {
            this._dataAdapter.Value.ExecuteSqlSentence(
                            @"UPDATE BABIZAGICATALOG SET deleted = 1 WHERE rootObject = @rootObject ;
                                                    UPDATE BACATALOGINDEXEDOBJECTS SET deleted = 1 WHERE rootObject = @rootObject ; 
                                                    UPDATE BATAGVALUE SET deleted = 1 WHERE rootObject = @rootObject ;
                                                    UPDATE BACATALOGREFERENCE SET deleted = 1 WHERE rootObject = @rootObject ;",
                            new DatabaseQueryParameter()
                            {
                                Name = "rootObject",
                                Type = SqlDbType.UniqueIdentifier,
                                Value = workspaceId
                            });
            //On premises, the workspace is also marked as deleted in the overrides tables.
            if (_configuration.IsOnPremises)
            {
                this._dataAdapter.Value.ExecuteSqlSentence(
                               @"UPDATE BAOVERRIDE SET deleted = 1 WHERE rootObject = @rootObject ;
                                                        UPDATE BAOVERRIDETAGVALUE SET deleted = 1 WHERE rootObject = @rootObject ;
                                                        UPDATE BAOVERRIDEREFERENCE SET deleted = 1 WHERE rootObject = @rootObject ;",
                               new DatabaseQueryParameter()
                               {
                                   Name = "rootObject",
                                   Type = SqlDbType.UniqueIdentifier,
                                   Value = workspaceId
                               });
            }
        }

        public void SaveReferences(DataTable referencestable, DataTable contenttable, string rootObject)
        {
            try
            {
                List<DatabaseQueryParameter> databaseQueryParameters = new List<DatabaseQueryParameter>()
                {
                    new DatabaseQueryParameter{
                        Type= SqlDbType.Structured,
                        Name= "@RefsTable",
                        Value = referencestable,
                        TypeName = this.GetReferencesTableTypeName()
                    },
                    new DatabaseQueryParameter{
                        Type= SqlDbType.Structured,
                        Name= "@ContentsTable",
                        Value = contenttable,
                        TypeName = this.GetNewContentsTableTypeName()
                    }
                };

                if (this._configuration.IsOnPremises)
                {
                    databaseQueryParameters.Add(new DatabaseQueryParameter()
                    {
                        Type = SqlDbType.Bit,
                        Name = "@IsOverride",
                        Value = this._configuration.Environment == Enum.EnvironmentType.Production
                    });
                }

                SQLCommand command = new SQLCommand
                {
                    Type = CommandType.StoredProcedure,
                    Text = this.GetStoredProcedure("UpdateRefsAndContents"),
                    Parameters = databaseQueryParameters
                };

                this._dataAdapter.Value.ExecuteBatch(command);
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP007", string.Format("Error saving references. RootObject: {0}.", rootObject), ex);
            }

        }

        public void SaveChangesetSyncForClient(string machineName, int changeSetId)
        {
            try
            {
                string rawQuery = "UPDATE BIZAGIINFO SET BAValue=@changeSetId WHERE BAInfo=@machineName " +
                              "IF @@ROWCOUNT = 0 INSERT INTO BIZAGIINFO(BAInfo, BAVAlue) VALUES(@machineName, @changeSetId)";
                this._dataAdapter.Value.ExecuteScalar(rawQuery,
                new DatabaseQueryParameter {  Type= System.Data.SqlDbType.VarChar, Name = "@machineName", Value = machineName},
                new DatabaseQueryParameter { Type= System.Data.SqlDbType.VarChar , Name = "@changeSetId", Value = changeSetId });
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP008", string.Format("Error updating changeset sync mark"), ex);
            }
        }

        /// <summary>
        /// Returns true only when exactly one row holds this machine name with this changeset
        /// value. No row gives false, and so would duplicate rows. The changeset is compared as a
        /// VarChar parameter, matching how SaveChangesetSyncForClient writes it. Failures come back
        /// as CP009.
        /// </summary>
        public bool IsChangesetValidForClient(string machineName, int changeSetId)
        {
            try
            {
                string rawQuery = "SELECT COUNT(1) FROM BIZAGIINFO WHERE BAInfo = @machineName AND BAValue = @changeSetId";

                if(Convert.ToInt32(this._dataAdapter.Value.ExecuteScalar(rawQuery,
                new DatabaseQueryParameter { Type= System.Data.SqlDbType.VarChar, Name = "@machineName", Value = machineName },
                new DatabaseQueryParameter { Type= System.Data.SqlDbType.VarChar, Name = "@changeSetId", Value = changeSetId })) == 1)
                {
                    return true;
                };
                return false;
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP009", string.Format("Error validating changeset sync mark"), ex);
            }
        }
    }
}
