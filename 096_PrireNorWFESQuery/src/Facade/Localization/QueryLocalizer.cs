/*
 * Runs a query and rewrites its result so that entity attribute values, workflow class names and
 * task names appear in the user's UI culture. LocalizeQuery sets the order. The analyzer lists the
 * columns to localize and may add key columns, then the facade runs the query, and work-item
 * entity parameters add further entries. Next, each row's key is turned into localized text
 * through the builder. Finally, columns added only for lookup have their output-order property set
 * to zero. The LocalizedParam list is the state these steps share, and
 * LocalizeDisplayAttribWhenXPathEndsInParameterEntity may change an entry's AttributeName while
 * rows are processed.
 */
namespace PrireNor.WFES.Query.Facade.Localization
{
    using PrireNor.Defs;
    using PrireNor.Defs.QueryEngine;
    using PrireNor.EntityManager;
    using PrireNor.EntityManager.DA;
    using Prirenor.Metadata.Cache.Attributes;
    using PrireNor.Web.Interfaces.QueryEngine;
    using PrireNor.Web.Interfaces.QueryEngine.Model;
    using PrireNor.Web.Interfaces.QueryEngine.Result;
    using PrireNor.WFES.Query;
    using PrireNor.WFES.Query.Engine;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Interfaces.Entities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Authentication;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class QueryLocalizer : IQueryLocalizer
    {
        public QueryResultsHandler LocalizeQuery(
            IInternalQueryFacade queryFacade,
            CCredential credential,
            IQueryDefinition definition,
            CultureInformation culture,
            ILocalizationAnalyzer analizer,
            IEntityResolver resolver,
            ILocalizationBuilder builder,         
            CultureInformation? cultureIn = null
            )
        {
            // Analysis runs before execution because the analyzers append the key and attribute
            // columns the later steps look up.
            var localizedParams = analizer.AnalizeQueryDefinition(definition, resolver, builder);

            // Culture and cultureIn go to the facade unchanged; the localization steps use only
            // culture.CurrentUiCulture.
            QueryResultsHandler results = queryFacade.ExecuteQuery(credential, definition, culture, cultureIn);

            // The same list instance comes back, possibly with entity-parameter entries appended.
            localizedParams = this.addEntityLocalizedResults(localizedParams, results);

            results = LocalizeResults(results, culture, localizedParams, builder);


            // This runs last, once the key columns have been read. It does not drop columns from
            // the tables; it only changes metadata and the output-order property.
            results = RemoveExtraColumns(results, localizedParams);

            return results;
        }

        /// <summary>
        /// Determines if an attribute is localizable or not.
        /// </summary>
        /// <param name="attribGuid">The guid of the attribute to find.</param>
        /// <returns></returns>
        private static bool attribIsLocalizable(string attribGuid)
        {
            // The attribute cache is resolved through the global service locator on every call.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributesCache>.Service.IsAttribLocalizable(attribGuid);
        }

        /// <summary>
        /// Adds entries only when WIQuery's exact runtime type is CWorkItemQuery; subclasses fail
        /// the GetType comparison. Each entity parameter with a non-empty attribute id whose
        /// attribute belongs to a plain entity and is localizable gets an entry. That entry uses
        /// the parameter key as both key and localized column, removes nothing, and carries a map
        /// from entity GUID to attribute value.
        /// </summary>
        private List<LocalizedParam> addEntityLocalizedResults(List<LocalizedParam> localizedParams, QueryResultsHandler results)
        {
            if (results.WIQuery != null && results.WIQuery.GetType() == typeof(CWorkItemQuery))
            {
                foreach (System.Collections.DictionaryEntry param in ((CBaseQuery)results.WIQuery).EntityParams)
                {
                    string xpath = param.Key.ToString();
                    string attributeId = ((CQueryParam)param.Value).AttributeId;

                    // A non-numeric attribute id would make int.Parse throw.
                    if (attributeId != string.Empty) //Select attribute not in array of entity params attributes.
                    {
                        int id = int.Parse(attributeId);
                        // The cached attribute row supplies the attribute name, its owning entity
                        // id and its GUID used in the localizable check.
                        DataRow attribute = CAttributeDA.GetAttributeRowInCache(id);
                        string attributeName = attribute["attribName"].ToString();
                        var entity = CEntityManager.GetEntity(Convert.ToInt32(attribute["idEnt"]));

                        if (entity.Type == EntityType.Entity && attribIsLocalizable(attribute["guidAttrib"].ToString()))
                        {
                            var entityList = entity.GetEntityList();
                            Dictionary<string, string> entityParamDic = new Dictionary<string, string>();

                            foreach(CEntity entityElement in entityList)
                            {
                                //The Distinct() method doesn't work in this structure.
                                if (!entityParamDic.ContainsKey(entityElement.GUID.ToString()))
                                {
                                    // When GUIDs repeat, the first value is kept. LocalizeRow
                                    // reads this map in reverse, turning a cell's display value
                                    // back into its GUID.
                                    entityParamDic.Add(entityElement.GUID.ToString(), entityElement.Attributes[attributeName].Value.ToString());
                                }
                            }

                            //Add entity element
                            localizedParams.Add(new LocalizedParam
                            {
                                XPathToLocalize = xpath,
                                XPathKey = xpath,
                                AttributeName = attributeName,
                                AttributeId = id,
                                RemoveKey = false,
                                RemoveXPath = false,
                                IsInternalParam = false,
                                EntityParamDic = entityParamDic
                            });
                        }
                    }
                }
            }

            return localizedParams;
        }

        /// <summary>
        /// Removes the extra columns.
        /// </summary>
        /// <param name="results">Query Results</param>
        /// <param name="localizedParams"></param>
        /// <returns></returns>
        private static QueryResultsHandler RemoveExtraColumns(QueryResultsHandler results, IEnumerable<LocalizedParam> localizedParams)
        {
            // Metadata entries are matched by Xpath with an exact, case-sensitive comparison.
            List<ResultColumnMetadata> columns = results.GetAllOutputColumns();

            foreach (LocalizedParam localizedParam in localizedParams)
            {
                // Remove Extra columns from final result
                if (localizedParam.RemoveKey)
                {
                    ResultColumnMetadata removeKey = columns.Find(col => string.Equals(col.Xpath, localizedParam.XPathKey));

                    if (removeKey != null)
                    {
                        columns.Remove(removeKey);

                        // Only the first table holding the column is touched. If that column lacks
                        // the output-order property, the loop still stops and nothing changes.
                        foreach (DataTable table in results.Data.Tables)
                        {
                            if (table.Columns[removeKey.ColumnName] != null)
                            {
                                DataColumn column = table.Columns[removeKey.ColumnName];

                                if (!column.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                                {
                                    break;
                                }

                                // The value is stored as a short zero.
                                column.ExtendedProperties[QueryConsts.OutputOrderProperty] = (short)0;
                                break;
                            }
                        }
                    }
                }

                // The localized column is handled the same way as the key column above.
                if (localizedParam.RemoveXPath)
                {
                    ResultColumnMetadata removeXpath = columns.Find(col => string.Equals(col.Xpath, localizedParam.XPathToLocalize));

                    if (removeXpath != null)
                    {
                        columns.Remove(removeXpath);

                        foreach (DataTable table in results.Data.Tables)
                        {
                            if (table.Columns[removeXpath.ColumnName] != null)
                            {
                                DataColumn column = table.Columns[removeXpath.ColumnName];

                                if (!column.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                                {
                                    break;
                                }

                                column.ExtendedProperties[QueryConsts.OutputOrderProperty] = (short)0;

                                break;
                            }
                        }
                    }
                }
            }

            return results;
        }

        #region Localize result methods

        /// <summary>
        /// Localizes the results.
        /// </summary>
        /// <param name="queryResults">The query results.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="localizedParams">The localized params.</param>
        /// <returns></returns>
        private QueryResultsHandler LocalizeResults(QueryResultsHandler results, CultureInformation culture, List<LocalizedParam> localizedParams, ILocalizationBuilder locationBuilder)
        {
            // Edits are made directly in the result DataSet, and the same handler is returned.
            var results2 = results.Data;

            // If the query doesn't have data returns the same
            foreach (DataTable table in results2.Tables)
            {
                // Every param is tried against every table. Non-internal params find columns
                // through result metadata and localize by attribute id and name. Internal params
                // look columns up by name and use the metadata-type overload, with AttributeId
                // cast to eMetadataType.
                foreach (var localizedParam in localizedParams)
                {
                    if (!localizedParam.IsInternalParam)
                    {
                        LocalizeRow(
                            table: table,
                            localizedParam: localizedParam,
                            culture: culture.CurrentUiCulture,

                             findColumnMethod: (dataTable, column) => FindDataColumn(results, dataTable, column),

                             localizeDataMethod: (key, param, info, defaultValue) => locationBuilder.Localize(key, param.AttributeId, param.AttributeName, culture.CurrentUiCulture, defaultValue)
                        );
                    }
                    else
                    {
                        this.LocalizeRow
                        (
                            table: table,
                            localizedParam: localizedParam,
                            culture: culture.CurrentUiCulture,

                            findColumnMethod: (dataTable, column) => dataTable.Columns[column],

                            localizeDataMethod: (key, param, info, defaultValue) => locationBuilder.Localize(key, (eMetadataType)param.AttributeId, param.AttributeName, culture.CurrentUiCulture, defaultValue)                          
                        );
                    }
                }
            }

            // Commits every cell edit so rows end up Unchanged. It also removes any rows left in
            // the Deleted state.
            results2.AcceptChanges();

            return results;
        }

        /// <summary>
        /// Lets LocalizeRow share one row loop between metadata-based and name-based column lookup.
        /// </summary>
        private delegate DataColumn FindColumnDelegate(DataTable table, string column);
        private delegate string LocalizeDataDelegate(object key, LocalizedParam localizedParam, CultureInfo culture, string defaultValue);

        private void LocalizeRow(
            DataTable table,
            LocalizedParam localizedParam,
            CultureInfo culture,
            FindColumnDelegate findColumnMethod,
            LocalizeDataDelegate localizeDataMethod)
        {
            // Key and localized column can be the same column, as with entity-parameter entries.
            // In that case each cell is replaced by its own localized text.
            DataColumn referenceColumn = findColumnMethod(table, localizedParam.XPathKey);
            DataColumn localizableColumn = findColumnMethod(table, localizedParam.XPathToLocalize);

            // Tables missing either column are skipped silently, which is expected since every
            // param is tried on every table.
            if (referenceColumn == null || localizableColumn == null)
            {
                return;
            }

            if (!localizedParam.IsInternalParam)
            {
                // Runs once per table for each param, and any change to AttributeName carries over
                // to later tables.
                LocalizeDisplayAttribWhenXPathEndsInParameterEntity(localizedParam);
            }

            foreach (DataRow row in table.Rows)
            {
                // Deleted rows are skipped because reading their current values throws.
                if (row.RowState.ToString() != DataRowState.Deleted.ToString()) 
                {
                    var objkey = row[referenceColumn];

                    if (!(objkey is DBNull))
                    {
                        Guid guid;

                        // A key that is not GUID text is looked up among the map's values. The
                        // first entry whose value equals the cell text supplies its GUID key
                        // instead.
                        if (!Guid.TryParse(objkey.ToString(), out guid))
                        {
                            foreach (KeyValuePair<String, String> item in localizedParam.EntityParamDic)
                            {
                                if (objkey.ToString() == item.Value)
                                {
                                    objkey = item.Key;
                                    break;
                                }
                            }
                        }

                        // Keys that still are not GUID text after the mapping leave the cell
                        // unchanged.
                        if (Guid.TryParse(objkey.ToString(), out guid))
                        {
                            // The current cell text is passed as the default value, so the builder
                            // can return it unchanged.
                            row[localizableColumn] = localizeDataMethod(objkey, localizedParam, culture, row[localizableColumn].ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the entity that owns the attribute. For plain entities with a display
        /// attribute, the check is whether AttributeId is that display attribute while the xpath's
        /// last segment names something else. If so, AttributeName is switched to the display
        /// attribute's name. For example, a param for "Order.Customer" carrying the id of the
        /// display attribute "Name" gets AttributeName "Name".
        /// </summary>
        public virtual void LocalizeDisplayAttribWhenXPathEndsInParameterEntity(LocalizedParam localizedParam)
        {
            // For internal params, AttributeId holds a metadata type such as 70 or 8, so
            // LocalizeRow does not call this for them.
            var idEnt = CEntityManagerMD.GetAttributeMD(localizedParam.AttributeId).IdEntity;
            var entityMD = CEntityManagerMD.GetEntityMD(idEnt);

            if (entityMD.Type == EntityType.Entity)
            {
                if (!String.IsNullOrEmpty(entityMD.DisplayAttrib))
                {
                    var xpathToLocalize = localizedParam.XPathToLocalize;
                    // "Order.Customer.Name" gives "Name", and an xpath with no dot is used whole.
                    var xpath = xpathToLocalize.Contains(".") ? xpathToLocalize.Substring(xpathToLocalize.LastIndexOf(".") + 1) : xpathToLocalize;

                    if (entityMD.Attributes[entityMD.DisplayAttrib].Id == localizedParam.AttributeId
                        && xpath != entityMD.DisplayAttrib)
                    {
                        localizedParam.AttributeName = entityMD.DisplayAttrib;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the data column.
        /// </summary>
        /// <param name="results">The query results.</param>
        /// <param name="table">The table.</param>
        /// <param name="columnToFind">The column to find.</param>
        /// <returns></returns>
        private static DataColumn FindDataColumn(QueryResultsHandler results, DataTable table, string columnToFind)
        {
            // The output column metadata is fetched again on every call, which means once per
            // param per table.
            List<ResultColumnMetadata> columns = results.GetAllOutputColumns();
            ResultColumnMetadata column = FindResultColumn(columnToFind, columns);

            if (column == null)
            {
                return null;
            }

            return table.Columns[column.ColumnName];
        }

        /// <summary>
        /// Returns the first metadata entry whose xpath, after alias stripping, matches ignoring
        /// case, or null.
        /// </summary>
        private static ResultColumnMetadata FindResultColumn(string columnToFind, IEnumerable<ResultColumnMetadata> columns)
        {
            foreach (var column in columns)
            {
                if (string.Equals(GetXPathFromOldQueryEngine(column.Xpath), columnToFind, StringComparison.InvariantCultureIgnoreCase))
                {
                    return column;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the xpath from the old Query engine.
        /// </summary>
        private static string GetXPathFromOldQueryEngine(string xpath)
        {
            // " AS " is found ignoring case. For example, "Customer.Name AS CustName" yields
            // "CustName", and an xpath without an alias comes back as is.
            int asPosition = xpath.IndexOf(" AS ", StringComparison.OrdinalIgnoreCase);

            if (asPosition < 0)
            {
                return xpath;
            }

            return xpath.Substring(asPosition + 4).Trim();
        }
        #endregion
    }
}
