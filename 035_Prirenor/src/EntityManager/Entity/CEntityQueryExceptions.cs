using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Expression;
using Prirenor.Expression.Elements;
using Prirenor.Expression.Elements.Binary;
using Prirenor.Expression.Elements.Literals;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.Settings;
using Prirenor.Settings;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager.Entity
{
    /// <summary>
    /// A single join operation
    /// </summary>
    public class CEntityJoin
    {
        /// <summary>
        /// The entity root source for the join. It is used only for first joins in the collection (subjoins doesn't have this source)
        /// </summary>
        public string Source;

        /// <summary>
        /// The related entity table to join
        /// </summary>
        public string Table;

        /// <summary>
        /// The alias
        /// </summary>
        public string Alias;

        /// <summary>
        /// The related entity table key column
        /// </summary>
        public string TableKey;

        /// <summary>
        /// The attribute name to join
        /// </summary>
        public string AttributeName;

        /// <summary>
        /// For this entity, the column to export
        /// </summary>
        public string ExportColumn;

        /// <summary>
        /// If true, the source entity must use a nested join (it means "source" match with next join alias)
        /// </summary>
        public bool NestedJoin;

        /// <summary>
        /// Next join in the collection
        /// </summary>
        public CEntityJoin NextJoin;

        /// <summary>
        /// Indicates if the join must be with INNER JOIN
        /// </summary>
        public bool MustUseInnerJoin = false;
    }

    /// <summary>
    /// Represents a piece of the filter expression
    /// </summary>
    public class CEntityQueryFilterPart
    {
        /// <summary>
        /// Gets or sets Filter parameter
        /// </summary>
        public VariableLiteral Variable;

        /// <summary>
        /// Gets or sets Joins of the Filter parameter
        /// </summary>
        public CEntityJoin Join;
        
        /// <summary>
        /// Indicates if the filter part must be applied with INNER JOIN
        /// </summary>
        public bool MustUseInnerJoin = false;
    }

    /// <summary>
    /// Represents the filter expression parsed
    /// </summary>
    public class CEntityQueryFilter
    {
        /// <summary>
        /// The expression filter parser
        /// </summary>
        public ExpressionParser FilterExpressionParser;

        /// <summary>
        /// Parts of an expression filter
        /// </summary>
        public List<CEntityQueryFilterPart> Parts = new List<CEntityQueryFilterPart>();
    }

    /// <summary>
    /// This exception means the current Entity query mode doesn't support the expression
    /// </summary>
    public class CEntityQueryNotSupportedException : System.Exception
    {
        /// <summary>
        /// Output message
        /// </summary>
        public CEntityQueryNotSupportedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// This class performs entity queries against the database (bypassing the entities interaction layer)
    ///  using a query provided by a client
    /// </summary>
    public static class CEntityQuery
    {
        #region Fields

        /// <summary>
        /// Builds and runs SQL directly from a parsed filter, joining related entities for dotted
        /// attribute paths.
        /// </summary>
        private const string ENTITY_QUERY_SELECT = "SELECT ";
        private const string ENTITY_QUERY_FROM = " FROM {0}";
        private const string ENTITY_INNER_JOIN = "INNER JOIN";
        private const string ENTITY_LEFT_OUTER_JOIN = "LEFT OUTER JOIN";
        /// <summary>
        /// Placeholders: 0 table, 1 source alias or table, 2 source column, 3 join alias, 4 key
        /// column, 5 join kind.
        /// </summary>
        private const string ENTITY_QUERY_JOIN = " {5} {0} {3} ON {1}.{2} = {3}.{4}";
        private const string ENTITY_QUERY_WHERE = " WHERE ";
        private const string ORACLE_SESSION_NLS_COMP = "ALTER SESSION SET NLS_COMP=linguistic";
        private const string ORACLE_SESSION_NLS_SORT = "ALTER SESSION SET NLS_SORT=BINARY_CI";
        private const string ATTRIBUTE_ID = "id";
        internal const string QUOTE = "'";
        internal const string ESCAPED_QUOTE = "\\'";
        /// <summary>
        /// Virtual and replicated entities are read through a subquery that joins the base table to
        /// its _EK table to add the surrogate key.
        /// </summary>
        private const string VIRTUAL_ENTITY_SOURCE = "(SELECT {0}.*, {0}_EK.{1} FROM {0} INNER JOIN {0}_EK ON {0}.{2} = {0}_EK.{2})";

        /// <summary>
        /// Parameterized variant also exposes the dsbl and guid columns and excludes rows whose
        /// virtual state is 101.
        /// </summary>
        private const string VIRTUAL_ENTITY_SOURCE_PARAM = "(SELECT {0}.*, {0}_EK.{1}, {0}_EK.dsbl{0}, {0}_EK.guid{0} FROM {0} INNER JOIN {0}_EK ON {0}.{2} = {0}_EK.{2} WHERE {0}.BAInstanceVirtualState <> 101)";

        private const string PARAM_FORMAT = "@p{0}";

        private static bool SupportedEntitiesEnabled = CSettingsFactory.GetValue<bool>("GetEntitiesImprovement", true);

        /// <summary>
        /// Extended-parent and dynamic entities qualify only when they have more than this many
        /// instances.
        /// </summary>
        private static int ComplexQueryParamThreshold = 1;

        #endregion

        #region Static Public Methods

        /// <summary>
        /// This methods perform a query against the database bypassing
        /// the entity interaction layer
        /// </summary>
        /// <param name="root">The root entity to query</param>
        /// <param name="filter">The filter to perform (e.g. Holder.MyEntity.FinishDate >= Now)</param>
        /// <returns></returns>
        public static CEntity[] PerformQuery(CEntity root, CEntityQueryFilter filter)
        {
            // Any failure, including unknown attributes or missing parameters, is rethrown as not
            // supported so callers can fall back to another query path; the original exception is
            // discarded.
            try
            {
                // Parses the filter expression to detect joins and external columns
                foreach (var part in filter.Parts)
                {
                    ParseEntityQueryFilterPart(root, filter, part);
                }

                // Now we can start to execute the query
                using (IDataProvider provider = GetDataProvider())
                {
                    // Case-insensitive comparison must be set on the same Oracle session before
                    // the query runs; it is skipped when there is no filter.
                    if (provider.ProviderType == EProviderType.Oracle && filter.Parts.Any())
                    {
                        // When using Oracle it is necessary that the query ignores the case conditions when we compare data. For example 'CaseFolder' must be equal to 'casefolder'
                        // To accomplish this we need to set the following two setence
                        provider.ExecuteQuery(ORACLE_SESSION_NLS_COMP);
                        provider.ExecuteQuery(ORACLE_SESSION_NLS_SORT);
                    }

                    // Build the entity query
                    string entityQuery = BuildEntityQuerySql(provider, root, filter);
                    DataTable result = provider.RunQuery(entityQuery, "ENTITYVALUES").Tables[0];
                    // Buil the root entities
                    return BuildEntities(root, result);
                }
            }
            catch (System.Exception)
            {
                throw new CEntityQueryNotSupportedException("Query " + filter.FilterExpressionParser.GetSQLExpression() + " not supported");
            }
        }

        /// <summary>
        /// Verify if the entity defined by entityName is supported
        /// </summary>
        /// <param name="entityName"></param>
        /// <returns>Boolean which defines if the entity is supported in query</returns>
        public static bool IsEntitySupported(string entityName)
        {
            if (!SupportedEntitiesEnabled)
            {
                return false;
            }

            return CheckThreshold(entityName);
        }

        private static bool CheckThreshold(string entityName)
        {
            var entity = CEntityManager.GetEntity(entityName);
            if (entity.IsVirtualOrReplicated)
            {
                return false;
            }

            // Entities that are neither extended-parent nor dynamic are always supported unless
            // virtual or replicated.
            return entity.Type != EntityType.ExtendedParent && entity.Type != EntityType.Dynamic || entity.InstanceCount > ComplexQueryParamThreshold;
        }
        #endregion

        #region Static Private Methods

        #region Filter Parsing

        /// <summary>
        /// Parses the filter part to detect joins to other entities:
        /// (e.g Holder.MyEntity) produces a join between Holder with MyEntity
        /// (e.g Holder.MyEntity.DelegationDate) produces a join between Holder with MyEntity and
        /// an external column to compare with DelegationDate
        /// </summary>
        private static void ParseEntityQueryFilterPart(CEntity root, CEntityQueryFilter filter, CEntityQueryFilterPart part)
        {
            //Check if this rule has at least one join
            Queue<string> subParts = new Queue<string>(part.Variable.GetName().Split('.'));
            // A plain attribute name needs no join; it is resolved against the root table later.
            if (subParts.Count == 1)
            {
                return;
            }
            part.Join = ParseEntityQueryFilterSubPart(root, filter, subParts, false);
            // The inner-join choice is stored on the first join only.
            part.Join.MustUseInnerJoin = part.MustUseInnerJoin;
        }

        /// <summary>
        /// Recursively turns "A.B.C" into a chain of joins; the last segment is the column exported
        /// from the deepest entity.
        /// </summary>
        private static CEntityJoin ParseEntityQueryFilterSubPart(CEntity entity, CEntityQueryFilter filter, Queue<string> subParts, bool nestedJoin)
        {
            CEntityJoin join = new CEntityJoin();
            string name = subParts.Dequeue();
            CAttribute attrib = entity.Attributes[name];
            if (attrib == null)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ATTRIBUTE_DOESNOT_EXIST, "Cannot find attribute " + name + " in entity " + entity.Name);
            }
            CEntity relatedEntity = attrib.RelatedEntity;

            //If the join is a nested join, it means the source is in the next join
            join.NestedJoin = nestedJoin;
            // Nested joins take their source from the previous join alias, assigned later when the
            // SQL is built.
            join.Source = nestedJoin ? null : entity.Source;

            join.Table = GetEntitySource(relatedEntity, false);
            join.TableKey = relatedEntity.SurrogateKey;
            join.AttributeName = attrib.Source;
           
            if (subParts.Count == 1)
            {
                string lastPart = subParts.Peek();
                join.ExportColumn = GetResultColumnFromQueryPart(lastPart, relatedEntity);
            }
            else
            {
                // Each recursion consumes one segment; the queue must still hold at least two
                // here.
                join.NextJoin = ParseEntityQueryFilterSubPart(relatedEntity, filter, subParts, true);
            }
            return join;
        }

        private static string GetEntitySource(CEntity entity, bool isRoot = true)
        {
            if (!entity.IsVirtual && !entity.Replicated)
            {
                return entity.Source;
            }

            string virtualSource = null;
            // Only single-key virtual entities can be wrapped in a subquery.
            if (entity.KeyAttributes.Length > 1)
            {
                throw new Exception("Entity Query module - is not ready to create joins with more than one key");
            }

            CAttribute keyAttribute = entity.KeyAttributes[0];
            if (entity.Type == EntityType.ExtendedParent || entity.Type == EntityType.Dynamic)
            {
                virtualSource = string.Format(VIRTUAL_ENTITY_SOURCE_PARAM, entity.Source, entity.SurrogateKey, keyAttribute.Source);
            }
            else
            {
                virtualSource = string.Format(VIRTUAL_ENTITY_SOURCE, entity.Source, entity.SurrogateKey, keyAttribute.Source);
            }

            if (isRoot)
            {
                // The table name is appended as the subquery alias so outer references by table
                // name still resolve.
                virtualSource = virtualSource + " " + entity.Source;
            }

            return virtualSource;
        }

        /// <summary>
        /// Given a lastPart defines the external column to export (e.g. FinishDate, Instance)
        /// </summary>
        private static string GetResultColumnFromQueryPart(string lastPart, CEntity relatedEntity)
        {
            // The pseudo-attribute "id" maps to the surrogate key column.
            if (lastPart.ToLower() == ATTRIBUTE_ID)
            {
                return relatedEntity.SurrogateKey;
            }
            CAttribute fatherAttrib = relatedEntity.Attributes[lastPart];
            if (fatherAttrib == null)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ATTRIBUTE_DOESNOT_EXIST, "Cannot find attribute " + lastPart + " in entity " + relatedEntity.Name);
            }
            return fatherAttrib.Source;
        }

        #endregion

        #region SQL Building

        /// <summary>
        /// Builds a SQL entity query based on the expression filter
        /// </summary>
        private static string BuildEntityQuerySql(IDataProvider provider, CEntity root, CEntityQueryFilter filter)
        {
            StringBuilder sbSQL = new StringBuilder(1024);

            // Builds root SELECT
            sbSQL.Append(ENTITY_QUERY_SELECT);
            sbSQL.Append(root.ColumnList);
            // Root FROM uses the possibly virtual source, while placeholders below use the plain
            // root source.
            sbSQL.AppendFormat(ENTITY_QUERY_FROM, GetQuotedName(GetEntitySource(root, true)));

            BuildEntityQueryJoins(filter, sbSQL);
            sbSQL.Append(ENTITY_QUERY_WHERE);
            sbSQL.Append(BuildEntityQueryWhere(provider, root, filter));

            // Replace with entity root source
            sbSQL.Replace("<BAKeyTable>", GetQuotedName(root.Source));
            sbSQL.Replace("<BAEntityTable>", GetQuotedName(root.Source));

            return sbSQL.ToString();
        }

        #region Join Building

        /// <summary>
        /// Builds the joins corresponding to the filter
        /// </summary>
        private static void BuildEntityQueryJoins(CEntityQueryFilter filter, StringBuilder sbSQL)
        {
            // Alias numbers run across all parts, for example two parts with two-step paths give
            // E1, E2, E3, E4; a join's source alias is the number just before its own.
            int counter = 0;
            foreach (CEntityQueryFilterPart part in filter.Parts)
            {
                // The counter advances even for parts without a join, leaving gaps in alias
                // numbers.
                counter++;
                BuildEntityQueryJoin(part.Join, sbSQL, ref counter);
            }
        }

        /// <summary>
        /// Builds a single join
        /// </summary>
        private static void BuildEntityQueryJoin(CEntityJoin join, StringBuilder sbSQL, ref int counter)
        {
            // Also ends the recursion after the last nested join.
            if (join == null) return;

            string prevJoinAlias = "E" + (counter - 1);
            join.Alias = "E" + counter;

            sbSQL.AppendFormat(
                    ENTITY_QUERY_JOIN,
                    GetQuotedName(join.Table),
                    join.NestedJoin ? prevJoinAlias : GetQuotedName(join.Source),
                    GetQuotedName(join.AttributeName),
                    join.Alias,
                    GetQuotedName(join.TableKey),
                    join.MustUseInnerJoin ? ENTITY_INNER_JOIN : ENTITY_LEFT_OUTER_JOIN);

            if (join.NextJoin != null)
            {
                counter++;
                BuildEntityQueryJoin(join.NextJoin, sbSQL, ref counter);
            }
        }

        #endregion

        #region Where Building

        /// <summary>
        /// Builds the where clause based on the filter expression and carrier parser
        /// </summary>
        private static string BuildEntityQueryWhere(IDataProvider provider, CEntity entity, CEntityQueryFilter filter)
        {
            // XPath parameters, when present in the operation cache, supply values for literals
            // written as @name.
            Dictionary<string, Object> parameterList = (Dictionary<string, object>)CCacheManager.OperationCache.GetData("XPATH_PARAMETER_STACK", "*");
            bool hasXPathParameters = parameterList != null;
            int parameterCounter = 0;

            foreach (CEntityQueryFilterPart part in filter.Parts)
            {
                if (part.Join == null)
                {
                    // Simple case - set alias to root entity; the surrogate key column (an "id"
                    // filter rewritten by the caller) is not an attribute and is kept as it is
                    string name = part.Variable.GetName();
                    part.Variable.Alias = string.Format("{0}.{1}", GetQuotedName(entity.Source), string.Equals(name, entity.SurrogateKey, StringComparison.OrdinalIgnoreCase) ? name : GetResultColumnFromQueryPart(name, entity));
                }
                else
                {
                    // Complex case - use the last exported column
                    CEntityJoin subJoin = part.Join;
                    // Walks to the join that exports the compared column, which is the last in the
                    // chain.
                    while (subJoin.ExportColumn == null && subJoin.NextJoin != null)
                    {
                        subJoin = subJoin.NextJoin;
                    }
                    part.Variable.Alias = string.Format("{0}.{1}", subJoin.Alias, subJoin.ExportColumn);
                }
                // IN operators handle their own values and get no parameter here.
                if (!(part.Variable.Parent is InOperator))
                {
                    Literal value = part.Variable.GetVariableLiteralValue();
                    if (value != null)
                    {
                        if (hasXPathParameters && value.SQLParameter.StartsWith("@"))
                        {
                            object parameterValue;
                            if (!parameterList.TryGetValue(value.SQLParameter, out parameterValue))
                            {
                                throw new ArgumentException("The parameter " + value.SQLParameter + " was not found as a part of XPath sentence");
                            }

                            // Adds the parameter to the sql parameter collection
                            provider.AddParameter(value.SQLParameter, parameterValue);
                            value.Alias = value.SQLParameter;
                        }
                        else
                        {
                            // Other literals become positional parameters @p0, @p1 and so on, in
                            // filter order.
                            string parameterName = string.Format(PARAM_FORMAT, parameterCounter);
                            // Adds the parameter to the sql parameter collection
                            provider.AddParameter(parameterName, ReplaceDoubleQuote(value));
                            value.Alias = parameterName;
                            parameterCounter++;
                        }
                    }
                    else if (part.Variable.Parent != null && part.Variable.Parent is BinaryOperator)
                    {
                        // A bare boolean column inside a binary expression is compared to 1 to
                        // form a valid predicate.
                        part.Variable.Alias += " = 1 ";
                    }
                }
            }

            // Gets the final SQL expression
            return filter.FilterExpressionParser.GetSQLExpression();
        }

        /// <summary>
        /// Makes some special replacement
        /// </summary>                
        private static string ReplaceDoubleQuote(Literal literal)
        {
            // Turns escaped quotes back into plain quotes, since the value is now bound as a
            // parameter rather than inlined.
            if (literal.SQLParameter != null)
            {
                string sqlParameter = literal.SQLParameter.Replace(CEntityQuery.ESCAPED_QUOTE, "'");
                return sqlParameter;
            }
            return literal.SQLParameter;
        }

        #endregion

        /// <summary>
        /// Adds surrend table quote
        /// </summary>
        private static string GetQuotedName(string name)
        {
            return CDAUtil.DefaultDP.GetQuotedName(name);
        }

        /// <summary>
        /// Gets the default data provider
        /// </summary>
        private static IDataProvider GetDataProvider()
        {
            IDataServiceFactory factory = CDataServiceFactory.getDatabaseFactory();
            return factory.createDataProvider(CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Builds a list of root entities returned by the query
        /// </summary>
        private static CEntity[] BuildEntities(CEntity root, DataTable resultSet)
        {
            CEntity[] entities = null;
            // Array length equals the row count; an empty result yields an empty array.
            entities = new CEntity[resultSet.Rows.Count];

            for (int i = 0; i < resultSet.Rows.Count; i++)
            {
                DataRow row = resultSet.Rows[i];
                IMetadataEntity entityForMetadata = CEntityManager.GetEntityForMetadata(root.Id);
                long entityDataId = Convert.ToInt64(row[entityForMetadata.SurrogateKey]);
                CEntity entityData = CEntityManager.GetEntity(root.Id, entityDataId);
                // Loaded rows are existing records, so they must not be treated as new on save.
                entityData.NewEntity = false;

                // Special process to avoid too many updateEntity SQL operations                
                entityData.GetAttributesValues(row);

                // We cache the query result
                CEntityManager.AddEntityToOperationCache(entityData);
                entities[i] = entityData;
            }
            resultSet.Dispose();
            return entities;
        }

        #endregion

        #endregion
    }
}
