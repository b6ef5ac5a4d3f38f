/*
 * Looks up candidate default values for an attribute of a parameter or system entity.
 * GetDefaultValueList validates the request and chooses a search filter from the attribute's data
 * and platform types. CreateQueryDefinition builds a query that outputs the attribute and the
 * entity's surrogate GUID key, and the query facade runs it. ProcessDataTable then maps each row
 * of the first result table to a value and GUID pair.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using System.Text.RegularExpressions;
using System.Data;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using PrireNor.Web.Interfaces.PAL;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LiveProcessDefaultValueService : ILiveProcessDefaultValueService
    {
        /// <summary>
        /// The same limit sets max rows and page size, so at most 20 candidates come back from one
        /// page.
        /// </summary>
        private const int maxRowsAllowed = 20;
        /// <summary>
        /// Matches values made only of percent signs, such as % or %%%.
        /// </summary>
        private const string WILDCARD_PATTERN = "^%+$";
        private readonly IBACEntityManagerUtilServices _entityManagerUtil;
        private readonly IQueryFacade _queryFacade;

        public LiveProcessDefaultValueService(
                IBACEntityManagerUtilServices entityManagerUtil,
                IQueryFacade queryFacade)
        {
            _entityManagerUtil = entityManagerUtil;
            _queryFacade = queryFacade;
        }

        public List<AdhocDefaultValueVO> ProcessDataTable(DataTable data, List<QueryColumnResultMetadata> queryColumns, string xpath, string SurrogateGuidKey)
        {
            var defaultValues = new List<AdhocDefaultValueVO>();

            if (data.Rows.Count > 0)
            {
                foreach (DataRow row in data.Rows)
                {
                    AdhocDefaultValueVO _defaultValue = new AdhocDefaultValueVO();
                    foreach (QueryColumnResultMetadata column in queryColumns)
                    {
                        EDataType _type = column.DataType;
                        string _columnName = column.FieldName;
                        string _headerMapper = column.HeaderMapper;

                        // Columns are matched by header mapper, case-insensitively, and the
                        // surrogate key is taken only from a Guid-typed column. Other columns are
                        // ignored, so a row matching neither still yields an object with default
                        // fields.
                        if (_headerMapper.Equals(SurrogateGuidKey, StringComparison.InvariantCultureIgnoreCase) && _type == EDataType.Guid)
                        {
                            _defaultValue.Guid =  GetSurrogateGuidKey(row, _columnName);
                        }
                        else if (_headerMapper.Equals(xpath, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The cell is stored as its raw object, which can be DBNull for an
                            // empty cell.
                            _defaultValue.Value = row[_columnName] ;
                        }
                    }
                    defaultValues.Add(_defaultValue);
                }
            }
            return defaultValues;
        }

        public List<AdhocDefaultValueVO> GetDefaultValueList(string xpath, string value, ICredential credential, Guid guidEntity)
        {
            bool IsNumeric(string v)
            {
                double r;
                return double.TryParse(v, out r);
            }

            // Only these four CLR types count as numeric; a null type or a floating-point
            // attribute is treated as non-numeric.
            bool IsNumericType(Type type)
            {
                return type ==  typeof(Int16)
                       || type == typeof(Int32)
                       || type == typeof(Int64)
                       || type == typeof(decimal);
            }

            bool IsWildCardPattern(string v)
            {
                return Regex.IsMatch(v, WILDCARD_PATTERN);
            }

            List<AdhocDefaultValueVO> defaultValues;
            // An empty xpath or value, an entity that is neither parameter nor system, or an
            // attribute without a type name each raises ArgumentException.
            if (!string.IsNullOrEmpty(xpath) && !string.IsNullOrEmpty(value))
            {
                EntityType entityType = _entityManagerUtil.GetEntityType(guidEntity);
                EDataType attributeType = _entityManagerUtil.GetAttribType(guidEntity, xpath);
                string attributeDataTypeName = _entityManagerUtil.GetAttribTypeAsString(guidEntity, xpath);

                if (entityType == EntityType.Parameter || entityType == EntityType.System)
                {
                    if (!String.IsNullOrEmpty(attributeDataTypeName))
                    {
                        CEntity ent = CEntityManager.GetEntity(guidEntity);
                        var attribute = ent.GetAttributeFromNameOrSourceOrExternalSource(xpath);
                        var type = attribute?.PlatformType;

                        var addSearchType = true;
                        // A wildcard on a numeric attribute drops the filter and returns the first
                        // 20 instances in sort order. On a numeric attribute, text such as abc
                        // returns an empty list without querying, while 12 goes on to an exact
                        // search.
                        if (IsWildCardPattern(value) && IsNumericType(type))
                        {
                            addSearchType = false;
                        }
                        else if (IsNumericType(type) && !IsNumeric(value))
                        {
                            return Enumerable.Empty<AdhocDefaultValueVO>().ToList();
                        }

                        var queryDefinition = CreateQueryDefinition(ent, xpath, attributeType, value, addSearchType);
                        QueryResultsHandler resultsHandler = _queryFacade.ExecuteQuery(EQueryClass.ENTITIES,
                                                                                       queryDefinition,
                                                                                       credential,
                                                                                       CultureInformation.InvariantCulture());
                        // Only the first table of the result set is read.
                        DataTable data = resultsHandler.Data.Tables[0];
                        defaultValues = ProcessDataTable(data, resultsHandler.QueryColumns, xpath, ent.SurrogateGuidKey);
                    }
                    else
                    {
                        throw new ArgumentException($"Entity {_entityManagerUtil.GetEntityName(guidEntity)} does not have {xpath} attribute ");
                    }
                }
                else
                {
                    throw new ArgumentException("Entity type must be parameter or system");
                }
            }
            else
            {
                throw new ArgumentException("attributeName or value can't be empty");
            }
            return defaultValues;
        }

        public QueryDefinition CreateQueryDefinition(CEntity entity, string xpath, EDataType attributeType, string value,
            bool addSearchType = true)
        {
            var queryDefinition = new EntityQueryDefinition(entity.Id);
            // The attribute and the surrogate key are output because ProcessDataTable looks for
            // exactly these two columns by header.
            queryDefinition.AddSortByColumn(xpath, true);
            queryDefinition.AddOutputXPaths(xpath);
            queryDefinition.AddOutputXPaths(entity.SurrogateGuidKey); // add guid to query
            queryDefinition.MaxRowsAllowed = maxRowsAllowed;
            queryDefinition.Configuration.MaxRows = maxRowsAllowed;
            queryDefinition.Configuration.PageSize = maxRowsAllowed;
            queryDefinition.Configuration.Page = 1;
            queryDefinition.Configuration.ShowDisabledInstances = false;

            if (addSearchType)
            {
                AddSearchType(queryDefinition, attributeType, xpath, value);
            }
            return queryDefinition;
        }

        private static void AddSearchType(QueryDefinition queryDefinition, EDataType attributeType, string xpath, string value)
        {
            // VarChar uses an approximate search and Image a wildcard search that wraps the value
            // in percent signs (abc becomes %abc%); every other type gets an exact match.
            if (attributeType == EDataType.VarChar)
            {
                queryDefinition.AddApproxSearchParameter(xpath, value, true);
            }
            else if (attributeType == EDataType.Image)
            {
                queryDefinition.AddWildcardSearchParameter(xpath, $"%{value}%");
            }
            else
            {
                queryDefinition.AddExactSearchParameter(xpath, value);
            }
        }

        private static Guid GetSurrogateGuidKey(DataRow row, string columnName)
        {
            // The key is accepted either as GUID text or as a boxed Guid; any other cell value,
            // including DBNull, makes the cast throw.
            return row[columnName] is string guidAsString ? Guid.Parse(guidAsString) : (Guid)row[columnName];
        }
    }
}
