/*
 * Stores and reads catalog objects in an Oracle database, with each public method packing its
 * inputs into OracleQueryParameter lists and handing them, together with query text from
 * QueryFacade or a stored procedure name, to a lazily created adapter. GUID, string, tag, index,
 * content and reference collections travel as arrays of user-defined types whose names are
 * prefixed with the upper-cased user from the connection string. Reader callbacks turn result rows
 * back into catalog object headers, full objects, tags, indexes, references or deployment states.
 * Writes stamp their rows with a new changeset id, computed as the current id for the root plus
 * one just before the write. Free-form CQL-derived SQL goes through a rewriter that turns "?" and
 * "@" markers into Oracle ":" bind names. On-premises deployments pick their own procedure names,
 * and development environments there also maintain override rows and per-machine changeset marks.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Dynamic;
using System.Linq;
using System.Text;
using System;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Cql;
using Prirenor.Cloud.Catalog.Common.Exceptions;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Server.Common;
using Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes;
using Oracle.DataAccess.Client;
using Prirenor.Cloud.Catalog.Common.Enum;
using ServiceStack.Text;
using StringBuilder=System.Text.StringBuilder;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    /// <summary>
    /// OracleCatalogPersister class: It is an implementation of the contract <see cref="ICatalogPersister"/> designed for Oracle Database.
    /// </summary>
    public class OracleCatalogPersister : ICatalogPersister
    {
        #region Columns
        /// <summary>
        /// Column names looked up with IDataReader.GetOrdinal or used as DataRow indexers below;
        /// each must match a column alias in the queries or a column in the DataTables passed in,
        /// because GetOrdinal throws when a name is not found.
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
        /// Read by BuildReferencesValidation: the parent guid column and the count column that
        /// decides whether the parent has references.
        /// </summary>
        internal const string GUID_PARENT = "guidParent";
        internal const string HAS_REFERENCE = "hasReference";
        /// <summary>
        /// GUID_OBJECT serves both BuildDeploymentObjects and the content DataTable in
        /// BuildContents; the other three are read only by BuildDeploymentObjects.
        /// </summary>
        internal const string GUID_OBJECT = "guidObject";
        internal const string METADATA_STATE = "mtdState";
        internal const string DEV_CHANGESET_ID = "devChangesetId";
        internal const string PROD_CHANGESET_ID = "prodChangesetId";
        #endregion

        /// <summary>
        /// Longest bind name ReplaceQueryParameters will emit; getValidParamName cuts longer names
        /// to this many characters, counting any numeric suffix it adds.
        /// </summary>
        internal const int IMAXDBIDLENGTH = 30;

        /// <summary>
        /// The adapter is built from the configuration only on the first Value access, so a
        /// persister can be constructed without creating one.
        /// </summary>
        private readonly Lazy<IOracleAdapter> _dataAdapter;
        private readonly ICatalogConfiguration _configuration;
        private readonly Cql2SqlParser _cqlParser;
        private readonly CatalogObjectBuilder _objectBuilder;
        /// <summary>
        /// Supplies UserID, which prefixes every user-defined array type name, e.g.
        /// "SCOTT.BAGUIDLISTTYPELIST" for a user named scott.
        /// </summary>
        private readonly Lazy<OracleConnectionStringBuilder> _builder;
        /// <summary>
        /// Holds the SQL texts used throughout; which text set it serves depends on the
        /// UseTypesFromVersion_11_2 flag.
        /// </summary>
        private readonly QueryFacade _queryFacade;

        public OracleCatalogPersister(ICatalogConfiguration configuration, CatalogObjectBuilder objectBuilder)
        {
            // Assigned first because both Lazy factories below read _configuration when they
            // eventually run.
            _configuration = configuration;
            _dataAdapter = new Lazy<IOracleAdapter>(() => new OracleAdapter(_configuration));
            _cqlParser = new Cql2SqlParser(Prirenor.Cloud.Catalog.Common.Environment.SERVER, configuration);
            _objectBuilder = objectBuilder;
            // Parses the configured connection string; UserID is the only part used in this class.
            _builder = new Lazy<OracleConnectionStringBuilder>(() => new OracleConnectionStringBuilder(_configuration.GetConnectionString()));
            // Touching Value here forces the parse inside the constructor, so a malformed
            // connection string fails at construction. Upper-casing makes the type prefix match
            // the upper-case names Oracle stores for unquoted identifiers.
            _builder.Value.UserID = _builder.Value.UserID.ToUpper();
            // Query texts are fixed for the life of the persister; changing
            // UseTypesFromVersion_11_2 later has no effect on this instance.
            _queryFacade = new QueryFacade(configuration.UseTypesFromVersion_11_2);
        }

        /// <summary>
        /// Returns the configured string unchanged, not the builder copy with the upper-cased user.
        /// </summary>
        public string GetConnectionString()
        {
            return _configuration.GetConnectionString();
        }

        /// <summary>
        /// Gets the object tree with root object <paramref name="rootObject"/> from the PrirenorCatalog table from the source table with content greater than changeset id <paramref name="lastChangeSetId"/> within the interval numOfChangeset.
        /// This method can be used for paginating the response if the response is big.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="lastChangeSetId">The change set id.</param>
        /// <param name="numOfChangesets">The number of changesets to read from source table</param>
        /// <returns>List of objects</returns>
        public Dictionary<Guid, CatalogObject> GetObjectTree(string rootObject, int lastChangeSetId,
            int numOfChangesets)
        {
            // Filled in three passes keyed by object id: headers first, then tags, then indexes,
            // each pass adding to entries the first one created.
            var catalogObjectsDictionary = new Dictionary<Guid, CatalogObject>();
            // Runs before any parsing: null rootObject raises ArgumentNullException, an empty one
            // ApplicationException, and a negative lastChangeSetId ApplicationException; zero is
            // accepted. A non-empty but malformed guid fails later in Guid.Parse with a
            // FormatException that is outside the try and so not wrapped as CP001.
            CheckGetObjectTreeParameters(rootObject, lastChangeSetId);

            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter {Name = "rootObject", Type = OracleDbType.Char, Value = Guid.Parse(rootObject)},
                    new OracleQueryParameter {Name = "changeSetId", Type = OracleDbType.Int32, Value = lastChangeSetId}
                   
                };

            //If it is paginating
            if (numOfChangesets > 0)
            {
                // Paging adds an upper bound: with lastChangeSetId 40 and numOfChangesets 10 the
                // split queries receive maxChangeSetId 50. Zero or a negative count adds nothing
                // and selects the unpaged queries.
                parameters.Add(new OracleQueryParameter
                {
                    Name = "maxChangeSetId",
                    Type = OracleDbType.Int32,
                    Value = (numOfChangesets + lastChangeSetId)
                });
            }

            try
            {
                // Header pass; BuildCatalogTree adds one dictionary entry per returned row.
                var parametersArray = parameters.ToArray();
                _dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(
                    numOfChangesets > 0 ? _queryFacade.GetSplitCatalogTree : _queryFacade.GetCatalogTree, BuildCatalogTree,
                    catalogObjectsDictionary, parametersArray);

                // The list is rebuilt for the tag and index passes: they filter by the ids the
                // header pass found, sent as a guid array, and do not take the changeset bounds.
                // If the header pass found nothing, the array is empty.
                parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter {Name = "rootObject", Type = OracleDbType.Char, Value = Guid.Parse(rootObject)},
                    new OracleQueryParameter {Type = OracleDbType.Array, Name = "@GuidList",Value = BuildGuidListStructered(catalogObjectsDictionary.Select(x=>x.Value.Id)).ToArray(), UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"}
                  
                };
                parametersArray = parameters.ToArray();
                // Tags are attached to the entries created above through BuildTagValueTree.
                _dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(
                    numOfChangesets > 0
                        ? _queryFacade.GetSplitTagValueTree
                        : _queryFacade.GetTagValueTree, BuildTagValueTree,
                    catalogObjectsDictionary, parametersArray);

                // Reuses the same root-plus-id-list parameters for the index pass, whose rows go
                // to BuildIndexedTree.
                _dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(
                    numOfChangesets > 0
                        ? _queryFacade.GetSplitIndexedTree
                        : _queryFacade.GetIndexedTree, BuildIndexedTree,
                    catalogObjectsDictionary, parametersArray);
            }
            catch (Exception ex)
            {
                // Any failure in the three passes, including a failed guid parse inside the try,
                // is rethrown as CP001 with the root and changeset in the message and the original
                // as inner exception.
                throw new CatalogServiceException("CP001",
                    string.Format("Error retrieving object tree. RootObject {0}, Last Changeset {1}.", rootObject,
                        lastChangeSetId), ex);
            }

            return catalogObjectsDictionary;
        }

        /// <summary>
        /// Gets the object tree with root object <paramref name="rootObject"/> from the PrirenorCatalog table from the source table with content greater than changeset id 0 .
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <returns>List of objects</returns>
        public List<CatalogObject> GetTreeByRoot(Guid rootObject)
        {
            // Runs the same unpaged tree query as GetObjectTree with changeset 0, but keeps only
            // headers in a flat list and loads no tags or indexes.
            var objectTree = new List<CatalogObject>();
           
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter {Name = "rootObject", Type = OracleDbType.Char, Value = rootObject},
                    new OracleQueryParameter {Name = "changeSetId", Type = OracleDbType.Int32, Value = 0}
                };

            try
            {
                // The explicit cast selects the list-based callback form, since
                // BuildHeaderFromDataReader here appends the builder's header list to objectTree.
                _dataAdapter.Value.ExecuteQuery(_queryFacade.GetCatalogTree, 
                    (Action<IDataReader, List<CatalogObject>>) BuildHeaderFromDataReader,
                    objectTree,parameters.ToArray());
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP001",
                    string.Format("Error retrieving object tree. RootObject {0}.", rootObject), ex);
            }

            return objectTree;
        }

        /// <summary>
        /// Returns the object tree content from the list of objects.
        /// </summary>
        /// <param name="rootObject">Workspace to query</param>
        /// <param name="objects">List of objects.</param>
        /// <param name="onlyExpanded">Determines if only returns the local content</param>
        /// <returns>A list of catalog objects with its content.</returns>
        public List<CatalogObject> GetObjectContent(string rootObject, List<Guid> objects, bool onlyExpanded = false)
        {
            // The root goes in as the caller's string while the ids go as a guid array type; the
            // query returns content for those ids within that root.
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidList",
                        Value = BuildGuidListStructered(objects).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    }
                };

            var catalogObjects = new List<CatalogObject>();
            try
            {
                // onlyExpanded switches to the query that returns only expanded content; either
                // way BuildObjectsContent fills the list with content-only objects.
                _dataAdapter.Value.ExecuteQuery(
                    onlyExpanded ? _queryFacade.GetObjectContentExpanded : _queryFacade.GetObjectContent,
                    (Action<IDataReader, List<CatalogObject>>) BuildObjectsContent, catalogObjects,
                    parameters.ToArray()
                );
                return catalogObjects;
            }
            catch (Exception ex)
            {
                // Failures become CP002; the return inside the try means the empty list is never
                // returned after an error.
                throw new CatalogServiceException("CP002",
                    string.Format("Error retrieving objects content. RootObject {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Same parameter shape as GetObjectContent, but the root is a Guid and rows are read as
        /// full objects with byte-array content via BuildObjects.
        /// </summary>
        public List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects)
        {
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidList",
                        Value = BuildGuidListStructered(objects).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    }
                };

            var catalogObjects = new List<CatalogObject>();
            try
            {
                _dataAdapter.Value.ExecuteQuery(
                    _queryFacade.GetObjectsByIds,
                    (Action<IDataReader, List<CatalogObject>>)BuildObjects, catalogObjects,
                    parameters.ToArray()
                );
                return catalogObjects;
            }
            catch (Exception ex)
            {
                // Shares the CP002 code with GetObjectContent; only the message text tells the two
                // apart.
                throw new CatalogServiceException("CP002",
                    string.Format("Error retrieving objects. RootObject {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Saves the content of a list of objects in table PrirenorCatalog of the data base specified in the configuration file.  
        /// </summary>
        /// <param name="changeSet">List of objects.</param>
        /// <param name="rootObject">The workspace id</param>
        /// <returns>The new change set id</returns>
        public int SaveChangeSet(List<CatalogObject> changeSet, string rootObject)
        {
            // Assigned as a side effect of building the first parameter below; collection
            // initializer entries run in order, so later entries and the return statement see the
            // new id.
            int changeSetId;
            try
            {
                // Three arrays go to the merge procedure together: object rows from
                // BuildChangeSetList, one row per tag and one row per index. Objects without tags
                // or indexes contribute only to the first array.
                var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@PrirenorCatalogTypeList",
                        Value = BuildChangeSetList(changeSet, rootObject,out changeSetId).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BABIZAGICATALOGTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@TagValueTypeList",
                        Value = BuildTagsDataTable(changeSet, rootObject).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BATAGVALUETYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@CatalogIndexedObjectsList",
                        Value = BuildIndexesDataTable(changeSet, rootObject).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BACATALOGINDEXTYPELIST"
                    }
                };

                // When the root object itself is part of the changeset, only the three arrays are
                // passed. When it is absent, the root id and the new changeset id are added as
                // separate parameters, plus the override flag on premises.
                if (!changeSet.Exists(obj => obj.Id.Equals(Guid.Parse(rootObject))))
                {
                    parameters.Add(new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = Guid.Parse(rootObject)
                    });
                    parameters.Add(new OracleQueryParameter
                    {
                        Type = OracleDbType.Int32,
                        Name = "@ChangeSetId",
                        Value = changeSetId
                    });

                    if (_configuration.IsOnPremises)
                    {
                        // The bool is sent with an Int16 type and is true only when the configured
                        // environment is Development.
                        parameters.Add(new OracleQueryParameter
                        {
                            Type = OracleDbType.Int16,
                            Name = "@IsOverride",
                            Value = _configuration.Environment == EnvironmentType.Development
                        });
                    }
                }

                // The procedure name depends on IsOnPremises through GetStoredProcedure.
                var comand = new OracleCommand()
                {
                    Type = CommandType.StoredProcedure, 
                    Text = GetStoredProcedure("PrirenorCatalogMerge"), Parameters = parameters
                };

                // The merge runs before any override clean-up, so override rows are removed only
                // after the catalog rows are written.
                _dataAdapter.Value.ExecuteBatch(comand);

                if (_configuration.IsOnPremises && _configuration.Environment == EnvironmentType.Development)
                {
                    // Delete the overrides for the catalog objects that were deleted for this change set
                    var objectsToClean = changeSet.Where(o => o.HasOverride == true && o.Deleted == true);

                    // If we have to delete some override
                    if (objectsToClean.Count() > 0)
                    {
                        // Builds a quoted, comma-separated id list, e.g. two objects give "'id1',
                        // 'id2'". Aggregate without a seed throws on an empty sequence, which is
                        // why the Count check above guards it.
                        string inQueryGuids = objectsToClean
                            .Select(c => "'"+c.Id.ToString()+"'")
                            .Aggregate((c1, c2) => c1 + ", " + c2);
                        
                            
                        // The list is spliced into the DeleteOverrides text in place of its
                        // <GUIDS> placeholder rather than bound as a parameter.
                        _dataAdapter.Value.ExecuteScalar(_queryFacade.DeleteOverrides.Replace("<GUIDS>", inQueryGuids));
                    }

                    // Save the changeset id in the BAOVERRIDE table
                    SaveChangesetInOverrides(Guid.Parse(rootObject), changeSetId);
                }
            }
            catch (Exception ex)
            {
                // Any failure, from building parameters through the override steps, becomes CP003
                // with the root in the message.
                throw new CatalogServiceException("CP003",
                    string.Format("Error saving changeset. RootObject: {0}.", rootObject), ex);
            }

            return changeSetId;
        }

        /// <summary>
        /// Keeps one override row per root that mirrors the root's own catalog row: the anonymous
        /// PL/SQL block counts existing override rows for the root, copies the root's catalog row
        /// with the new changeset id when there is none, and otherwise only updates the changeset
        /// id.
        /// </summary>
        private void SaveChangesetInOverrides(Guid rootObject, int changeSetId)
        {
            try
            {
                var nquery = "DECLARE " +
                             " l_exst NUMBER; " +
                             "BEGIN " +
                             "SELECT COUNT(*) INTO l_exst FROM BAOVERRIDE WHERE rootObject = :RootObject AND guidObject = :RootObject; " +
                             " IF l_exst = 0 " +
                             " THEN " +
                             "    INSERT INTO BAOVERRIDE " +
                             "    SELECT guidObject,guidObjectParent,objName,objContent,objType,objTypeName,deployOnParent,modifiedDate,modifiedByUser, " +
                             "    mtdVersion,rootObject,:ChangeSetId,objContentResolved,deleted,contentFormat FROM BABIZAGICATALOG " +
                             "    WHERE rootObject = :RootObject AND guidObject = :RootObject; " +
                             " ELSE " +
                             "    UPDATE BAOVERRIDE SET changeSetId = :ChangeSetId WHERE rootObject = :RootObject AND guidObject = :RootObject; " +
                             "END IF; " +
                             "END; ";
                
                // The block uses :RootObject and :ChangeSetId several times each while only one
                // parameter of each name is passed.
                _dataAdapter.Value.ExecuteScalar(nquery, 
                    new OracleQueryParameter { Type = OracleDbType.Char, Name = "@RootObject", Value = rootObject },
                    new OracleQueryParameter { Type = OracleDbType.Int32, Name = "@ChangeSetId", Value = changeSetId });
            }
            catch (Exception ex)
            {
                // Errors surface as CP008, the same code SaveChangesetSyncForClient uses.
                throw new CatalogServiceException("CP008",
                    string.Format("Error verify workspace  in BAOVERRIDE "), ex);
            }
        }

        /// <summary>
        /// Example: "a = ? AND b = 'x?y' AND c = ?" with parameters named p1 and p2 becomes "a =
        /// :p1 AND b = 'x?y' AND c = :p2"; the "?" inside the quotes is copied unchanged. With a
        /// null or empty list the text is returned as is, even if it contains markers.
        /// </summary>
        private static string ReplaceQueryParameters(string sQuery, List<OracleQueryParameter> alParams)
        {

            /**
             * This method replaces JDBC like "?" parameters by oracle parameters using the names specified in the
             * list of parameters. Question marks inside quoted text are not replaced and
             * "@" parameter markers are turned into ":" markers.
            **/

            if (alParams != null && alParams.Count > 0)
            {
                const char sMark = '?';
                const char soMark = '\'';
                const char sAtMark = '@';

                const char sDP = ':';
                const string sDPs = ":";

                // Flags
                bool bAtQuote = false;

                // The result is built from slices of the input: iLastStr marks the start of the
                // next slice still to copy, and each marker found flushes the slice before it.
                var sbRes = new StringBuilder();

                int iC = 0;
                int iLen = sQuery.Length;

                // Position in alParams of the next parameter to bind; advanced by both "?" and "@"
                // markers.
                int iParam = 0;

                int iLastStr = 0;

                while (iC < iLen)
                {
                    // Verify if in quoted string
                    if (bAtQuote)
                    {
                        // check end of quote one ending quote followed by another means, continue
                        if (sQuery[iC] == soMark)
                        {
                            // Inside a quoted literal a doubled quote is an escaped quote, so both
                            // characters are skipped and the literal continues; a single quote
                            // ends it.
                            if ((iC + 1 < iLen) && sQuery[iC + 1] == soMark)
                            {
                                iC += 2;
                            }
                            else
                            {
                                bAtQuote = false;
                                iC++;
                            }
                        }
                        else
                        {
                            iC++;
                        }
                    }
                    else
                    {
                        // verify if is a "?" JDBC parameter and there is a missing param in the list
                        if (sQuery[iC] == sMark)
                        {
                            // More "?" markers than parameters raises CatalogServiceException
                            // naming the missing position and the full query.
                            if (iParam >= alParams.Count)
                            {
                                throw new CatalogServiceException(
                                    String.Format("Parameter {0} doesn't exists in command: '{1}'", iParam, sQuery));
                            }

                            // The chosen name is written back into the parameter so the bound name
                            // and the ":" name in the text stay identical.
                            var cqlParamName = getValidParamName(alParams[iParam].Name, alParams, iParam);
                            alParams[iParam].Name = cqlParamName;

                            // Copies the text since the last marker, then emits ":" plus the name
                            // in place of the "?".
                            sbRes.Append(sQuery.Substring(iLastStr, iC - iLastStr));
                            sbRes.Append(sDPs + cqlParamName);

                            // Skips the "?" itself so it never reaches the output.
                            iLastStr = iC + 1;
                            iParam++;

                        }
                        // verify if it @ parameter
                        else if (sQuery[iC] == sAtMark)
                        {
                            // "@" is swapped for ":" and the name after it is carried over by the
                            // next slice, e.g. "@root" becomes ":root". The position counter still
                            // advances, so a later "?" binds to the list entry after the one this
                            // marker took.
                            sbRes.Append(sQuery.Substring(iLastStr, iC - iLastStr));
                            sbRes.Append(sDP);

                            iLastStr = iC + 1;
                            iParam++;
                        }
                        // verify if quoted string
                        else if (sQuery[iC] == soMark)
                        {
                            bAtQuote = true;
                        }

                        iC++;
                    }
                }

                // Copies whatever follows the last marker; without markers this is the whole
                // query.
                sbRes.Append(sQuery.Substring(iLastStr, iLen - iLastStr));

                return sbRes.ToString();

            }
            return sQuery;
        }

        /// <summary>
        /// Returns a bind name of at most IMAXDBIDLENGTH characters that differs from every
        /// parameter name before position iMaxParamIndex.
        /// </summary>
        private static string getValidParamName(string sParamName, List<OracleQueryParameter> alParams, int iMaxParamIndex)
        {

            // Example: "x" already used by an earlier parameter gives "x1", then "x2" and so on
            // until the name is free. A 35-character name is cut to 30; on a clash it becomes its
            // first 29 characters plus "1", and from suffix 10 its first 28 plus "10". Each try
            // cuts the original name, not the previous attempt.
            int lLimitParamName = IMAXDBIDLENGTH;

            string sCurrParamName = (lLimitParamName < sParamName.Length) ? sParamName.Substring(0, lLimitParamName) : sParamName;

            // Only parameters before iMaxParamIndex are compared, so the parameter being renamed
            // never clashes with its own old name. Each loop tries a larger suffix until the name
            // is unused.
            for (int u = 1; IndexOfParam(sCurrParamName, alParams, iMaxParamIndex) != -1; u++)
            {
                // Could take a while
                string sSuffix = u.ToString();
                sCurrParamName = (lLimitParamName - sSuffix.Length < sParamName.Length) ? sParamName.Substring(0, lLimitParamName - sSuffix.Length) : sParamName;
                sCurrParamName = sCurrParamName + sSuffix;
            }

            return sCurrParamName;
        }

        /// <summary>
        /// Linear search over the first iMaxParamIndex names. A hit stores its index in iLen, which
        /// ends the loop, and that index is returned. Example: names a, b, c give 1 for "b" with
        /// limit 3 and -1 for "c" with limit 2.
        /// </summary>
        private static int IndexOfParam(string sParamName, List<OracleQueryParameter> alParams, int iMaxParamIndex)
        {
            int iRes = 0;
            int iLen = iMaxParamIndex;

            while (iRes < iLen)
            {
                if (alParams[iRes].Name == sParamName)
                {
                    iLen = iRes;
                }
                else
                {
                    iRes++;
                }
            }

            // A hit is always below iMaxParamIndex, so an unchanged iLen can only mean nothing
            // matched.
            return iLen != iMaxParamIndex ? iLen : -1;
        }

        public int MarkMetadata(List<Guid> objectToMark, string rootObject, int metadataState, bool unMark,
            bool updateDetails)
        {
            // Read before the try, so a failure getting the current id propagates as is instead of
            // as CP009. The id returned is the one sent to the procedure.
            var changeSetId = GetCurrentChangeSetId(Guid.Parse(rootObject)) + 1;
            try
            {
                var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        // The objects to mark go as a guid array; the two flags below are bools
                        // sent with an Int16 type.
                        Type = OracleDbType.Array,
                        Name = "@ObjectGuids",
                        Value = BuildGuidListStructered(objectToMark).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Int32,
                        Name = "@NewChangeSetId",
                        Value = changeSetId
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Int32,
                        Name = "@NewMetadataState",
                        Value = metadataState
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Int16,
                        Name = "@UnMark",
                        Value = unMark
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Int16,
                        Name = "@UpdateDetails",
                        Value = updateDetails
                    }
                };

                var command = new OracleCommand
                {
                    Type = CommandType.StoredProcedure,
                    Text = GetStoredProcedure("PrirenorMarkMetadata"),
                    Parameters = parameters
                };

                _dataAdapter.Value.ExecuteBatch(command);
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP009",
                    string.Format("Error marking metadata. RootObject: {0}.", rootObject), ex);
            }

            return changeSetId;
        }

        /// <summary>
        /// Returns one DeploymentObject per row, holding object id, metadata state and development
        /// and production changeset ids, for the listed objects in the root.
        /// </summary>
        public List<DeploymentObject> GetMetadataState(Guid rootObject, List<Guid> objects)
        {
            try
            {
                var sql = new OracleCommand {Type = CommandType.Text, Text = _queryFacade.GetMetadataState};
                var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Name = "@RootObject",
                        Type = OracleDbType.Char,
                        Value = rootObject.ToString()
                    },
                    new OracleQueryParameter
                    {
                        Name = "@GuidList",
                        Type = OracleDbType.Array,
                        Value = BuildGuidListStructered(objects).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    }
                };
                sql.Parameters = parameters;

                // The overload taking a reader callback returns what BuildDeploymentObjects
                // builds; any failure becomes CP010.
                return _dataAdapter.Value.ExecuteBatch(sql, BuildDeploymentObjects);

            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP010",
                    string.Format("Error retrieving metadata state. RootObject {0}.", rootObject), ex);
            }
        }

        public int SaveContentResolved(List<CatalogObject> changeSet, string rootObject)
        {
            // Set while building the first parameter below; the @ChangeSetId entry that follows
            // reads the value already assigned.
            int changeSetId;
            try
            {
                var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        // One content row per object carrying resolved content bytes and the
                        // RemoveExpandedContent flag.
                        Type = OracleDbType.Array,
                        Name = "@ContentList",
                        Value = BuildContentResolvedList(changeSet, rootObject,out changeSetId).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BACONTENTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Int32,
                        Name = "@ChangeSetId",
                        Value = changeSetId
                    },
                     new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject.ToString()
                    }
                };

                // A text command from QueryFacade, not a stored procedure, so IsOnPremises does
                // not change what runs here.
                var comand = new OracleCommand
                {
                    Type = CommandType.Text,
                    Text = _queryFacade.UpdateContentResolved,
                    Parameters = parameters
                };

                _dataAdapter.Value.ExecuteBatch(comand);
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP003",
                    string.Format("Error saving content resolved. RootObject: {0}.", rootObject), ex);
            }

            return changeSetId;
        }



        #region Delete
        
        /// <summary>
        /// GetDependencyTree contains a format placeholder: with filterByDeployOnParent it receives
        /// an extra AND condition on deployOnParent, otherwise an empty string. The root is bound
        /// twice under two names, once for each place the query uses it.
        /// </summary>
        public List<CatalogObject> GetChildren(IEnumerable<Guid> objectsToDelete, Guid guidRootObject, bool filterByDeployOnParent)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = string.Format(_queryFacade.GetDependencyTree, filterByDeployOnParent ? " AND depSource.deployOnParent = 1 " : "") };
            var parameters = new List<OracleQueryParameter>
            {
                new OracleQueryParameter
                {
                    Type = OracleDbType.Array,
                    Name = "@GuidList",
                    Value = BuildGuidListStructered(objectsToDelete).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                },
                new OracleQueryParameter
                {
                    Type = OracleDbType.Char,
                    Name = "@RootObject1",
                    Value = guidRootObject.ToString()
                },
                new OracleQueryParameter
                {
                    Type = OracleDbType.Char,
                    Name = "@RootObject2",
                    Value = guidRootObject.ToString()
                }
            };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
            {
                var objectList = new List<CatalogObject>();
                // Rows become full objects with content read as byte arrays.
                _objectBuilder.FromOracleDataReader(reader, objectList, CatalogObjectBuilder.ContentTypeSerializer.ByteArray, _configuration.Provider);

                return objectList;
            });
        }

        /// <summary>
        /// Same query shape as GetChildren, but only headers are built, with the development flag
        /// passed to the header builder.
        /// </summary>
        public List<CatalogObject> GetChildrenHeaders(IEnumerable<Guid> objectsToDelete, Guid guidRootObject, bool filterByDeployOnParent)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = string.Format(_queryFacade.GetDependencyTreeHeader, filterByDeployOnParent ? " AND depSource.deployOnParent = 1 " : "") };
            var parameters = new List<OracleQueryParameter>
            {
                new OracleQueryParameter
                {
                    Type = OracleDbType.Array,
                    Name = "@GuidList",
                    Value = BuildGuidListStructered(objectsToDelete).ToArray(),
                    UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                },
                new OracleQueryParameter
                {
                    Type = OracleDbType.Char,
                    Name = "@RootObject1",
                    Value = guidRootObject.ToString()
                },
                new OracleQueryParameter
                {
                    Type = OracleDbType.Char,
                    Name = "@RootObject2",
                    Value = guidRootObject.ToString()
                }
            };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
            {
                return _objectBuilder.BuildHeaderFromDataReader(reader, _configuration.Environment == EnvironmentType.Development);
            });
        }

        /// <summary>
        /// Returns headers of the parent's direct children whose type is in the list, sent as a
        /// string array type.
        /// </summary>
        public List<CatalogObject> GetDirectChildrenByType(Guid guidRootObject, Guid parent, List<string> types)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetDirectChildrenByType };
            var parameters = new List<OracleQueryParameter>
            {
                new OracleQueryParameter
                {
                    Type = OracleDbType.Array,
                    Name = "@TypesList",
                    Value = BuildStringListStructered(types).ToArray(),
                    UdtTypeName = _builder.Value.UserID+".BASTRINGTYPELIST"
                },
                new OracleQueryParameter
                {
                    Type = OracleDbType.Char,
                    Name = "@RootObject",
                    Value = guidRootObject.ToString()
                },
                new OracleQueryParameter
                {
                    Type = OracleDbType.Char,
                    Name = "@GuidObjectParent",
                    Value = parent.ToString()
                },
            };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
            {
                return _objectBuilder.BuildHeaderFromDataReader(reader, _configuration.Environment == EnvironmentType.Development);
            });
        }

        #endregion

        /// <summary>
        /// Read before the try, so failures here are not wrapped. The same id goes to the sync
        /// query and is returned.
        /// </summary>
        public int SyncIndexes(List<CatalogObject> objectsToSync, string rootObject, byte[] workspaceContent, int format)
        {
            var changeSetId = GetCurrentChangeSetId(Guid.Parse(rootObject)) + 1;

            try
            {
                var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        // The root's own content goes as a Blob, next to its format code and the
                        // new changeset id.
                        Type = OracleDbType.Blob,
                        Name = "@RootContent",
                        Value = workspaceContent
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Int32,
                        Name = "@ChangesetId",
                        Value = changeSetId
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Int32,
                        Name = "@Format",
                        Value = format
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject1",
                        Value = Guid.Parse(rootObject)
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject2",
                        Value = Guid.Parse(rootObject)
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject3",
                        Value = Guid.Parse(rootObject)
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@TagValueTypeList1",
                        Value = BuildTagsDataTable(objectsToSync, rootObject).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BATAGVALUETYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@TagValueTypeList2",
                        Value = BuildTagsDataTable(objectsToSync, rootObject).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BATAGVALUETYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject4",
                        Value = Guid.Parse(rootObject)
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@CatalogIndexedObjectsList1",
                        Value = BuildIndexesDataTable(objectsToSync, rootObject).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BACATALOGINDEXTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@CatalogIndexedObjectsList2",
                        Value = BuildIndexesDataTable(objectsToSync, rootObject).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BACATALOGINDEXTYPELIST"
                    }
                };
                string cmdText;

                // Development on-premises setups run the SynchronizeIndexesProduction text; every
                // other combination runs SynchronizeIndexes.
                if (_configuration.IsOnPremises && _configuration.Environment == EnvironmentType.Development)
                    cmdText = _queryFacade.SynchronizeIndexesProduction;
                else
                {
                    cmdText = _queryFacade.SynchronizeIndexes;
                }

                var command = new OracleCommand
                {
                    Type = CommandType.Text,
                    Text = cmdText,
                    Parameters = parameters
                };

                _dataAdapter.Value.ExecuteBatch(command);

                return changeSetId;
            }
            catch (Exception ex)
            {
                // Errors reuse code CP003 and the same message as SaveChangeSet.
                throw new CatalogServiceException("CP003",
                    string.Format("Error saving changeset. RootObject: {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Looks up a stored definition by hash; with maxDataVersion only definitions whose
        /// dataVersion is strictly earlier qualify.
        /// </summary>
        public string GetObjectDefinition(string hash, DateTime? maxDataVersion)
        {
            var cmdtxt = @"SELECT objectDefinition FROM BACATALOGDEFINITIONS WHERE hashValue = :hash";
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Name = "@hash", Type = OracleDbType.Char, Value = hash
                    }
                };

            if (maxDataVersion.HasValue)
            {
                cmdtxt += " AND dataVersion < :maxDataVersion";
                parameters.Add(new OracleQueryParameter
                {
                    Name = "@maxDataVersion",
                    Type = OracleDbType.Date,
                    Value = maxDataVersion
                });
            }

            var sql = new OracleCommand {Type = CommandType.Text, Text = cmdtxt, Parameters = parameters};
            // Only the first row is read. No row and a NULL definition both give an empty string,
            // so callers cannot tell the two apart.
            return _dataAdapter.Value.ExecuteBatch<string>(sql, (IDataReader reader) =>
            {
                if (reader.Read())
                {
                    var obj = String.Empty;
                    if (!reader.IsDBNull(0))
                    {
                        obj = reader.GetString(0);
                    }
                    return obj;
                }
                return String.Empty;
            });
        }

        /// <summary>
        /// Inserts a definition only if its hash is new; an existing row is never overwritten, even
        /// with different text or date. The hash is bound twice, once for the match and once for
        /// the insert.
        /// </summary>
        public void AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion)
        {
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Name = "@hash1", Type = OracleDbType.Char, Value = hash
                    },
                    new OracleQueryParameter
                    {
                        Name = "@hash2", Type = OracleDbType.Char, Value = hash
                    },
                    new OracleQueryParameter
                    {
                        Name = "@objDef", Type = OracleDbType.NClob, Value = objDefinition
                    },
                    new OracleQueryParameter
                    {
                        Name = "@dataVersion",
                        Type = OracleDbType.Date,
                        Value = dataVersion
                    }
                };

            // MERGE against DUAL does the existence check and the insert in one statement.
            var cmdtxt =
                "MERGE INTO BACATALOGDEFINITIONS a USING DUAL ON(a.hashValue = :hash1) WHEN NOT MATCHED THEN INSERT(hashValue, objectDefinition, dataVersion)VALUES(:hash2, :objDef, :dataVersion)";
            var sql = new OracleCommand {Type = CommandType.Text, Text = cmdtxt, Parameters = parameters};

            _dataAdapter.Value.ExecuteBatch(sql);
        }

        /// <summary>
        /// Headers of the parents of the listed objects filtered by a type name, with the root
        /// bound twice.
        /// </summary>
        public List<CatalogObject> GetParentsList(IEnumerable<Guid> guidObjects, Guid rootObject, string objTypeName)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetParentsList };

            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidList",
                        Value = BuildGuidListStructered(guidObjects).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject1",
                        Value = rootObject.ToString()
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject2",
                        Value = rootObject.ToString()
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@ObjTypeName",
                        Value = objTypeName
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
            {
                return _objectBuilder.BuildHeaderFromDataReader(reader, _configuration.Environment == EnvironmentType.Development);
            });
        }

        /// <summary>
        /// Returns full objects with byte-array content for every type in the list within the root.
        /// </summary>
        public List<CatalogObject> GetObjectsByTypes(IEnumerable<string> types, Guid guidRootObject)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetObjectsByTypes };

            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@TypesList",
                        Value = BuildStringListStructered(types).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BASTRINGTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = guidRootObject
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
                {
                    var objectList = new List<CatalogObject>();
                    _objectBuilder.FromOracleDataReader(
                        reader, objectList, CatalogObjectBuilder.ContentTypeSerializer.ByteArray,
                        _configuration.Provider);

                    return objectList;
                });
        }

        #region Query

        /// <summary>
        /// The inline query returns the parent's own row plus each object that is the target of a
        /// reference from the parent, reporting the parent as that object's guidObjectParent. Rows
        /// land in a dictionary keyed by object id through FromOracleDataReaderToDictionary.
        /// </summary>
        public Dictionary<Guid, CatalogObject> QueryReferences(string rootObject, string parentId, 
            List<Guid> indexedBy = null,
            CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text)
        {
            var catalogObjectsDictionary = new Dictionary<Guid, CatalogObject>();

            const string cmdText = " WITH PARENT AS " +
"(SELECT c.guidObject AS guidObject, c.guidObjectParent AS guidObjectParent, c.objName AS objName, c.objType AS objType, " +
"c.objTypeName AS objTypeName, c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat " +
"FROM vwBA_Catalog_BABIZAGICATALOG c " +
"WHERE(c.guidObject = @parentId AND c.rootObject = rootObject)) " +
"SELECT c.guidObject AS guidObject, c.guidObjectParent AS guidObjectParent, c.objName AS objName, c.objType AS objType, " +
"c.objTypeName AS objTypeName,  c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat " +
"FROM PARENT c " +
" UNION ALL " +
" SELECT c.guidObject AS guidObject,  p.guidObject AS guidObjectParent, c.objName AS objName, c.objType AS objType, c.objTypeName AS objTypeName,  " +
" c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat" +
" FROM vwBA_Catalog_BABIZAGICATALOG c " +
" INNER JOIN vwBA_Catalog_BAREFERENCE r ON c.guidObject = r.guidObjectTarget" +
" INNER JOIN PARENT p ON r.guidObjectRef = p.guidObject ";


            // The serializer picks how content is turned into object content; the dictionary
            // starts empty and is filled by the callback.
            _dataAdapter.Value.ExecuteQuery<Dictionary<Guid, CatalogObject>>(cmdText,
                (Action<IDataReader, Dictionary<Guid, CatalogObject>>)
                 ((dataReader, catalogObjects) => _objectBuilder.FromOracleDataReaderToDictionary(catalogObjects,dataReader,serializer,_configuration.Provider)),
                 catalogObjectsDictionary,
                new OracleQueryParameter {Name = "@rootObject", Type = OracleDbType.Char, Value = Guid.Parse(rootObject)},
                new OracleQueryParameter { Name = "@parentId", Type = OracleDbType.Char, Value = Guid.Parse(parentId) });


            return catalogObjectsDictionary;
        }

        /// <summary>
        /// Goes through the private Query; rows become dictionary entries built by
        /// FromOracleDataReaderToDictionary.
        /// </summary>
        public Dictionary<Guid, CatalogObject> Query(string rootObject, ParameterizedQuery queryDefinition,
            CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text)
        {
            return Query(rootObject, queryDefinition,
                (dataReader, catalogObjects) => _objectBuilder.FromOracleDataReaderToDictionary(catalogObjects, dataReader, serializer, _configuration.Provider),
                serializer);
        }

        /// <summary>
        /// Same as Query except that entries are built by the AsLocal builder method, which also
        /// takes the development flag.
        /// </summary>
        public Dictionary<Guid, CatalogObject> QueryAsLocal(string rootObject, ParameterizedQuery queryDefinition,
            CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text)
        {
            return Query(rootObject, queryDefinition,
                (dataReader, catalogObjects) => _objectBuilder.FromOracleDataReaderToDictionaryAsLocal(catalogObjects, dataReader, serializer, _configuration.Provider, _configuration.Environment == EnvironmentType.Development),
                serializer);
        }

        /// <summary>
        /// Returns one tag per row for the ids of the given objects within the root.
        /// </summary>
        public List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetTags };

            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidList",
                        Value = BuildGuidListStructered(tree.Select(r => r.Id)).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject.ToString()
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, BuildListObjectTags);
        }

        /// <summary>
        /// Creates the history table first, then copies rows into it. Table and column names are
        /// spliced into the query texts with string.Format, while only the ids and root are bound.
        /// </summary>
        public void SaveHistory(List<Guid> keys, string filterColumn, string tableNameSource, string tableNameTarget, Guid rootObject)
        {
            try
            {
                CreateHistorytable(tableNameSource, tableNameTarget);

                var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidList",
                        Value = BuildGuidListStructered(keys).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject
                    }
                };

                var query = string.Format(_queryFacade.SaveHistory, tableNameTarget, tableNameSource, filterColumn);
                _dataAdapter.Value.ExecuteScalar(query, parameters.ToArray());
            }
            catch (Exception ex)
            {
                // Errors reuse CP002 with the root and the source table name in the message.
                throw new CatalogServiceException("CP002",
                    string.Format("Error creating history logs. RootObject {0}, table {1}.", rootObject, tableNameSource), ex);
            }
        }

        public void RemoveDeletedRecords()
        {
            try
            {
                // Upper bound on procedure runs; zero or a negative value means the procedure
                // never runs.
                var maxExecutionCycles = _configuration.MaxCleaningExecutionCycles;

                // One command object is reused for every run of the loop.
                var command = new OracleCommand
                {
                    Type = CommandType.StoredProcedure,
                    Text = GetStoredProcedure("CleanCatalog")
                };

                // Execute the same Stored Procedure while it returns true
                for (var i = 0; i < maxExecutionCycles; i++)
                {
                    // Each run reads the first column of the first row as a bool; false stops the
                    // loop before the limit.
                    var ret = _dataAdapter.Value.ExecuteBatch(command, (dataReader) => {
                        dataReader.Read();
                        return dataReader.GetBoolean(0);
                    });

                    if (!ret) break;
                }

            }
            catch (Exception ex)
            {
                // The message names the procedure resolved for the current deployment.
                throw new CatalogServiceException("CP006",
                    "Error deleting catalog objects. Error executing Stored procedure '" +
                    GetStoredProcedure("CleanCatalog")+"'.", ex);
            }
        }

        /// <summary>
        /// Callers add one to this value to get the id for their next write. Convert.ToInt32 turns
        /// a null scalar into 0; no exception wrapping happens here.
        /// </summary>
        public int GetCurrentChangeSetId(Guid rootObject)
        {
            return Convert.ToInt32(_dataAdapter.Value.ExecuteScalar(_queryFacade.GetChangesetForRoot, new OracleQueryParameter { Name = "rootObject", Type = OracleDbType.Char, Value = rootObject }));
        }

        public List<CatalogObject> GetCatalogConflicts(string rootObject, List<Guid> objects, int clientChangeSetId)
        {
            // The ids are turned into quoted literals joined by commas, e.g. "'id1','id2'", and
            // formatted into the conflicts query text; an empty list formats an empty string into
            // it.
            var inQueryGuids = objects.Select(guid => "'" + guid.ToString() + "'").ToArray();
            var inQueryGuidsAggregated = String.Join(",", inQueryGuids);

            var objectTree = new List<CatalogObject>();

            var parameters = new OracleQueryParameter[]{
                new OracleQueryParameter { Name = "rootObject", Type = OracleDbType.Char, Value = Guid.Parse(rootObject) },
                new OracleQueryParameter { Name = "changeSetId", Type = OracleDbType.Int32, Value = clientChangeSetId }
            };

            try
            {
                // Rows become content-only objects via BuildObjectsContent; failures become CP004.
                _dataAdapter.Value.ExecuteQuery(String.Format(_queryFacade.GetCatalogConflicts, inQueryGuidsAggregated), (Action<IDataReader, List<CatalogObject>>)BuildObjectsContent, objectTree, parameters);
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP004", string.Format("Error retrieving catalog conflicts. RootObject: {0}.", rootObject), ex);
            }

            return objectTree;
        }

        #endregion

        #region Refs

        /// <summary>
        /// Removal sets deleted = 1 for the root in the catalog, index, tag and reference tables
        /// rather than removing rows. On premises the three override tables are flagged the same
        /// way. Nothing is caught, so errors reach the caller unwrapped.
        /// </summary>
        public void DeleteWorkspace(Guid workspaceId)
        {
            // This queries delete the workspace from the catalog
            _dataAdapter.Value.ExecuteSqlSentence(
                    @"UPDATE BABIZAGICATALOG SET deleted = 1 WHERE rootObject = @rootObject ;
                    UPDATE BACATALOGINDEXEDOBJECTS SET deleted = 1 WHERE rootObject = @rootObject ; 
                    UPDATE BATAGVALUE SET deleted = 1 WHERE rootObject = @rootObject ;
                    UPDATE BACATALOGREFERENCE SET deleted = 1 WHERE rootObject = @rootObject ;",
                    new OracleQueryParameter {Name = "rootObject", Type = OracleDbType.Char, Value = workspaceId });
            
            // This queries delete the workspace from the overrides
            if (_configuration.IsOnPremises)
            {
                _dataAdapter.Value.ExecuteSqlSentence(
                    @"UPDATE BAOVERRIDE SET deleted = 1 WHERE rootObject = @rootObject ;
                        UPDATE BAOVERRIDETAGVALUE SET deleted = 1 WHERE rootObject = @rootObject ;
                        UPDATE BAOVERRIDEREFERENCE SET deleted = 1 WHERE rootObject = @rootObject ;",
                    new OracleQueryParameter { Name = "rootObject", Type = OracleDbType.Char, Value = workspaceId });
            }
        }

        /// <summary>
        /// Saves the references.
        /// </summary>
        /// <param name="referencestable">The references table.</param>
        /// <param name="contenttable">The content table.</param>
        /// <param name="rootObject">the workspace</param>
        public void SaveReferences(DataTable referencestable, DataTable contenttable, string rootObject)
        {
            try
            {
                // Both DataTables are converted into user-defined type arrays; their column names
                // must match those read in BuildReferences and BuildContents.
                var parameters = new List<OracleQueryParameter>
                {
                   
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@ReferencesList",
                        Value = BuildReferences(referencestable).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAREFERENCETYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@ContentList",
                        Value = BuildContents(contenttable).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BACONTENTTYPELIST"
                    }
                };

                // On premises the procedure also gets an override flag that is true only in
                // Development.
                if (_configuration.IsOnPremises)
                {
                    parameters.Add(new OracleQueryParameter
                    {
                        Type = OracleDbType.Int16,
                        Name = "@IsOverride",
                        Value = _configuration.Environment == EnvironmentType.Development
                    });
                }

                var comand = new OracleCommand
                {
                    Type = CommandType.StoredProcedure,
                    Text = GetStoredProcedure("UpdateRefsAndContents"),
                    Parameters = parameters
                };

                _dataAdapter.Value.ExecuteBatch(comand);
            }
            catch (Exception ex)
            {
                // Failures become CP007 with the root in the message.
                throw new CatalogServiceException("CP007",
                    string.Format("Error saving references. RootObject: {0}.", rootObject), ex);
            }
        }

        /// <summary>
        /// Returns references for the listed objects within the root, each carrying a name that is
        /// null when the column is NULL.
        /// </summary>
        public List<CatalogReference> GetReferencesWithObjName(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetReferencesWithObjName };
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@guidList",
                        Value = BuildGuidListStructered(objectIdList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@rootObject",
                        Value = rootObject.ToString()
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, BuildListReferencesWithObjName);
        }

        /// <summary>
        /// The id list is bound twice under numbered names, one per place the query uses it.
        /// </summary>
        public List<CatalogReference> GetExternalReferences(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetExternalReferences };
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@guidList1",
                        Value = BuildGuidListStructered(objectIdList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@guidList2",
                        Value = BuildGuidListStructered(objectIdList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@rootObject",
                        Value = rootObject.ToString()
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, BuildListExternalObjectReferences);
        }

        /// <summary>
        /// Same binding as GetExternalReferences, but rows are built as object headers instead of
        /// references.
        /// </summary>
        public List<CatalogObject> GetExternalObjectReferences(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetExternalObjectReferences };
            var parameters = new List<OracleQueryParameter>
                {
                        new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@guidList1",
                        Value = BuildGuidListStructered(objectIdList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                       new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@guidList2",
                        Value = BuildGuidListStructered(objectIdList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@rootObject",
                        Value = rootObject.ToString()
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
            {
                return _objectBuilder.BuildHeaderFromDataReader(reader, _configuration.Environment == EnvironmentType.Development);
            });
        }

        /// <summary>
        /// Gets the object references.
        /// </summary>
        /// <param name="objectIdList">The object identifier list.</param>
        /// <param name="rootObject">The root object.</param>
        /// <returns></returns>
        public List<CatalogObject> GetObjectReferences(IEnumerable<Guid> objectIdList, Guid rootObject)
        {
            // Same shape as GetExternalObjectReferences, running the GetObjectReferences text.
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetObjectReferences };
            var parameters = new List<OracleQueryParameter>
                { 
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@guidList1",
                        Value = BuildGuidListStructered(objectIdList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@guidList2",
                        Value = BuildGuidListStructered(objectIdList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@rootObject",
                        Value = rootObject.ToString()
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
            {
                return _objectBuilder.BuildHeaderFromDataReader(reader, _configuration.Environment == EnvironmentType.Development);
            });
        }

        #endregion

        /// <summary>
        /// The list is bound on both sides of the root parameter under two names. Returns true only
        /// when the first column of the first row is not NULL and above zero; an empty result or
        /// NULL gives false.
        /// </summary>
        public bool CanBeDeleted(List<Guid> guidList, Guid rootObject)
        {

            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.CanBeDeleted };
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidObjects1",
                        Value = BuildGuidListStructered(guidList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject.ToString()
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidObjects2",
                        Value = BuildGuidListStructered(guidList).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    }
                };

            command.Parameters = parameters;
            return _dataAdapter.Value.ExecuteBatch(command, (IDataReader reader) =>
            {
                if (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                    {
                        return Convert.ToInt32(reader[0]) > 0;
                    }
                    else return false;
                }
                return false;
            });
        }

        /// <summary>
        /// Each parent with its children is flattened into parent/child pairs for the query; the
        /// result maps each returned parent to whether its reference count is above zero.
        /// </summary>
        public Dictionary<Guid, bool> ValidateReferences(Dictionary<Guid, List<Guid>> dependencyGuids, Guid rootObject)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.ValidateReferences };
            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidObjects",
                        Value = BuildComposedGuidListStructered(dependencyGuids).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BACOMPOSEDGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject.ToString()
                    }
                };
            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, BuildReferencesValidation);
        }

        /// <summary>
        /// Returns an ExpandoObject with Objects, Tags and Indexes. Objects holds the sequence
        /// exactly as passed, while the two lookups share one materialized list so a lazy sequence
        /// is enumerated once for them.
        /// </summary>
        public object LoadCatalogDependencies(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            dynamic result = new ExpandoObject();
            result.Objects = tree;

            var objs = tree as IList<CatalogObject> ?? tree.ToList();

            result.Tags = GetObjectTags(objs, rootObject);
            result.Indexes = GetObjectIndexes(objs, rootObject);

            return result;
        }

        /// <summary>
        /// Indexes for the given objects, with the id list bound twice and the root as a Guid.
        /// </summary>
        private List<CatalogObject.Index> GetObjectIndexes(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            var command = new OracleCommand { Type = CommandType.Text, Text = _queryFacade.GetIndexes };

            var parameters = new List<OracleQueryParameter>
                {
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidList1",
                        Value = BuildGuidListStructered(tree.Select(r => r.Id)).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Array,
                        Name = "@GuidList2",
                        Value = BuildGuidListStructered(tree.Select(r => r.Id)).ToArray(),
                        UdtTypeName = _builder.Value.UserID+".BAGUIDLISTTYPELIST"
                    },
                    new OracleQueryParameter
                    {
                        Type = OracleDbType.Char,
                        Name = "@RootObject",
                        Value = rootObject
                    }
                };

            command.Parameters = parameters;

            return _dataAdapter.Value.ExecuteBatch(command, BuildListObjectIndexes);
        }

        #region Private Methods

        private void CheckGetObjectTreeParameters(string rootObject, int lastChangeSetId)
        {
            // The null check runs first so null gets ArgumentNullException rather than the
            // empty-string error.
            if (rootObject == null)
            {
                throw new ArgumentNullException("rootObject invalid.");
            }
            if (string.IsNullOrEmpty(rootObject))
            {
                throw new ApplicationException("rootObject cannot be null or empty");
            }
            // Zero passes; only negative values are rejected.
            if (lastChangeSetId < 0)
            {
                throw new ApplicationException("lastChangeSetId must be positive");
            }
        }

        /// <summary>
        /// This and the following private methods adapt builder calls to the (reader, target)
        /// callback shape ExecuteQuery expects, passing the development flag or provider where the
        /// builder needs them.
        /// </summary>
        private void BuildCatalogTree(IDataReader reader, Dictionary<Guid, CatalogObject> catalogObjectsDictionary)
        {
            _objectBuilder.BuildHeaderFromDataReaderToDictionary(reader, catalogObjectsDictionary, _configuration.Environment == EnvironmentType.Development);
        }

        private void BuildHeaderFromDataReader(IDataReader reader, List<CatalogObject> objectList)
        {
            objectList.AddRange(_objectBuilder.BuildHeaderFromDataReader(reader, _configuration.Environment == EnvironmentType.Development));
        }

        private void BuildTagValueTree(IDataReader reader, Dictionary<Guid, CatalogObject> catalogObjectsDictionary)
        {
            _objectBuilder.BuildTagFromOracleDataReader(reader, catalogObjectsDictionary);
        }

        private void BuildIndexedTree(IDataReader reader, Dictionary<Guid, CatalogObject> catalogObjectsDictionary)
        {
            _objectBuilder.BuilIndexFromOracleDataReader(reader, catalogObjectsDictionary);
        }

        private void BuildObjectsContent(IDataReader reader, List<CatalogObject> objectList)
        {
            _objectBuilder.FromOracleDataReaderJustContent(objectList, reader, _configuration.Provider);
        }

        private void BuildObjects(IDataReader reader, List<CatalogObject> objectList)
        {
            _objectBuilder.FromOracleDataReader(reader, objectList, CatalogObjectBuilder.ContentTypeSerializer.ByteArray, _configuration.Provider);
        }

        private void CreateHistorytable(string tableNameSource, string tableNameTarget)
        {
            // Target and source table names are formatted into the create text; this runs before
            // every history copy.
            var querytoCreatetable = string.Format(_queryFacade.CreateHistoryTable, tableNameTarget, tableNameSource);
            _dataAdapter.Value.ExecuteScalar(querytoCreatetable);
        }

        /// <summary>
        /// One GuidSet per id in input order, holding the default 36-character guid string;
        /// duplicates are kept.
        /// </summary>
        private List<UDTtypes.GuidSet> BuildGuidListStructered(IEnumerable<Guid> objectsToDelete)
        {
            var guids = new List<UDTtypes.GuidSet>();
            foreach (var objeto in objectsToDelete)
            {
                var guid = new UDTtypes.GuidSet
                {
                    GuidObject = objeto.ToString()
                };
                guids.Add(guid);
            }

            return guids;
        }

        /// <summary>
        /// Example: {P: [A, B], Q: []} gives the pairs (P, A) and (P, B); Q adds nothing because it
        /// has no children.
        /// </summary>
        private List<UDTtypes.ComposedGuidSet> BuildComposedGuidListStructered(
            Dictionary<Guid, List<Guid>> composedGuids)
        {
            var guids = new List<UDTtypes.ComposedGuidSet>();
            foreach (var objeto in composedGuids)
            {
                foreach (var child in objeto.Value)
                {
                    var guid = new UDTtypes.ComposedGuidSet
                    {
                        GuidParent = objeto.Key.ToString(),
                        GuidChild = child.ToString()
                    };
                    guids.Add(guid);
                }
            }
            return guids;
        }

        /// <summary>
        /// Strings are copied as they are, one StringSet each, nulls included.
        /// </summary>
        private List<UDTtypes.StringSet> BuildStringListStructered(IEnumerable<string> objects)
        {
            var strings = new List<UDTtypes.StringSet>();
            foreach (var objeto in objects)
            {
                var str = new UDTtypes.StringSet
                {
                    StringObject = objeto
                };
                strings.Add(str);
            }

            return strings;
        }

        /// <summary>
        /// Converts parameters first, because the rewrite may rename them and the renamed list is
        /// what gets bound. The rewritten SQL is stored back into queryDefinition, so the caller's
        /// object changes.
        /// </summary>
        private Dictionary<Guid, CatalogObject> Query(string rootObject, ParameterizedQuery queryDefinition, Action<IDataReader, Dictionary<Guid, CatalogObject>> buildOperation,CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text)
        {
            try
            {
                var catalogObjectsDictionary = new Dictionary<Guid, CatalogObject>();
                var parameters = ConvertQueryParamsToOracleParams(queryDefinition.Parameters, rootObject);
                queryDefinition.Sql = ReplaceQueryParameters(queryDefinition.Sql, parameters);

                _dataAdapter.Value.ExecuteQuery(queryDefinition.Sql, buildOperation, catalogObjectsDictionary, parameters.ToArray());
                return catalogObjectsDictionary;
            }
            catch (OracleException ex)
            {
                // Only OracleException is handled: it is logged and replaced by a
                // CatalogCQLException quoting the CQL text, without the original as inner
                // exception. Other exceptions propagate unchanged.
                Logger.WriteError(ex); 
                throw new CatalogCQLException(string.Format("Error parsing CQL: '{0}'.", queryDefinition.Cql),
                    string.Empty);
            }
        }

        private OracleQueryParameter ValidateParameters(DatabaseQueryParameter parameter, string rootObject)
        {
            // Copies name and value and maps the SqlDbType through TypeConvertor.
            var param = new OracleQueryParameter
                    {                         
                        Name = parameter.Name,
                        Type = TypeConvertor.ToOracleDbType(parameter.Type),
                        Value = parameter.Value
                    };
            // A Structured parameter typed "SystemMetaData" must hold a List<CatalogObject>; it is
            // turned into catalog rows with the catalog array type, and the cast throws otherwise.
            if((parameter.Type == SqlDbType.Structured) && (parameter.TypeName == "SystemMetaData"))
            {
                int changeset;
                // BuildChangeSetList reads the current changeset id for the root and stamps each
                // row with that id plus one; the id it reports is not used further.
                param.Value = BuildChangeSetList((List<CatalogObject>)parameter.Value, rootObject,out changeset).ToArray();
                param.UdtTypeName = _builder.Value.UserID+".BABIZAGICATALOGTYPELIST";
            }

            return param;
        }

        private List<OracleQueryParameter> ConvertQueryParamsToOracleParams(List<DatabaseQueryParameter> parameters, string rootObject)
        {
            // Order is kept, which matters because "?" markers bind to parameters by position.
            return parameters.Select(parameter => ValidateParameters(parameter, rootObject)).ToList();
        }

        /// <summary>
        /// Reads the first three columns as guid strings in column order and passes them to
        /// CatalogReference in that same order.
        /// </summary>
        private List<CatalogReference> BuildListExternalObjectReferences(IDataReader reader)
        {
            var references = new List<CatalogReference>();
            while (reader.Read())
            {
                var reference = new CatalogReference(Guid.Parse(reader.GetString(0)), Guid.Parse(reader.GetString(1)),
                    Guid.Parse(reader.GetString(2)));
                references.Add(reference);
            }
            return references;
        }

        private List<CatalogReference> BuildListReferencesWithObjName(IDataReader reader)
        {
            var references = new List<CatalogReference>();
            while (reader.Read())
            {
                var reference = new CatalogReference(Guid.Parse(reader.GetString(0)), Guid.Parse(reader.GetString(1)),
                    Guid.Parse(reader.GetString(2)))
                {
                    // The fourth column is optional and maps to a null name when NULL.
                    ObjName = reader.IsDBNull(3) ? null : reader.GetString(3)
                };

                references.Add(reference);
            }
            return references;
        }

        private List<CatalogObject.Tag> BuildListObjectTags(IDataReader reader)
        {
            // Ordinals are resolved by name once before the loop and then used for every row.
            var tagTypeColumn = reader.GetOrdinal(TAGTYPE_COLUMN);
            var taggedObjectColumn = reader.GetOrdinal(TAGGEDOBJECT_COLUMN);
            var tagNameColumn = reader.GetOrdinal(TAGNAME_COLUMN);
            var valueColumn = reader.GetOrdinal(VALUE_COLUMN);

            var tags = new List<CatalogObject.Tag>();
            while (reader.Read())
            {
                var tag = new CatalogObject.Tag
                {
                    Type = Guid.Parse(reader.GetString(tagTypeColumn)),
                    ObjectId = Guid.Parse(reader.GetString(taggedObjectColumn)),
                    Name = reader.GetString(tagNameColumn),
                    Value = reader.GetString(valueColumn)
                };
                tags.Add(tag);
            }
            return tags;
        }

        private List<DeploymentObject> BuildDeploymentObjects(IDataReader reader)
        {
            var objects = new List<DeploymentObject>();

            // Resolved once by column name, so the query's column order does not matter.
            var guidObjectColumn = reader.GetOrdinal(GUID_OBJECT);
            var metadataStateColumn = reader.GetOrdinal(METADATA_STATE);
            var develChangesetIdColumn = reader.GetOrdinal(DEV_CHANGESET_ID);
            var prodChangesetIdColumn = reader.GetOrdinal(PROD_CHANGESET_ID);

            while (reader.Read())
            {
                // Convert.ToInt32 on the raw values accepts whichever numeric type the provider
                // returns for these columns.
                var tag = new DeploymentObject(
                    Guid.Parse(reader.GetString(guidObjectColumn)),
                    Convert.ToInt32(reader[metadataStateColumn]),
                    Convert.ToInt32(reader[develChangesetIdColumn]),
                    Convert.ToInt32(reader[prodChangesetIdColumn])
                    );
                objects.Add(tag);
            }
            return objects;
        }

        private List<CatalogObject.Index> BuildListObjectIndexes(IDataReader reader)
        {
            var nameColumn = reader.GetOrdinal(NAME_COLUMN);
            var sourceGuidColumn = reader.GetOrdinal(SOURCEGUID_COLUMN);
            var targetGuidColumn = reader.GetOrdinal(TARGETGUID_COLUMN);

            var indexes = new List<CatalogObject.Index>();
            while (reader.Read())
            {
                // Each row links the index name to its source guid and to the indexed object,
                // taken from the target column.
                var index = new CatalogObject.Index
                {
                    Name = reader.GetString(nameColumn),
                    Source = Guid.Parse(reader.GetString(sourceGuidColumn)),
                    ObjectId = Guid.Parse(reader.GetString(targetGuidColumn))
                };
                indexes.Add(index);
            }
            return indexes;
        }

        private Dictionary<Guid, bool> BuildReferencesValidation(IDataReader reader)
        {
            var guidIndexColumn = reader.GetOrdinal(GUID_PARENT);
            var hasReferenceIndexColumn = reader.GetOrdinal(HAS_REFERENCE);

            var canBeDeleted = new Dictionary<Guid, bool>();
            while (reader.Read())
            {
                // Dictionary.Add throws on a repeated key, so the query must return one row per
                // parent guid; true means a count above zero.
                canBeDeleted.Add(Guid.Parse(reader.GetString(guidIndexColumn)),
                    Convert.ToInt32(reader[hasReferenceIndexColumn]) > 0);
            }

            return canBeDeleted;
        }

        /// <summary>
        /// Maps a logical procedure name to the on-premises or the standard name.
        /// UpdateContentResolved yields null outside on-premises, and unknown names yield an empty
        /// string.
        /// </summary>
        private string GetStoredProcedure(string name)
        {
            switch (name)
            {
                case "PrirenorCatalogMerge":
                    return _configuration.IsOnPremises ? StoredProceduresOnPremises.PrirenorCatalogMerge : StoredProcedures.PrirenorCatalogMerge;
                case "CleanCatalog":
                    return _configuration.IsOnPremises ? StoredProceduresOnPremises.CleanCatalog : StoredProcedures.CleanCatalog;
                case "UpdateRefsAndContents":
                    return _configuration.IsOnPremises ? StoredProceduresOnPremises.UpdateRefsAndContents : StoredProcedures.UpdateRefsAndContents;
                case "UpdateContentResolved":
                    return _configuration.IsOnPremises ? StoredProceduresOnPremises.UpdateContentResolved : null;
                case "PrirenorMarkMetadata":
                    return _configuration.IsOnPremises ? StoredProceduresOnPremises.PrirenorMarkMetadata : StoredProcedures.PrirenorMarkMetadata;
                default:
                    return String.Empty;
            }
        }

        #region Private Methods Parsing Objects To Oracle UDTtypes

        private List<UDTtypes.PrirenorCatalog> BuildChangeSetList(IEnumerable<CatalogObject> data, string rootObject, out int changeSetId)
        {
            // Every row built here shares this id, the current id for the root plus one.
            changeSetId = GetCurrentChangeSetId(Guid.Parse(rootObject)) + 1;
            var dtSemilla = new List<UDTtypes.PrirenorCatalog>();

            foreach (var dr in data)
            {
                var registro = new UDTtypes.PrirenorCatalog();

                registro.GuidObject = dr.Id.ToString();
                registro.ModifiedByUser = dr.ModifiedByUser;
                // Content bytes and their format code are always filled, along with id, user,
                // root, date and changeset.
                registro.ObjContentResolved = _objectBuilder.GetBytesFromContent(dr.Content, _configuration.Provider);
                registro.ContentFormat = (short)_objectBuilder.GetContentPersistenceFormatForContent(dr.Content);
                // Local server time, taken anew for each row.
                registro.ModifiedDate = DateTime.Now;
                registro.RootObject = rootObject;
                registro.ChangeSetId = changeSetId;
                // The update-content flag travels as 1 or 0.
                registro.UpdateContent = (short)(dr.UpdateContent ? 1 : 0);

                // A content-only update leaves parent, name, type and flags at their defaults;
                // otherwise header fields are filled.
                if (!dr.UpdateContent)
                {
                    registro.GuidObjectParent = dr.ParentId==null ? null : dr.ParentId.Value.ToString();
                    // A null name becomes "deleted", a null type id 0, and a DeployOnParent that
                    // is null or false becomes 0.
                    registro.ObjName = dr.Name ?? "deleted";
                    registro.ObjType = dr.TypeId ?? 0;
                    registro.ObjTypeName = dr.Type;
                    registro.DeployOnParent = (short)(dr.DeployOnParent.HasValue ? dr.DeployOnParent.Value ? 1 : 0 : 0);
                    registro.Deleted = (short)(dr.Deleted ? 1 : 0);
                }

                dtSemilla.Add(registro);
            }

            return dtSemilla;
        }

        private List<UDTtypes.Content> BuildContentResolvedList(IEnumerable<CatalogObject> data, string rootObject, out int changeSetId)
        {
            // Like BuildChangeSetList, reads the current id and adds one; all rows carry only
            // root, id, resolved content and the expanded-content removal flag.
            changeSetId = GetCurrentChangeSetId(Guid.Parse(rootObject)) + 1;
            var dtSemilla = new List<UDTtypes.Content>();

            foreach (var dr in data)
            {

                var registro = new UDTtypes.Content();

                registro.RootObject = rootObject;
                registro.GuidObject = dr.Id.ToString();
                registro.ObjContentResolved = _objectBuilder.GetBytesFromContent(dr.Content, _configuration.Provider);
                registro.RemoveExpandedContent = (short)(dr.RemoveExpandedContent ? 1 : 0);

                dtSemilla.Add(registro);
            }
            return dtSemilla;
        }

        private List<UDTtypes.TagValue> BuildTagsDataTable(IEnumerable<CatalogObject> data, string rootObject)
        {
            // Objects with null Tags are skipped; every tag of the others becomes one row tied to
            // the owning object's id.
            var dtSemilla = new List<UDTtypes.TagValue>();

            foreach (var dr in data)
            {
                if (dr.Tags != null)
                {
                    foreach (var tag in dr.Tags)
                    {
                        var registro = new UDTtypes.TagValue();

                        registro.RootObject = rootObject;
                        registro.TagType = tag.Type.ToString();
                        registro.TagName = tag.Name;
                        registro.TaggedObject = dr.Id.ToString();
                        registro.Value = tag.Value;

                        dtSemilla.Add(registro);
                    }
                }
            }

            return dtSemilla;
        }

        private List<UDTtypes.CatalogIndexedObjects> BuildIndexesDataTable(IEnumerable<CatalogObject> data, string rootObject)
        {
            // Objects with null IndexedBy are skipped; each entry makes one row with the entry's
            // source and the owning object as target.
            var dtSemilla = new List<UDTtypes.CatalogIndexedObjects>();

            foreach (var dr in data)
            {
                if (dr.IndexedBy != null)
                {
                    foreach (var ind in dr.IndexedBy)
                    {
                        var registro =new UDTtypes.CatalogIndexedObjects();

                        registro.RootObject = rootObject;
                        registro.Name = ind.Name;
                        registro.SourceGuid = ind.Source.ToString();
                        registro.TargetGuid = dr.Id.ToString();
                        dtSemilla.Add(registro);

                    }
                }
            }

            return dtSemilla;
        }

        private List<UDTtypes.Reference> BuildReferences(DataTable data)
        {
            var references = new List<UDTtypes.Reference>();

            // Values are copied with ToString; DBNull.ToString gives an empty string, so NULL
            // cells arrive as empty strings.
            foreach (DataRow dr in data.Rows)
            {
                var registro = new UDTtypes.Reference();

                registro.RootObject = dr["rootObject"].ToString();
                registro.GuidPointer = dr[GUIDPOINTER_COLUMN].ToString();
                registro.GuidObjectRef = dr[GUIDOBJECTREF_COLUMN].ToString();
                registro.GuidObjectTarget = dr[GUIDOBJECTTARGET_COLUMN].ToString();

                references.Add(registro);
            }
            return references;
        }

        private List<UDTtypes.Content> BuildContents(DataTable data)
        {
            var references = new List<UDTtypes.Content>();

            foreach (DataRow dr in data.Rows)
            {
                var registro = new UDTtypes.Content();

                registro.RootObject = dr["rootObject"].ToString();
                registro.GuidObject = dr[GUID_OBJECT].ToString();
                // NULL content becomes null; any other value is cast to byte[], which throws for
                // other types.
                registro.ObjContentExpanded = (dr["objContent"] == DBNull.Value ? null: (byte[])(dr["objContent"]));

                references.Add(registro);
            }
            return references;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Save a changeset of a Client in server to take its information.
        /// </summary>
        /// <param name="machineName">Machine name</param>
        /// <param name="changeSetId">Changeset of the machine</param>
        public void SaveChangesetSyncForClient(string machineName, int changeSetId)
        {
            // Upsert keyed by machine name: an existing row gets the new value, otherwise one is
            // inserted. The changeset id is bound and stored as text.
            try
            {
                var query = @"MERGE INTO BIZAGIINFO USING (select null from dual) ON (BAInfo = :machineName) WHEN MATCHED THEN UPDATE SET BAValue = :changeSetId WHEN NOT MATCHED THEN INSERT (BAInfo, BAVAlue) VALUES (:machineName, :changeSetId)";
                _dataAdapter.Value.ExecuteScalar(query,
                    new OracleQueryParameter { Type = OracleDbType.Char, Name = "@machineName", Value = machineName },
                    new OracleQueryParameter { Type = OracleDbType.Char, Name = "@changeSetId", Value = changeSetId.ToString() });
            }
            catch (Exception ex)
            {
                throw new CatalogServiceException("CP008",
                    string.Format("Error updating changeset sync mark"), ex);
            }
        }

        /// <summary>
        /// Verify the changeset with the persisted one
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="changeSetId"></param>
        /// <returns>true, correct changeset version. False, can't send changes, obsolete cahngeset of client refreshing must be done.</returns>
        public bool IsChangesetValidForClient(string machineName, int changeSetId)
        {
            try
            {
                // Compares the stored text with the id's string form, e.g. 42 matches "42".
                const string query = @"SELECT COUNT(1) FROM BIZAGIINFO WHERE BAInfo = :machineName AND BAValue = :changeSetId";
                var returned = Convert.ToInt32(_dataAdapter.Value.ExecuteScalar(query,
                                    new OracleQueryParameter { Type = OracleDbType.Char, Name = "@machineName", Value = machineName },
                                    new OracleQueryParameter { Type = OracleDbType.Char, Name = "@changeSetId", Value = changeSetId.ToString() }));
                // If there is a register in the table
                if (returned == 1)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                // Failures become CP009, a code MarkMetadata also uses.
                throw new CatalogServiceException("CP009",
                    string.Format("Error validating changeset sync mark"), ex);
            }
        }
        #endregion

        #endregion
    }


}
