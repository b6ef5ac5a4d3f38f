/*
 * Resolves query metadata for entities stored in the local database, where an entity is keyed by a
 * single integer surrogate key column and references use one foreign-key column. Key data, key
 * metadata and primary-key lookups therefore produce exactly one column each, built from the
 * surrogate key. After a query, PostProcessResults rebinds business-key outputs to the surrogate
 * key column, decrypts encrypted output columns and then attaches UI extended properties. The
 * query runner is cached in one field shared by GetQueryRunner and GetOdsQueryRunner, so
 * subclasses can change which configuration the runner uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.EntityManager;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Entities;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES.Query.DA.Ods;
using System.Linq;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class LocalDestinationResolver : IEntityDestinationResolver
    {
        private readonly IQueryDecryptor _decryptorService;
        private readonly PrireNor.EntityManager.MD.IAttributeTypeManager _typeManager;
        protected readonly Prirenor.DA.CConfiguration _configuration;
        /// <summary>
        /// Cached runner. Whichever of GetQueryRunner or GetOdsQueryRunner runs first sets it, and
        /// later calls reuse it.
        /// </summary>
        private IQueryRunner _queryRunner;

        public LocalDestinationResolver(PrireNor.EntityManager.MD.IAttributeTypeManager typeManager
            , Prirenor.DA.CConfiguration configuration
            , IQueryDecryptor decryptorService)
        {
            _typeManager = typeManager;
            _configuration = configuration;
            _decryptorService = decryptorService;
        }

        public string GetQuotedSource(CAttribute attribute)
        {
            return attribute.QuotedSource;
        }

        /// <summary>
        /// A single foreign-key column: the attribute's own source column.
        /// </summary>
        public string[] GetFKBusinessKey(CAttribute attribute)
        {
            return new[] { attribute.Source };
        }

        /// <summary>
        /// Referenced rows are identified only by the entity's surrogate key column.
        /// </summary>
        public string[] GetPKBusinessKey(CEntity entity)
        {
            return new[] { entity.SurrogateKey };
        }

        public virtual string GetQuotedSource(CEntity entity)
        {
            return entity.Source;
        }

        public string GetFilter(CEntity entity)
        {
            return string.Empty;
        }

        /// <summary>
        /// Horizontal entities exclude disabled rows with an equality test on their disabled
        /// column; for example, a DisabledColumnName of X yields "X = 0". Other entity types get no
        /// condition.
        /// </summary>
        public string GetDisabledFilter(CEntity entity)
        {
            if (entity.Type == EntityType.Horizontal)
            {
                return string.Format("{0} = 0", entity.DisabledColumnName);
            }
            return string.Empty;
        }

        /// <summary>
        /// The key is the surrogate key column holding the entity's current surrogate value, typed
        /// Int with size 0.
        /// </summary>
        public List<ColumnData> GetBusinessKeyData(CEntity entity)
        {
            return new List<ColumnData>(new[]
                    {
                        new ColumnData {
                            ColumnName = entity.SurrogateKey, 
                            Type = EDataType.Int, 
                            Size = 0, 
                            Value = entity.SurrogateKeyValue
                        }
                    });
        }

        /// <summary>
        /// Name and alias are both the surrogate key column, and the type is Int, obtained through
        /// the attribute type manager.
        /// </summary>
        public List<ColumnMetadata> GetKeyAttributes(CEntity entity)
        {
            return new List<ColumnMetadata>(new[]
                    {
                        new ColumnMetadata
                            { 
                                ColumnName = entity.SurrogateKey,
                                ColumnAlias = entity.SurrogateKey,
                                ColumnType = _typeManager.GetAttributeType(EDataType.Int)
                            }
                    });
        }

        /// <summary>
        /// Constants depend on the configured provider type, not on the entity. Subclasses can
        /// override this.
        /// </summary>
        public virtual IDatabaseConstants GetDatabaseProperties(CEntity entity)
        {
            return CDatabaseFactory.getDatabaseFactory().GetDatabaseConstantsByType(_configuration.ProviderType);
        }

        /// <summary>
        /// Here the surrogate key is itself the key, so each value becomes one BusinessKeyData
        /// whose single column holds the id. The entity is looked up once before the loop. Each
        /// value is converted to long, and the output has one entry per value, in the same order.
        /// </summary>
        public List<BusinessKeyData> GetPrimaryKeyFromSurrogateKeyValues(int idEntity, object[] values)
        {
            var entity = CEntityManager.GetEntityForMetadata(idEntity);
            var list = new List<BusinessKeyData>(values.Length);
            foreach (var value in values)
            {
                long id = Convert.ToInt64(value);

                var data = new BusinessKeyData
                               {
                                   IdEntity = idEntity,
                                   Id = id,
                                   Columns = new List<ColumnData>
                                     {
                                         new ColumnData { 
                                            ColumnName = entity.SurrogateKey, 
                                            Value = id, 
                                            Type = EDataType.Int, 
                                            Size = 0
                                        }
                                     }
                               };
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Lazily creates a LocalQueryRunner on the configured connection. OdsDestinationResolver
        /// overrides this method.
        /// </summary>
        public virtual IQueryRunner GetQueryRunner()
        {
            if (_queryRunner == null)
            {
                _queryRunner = new LocalQueryRunner(_configuration);
            }
            return _queryRunner;
        }

        /// <summary>
        /// Order matters here. DecryptResults and AddUIExtendedProperties throw on a raw
        /// business-key relation, so those relations are rebound first. Decryption can replace
        /// result.Data, so UI properties are added afterwards, on the table that is finally
        /// returned.
        /// </summary>
        public void PostProcessResults(QueryResult results, List<QueryMDParameter> parameters)
        {
            AddBusinessKeyColumns(results, parameters);
            DecryptResults(parameters, results);
            AddUIExtendedProperties(parameters, results);
        }

        /// <summary>
        /// No new column is added: a business-key output is rebound to the first column of its key,
        /// which is the surrogate key already present in the result. The relation's BusinessKey
        /// must contain at least one column.
        /// </summary>
        public void AddBusinessKeyColumns(QueryResult result, List<QueryMDParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                if (parameter.OutRelation.Type == EOutputRelationType.BusinessKey)
                {
                    var relation = (BusinessKeyRelation)parameter.OutRelation;
                    parameter.OutRelation = new BusinessKeyVOColumnRelation()
                        {
                            Column = relation.BusinessKey[0]
                        };
                }
            }
        }
        
        /// <summary>
        /// Differs from the external variant in four ways. The attribute path falls back to XPath
        /// when OriginalXPath is null, XPath goes under the header-mapper property, the header
        /// comes from ColumnHeader, and the late-binding flag comes from the parameter. Existing
        /// properties are kept, and columns absent from the table are skipped.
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

                DataColumn column = table.Columns[colOutRelation.Column.ColumnAlias];
                if (column != null)
                {
                    if (column.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)parameter.SelectOrder);
                    if (column.ExtendedProperties.Contains(QueryConsts.AttributePathProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.AttributePathProperty, parameter.OriginalXPath ?? parameter.XPath);
                    if (column.ExtendedProperties.Contains(QueryConsts.ColumnHeaderMapperProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.ColumnHeaderMapperProperty, parameter.XPath);
                    if (column.ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, parameter.ColumnHeader);
                    if (column.ExtendedProperties.Contains(QueryConsts.AttributeDataTypeProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.AttributeDataTypeProperty, colOutRelation.Column.ColumnType.DataType);
                    if (column.ExtendedProperties.Contains(QueryConsts.LateBindingHeaderProperty) == false)
                        column.ExtendedProperties.Add(QueryConsts.LateBindingHeaderProperty, parameter.IsLateBinding);
                }
            }
        }

        /// <summary>
        /// Collects the alias and data type of every output column whose attribute type is
        /// encrypted. If any are found, the whole table is passed to the decryptor and the table it
        /// returns replaces result.Data. With no encrypted columns, the decryptor is not called.
        /// </summary>
        public void DecryptResults(List<QueryMDParameter> parameters, QueryResult result)
        {
            var encryptedColumns = new QueryDecryptor.EncryptedColumns();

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

                if (colOutRelation.Column.ColumnType.IsEncrypted)
                {
                    encryptedColumns.AddColumn(colOutRelation.Column.ColumnAlias, colOutRelation.Column.ColumnType.DataType);
                }
            }

            if (encryptedColumns.HasColumns())
            {
                result.Data = _decryptorService.DecryptData(encryptedColumns, result.Data);
            }
        }

        /// <summary>
        /// Builds a runner on a configuration derived from the ODS type and the given
        /// configuration. Once a runner is cached, later calls return it whatever arguments they
        /// pass.
        /// </summary>
        protected IQueryRunner GetOdsQueryRunner(EOdsType odsType, CConfiguration configuration)
        {
            if (_queryRunner == null)
            {
                var odsConfiguration = OdsDataProviderUtils.GetConfiguration(odsType, configuration);
                _queryRunner = new LocalQueryRunner(odsConfiguration);
            }

            return _queryRunner;
        }
    }
}
