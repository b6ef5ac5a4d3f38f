/*
 * Maps the steps of a query path onto entity metadata, starting from a base entity and moving
 * through relation attributes and facts. Each step yields the metadata the query builder needs:
 * table names, filters, business keys, and derived subqueries over entity-key sources. A
 * destination resolver chosen at construction supplies quoted sources, key columns, filters and
 * the query runner. External is used for virtual, non-replicated entities and ODS for all others.
 * The mutable cursor _curEntity is moved by MoveToEntity and sent back by Reset, and most lookups
 * read from it, so callers must resolve path items in order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Entities;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using LanguageExt;
using static Prirenor.UtilCommon.CResources;

// ReSharper disable SwitchStatementMissingSomeCases

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    ///     Help resolver for querys
    /// </summary>
    internal class EntityResolver : IEntityResolver
    {
        #region Fields

        /// <summary>
        /// Every source, key, filter and runner lookup is delegated to this resolver, so it decides
        /// how SQL names and filters look.
        /// </summary>
        private readonly IEntityDestinationResolver _entityDestinationResolver;
        private readonly CEntity _baseEntity;
        /// <summary>
        /// Cursor into the entity graph. MoveToEntity advances it, Reset puts it back to
        /// _baseEntity, and the per-item lookups read it.
        /// </summary>
        private CEntity _curEntity;

        /// <summary>
        /// GetItemType and MoveToEntity write the kind of the most recent item here.
        /// </summary>
        private EItemType _itemType;
        /// <summary>
        /// When false, plain entities get a disabled-instance filter from ShowDisableInstances.
        /// </summary>
        private bool _showDisabledInstances;
        private EEntityDestinationType _entityDestinationType;
        /// <summary>
        /// Chooses the state list in BuildDeletedItemsFilter: "100" when true, "100, 101" when
        /// false.
        /// </summary>
        private bool _onlyInstancesFoundInExtSource;

        #endregion

        #region Instances

        public CEntity Entity => _baseEntity;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults to hiding disabled instances and keeping only instances found in the external
        /// source.
        /// </summary>
        public EntityResolver(CEntity entity, IEntityDestinationResolverFactory destinationResolverFactory)
            : this(entity, destinationResolverFactory, false, true)
        {
        }

        public EntityResolver(CEntity entity, IEntityDestinationResolverFactory destinationResolverFactory,
            bool showDisabledInstances, bool onlyInstancesFoundInExtSource)
        {
            _baseEntity = _curEntity = entity;
            _showDisabledInstances = showDisabledInstances;
            // Virtual, non-replicated entities get the External resolver. All others, including
            // replicated virtual ones, get the Ods resolver.
            _entityDestinationResolver = IsVirtualEntity(entity)
                ? destinationResolverFactory.GetInstance(EEntityDestinationType.External)
                : destinationResolverFactory.GetInstance(EEntityDestinationType.Ods);

            // The destination type comes from the runtime class's simple name. Any resolver whose
            // class is not named exactly "ExternalDestinationResolver" is recorded as Ods.
            if (_entityDestinationResolver.GetType().Name == "ExternalDestinationResolver")
                _entityDestinationType = EEntityDestinationType.External;
            else
                _entityDestinationType = EEntityDestinationType.Ods;
            _onlyInstancesFoundInExtSource = onlyInstancesFoundInExtSource;
        }

        /// <summary>
        /// Takes the given resolver directly and skips the virtual-entity check the factory
        /// constructor makes.
        /// </summary>
        public EntityResolver(CEntity entity, IEntityDestinationResolver destinationResolver,
            bool showDisabledInstances = false, bool onlyInstancesFoundInExtSource = true)
        {
            _baseEntity = _curEntity = entity;
            _showDisabledInstances = showDisabledInstances;
            _entityDestinationResolver = destinationResolver;

            if (_entityDestinationResolver.GetType().Name == "ExternalDestinationResolver")
                _entityDestinationType = EEntityDestinationType.External;
            else
                _entityDestinationType = EEntityDestinationType.Ods;
            _onlyInstancesFoundInExtSource = onlyInstancesFoundInExtSource;
        }

        #endregion

        /// <summary>
        /// Checks the base entity, not the current cursor position.
        /// </summary>
        public bool IsVirtualizatedRoot()
        {
            return (IsVirtualEntity(_baseEntity));
        }

        public void Reset()
        {
            _curEntity = _baseEntity;
        }

        /// <summary>
        /// GetItemType classifies the item first. Relations follow the attribute's RelatedEntity,
        /// and both fact kinds follow the fact's RightEntity. Any other kind, such as an attribute
        /// or None, leaves the cursor where it was.
        /// </summary>
        public void MoveToEntity(string xpathItem)
        {
            var type = GetItemType(xpathItem);
            switch (type)
            {
                case EItemType.Relation:
                    {
                        var att = CEMUtil.GetAttributeByKey(_curEntity, xpathItem);

                        _curEntity = att.RelatedEntity;
                        _itemType = EItemType.Relation;
                        break;
                    }
                case EItemType.Fact1xN:
                    {
                        var fact = _curEntity.Facts[xpathItem];

                        _curEntity = fact.RightEntity;
                        _itemType = EItemType.Fact1xN;
                        break;
                    }
                case EItemType.FactNxM:
                    {
                        var fact = _curEntity.Facts[xpathItem];

                        _curEntity = fact.RightEntity;
                        _itemType = EItemType.FactNxM;
                        break;
                    }
            }
        }

        /// <summary>
        /// Looks the attribute up on the cursor entity. RelatedColumn is the destination resolver's
        /// quoted source for that attribute.
        /// </summary>
        public AttributeMetadata GetAttributeMetadata(string attribName)
        {
            CAttribute att = CEMUtil.GetAttributeByKey(_curEntity, attribName);

            return new AttributeMetadata
            {
                AttributeName = att.Name,
                IdAttribute = att.Id,
                RelatedColumn = _entityDestinationResolver.GetQuotedSource(att),
                AttributeType = att.AttributeType,
                MaxSize = att.MaxLength
            };
        }

        /// <summary>
        ///     Gets the entity's metadata
        /// </summary>
        /// <returns> Entity's metadata information</returns>
        public EntityMetadata GetEntityMetadata()
        {
            return BuildEntityMetadata(_curEntity);
        }

        /// <summary>
        /// The checks run in a fixed order, so reserved names win over attributes and facts. An
        /// attribute named "createdTime" is classified as CreatedTime. "ID" matches PrimaryKey
        /// without regard to case. A name that matches nothing returns None and leaves _itemType
        /// unchanged.
        /// </summary>
        public EItemType GetItemType(string xpathItem)
        {
            //Check if is the Primary Key of the entity
            if (xpathItem.Equals("id", StringComparison.OrdinalIgnoreCase) ||
                     xpathItem.Equals(_curEntity.SurrogateKey, StringComparison.OrdinalIgnoreCase))
            {
                _itemType = EItemType.PrimaryKey;
                return _itemType;
            }

            //Check if is the Surrogate Guid Key of the entity
            if (xpathItem.Equals("guid", StringComparison.OrdinalIgnoreCase) ||
                xpathItem.Equals(_curEntity.SurrogateGuidKey, StringComparison.OrdinalIgnoreCase))
            {
                _itemType = EItemType.Guid;
                return _itemType;
            }

            //Check if is the inheritance Attribute
            if (xpathItem.Equals("finalEnt", StringComparison.OrdinalIgnoreCase))
            {
                _itemType = EItemType.FinalEnt;
                return _itemType;
            }

            //Check if is the disabled field Attribute
            if (xpathItem.Equals(_baseEntity.DisabledColumnName, StringComparison.OrdinalIgnoreCase))
            {
                _itemType = EItemType.SHDisabled;
                return _itemType;
            }

            //Check if is the CreatedTime Attribute
            if (xpathItem.Equals("createdTime", StringComparison.OrdinalIgnoreCase))
            {
                _itemType = EItemType.CreatedTime;
                return _itemType;
            }

            //Check if is the ModifiedTime Attribute
            if (xpathItem.Equals("modifiedTime", StringComparison.OrdinalIgnoreCase))
            {
                _itemType = EItemType.ModifiedTime;
                return _itemType;
            }

            var attribute = CEMUtil.GetAttributeByKey(_curEntity, xpathItem);
            // An attribute that points to a related entity (IdRelatedEntity > 0) is a relation.
            // Any other matching attribute is a plain attribute.
            if (!Equals(attribute, null))
            {
                if (attribute.IdRelatedEntity > 0)
                {
                    _itemType = EItemType.Relation;
                    return _itemType;
                }
                _itemType = EItemType.Attribute;
                return _itemType;
            }

            // Facts are checked only after attributes, so an attribute and a fact with the same
            // key resolve as the attribute.
            if (_curEntity.Facts.ContainsKey(xpathItem))
            {
                switch (_curEntity.Facts[xpathItem].RelationType)
                {
                    // 1-1 facts cannot be searched and throw with a localized message that
                    // contains the item name.
                    case FactRelationType.Single_Single:
                        throw new ApplicationException(String.Format(
                            GetResourceString("CWorkItemQueryDA_CannotSearchSSFact", "Cannot Search 1-1 Facts"),
                            xpathItem));

                    case FactRelationType.Single_Multiple:
                        _itemType = EItemType.Fact1xN;
                        return _itemType;

                    case FactRelationType.Multiple_Multiple:
                        _itemType = EItemType.FactNxM;
                        return _itemType;
                }
            }


            return EItemType.None;
        }

        /// <summary>
        /// The FK side is the cursor entity and the PK side is the related entity. For ARRAY
        /// attributes the FK key is replaced by the related entity's PK key. Both keys must have
        /// the same length: two FK columns against one PK column throws.
        /// </summary>
        public RelationMetadata GetRelationMetadata(string xpathItem)
        {
            CAttribute att = CEMUtil.GetAttributeByKey(_curEntity, xpathItem);
            CEntity relEntity = att.RelatedEntity;

            string[] fkBizKey = _entityDestinationResolver.GetFKBusinessKey(att);
            string[] pkBizKey = _entityDestinationResolver.GetPKBusinessKey(relEntity);

            //Special DataTypes:
            switch (att.AttributeType.AttributeType)
            {
                case EAttributeType.ARRAY:
                    //Set the FK BusinessKeys as the PK ones in the left entity
                    fkBizKey = pkBizKey;
                    break;
                default:
                    break;
            }

            if (fkBizKey.Length != pkBizKey.Length)
                throw new Exception(String.Format(
                    "QueryServices: Inconsistent BusinessKey relationship for Entity: '{0}', Relation Attribute '{1}' ",
                    _curEntity.Name, att.Name));

            //Return the metadata
            return new RelationMetadata
            {
                FKEntity = BuildEntityMetadata(_curEntity),
                PKEntity = BuildEntityMetadata(relEntity),
                FKBusinessKey = fkBizKey,
                PKBusinessKey = pkBizKey
            };
        }

        /// <summary>
        /// In a 1xN fact the right entity holds the foreign key. Its attribute named by fact.Source
        /// gives the FK columns, and the cursor entity is the PK side.
        /// </summary>
        public RelationMetadata GetFact1xNMetadata(string xpathItem)
        {
            CFact fact = _curEntity.Facts[xpathItem];

            CEntity rightEntity = fact.RightEntity;
            CAttribute att = CEMUtil.GetAttributeByKey(rightEntity, fact.Source);

            return new RelationMetadata
            {
                FKEntity = BuildEntityMetadata(rightEntity),
                PKEntity = BuildEntityMetadata(_curEntity),
                FKBusinessKey = _entityDestinationResolver.GetFKBusinessKey(att),
                PKBusinessKey = _entityDestinationResolver.GetPKBusinessKey(_curEntity)
            };
        }

        /// <summary>
        /// For N×M facts, both sides are described by their primary business keys, left as FK and
        /// right as PK. The fact's Source is passed along in FactSource.
        /// </summary>
        public RelationMetadata GetFactNxMMetadata(string xpathItem)
        {
            CFact item = _curEntity.Facts[xpathItem];

            CEntity leftEntity = item.LeftEntity;
            CEntity rightEntity = item.RightEntity;

            return new RelationMetadata
            {
                FKEntity = BuildEntityMetadata(leftEntity),
                PKEntity = BuildEntityMetadata(rightEntity),
                FKBusinessKey = _entityDestinationResolver.GetPKBusinessKey(leftEntity),
                PKBusinessKey = _entityDestinationResolver.GetPKBusinessKey(rightEntity),
                FactSource = item.Source
            };
        }

        public PrimaryKeyMetadata GetEntityBusinessKeyMetadata()
        {
            // Throws instead of returning null when there is no cursor entity.
            if (_curEntity != null)
                return new PrimaryKeyMetadata
                {
                    PKColumns = _entityDestinationResolver.GetKeyAttributes(_curEntity)
                };
            throw new Exception("There is no entity to get its BusinessKey");
        }

        /// <summary>
        /// Loads the instance from the cursor entity's id and the given surrogate key. Returns null
        /// when there is no cursor entity.
        /// </summary>
        public BusinessKeyInfo GetEntityBusinessKey(long surrogateKey)
        {
            if (_curEntity != null)
            {
                CEntity entity = CEntityManager.GetEntity(_curEntity.Id, surrogateKey);
                return new BusinessKeyInfo
                {
                    SurrogateKey = entity.SurrogateKeyValue,
                    Columns = _entityDestinationResolver.GetBusinessKeyData(entity)
                };
            }
            return null;
        }

        /// <summary>
        /// Uses the base entity, not the cursor, like DatabaseProperties below.
        /// </summary>
        public string GetDisabledFilter()
        {
            return _entityDestinationResolver.GetDisabledFilter(_baseEntity);
        }

        public IQueryRunner GetQueryRunner()
        {
            return _entityDestinationResolver.GetQueryRunner();
        }

        public IDatabaseConstants DatabaseProperties
        {
            get { return _entityDestinationResolver.GetDatabaseProperties(_baseEntity); }
        }

        public void PostProcessResults(QueryResult results, List<QueryMDParameter> parameters)
        {
            _entityDestinationResolver.PostProcessResults(results, parameters);
        }

        public List<BusinessKeyData> GetPrimaryKeyFromSurrogateKeyValues(int idEntity, object[] values)
        {
            return _entityDestinationResolver.GetPrimaryKeyFromSurrogateKeyValues(idEntity, values);
        }

        #region Private Methods

        /// <summary>
        /// Each read goes through the global service locator. The stakeholder manager is only
        /// reached when a stakeholder subquery is built.
        /// </summary>
        private static IStakeHoldeManager GetStakeHoldeManager =>
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service;

        /// <summary>
        ///     Builds the entity metadata.
        /// </summary>
        /// <param name="curEntity"> The current entity.</param>
        /// <returns> Entity metadata</returns>
        private EntityMetadata BuildEntityMetadata(CEntity curEntity)
        {
            string idColumn = curEntity.SurrogateKey;
            string tableName = _entityDestinationResolver.GetQuotedSource(curEntity);
            string query= string.Empty;
            // An empty result means no derived subquery is needed, and SelectQueryFromEK falls
            // back to the quoted table name.
            query = BuildQueryEntityMetadata(curEntity, idColumn, tableName);

            return new EntityMetadata
            {
                IdEntity = curEntity.Id,
                EntityName = curEntity.Name,
                DisplayAttribute = curEntity.DisplayAttrib,
                TableName = tableName,
                Filter = _entityDestinationResolver.GetFilter(curEntity),
                DisabledFilter = _entityDestinationResolver.GetDisabledFilter(curEntity),
                Type = curEntity.Type,
                IdColumn = idColumn,
                GuidColumn = curEntity.SurrogateGuidKey,
                SelectQueryFromEK = string.IsNullOrEmpty(query)? tableName :query,
                isVirtual = curEntity.IsVirtual,
                isReplicated = curEntity.Replicated
            };
        }

        /// <summary>
        /// Replicated or virtual entities other than stakeholders join the table to their
        /// entity-key source. This happens when the root is not virtualized or the resolver is
        /// local; otherwise the result is empty. Stakeholders get a subquery only with a local
        /// resolver. All remaining entities go through MasterEntityMetadata.
        /// </summary>
        private string BuildQueryEntityMetadata(CEntity curEntity, string idColumn, string tableName)
        {
           
            string entityMetadataResult = string.Empty;
            string disableFilter = string.Empty;

            disableFilter = ShowDisableInstances(curEntity, tableName);
            string deletedItemsfilter = BuildDeletedItemsFilter(curEntity);
            // Replicated or virtual stakeholders skip this block and reach the stakeholder branch
            // below.
            if (curEntity.Replicated || curEntity.IsVirtual)
            {
                if (curEntity.Type != EntityType.StakeHolder)
                {
                    if (!IsVirtualizatedRoot() || _entityDestinationResolver is LocalDestinationResolver)
                    {
                        string JoinEk = BuildRelationJoinEK(curEntity, tableName, curEntity.EntityKeySource);
                        // Only replicated entities select the guid column. With table T, source K
                        // and keys [a] the result is "( SELECT id, T.* FROM T INNER JOIN K ON T.a
                        // = K.a  AND K.BAInstanceVirtualState IN(100)) " when the guid is not
                        // selected and the disabled filter is empty.
                        entityMetadataResult = curEntity.Replicated
                            ? $"( SELECT {idColumn}, {curEntity.SurrogateGuidKey}, {tableName}.* FROM {tableName} INNER JOIN {curEntity.EntityKeySource} ON {JoinEk} {deletedItemsfilter}{disableFilter}) "
                            : $"( SELECT {idColumn}, {tableName}.* FROM {tableName} INNER JOIN {curEntity.EntityKeySource} ON {JoinEk} {deletedItemsfilter}{disableFilter}) ";
                    }
                    return entityMetadataResult;
                }
            }
            if (curEntity.Type == EntityType.StakeHolder)
            {
                if (_entityDestinationResolver is LocalDestinationResolver)
                    entityMetadataResult = StakeHolderEntityMetadata(curEntity, idColumn, tableName, deletedItemsfilter);
                else entityMetadataResult = "";
            }
            else
                entityMetadataResult = MasterEntityMetadata(curEntity, idColumn, tableName, disableFilter);

            return entityMetadataResult;
        }

        /// <summary>
        /// Entities that extend another (Extend &gt; 0) select finalEnt, the id column and every
        /// inherited attribute column over the inheritance join. All others return the
        /// disabled-instance subquery, which may be empty.
        /// </summary>
        private string MasterEntityMetadata(CEntity curEntity, string idColumn, string tableName, string queryDisable)
        {
            string entityMetadataResult = string.Empty;
            if (curEntity.Extend > 0)
            {
                string query = GetNamesAttribsToInheritedEntities(curEntity);

                entityMetadataResult =
                    string.Format("( SELECT {0}.finalEnt,{0}.{3},{2}  FROM {0} {1}) ",
                        tableName, CEntityManager.BuildInheritanceJoin(curEntity.Id), query, idColumn);
            }
            else
                entityMetadataResult = queryDisable;

            return entityMetadataResult;
        }

        /// <summary>
        /// Builds the metadata query for a stakeholder entity
        /// </summary>
        /// <param name="curEntity">Entity to query</param>
        /// <param name="idColumn">Entity id</param>
        /// <param name="tableName">Table name in database</param>
        /// <param name="deletedItemsfilter">Defines query to get deleted items</param>
        /// <returns></returns>
        private string StakeHolderEntityMetadata(CEntity curEntity, string idColumn, string tableName, string deletedItemsfilter)
        {
            string returnedValueEntityMetadata = string.Empty;

            // There are three shapes. Extended entities use the inheritance join and inherited
            // columns. Plain entities select every table column. Virtual entities first build an
            // inner subquery over the entity-key source and the entity source. In each case the
            // stakeholder table is left-joined on the entity id, and its disabled flag is aliased
            // to DisabledColumnName.
            if(curEntity.Extend > 0)
            {
                returnedValueEntityMetadata = string.Format("( SELECT {0}.finalEnt, {0}.{1}, {2}.iduser, {2}.disabled as {4}, {6} FROM {0} LEFT JOIN {2} ON ({0}.{1} = {2}.idStakeHolder AND {2}.idEnt = {3}) {5} ) ", tableName, idColumn, GetStakeHoldeManager.GetStakeHolderTableName(), curEntity.Id, curEntity.DisabledColumnName, CEntityManager.BuildInheritanceJoin(curEntity.Id),
                        GetNamesAttribsToInheritedEntities(curEntity));
            }
            else if (!curEntity.IsVirtual)
            {
                returnedValueEntityMetadata = string.Format("( SELECT {0}.*, {2}.iduser, {2}.disabled as {4} FROM {0} LEFT JOIN {2} ON ({0}.{1} = {2}.idStakeHolder AND {2}.idEnt = {3}) ) ", tableName, idColumn, GetStakeHoldeManager.GetStakeHolderTableName(), curEntity.Id, curEntity.DisabledColumnName);
            }
            else
            {
                // The inner subquery is aliased back to the entity-key source name, so the outer
                // SELECT and join refer to it by that name.
                returnedValueEntityMetadata = string.Format("( SELECT {0}.*, {2}.iduser, {2}.disabled as {4} FROM ( SELECT {0}.{1}, {3}.*, {0}.BAInstanceCacheDate FROM {0}, {3} WHERE {7} {6} ) {0} LEFT JOIN {2} ON ({0}.{1} = {2}.idStakeHolder AND {2}.idEnt = {5}) ) ",
                    curEntity.EntityKeySource, idColumn, GetStakeHoldeManager.GetStakeHolderTableName(),
                    curEntity.Source, curEntity.DisabledColumnName, curEntity.Id, deletedItemsfilter, AddEntityKeyJoinClauses(curEntity));
            }

            return returnedValueEntityMetadata;
        }

        /// <summary>
        /// Builds an equality for each key, joined with AND. Keys [a, b] give "K.a=S.a AND
        /// K.b=S.b". A key "x,y" gives "K.x=S.y", with the entity-key side first and the source
        /// side second.
        /// </summary>
        private string AddEntityKeyJoinClauses(CEntity curEntity)
        {
            var query = new System.Text.StringBuilder();

            //Attribute to join
            string ek = curEntity.Source;

            //Name of EntityKey
            string entityKeyJoin = curEntity.EntityKeySource;

            //Entity Key
            string[] keys = curEntity.KeyAttributeColumns;

            // Always true, so the trailing " AND " is always removed.
            const bool isMultipleKeys = true;

            //Creates the join clauses starting with the EK_ table to sub-query
            char[] delimeter = { ',' };
            // The array is reused across keys. For a comma key, Split replaces it with a new
            // array, and later non-comma keys overwrite its first two slots.
            string[] splitParams = new string[2];
            foreach (var key in keys)
            {
                if(key.Contains(","))
                {
                    splitParams = key.Split(delimeter);
                }
                else
                {
                    splitParams[0] = key; //key for base entity
                    splitParams[1] = key; //key for secondary entities
                }

                query.Append(entityKeyJoin);
                query.Append(".");
                query.Append(splitParams[0]);

                query.Append("=");
                query.Append(ek);
                query.Append(".");
                query.Append(splitParams[1]);
                query.Append(" AND ");
            }
            if (isMultipleKeys) //In this case, remove trailer " AND "
            {
                // Removes the final 5 characters, which are the " AND " appended after the last
                // key.
                query.Remove(query.Length - 5, 5); //Removes trailling "AND"
            }
            return query.ToString();
        }

        /// <summary>
        /// For each inherited entity, collects "Source.attributeSource" for attributes that entity
        /// declares itself and that are not ARRAY. The joined list covers every entity once the
        /// loop ends, and an empty list gives an empty string.
        /// </summary>
        private string GetNamesAttribsToInheritedEntities(CEntity curEntity)
        {
            string query = string.Empty;
            CEntity[] inheritedEntities = CEntityManager.GetInheritedEntities(curEntity.Id);
            List<string> stlQuery = new List<string>();

            foreach (CEntity idEntity in inheritedEntities)
            {
                foreach (CAttribute attribute in idEntity.Attributes.Values)
                {
                    //specify only non master-detail attribs that belong to specific entity 
                    if (attribute.AttributeType.AttributeType != EAttributeType.ARRAY && attribute.IdEnt == idEntity.Id)
                    {
                        stlQuery.Add(idEntity.Source + "." + attribute.Source);
                    }
                }

                // Rebuilt on each outer pass; only the value after the last pass is returned.
                query = String.Join(",", stlQuery);
            }
            return query;
        }

        /// <summary>
        /// This only applies to plain entities when disabled instances are hidden. Replicated or
        /// virtual entities get an " AND ..." fragment appended to their join, and others get a full
        /// subquery.
        /// </summary>
        private string ShowDisableInstances(CEntity curEntity, string tableName)
        {
            string queryDisable = String.Empty;
            // Only plain entities (EntityType.Entity) get a filter here, and only when disabled
            // instances are hidden. All other cases return an empty string.
            if (!_showDisabledInstances && curEntity.Type == EntityType.Entity)
            {
                string stringDisabledFilter = _entityDestinationResolver.GetDisabledFilter(curEntity);

                if (curEntity.Replicated == true || curEntity.IsVirtual)
                {
                    // An empty filter from the resolver stays empty, so no stray " AND " is
                    // produced.
                    queryDisable = stringDisabledFilter != string.Empty
                        ? String.Format(" AND {0}", stringDisabledFilter)
                        : stringDisabledFilter;
                }
                else
                {
                    queryDisable = stringDisabledFilter != string.Empty
                        ? String.Format("( SELECT {0}.* FROM {0}  WHERE {1} )", tableName, stringDisabledFilter)
                        : stringDisabledFilter;
                }
            }

            return queryDisable;
        }

        /// <summary>
        /// Keys [a, b] with table T and source K give "T.a = K.a and T.b = K.b". An empty key list
        /// gives an empty string.
        /// </summary>
        private static string BuildRelationJoinEK(CEntity curEntity, string tableName, string entityKeySource)
        {
            string[] keyAttributeColumns = curEntity.KeyAttributeColumns;
            string joinEk = string.Empty;
            for (int i = 0; i < keyAttributeColumns.Length; i++)
            {
                if (i == keyAttributeColumns.Length - 1)
                    joinEk += String.Format("{0}.{1} = {2}.{1}", tableName, keyAttributeColumns[i], entityKeySource);
                else
                    joinEk += String.Format("{0}.{1} = {2}.{1} and ", tableName, keyAttributeColumns[i], entityKeySource);
            }
            return joinEk;
        }

        private string BuildDeletedItemsFilter(CEntity curEntity)
        {
            // The list goes inside IN(...) and filters on the entity-key source's
            // BAInstanceVirtualState column, with a leading " AND " for appending to a join
            // condition.
            string filter = _onlyInstancesFoundInExtSource ? "100" : "100, 101";
            
            return String.Format(" AND {0}.BAInstanceVirtualState IN({1})", curEntity.EntityKeySource, filter);
        }

        /// <summary>
        /// Check if entity of that query is virtual
        /// </summary>
        /// <param name="entity">entity to validate</param>
        /// <returns>true if virtual; false i not</returns>
        private static bool IsVirtualEntity(CEntity entity)
        {
            // Replicated entities count as non-virtual here even when their source type is
            // Virtual.
            return (entity.SourceType == EntitySourceType.Virtual) && !(entity.Replicated);
        }

        /// <summary>
        /// Set once at construction from the chosen resolver's class name.
        /// </summary>
        public EEntityDestinationType GetEntityDestinationType()
        {
            return _entityDestinationType;
        }



        #endregion
    }
}
