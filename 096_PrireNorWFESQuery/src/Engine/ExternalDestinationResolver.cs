/*
 * Resolves how query metadata maps onto an entity held in an external source. Sources, filters and
 * key columns come from the entity's and attribute's external-source settings, and keys are
 * business-key columns rather than a surrogate key. Keys that reference other entities are
 * flattened recursively into column values or metadata and renamed to this entity's foreign-key
 * columns. After a query runs, PostProcessResults first turns business-key outputs into
 * BusinessKeyVO columns and then tags output columns with UI extended properties; this order is
 * required because the tagging step throws on a raw business-key relation. The query runner is
 * created lazily and then reused by the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Implementation.Adapters;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA.Defs;
using Prirenor.Injection.ServiceLocator;
using PrireNor.EntityManager.MD;
using System.Linq;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ExternalDestinationResolver : IEntityDestinationResolver
    {
        /// <summary>
        /// Created by the first GetQueryRunner call and reused on every later call.
        /// </summary>
        private IQueryRunner _queryRunner;
        private readonly IBusinessKeyServiceLocatorWrapper _keyServiceLocator;
        /// <summary>
        /// Built directly in the constructor rather than supplied by the container; only
        /// GetDatabaseProperties reads it.
        /// </summary>
        private readonly ICustomQueryDAFacade _customQueryDAFacade;

        public ExternalDestinationResolver(IBusinessKeyServiceLocatorWrapper keyServiceLocator)
        {
           _keyServiceLocator = keyServiceLocator;
           _customQueryDAFacade = new CustomQueryDAFacade();
        }

        public string GetQuotedSource(CAttribute attribute)
        {
            return attribute.ExternalSource;
        }

        /// <summary>
        /// Quoted foreign-key columns in this entity's source that point to the related entity.
        /// GetBusinessKeyData and GetKeyAttributes pair them by position with the related entity's
        /// key columns.
        /// </summary>
        public string[] GetFKBusinessKey(CAttribute attribute)
        {
            return attribute.ExternalSourceAsQuotedColumnArray;
        }

        /// <summary>
        /// Key columns of the entity the attribute refers to, taken from that entity's business-key
        /// metadata instead of a surrogate key.
        /// </summary>
        public string[] GetPKBusinessKey(CAttribute attribute)
        {
            return attribute.RelatedEntity.BusinessKeyMetadata.Columns;
        }

        public string[] GetPKBusinessKey(CEntity entity)
        {
            return entity.BusinessKeyMetadata.Columns;
        }

        public string GetQuotedSource(CEntity entity)
        {
            return entity.ExternalSource;
        }

        public string GetFilter(CEntity entity)
        {
            return entity.ExternalSourceFilter;
        }

        /// <summary>
        /// External sources get no disabled-row condition, so callers always receive an empty
        /// string here.
        /// </summary>
        public string GetDisabledFilter(CEntity entity)
        {
            return string.Empty;
        }

        /// <summary>
        /// Flattens the entity's key into column values in key-attribute order. A key attribute
        /// that refers to another entity is expanded recursively into that entity's key values,
        /// which are then renamed by position to this attribute's foreign-key columns. For example,
        /// a reference whose related key yields two columns takes the first two names from
        /// GetFKBusinessKey. The foreign-key name array must have at least as many entries as the
        /// related key produces.
        /// </summary>
        public List<ColumnData> GetBusinessKeyData(CEntity entity)
        {
            var columns = new List<ColumnData>();
            foreach (var attributeKey in entity.KeyAttributes)
            {
                if (attributeKey.IdRelatedEntity > 0)
                {
                    var list = GetBusinessKeyData(attributeKey.RelatedEntity);
                    var columnsName = GetFKBusinessKey(attributeKey);

                    for (var i = 0; i < list.Count; i++)
                    {
                        var column = list[i];
                        // The recursive call returns a fresh list, so renaming here replaces the
                        // related entity's column names only in this result.
                        column.ColumnName = columnsName[i];
                    }
                    columns.AddRange(list);
                }
                else
                {
                    // A plain key attribute contributes one column: its quoted source name,
                    // current value, data type and maximum length.
                    columns.Add(new ColumnData
                        {
                            ColumnName = GetQuotedSource(attributeKey),
                            Value = attributeKey.Value,
                            Type = attributeKey.AttributeType.DataType,
                            Size = attributeKey.MaxLength
                        });
                }
            }
            return columns;
        }

        /// <summary>
        /// Uses the same recursive flattening and positional renaming as GetBusinessKeyData, but
        /// yields column metadata (name, type, maximum size) without values.
        /// </summary>
        public List<ColumnMetadata> GetKeyAttributes(CEntity entity)
        {
            var columns = new List<ColumnMetadata>();
            foreach (var attributeKey in entity.KeyAttributes)
            {
                if (attributeKey.IdRelatedEntity > 0)
                {
                    var list = GetKeyAttributes(attributeKey.RelatedEntity);
                    var columnsName = GetFKBusinessKey(attributeKey);

                    for (var i = 0; i < list.Count; i++)
                    {
                        list[i].ColumnName = columnsName[i];
                    }
                    columns.AddRange(list);
                }
                else
                {
                    columns.Add(new ColumnMetadata
                        {
                            ColumnName = GetQuotedSource(attributeKey),
                            ColumnType = attributeKey.AttributeType,
                            MaxSize = attributeKey.MaxLength
                        });
                }
            }
            return columns;
        }

        public IDatabaseConstants GetDatabaseProperties(CEntity entity)
        {
            // Database properties come from the custom-query data access for this specific entity,
            // wrapped to match IDatabaseConstants.
            return new DataBasePropertiesAdapter(_customQueryDAFacade.GetDataBaseProperties(entity));
        }

        /// <summary>
        /// Explicit interface member that forwards to the private method of the same name, so the
        /// lookup is reachable only through IEntityDestinationResolver.
        /// </summary>
        System.Collections.Generic.List<BusinessKeyData> IEntityDestinationResolver.GetPrimaryKeyFromSurrogateKeyValues(int idEntity, object[] values)
        {
            return this.GetPrimaryKeyFromSurrogateKeyValues(idEntity, values);
        }

        public IQueryRunner GetQueryRunner()
        {
            if (_queryRunner == null)
            {
                _queryRunner = new ExternalQueryRunner();
            }
            return _queryRunner;
        }

        public void PostProcessResults(QueryResult results, List<QueryMDParameter> parameters)
        {
            AddBusinessKeyColumns(results, parameters);
            AddUIExtendedProperties(parameters, results);
        }

        /// <summary>
        /// For each output parameter bound to a business key, adds a new object column holding one
        /// BusinessKeyVO per row and rebinds the parameter to that column. The counter i is shared
        /// across parameters so each new column gets a distinct name. For example, two business-key
        /// outputs on a table without BK_ columns produce BK_0 and BK_1.
        /// </summary>
        public void AddBusinessKeyColumns(QueryResult result, List<QueryMDParameter> parameters)
        {
            DataTable table = result.Data;
            int i = 0;

            foreach (var parameter in parameters)
            {
                if (parameter.OutRelation.Type == EOutputRelationType.BusinessKey)
                {
                    var relation = (BusinessKeyRelation) parameter.OutRelation;
                    string bkColumnName = BuildBkColumnName(table, ref i);

                    DataColumn col = table.Columns.Add(bkColumnName, typeof (Facade.BusinessKeyVO));
                    foreach (DataRow row in table.Rows)
                    {
                        Facade.BusinessKeyVO bkvo = BuildBusinessKeyVO(row, relation);
                        row[col] = bkvo;
                    }

                    // Replacing OutRelation lets later steps read the parameter as a column
                    // relation that points at the new column, typed as Object.
                    parameter.OutRelation = new BusinessKeyVOColumnRelation
                    {
                        Column = new ColumnMetadata
                        {
                            ColumnName = bkColumnName,
                            ColumnAlias = bkColumnName,
                            ColumnType = GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(Prirenor.DA.Defs.EDataType.Object)
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Attaches order, attribute path, header, data type and a late-binding flag of false to
        /// each output column found by its alias. Only Column and business-key-column relations are
        /// accepted; anything else throws, so AddBusinessKeyColumns must run first. A property that
        /// is already present is left unchanged, and a parameter whose alias matches no column in
        /// the table is skipped.
        /// </summary>
        public void AddUIExtendedProperties(List<QueryMDParameter> parameters, QueryResult result)
        {
            DataTable table = result.Data;

            foreach (QueryMDParameter parameter in parameters)
            {
                ColumnRelation colOutRelation;
                switch (parameter.OutRelation.Type)
                {
                    case EOutputRelationType.Column:
                        {
                            colOutRelation = (ColumnRelation)parameter.OutRelation;
                            break;
                        }
                    case EOutputRelationType.BusinessKeyColumn:
                        {
                            colOutRelation = (BusinessKeyVOColumnRelation)parameter.OutRelation;
                            break;
                        }
                    default:
                        {
                            throw new Exception("invalid output relation");
                        }
                }

                // DataColumnCollection's string indexer returns null for an unknown name, and the
                // following check relies on that.
                DataColumn column = table.Columns[colOutRelation.Column.ColumnAlias];
                if (column != null)
                {
                    if (column.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)parameter.SelectOrder);
                    if (column.ExtendedProperties.Contains(QueryConsts.AttributePathProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.AttributePathProperty, parameter.OriginalXPath);
                    if (column.ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, parameter.XPath);
                    if (column.ExtendedProperties.Contains(QueryConsts.AttributeDataTypeProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.AttributeDataTypeProperty, colOutRelation.Column.ColumnType.DataType);
                    if (column.ExtendedProperties.Contains(QueryConsts.LateBindingHeaderProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.LateBindingHeaderProperty, false);
                }
            }
        }

        /// <summary>
        /// Maps each business-key column name to the row's value, read through the column alias. If
        /// the relation's key lists the same column name twice, Dictionary.Add throws.
        /// </summary>
        private static Facade.BusinessKeyVO BuildBusinessKeyVO(DataRow row, BusinessKeyRelation keyRelation)
        {
            var bkMap = new Dictionary<string, object>();
            foreach (ColumnMetadata col in keyRelation.BusinessKey)
            {
                bkMap.Add(col.ColumnName, row[col.ColumnAlias]);
            }

            var bk = new Facade.BusinessKeyVO
            {
                IdEntity = keyRelation.IdEntity,
                BusinessKeys = bkMap
            };
            return bk;

        }

        /// <summary>
        /// Tries BK_ followed by the counter and increments it until a name is unused. For example,
        /// with i = 0 and BK_0 already present, BK_0 is skipped, BK_1 is returned and i ends at 2,
        /// so the next call starts from BK_2.
        /// </summary>
        private static string BuildBkColumnName(DataTable table, ref int i)
        {
            string bkColumnName;
            do
            {
                bkColumnName = "BK_" + i++;
            } while (table.Columns.Contains(bkColumnName));
            return bkColumnName;
        }

        /// <summary>
        /// Turns surrogate ids into business-key column values by reading the entity's key-info row
        /// for each id. Each value is converted to long. An id with no matching row is skipped, so
        /// the result can be shorter than values. A key attribute that refers to another entity is
        /// resolved by loading that entity from the stored id and copying its key attribute values,
        /// by position, under this attribute's foreign-key column names.
        /// </summary>
        private List<BusinessKeyData> GetPrimaryKeyFromSurrogateKeyValues(int idEntity, object[] values)
        {
            var list = new List<BusinessKeyData>(values.Length);

            foreach (var value in values)
            {
                long id = Convert.ToInt64(value);

                var entity = CEntityManager.GetEntityForMetadata(idEntity);
                var dtTable = ((PublicBusinessKey)_keyServiceLocator.PublicBusinessKey).EntityDAFacade.GetEntityKeyInfoFromSurrogateKeyValue(entity, id);
                if (dtTable.Rows.Count == 0)
                    continue;

                var row = dtTable.Rows[0];
                var data = new BusinessKeyData { IdEntity = idEntity, Id = id, Columns = new List<ColumnData>() };

                foreach (var attribute in ((IMetadataEntity)entity).KeyAttributesMetadata)
                {
                    if (attribute.IdRelatedEntity > 0)
                    {
                        // The key-info row holds the related entity's surrogate id under the
                        // attribute's source column.
                        long innerId = Convert.ToInt64(row[attribute.Source]);
                        var innerEntity = CEntityManager.GetEntity(attribute.IdRelatedEntity, innerId);
                        string[] innerPrimaryKey = attribute.ExternalSourceAsQuotedColumnArray;

                        // Iterates over the foreign-key names, so the related entity must have at
                        // least that many key attributes.
                        for (var i = 0; i < innerPrimaryKey.Length; i++)
                        {
                            var innerAttribute = innerEntity.KeyAttributes[i];
                            data.Columns.Add(new ColumnData
                            {
                                ColumnName = innerPrimaryKey[i],
                                Value = innerAttribute.Value,
                                Type = innerAttribute.AttributeType.DataType,
                                Size = innerAttribute.MaxLength
                            });
                        }
                    }
                    else
                    {
                        // A simple key attribute maps to one column, named by the first entry of
                        // its external column array and valued from the key-info row.
                        string col = attribute.ExternalSourceAsQuotedColumnArray[0];
                        data.Columns.Add(new ColumnData
                                             {
                                                 ColumnName = col,
                                                 Value = row[attribute.Source],
                                                 Type = attribute.AttributeType.DataType,
                                                 Size = attribute.MaxLength
                                             });
                    }
                }
                list.Add(data);
            }
            return list;
        }
    }
}
