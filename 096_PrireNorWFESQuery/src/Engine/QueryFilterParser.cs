/*
 * Turns a textual where filter written against entity attribute paths into a SQL condition on
 * table aliases and columns, moving each literal into a SearchQueryParam named with @filterParam
 * plus a running index. ParseFilter picks one of two paths by whether the operation cache holds an
 * XPATH_PARAMETER_STACK dictionary. Without it, regular expressions find simple comparisons, then
 * BETWEEN and IN clauses, and rewrite them in a StringBuilder. With it, an ExpressionParser tree
 * is walked and only its @-variables become parameters. Both paths ask IsAttribOnExternalSource
 * whether a condition's attribute is kept out of an external source, turn such conditions into
 * 1=1, and may drop the matching relation from the root metadata.
 */
namespace PrireNor.WFES.Query.Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using PrireNor.Cache;
    using PrireNor.Defs.EntityManager;
    using PrireNor.Defs.Extensions;
    using PrireNor.Defs.EntityManager.MD;
    using Prirenor.DA.Defs;
    using PrireNor.WFES;
    using Prirenor.Injection.Attributes;
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.Expression;
    using Prirenor.Expression.Elements.Literals;
    using global::Prirenor.UtilCommon;

    /// <summary>
    /// Default query filter parser.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class QueryFilterParser : IQueryFilterParser
    {
        /// <summary>
        /// Valid string characters for the regular expressions.
        /// </summary>
        internal const string RegExValidStringChars = @"áéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<>#°\\ ";

        /// <summary>
        /// Regulars the expression where clause.
        /// </summary>
        internal const string RegExpWhereClause = @"(\[?""?([\w.]+)\]?""?) *(==|=|<>|!=|<|<=|>|>=| NOT LIKE | LIKE | is | is not ) *(''|(true|false|True|False|TRUE|FALSE){1}|null|NULL|-?[0-9.,]+(?:[.,]\d+)?|@\w+|'(?:[\wáéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<>#°\\ ]|'{2})+')";

        /// <summary>
        /// One BETWEEN bound: the empty literal '', an unsigned number with an optional dot
        /// fraction, or a single-quoted string in which a quote is written doubled; the same
        /// alternatives appear inline for both bounds of RegBetweenExpression.
        /// </summary>
        internal const string RegBetweenValueExpression = @"(''|\d+(?:\.\d+)?|'(?:[\wáéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<>#°\\ ]|'{2})+')";

        /// <summary>
        /// Regulars the expression between.
        /// </summary>
        internal const string RegBetweenExpression = @"(\[?""?(\w+)\]?""?) ? BETWEEN  ?(''|\d+(?:\.\d+)?|'(?:[\wáéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<>#°\\ ]|'{2})+') ? AND  ?(''|\d+(?:\.\d+)?|'(?:[\wáéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<>#°\\ ]|'{2})+')";

        /// <summary>
        /// Regulars the expression in.
        /// </summary>
        internal const string RegInExpression = @"(\[?""?([\w.]+)\]?""?) ? (NOT IN|IN) ? (\([A-Za-z0-9., \-']+\))";

        /// <summary>
        /// Parameter prefix for building the query filter.
        /// </summary>
        internal const string ParameterPrefix = "@filterParam";

        /// <summary>
        /// The REG exp
        /// </summary>
        private static readonly Regex RegExp = new Regex(RegBetweenExpression, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// The regexp in
        /// </summary>
        private static readonly Regex RegExpIn = new Regex(RegInExpression, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// The REGEXP where
        /// </summary>
        private static readonly Regex RegExpWhere = new Regex(RegExpWhereClause, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// A single value of an IN list: a quoted string or a single word or number.
        /// </summary>
        private static readonly Regex RegExpInItem = new Regex(@"\G\s*('(?:[^']|'')*'|[A-Za-z0-9.\-]+)\s*(?:,|$)", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// Parses the filter.
        /// </summary>
        /// <param name="resolver">Entity resolver</param>
        /// <param name="sWhereFilter">Filter conditions</param>
        /// <param name="rootMetadata">Metadata to complete query</param>
        /// <param name="paramIndex">index for parameters</param>
        /// <returns>Special QueryFilterReturn with filter and a parameters list</returns>
        public QueryFilterReturn ParseFilter(IEntityResolver resolver, string sWhereFilter, QueryMetadata rootMetadata, int paramIndex = 0)
        {
            // Whether this cache entry exists decides the path: its dictionary supplies the values
            // for @-variables in the filter.
            var parameters = (Dictionary<string, object>)CCacheManager.OperationCache.GetData("XPATH_PARAMETER_STACK", "*");

            if (parameters == null)
            {
                // No parameter dictionary, so literals are pulled out of the filter text itself by
                // the regex-based pass.
                return this.InternalParseFilter(resolver, sWhereFilter, rootMetadata, paramIndex);
            }

            // The dictionary is handed on so each @-variable found by the expression parser can be
            // looked up by its name.
            return this.InternalParseFilterWithParameters(resolver, sWhereFilter, parameters, rootMetadata, paramIndex);
        }

        /// <summary>
        /// Parses the filter.
        /// </summary>
        /// <param name="resolver">Entity resolver</param>
        /// <param name="sWhereFilter">Filter conditions</param>
        /// <param name="rootMetadata">Metadata to complete query</param>
        /// <param name="paramIndex">index for parameters</param>
        /// <returns>Special QueryFilterReturn with filter and a parameters list</returns>
        private QueryFilterReturn InternalParseFilter(IEntityResolver resolver, string sWhereFilter, QueryMetadata rootMetadata, int paramIndex = 0)
        {
            // Null, empty or blank filters yield an empty result whose Filter and Parameters are
            // both left null.
            if (string.IsNullOrWhiteSpace(sWhereFilter))
            {
                return new QueryFilterReturn();
            }

            // All regex matching runs on this converted text, and the rebuilt filter is passed
            // through ReplaceSymbolsByRealValues before it is returned.
            string realValuesSWhereFilter = SQLInjectionUtils.ReplaceEscapedValuesBySymbols(sWhereFilter);
            // The builder is rewritten by searching for matched text rather than by position,
            // because each replacement shifts the indexes of the matches taken from the unchanged
            // string.
            StringBuilder sbWhere = new StringBuilder(realValuesSWhereFilter);
            string whereParameter, whereOperator, whereValue;
            // One parser serves both this loop and the BETWEEN/IN pass, so column lookups for the
            // whole filter go through the same instance.
            QueryParser queryParser = new QueryParser();
            List<SearchQueryParam> queryParams = new List<SearchQueryParam>();

            // Each match is a column, an operator and one literal, such as Name = 'x', Age >= 18
            // or Owner = @p.
            foreach (Match match in RegExpWhere.Matches(realValuesSWhereFilter))
            {
                string strMatch = match.ToString();
                // The 1=1 and 1=0 placeholders are left as written. The quote count keeps matches
                // that sit inside a string literal: for "a = 'x' AND b = 1" the text before "b =
                // 1" holds two quotes, splits into three pieces, and 3 % 2 == 1, so that match is
                // processed.
                if (strMatch != "1=1" && strMatch != "1=0" && realValuesSWhereFilter.Substring(0, match.Index).Split('\'').Length % 2 == 1)
                {
                    // Group 2 is the attribute path without surrounding brackets or double quotes,
                    // group 3 the operator as captured (LIKE forms keep their spaces), group 4 the
                    // literal.
                    whereParameter = match.Groups[2].Captures[0].Value;
                    whereOperator = match.Groups[3].Captures[0].Value;
                    whereValue = match.Groups[4].Captures[0].Value.Trim();

                    whereValue = SQLInjectionUtils.DecodeAndReplaceParameterValue(whereValue);

                    // A false answer means the attribute is excluded from the external source, so
                    // the whole condition is neutralized to 1=1 instead of being translated.
                    if (!IsAttribOnExternalSource(resolver, rootMetadata, whereParameter))
                    {
                        ReplaceFilterFromWhere(sbWhere, match);
                    }
                    else
                    {
                        // Resolves the attribute path to its table alias and column; a null result
                        // leaves the condition in the text unchanged.
                        var metadata = queryParser.UpdateAndGetBranchMetadata(resolver, rootMetadata, new FilterParameter { XPathFilter = whereParameter }, false);
                        if (metadata != null)
                        {
                            string tableName = metadata.Table.Table.Alias;
                            string columnName = metadata.Column.ColumnName;
                            var columnType = metadata.Column.ColumnType;
                            int columnSize = metadata.Column.MaxSize;
                            // The trimmed match text is the exact substring later searched for and
                            // replaced in the builder.
                            string relatedAttrib = match.Value.Trim();

                            // A comparison with an entity reference becomes a comparison on every
                            // column of that entity's business key, except when it is compared
                            // with null.
                            if (metadata.ItemType == EItemType.Entity && !whereValue.Equals("null", StringComparison.OrdinalIgnoreCase))
                            {
                                // The literal must be a whole number here; any other text makes
                                // Convert.ToInt64 throw.
                                long entityIdKey = Convert.ToInt64(whereValue);
                                var entityBusinessKey = resolver.GetEntityBusinessKey(entityIdKey);

                                var tmpFilters = new List<string>();
                                foreach (var businessKey in entityBusinessKey.Columns)
                                {
                                    // Post-increment: with paramIndex 0 this name is @filterParam0
                                    // and the next parameter gets @filterParam1.
                                    string paramName = ParameterPrefix + paramIndex++;

                                    queryParams.Add(new SearchQueryParam
                                    {
                                        ParamName = paramName,
                                        Type = businessKey.Type,
                                        MaxLength = businessKey.Size,
                                        Value = BuildParamValue(EItemType.Attribute, businessKey.Value, "=", columnType)
                                    });
                                    // Each business key column gets its own condition using the
                                    // original operator and the parameter just added.
                                    tmpFilters.Add(BuildNewFilter(tableName, businessKey.ColumnName, whereOperator, paramName));
                                }

                                // With two key columns the condition becomes "(T.Col1 =
                                // @filterParam0 AND T.Col2 = @filterParam1)", where T is the table
                                // alias.
                                ReplaceFilters(string.Format("({0})", string.Join(" AND ", tmpFilters)), relatedAttrib, sbWhere);
                            }
                            else
                            {
                                // A null literal never becomes a parameter, because SQL needs IS /
                                // IS NOT rather than a bound null value.
                                bool hasNullParam = false;
                                if (whereValue.Equals("null", StringComparison.OrdinalIgnoreCase))
                                {
                                    hasNullParam = true;
                                    // Only equality and inequality are rewritten: "= null" becomes
                                    // "IS null" and "<> null" becomes "IS NOT null"; other
                                    // operators keep their symbol.
                                    if (whereOperator.Equals("=") || whereOperator.Equals("=="))
                                    {
                                        whereOperator = "IS";
                                    }
                                    else if (whereOperator.Equals("!=") || whereOperator.Equals("<>"))
                                    {
                                        whereOperator = "IS NOT";
                                    }
                                }

                                // Strips the outer quotes by position, assuming the literal also
                                // ends with one: "'abc'" becomes "abc" and "''" becomes an empty
                                // string.
                                whereValue = whereValue.StartsWith("'") ? whereValue.Substring(1, whereValue.Length - 2) : whereValue;
                                // Only a plain LIKE on a case-sensitive database takes this
                                // branch; NOT LIKE and every other operator use a single
                                // parameter.
                                if (MustParseLikeExprAsCaseSensitive(resolver, whereOperator))
                                {
                                    string newFilter = ParseLikeOperatorForCaseSensitive(tableName, columnName, ref queryParams, ref paramIndex, whereValue);
                                    // Unlike ReplaceFilters, this replaces every occurrence of the
                                    // matched text at once.
                                    sbWhere.Replace(relatedAttrib, newFilter);
                                }
                                else
                                {
                                    string paramName = null;
                                    // With a null literal paramName stays null, and BuildNewFilter
                                    // writes the word null in its place.
                                    if (!hasNullParam)
                                    {
                                        // The null operator is ignored to this type of comparison
                                        paramName = ParameterPrefix + paramIndex++;
                                        // LIKE patterns are bound as VarChar sized to the pattern
                                        // length whatever the column type; all other comparisons
                                        // use the column's type and size.
                                        queryParams.Add(new SearchQueryParam
                                        {
                                            ParamName = paramName,
                                            Type = ContainsLikeOperator(whereOperator) ? EDataType.VarChar : columnType.DataType,
                                            MaxLength = ContainsLikeOperator(whereOperator) ? whereValue.Length : columnSize,
                                            Value = BuildParamValue(EItemType.Attribute, whereValue, whereOperator, columnType)
                                        });
                                    }

                                    string newFilter = BuildNewFilter(tableName, columnName, whereOperator, paramName);
                                    ReplaceFilters(newFilter, relatedAttrib, sbWhere);
                                }
                            }
                        }
                    }
                }
            }

            // BETWEEN and IN clauses are rewritten only after every simple comparison is done,
            // continuing the same parameter list and index.
            ParseBetweenInWhereClause(resolver, sbWhere, ref queryParams, ref paramIndex, queryParser, rootMetadata);

            string newWhere = SQLInjectionUtils.ReplaceSymbolsByRealValues(sbWhere.ToString());

            // Filter holds the SQL condition with alias.column references and @filterParam names,
            // and Parameters holds their values in creation order.
            return new QueryFilterReturn { Filter = newWhere, Parameters = queryParams };
        }

        /// <summary>
        /// Checks if Expr operator contains a LIKE operator.
        /// </summary>
        /// <param name="exprOperator">Like operator for filter</param>
        /// <returns>True if operator contains a operator like 'not like' or 'like'</returns>
        private static bool ContainsLikeOperator(string exprOperator)
        {
            // Case-insensitive substring test on the trimmed operator, so it is true for both LIKE
            // and NOT LIKE in any casing; a null operator gives false.
            return exprOperator != null && exprOperator.Trim().Contains("LIKE", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replace the filter expression from where clause.
        /// </summary>
        /// <param name="sbWhere">Where clause</param>
        /// <param name="oMatch">Match of current filter</param>
        private static void ReplaceFilterFromWhere(StringBuilder sbWhere, Match oMatch)
        {
            // Replaces every occurrence of the matched text, so identical conditions elsewhere in
            // the filter become 1=1 too.
            sbWhere.Replace(oMatch.ToString(), "1=1");
        }

        /// <summary>
        /// Check if need to replace the filter related with virtual entity.
        /// </summary>
        /// <param name="resolver">Resolver instance</param>
        /// <param name="rootMetadata">Metadata to complete query</param>
        /// <param name="sEntitiesList">List entities to verify</param>
        /// <returns>true or false by validation</returns>
        private static bool IsAttribOnExternalSource(IEntityResolver resolver, QueryMetadata rootMetadata, string sEntitiesList)
        {
            // Defaults to true, so entities whose destination is not external keep every
            // condition.
            bool result = true;

            TableRelation relationRemove = null;
            if (resolver.GetEntityDestinationType() == EEntityDestinationType.External)
            {
                // Only the first segment of a dotted path is checked: for "Owner.Name" it is
                // "Owner".
                string[] relatedAttrib = sEntitiesList.Split('.');
                // The attribute must exist on the entity and carry ExcludeFromExternalSource for
                // the condition to be dropped.
                if (((Hashtable)resolver.Entity.Attributes).ContainsKey(relatedAttrib[0]) && resolver.Entity.Attributes[relatedAttrib[0]].ExcludeFromExternalSource)
                {
                    result = false;

                    // The loop leaves after the first relation whichever way the test goes; it is
                    // taken for removal only when one of its foreign key columns is the bracketed
                    // attribute name, e.g. [Owner].
                    foreach (TableRelation relation in rootMetadata.Relations)
                    {
                        if (relation.FKColumns.FirstOrDefault(c => c == "[" + relatedAttrib[0] + "]") == null)
                        {
                            break;
                        }
                        relationRemove = relation;
                        break;
                    }
                }

                // The relation is removed both from the root metadata and from its tree node,
                // where it is found by the attribute name without brackets.
                if (relationRemove != null)
                {
                    rootMetadata.Relations.Remove(relationRemove);
                    rootMetadata.TreeNode.Relations.Remove(rootMetadata.TreeNode.Relations.FirstOrDefault(r => r.XPathItem == relatedAttrib[0].Trim('[', ']')));
                }
            }

            // True means the condition should be translated; false means it should be replaced by
            // 1=1. Either way rootMetadata may have lost a relation.
            return result;
        }

        /// <summary>
        /// Parses the filter.
        /// </summary>
        /// <param name="resolver">Entity resolver</param>
        /// <param name="sWhereFilter">Filter conditions</param>
        /// <param name="rootMetadata">Metadata to complete query</param>
        /// <param name="paramIndex">index for parameters</param>
        /// <returns>
        /// Special QueryFilterReturn with filter and a parameters list
        /// </returns>
        private QueryFilterReturn InternalParseFilterWithParameters(IEntityResolver resolver, string sWhereFilter, Dictionary<string, object> parameters, QueryMetadata rootMetadata, int paramIndex = 0)
        {
            // Excluded conditions are neutralized in the text before the expression parser sees
            // it, so they never produce parameters.
            sWhereFilter = ValidateFilterForVirtualEntity(resolver, sWhereFilter, rootMetadata);
            if (string.IsNullOrWhiteSpace(sWhereFilter))
            {
                return new QueryFilterReturn();
            }

            var expressionParser = new ExpressionParser();
            // The parsed tree is modified in place below, and GetSQLExpression then renders it
            // with the replaced tokens.
            expressionParser.ParseExpression(sWhereFilter, false);

            QueryParser queryParser = new QueryParser();
            List<SearchQueryParam> parametersFilter = new List<SearchQueryParam>();

            // Only variable literals whose key starts with @ are handled; any other variable is
            // rendered as parsed.
            foreach (KeyValuePair<string, VariableLiteral> parameter in expressionParser.VariableLiterals)
            {
                string parameterKey = parameter.Key;

                if (parameterKey.StartsWith("@"))
                {
                    object parameterValue;
                    // Every @-variable used in the filter must be present in the cached
                    // dictionary, or the whole parse fails with an ArgumentException.
                    if (!parameters.TryGetValue(parameterKey, out parameterValue))
                    {
                        throw new System.ArgumentException("The parameter " + parameterKey + " was not found as a part of XPath sentence");
                    }

                    // The caller's variable name is replaced by a generated one, so parameter
                    // names follow the @filterParam sequence that starts at paramIndex.
                    string newParamKey = ParameterPrefix + (paramIndex++);
                    // The token of the literal returned here is taken as the attribute path that
                    // the variable is matched against.
                    Prirenor.Expression.Elements.Literal expression = parameter.Value.GetVariableLiteralValue();
                    BranchMetadata metadata = queryParser.UpdateAndGetBranchMetadata(resolver, rootMetadata, new FilterParameter { XPathFilter = expression.Token.ToString() }, false);

                    // Empty alias and column are kept when the path does not resolve; the
                    // parameter is then added with the default data type.
                    string tableName = "";
                    string columnName = "";
                    if (metadata != null)
                    {
                        tableName = metadata.Table.Table.Alias;
                        columnName = metadata.Column.ColumnName;
                    }

                    // MaxLength is not set on this path; the value is passed exactly as it came
                    // from the dictionary, without BuildParamValue.
                    parametersFilter.Add(new SearchQueryParam
                    {
                        ParamName = newParamKey,
                        Type = metadata != null ? metadata.Column.ColumnType.DataType : default(EDataType),
                        Value = parameterValue
                    });

                    // The attribute path token is swapped for alias.column only when it resolved
                    // and the literal is itself a VariableLiteral.
                    if (metadata != null && expression is VariableLiteral)
                    {
                        ((VariableLiteral)expression).ReplaceToken(tableName + "." + columnName);
                    }

                    // The variable's own token becomes the generated parameter name in the
                    // rendered SQL.
                    parameter.Value.ReplaceToken(newParamKey);
                }
            }

            return new QueryFilterReturn
            {
                Filter = expressionParser.GetSQLExpression(),
                Parameters = parametersFilter,
            };
        }

        /// <summary>
        /// Check the filter for if need to replace for some filter related with external entity.
        /// </summary>
        /// <param name="resolver">Resolver instance</param>
        /// <param name="sWhereFilter">Filter for entity</param>
        /// <param name="rootMetadata">Metadata to complete query</param>
        /// <returns>filter string</returns>
        private static string ValidateFilterForVirtualEntity(IEntityResolver resolver, string sWhereFilter, QueryMetadata rootMetadata)
        {
            var sbWhere = new StringBuilder(sWhereFilter);

            // Same comparison regex and quote-parity rule as the regex-based pass, used here only
            // to find conditions to drop.
            foreach (Match oMatch in RegExpWhere.Matches(sWhereFilter))
            {
                if (sWhereFilter.Substring(0, oMatch.Index).Split('\'').Length % 2 == 1)
                {
                    string whereParameter = oMatch.Groups[2].Captures[0].Value;
                    // This call can also remove a relation from rootMetadata as a side effect,
                    // before the expression parser runs.
                    bool networkResult = IsAttribOnExternalSource(resolver, rootMetadata, whereParameter);
                    if (!networkResult)
                    {
                        ReplaceFilterFromWhere(sbWhere, oMatch);
                    }
                }
            }

            sWhereFilter = sbWhere.ToString();
            return sWhereFilter;
        }

        /// <summary>
        /// Parses the like operator for case sensitive search.
        /// </summary>
        /// <param name="tableName">Related table name</param>
        /// <param name="columnName">Column name of the table</param>
        /// <param name="parameters">Output parameters</param>
        /// <param name="paramIndex">Current index of next parameter</param>
        /// <param name="value">Current value</param>
        /// <returns>A expression for like operator</returns>
        private static string ParseLikeOperatorForCaseSensitive(string tableName, string columnName, ref List<SearchQueryParam> parameters, ref int paramIndex, object value)
        {
            // The value must be non-empty, since char.IsLetter on position 0 of an empty string
            // throws.
            string sValue = value.ToString();
            string sAttributeNameOnDb = string.Format("{0}.{1}", tableName, columnName);

            // A leading letter lets the query narrow rows by first letter in both cases with plain
            // LIKE before the case-insensitive UPPER comparison.
            if (char.IsLetter(sValue, 0))
            {
                char firstChar = sValue.ToCharArray(0, 1)[0];
                string paramName1 = ParameterPrefix + (paramIndex++);
                string paramName2 = ParameterPrefix + (paramIndex++);
                string paramName3 = ParameterPrefix + (paramIndex++);
                // For "abc%" on T.Name: "((T.Name LIKE @filterParam0 OR T.Name LIKE @filterParam1)
                // AND UPPER(T.Name) LIKE UPPER(@filterParam2))".
                string sNewWhere = string.Format("(({0} LIKE {1} OR {0} LIKE {2}) AND UPPER({0}) LIKE UPPER({3}))", sAttributeNameOnDb, paramName1, paramName2, paramName3);
                // The first two parameters are the first letter plus %, upper-case then
                // lower-case, e.g. "A%" and "a%", each two characters long.
                parameters.Add(new SearchQueryParam { ParamName = paramName1, Value = char.ToUpper(firstChar) + "%", Type = EDataType.VarChar, MaxLength = 2 });
                parameters.Add(new SearchQueryParam { ParamName = paramName2, Value = char.ToLower(firstChar) + "%", Type = EDataType.VarChar, MaxLength = 2 });
                // The third parameter carries the full pattern unchanged; UPPER on both sides
                // makes the match ignore case.
                parameters.Add(new SearchQueryParam { ParamName = paramName3, Value = sValue, Type = EDataType.VarChar, MaxLength = sValue.Length });

                return sNewWhere;
            }

            // A value starting with a digit, symbol or wildcard has no case to narrow on, so only
            // the UPPER comparison and one parameter are used.
            string paramName = ParameterPrefix + (paramIndex++);
            string sNewWhereWithParam = string.Format("(UPPER({0}) LIKE UPPER({1}))", sAttributeNameOnDb, paramName);
            parameters.Add(new SearchQueryParam { ParamName = paramName, Value = sValue, Type = EDataType.VarChar, MaxLength = sValue.Length });

            // Each branch advances paramIndex by as many names as it used, three or one, through
            // the ref argument.
            return sNewWhereWithParam;
        }

        /// <summary>
        /// Build the new filter
        /// </summary>
        /// <param name="tableName">The table name</param>
        /// <param name="columnName">The column name</param>
        /// <param name="exprOperator">The operator</param>
        /// <param name="parameterName">The parameter name</param>
        /// <returns>The format query filter</returns>
        private static string BuildNewFilter(string tableName, string columnName, string exprOperator, string parameterName = null)
        {
            // With no parameter name the literal word null is written, giving e.g. "T.C IS null".
            return string.Format("{0}.{1} {2} {3}", tableName, columnName, exprOperator, parameterName ?? "null").Trim();
        }

        /// <summary>
        /// Set the replacement value for filters conditions and query parameters
        /// </summary>
        /// <param name="sNewFilter">New filter to replace</param>
        /// <param name="sOldFilter">Original filter to Find</param>
        /// <param name="sbWhere">StringBuilder where conditions</param>
        private static void ReplaceFilters(string sNewFilter, string sOldFilter, StringBuilder sbWhere)
        {
            // Splitting on the old text gives one more piece than there are occurrences, so this
            // tests for two or more copies.
            if (sbWhere.ToString().Split(new[] { sOldFilter }, StringSplitOptions.None).Length - 1 > 1)
            {
                // With duplicates only the first copy is rewritten; a later match of the same text
                // then finds the next copy still unchanged.
                sbWhere.Replace(sOldFilter, sNewFilter, sbWhere.ToString().IndexOf(sOldFilter, StringComparison.Ordinal), sOldFilter.Length);
            }
            else
            {
                // A single occurrence is replaced directly.
                sbWhere.Replace(sOldFilter, sNewFilter);
            }
        }

        /// <summary>
        /// Builds a parameter value according to item type and database attribute type.
        /// </summary>
        /// <param name="type">Type of the item Entity or Attribute.</param>
        /// <param name="value">The value to format.</param>
        /// <param name="exprOperator">The comparison operator.</param>
        /// <param name="dataType">Data type of the attribute.</param>
        /// <returns>The new parameter value.</returns>
        public static object BuildParamValue(EItemType type, object value, string exprOperator, IAttributeTypeMD dataType)
        {
            // Entity values are returned untouched; the filter pass always passes Attribute here
            // and converts entity keys itself.
            if (type == EItemType.Entity)
            {
                return value; // No transformation needed
            }

            // When UtilCommons.IsNull reports the value as null the method returns null without
            // looking at the operator or type.
            if (!UtilCommons.IsNull(value))
            {
                // Both LIKE and NOT LIKE keep the value as a string.
                if (ContainsLikeOperator(exprOperator))
                {
                    // LIKE is tested first, so a pattern on a date or number column stays a
                    // string, e.g. "2020%".
                    value = value.ToString();
                }
                else if (!string.Equals(value.ToString(), "null", StringComparison.OrdinalIgnoreCase) && dataType.IsDateTime)
                {
                    DateTime parsedDate;
                    // Date text is parsed with the current UI culture; NoCurrentDateDefault means
                    // a time with no date does not take today's date.
                    if (!DateTime.TryParse(value.ToString(), Thread.CurrentThread.CurrentUICulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out parsedDate))
                    {
                        // When normal parsing fails, BusinessRulesUtil.deserializeDateTimeValue is
                        // tried and its result is converted with Convert.ToDateTime, which throws
                        // if that also fails.
                        parsedDate = Convert.ToDateTime(BusinessRulesUtil.deserializeDateTimeValue(value.ToString(), Thread.CurrentThread.CurrentUICulture).ToString());
                    }

                    value = parsedDate;
                }
                else if (!string.Equals(value.ToString(), "null", StringComparison.OrdinalIgnoreCase) && dataType.DataType == EDataType.Decimal)
                {
                    // Decimal text is read with the current UI culture, so "1,5" is 1.5 where the
                    // comma is that culture's decimal separator.
                    value = Convert.ToDecimal(value, Thread.CurrentThread.CurrentUICulture);
                }
                else if (dataType.IsBoolean)
                {
                    // Booleans accept true/false in any casing and also 1/0; anything else is kept
                    // as its string.
                    if (string.Equals(value.ToString(), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        value = true;
                    }
                    else if (string.Equals(value.ToString(), "false", StringComparison.OrdinalIgnoreCase))
                    {
                        value = false;
                    }
                    else if (string.Compare(value.ToString(), "1", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        value = true;
                    }
                    else if (string.Compare(value.ToString(), "0", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        value = false;
                    }
                    else
                    {
                        value = value.ToString();
                    }
                }
                else if (!string.Equals(value.ToString(), "null", StringComparison.OrdinalIgnoreCase) && dataType.DataType == EDataType.Int)
                {
                    // Integer text is converted with the UI culture and throws if it is not a
                    // whole number or overflows Int32.
                    value = Convert.ToInt32(value, Thread.CurrentThread.CurrentUICulture);
                }
                else if (string.Equals(value.ToString(), "null", StringComparison.OrdinalIgnoreCase))
                {
                    // The word null in any casing, reaching here for a date, decimal, integer or
                    // untyped column, becomes a real null.
                    value = null;
                }
                else if (value is string)
                {
                    value = value.ToString();
                }

                // Values of any other type that match no branch are returned as received.
                return value;
            }

            return null;
        }

        /// <summary>
        /// Must to parse the LIKE clause as case sensitive instance?.
        /// </summary>
        /// <param name="resolver">Resolver instance</param>
        /// <param name="sAttribOper">Attribute operator</param>
        /// <returns>True or False if must to parse is as case sensitive</returns>
        private static bool MustParseLikeExprAsCaseSensitive(IEntityResolver resolver, string sAttribOper)
        {
            // Exact comparison after trimming, so " LIKE " qualifies while " NOT LIKE " does not.
            return string.Equals(sAttribOper.Trim(), "LIKE", StringComparison.OrdinalIgnoreCase) && resolver.DatabaseProperties.CaseSensitive;
        }

        /// <summary>
        /// Parses the between in where clause.
        /// </summary>
        /// <param name="resolver">The resolver.</param>
        /// <param name="sbWhere">The sb where.</param>
        /// <param name="queryParams">The query parameters list.</param>
        /// <param name="paramIndex">Index of the parameter.</param>
        /// <param name="queryParser">The query parser instance.</param>
        /// <param name="rootMetadata">The root metadata.</param>
        private static void ParseBetweenInWhereClause(IEntityResolver resolver, StringBuilder sbWhere, ref List<SearchQueryParam> queryParams, ref int paramIndex, IQueryParser queryParser, QueryMetadata rootMetadata)
        {
            // Matches are taken from a snapshot of the builder after the comparison pass, while
            // replacements go into the builder itself.
            string sWhere = sbWhere.ToString();

            // BETWEEN columns must be plain word names with optional brackets or double quotes;
            // dotted paths are not matched by this pattern.
            foreach (Match match in RegExp.Matches(sWhere))
            {
                // Same quote-parity rule: a BETWEEN written inside a quoted literal is left alone.
                if (sWhere.Substring(0, match.Index).Split('\'').Length % 2 == 1)
                {
                    string columnNameWhere = match.Groups[2].Captures[0].Value;
                    // Each bound loses its enclosing quotes and has its quote symbol turned back
                    // into a quote before typing.
                    string startCriteriaWhere = SQLInjectionUtils.ReplaceQuoteSymbolByQuote(RemoveEnclosingQuotes(match.Groups[3].Captures[0].Value.Trim()));
                    string endCriteriaWhere = SQLInjectionUtils.ReplaceQuoteSymbolByQuote(RemoveEnclosingQuotes(match.Groups[4].Captures[0].Value.Trim()));
                    // The trimmed match text is what gets replaced; every occurrence of it is
                    // rewritten.
                    string currentBetweenExpr = match.Value.Trim();

                    var metadata = queryParser.UpdateAndGetBranchMetadata(resolver, rootMetadata, new FilterParameter { XPathFilter = columnNameWhere }, false);
                    if (metadata != null)
                    {
                        string tableName = metadata.Table.Table.Alias;
                        string columnName = metadata.Column.ColumnName;
                        var columnDataType = metadata.Column.ColumnType;
                        int columnSize = metadata.Column.MaxSize;

                        // Two parameters are reserved in order, lower bound first, so a starting
                        // paramIndex of 4 gives @filterParam4 and @filterParam5.
                        string paramBetweenOp1 = ParameterPrefix + (paramIndex++);
                        string paramBetweenOp2 = ParameterPrefix + (paramIndex++);

                        // Both bounds take the column's type and size; "BETWEEN" as operator means
                        // no LIKE handling, so dates and numbers are converted.
                        queryParams.Add(new SearchQueryParam
                        {
                            ParamName = paramBetweenOp1,
                            Type = columnDataType.DataType,
                            Value = BuildParamValue(EItemType.Attribute, startCriteriaWhere, "BETWEEN", columnDataType),
                            MaxLength = columnSize
                        });
                        queryParams.Add(new SearchQueryParam
                        {
                            ParamName = paramBetweenOp2,
                            Type = columnDataType.DataType,
                            Value = BuildParamValue(EItemType.Attribute, endCriteriaWhere, "BETWEEN", columnDataType),
                            MaxLength = columnSize
                        });

                        // Result looks like "T.Created BETWEEN @filterParam4 AND @filterParam5".
                        string newBetweenWhere = string.Format("{0}.{1} BETWEEN {2} AND {3}", tableName, columnName, paramBetweenOp1, paramBetweenOp2);

                        sbWhere.Replace(currentBetweenExpr, newBetweenWhere);
                    }
                }
            }

            // Runs over the same snapshot as the BETWEEN loop, so IN clauses are found in text not
            // yet changed by BETWEEN rewrites.
            foreach (Match match in RegExpIn.Matches(sWhere))
            {
                if (sWhere.Substring(0, match.Index).Split('\'').Length % 2 == 1)
                {
                    string currentInExpr = match.Value.Trim();
                    // Group 1 is the column as written, including any brackets or double quotes.
                    string columnNameWhere = match.Groups[1].Captures[0].Value;
                    // Trimmed operator, IN or NOT IN, reused verbatim in the rewritten clause.
                    string inOperator = match.Groups[3].Captures[0].Value.Trim();
                    // The value list still includes its parentheses, e.g. "(1, 2, 3)".
                    string arrayParam = match.Groups[4].Captures[0].Value.Trim();

                    var metadata = queryParser.UpdateAndGetBranchMetadata(resolver, rootMetadata, new FilterParameter { XPathFilter = columnNameWhere }, false);
                    if (metadata != null)
                    {
                        string tableName = metadata.Table.Table.Alias;
                        string columnName = metadata.Column.ColumnName;
                        var columnDataType = metadata.Column.ColumnType;
                        int columnSize = metadata.Column.MaxSize;

                        // A list that cannot be split cleanly stops the whole parse instead of
                        // keeping the clause unparameterized.
                        List<string> inValues = SplitInListValues(arrayParam);
                        if (inValues == null)
                        {
                            throw new System.ArgumentException("The value list of the " + inOperator + " operator is not valid");
                        }

                        var inParamNames = new List<string>();
                        foreach (string inValue in inValues)
                        {
                            string itemValue = inValue;
                            // Quoted items lose their outer quotes and doubled quotes collapse:
                            // "'a''b'" becomes a'b.
                            if (itemValue.Length >= 2 && itemValue.StartsWith("'") && itemValue.EndsWith("'"))
                            {
                                itemValue = itemValue.Substring(1, itemValue.Length - 2).Replace("''", "'");
                            }

                            itemValue = SQLInjectionUtils.ReplaceQuoteSymbolByQuote(itemValue);

                            // One parameter per list item, in list order, each typed and sized as
                            // the column.
                            string inParamName = ParameterPrefix + (paramIndex++);
                            queryParams.Add(new SearchQueryParam
                            {
                                ParamName = inParamName,
                                Type = columnDataType.DataType,
                                Value = BuildParamValue(EItemType.Attribute, itemValue, inOperator, columnDataType),
                                MaxLength = columnSize
                            });
                            inParamNames.Add(inParamName);
                        }

                        // For three items the clause becomes "T.Status IN (@filterParam6,
                        // @filterParam7, @filterParam8)".
                        var newInWhere = string.Format("{0}.{1} {2} ({3})", tableName, columnName, inOperator, string.Join(", ", inParamNames));
                        sbWhere.Replace(currentInExpr, newInWhere);
                    }
                }
            }
        }

        /// <summary>
        /// Splits an IN value list such as (1, 2) or ('a', 'b') into its values.
        /// </summary>
        /// <param name="arrayParam">The value list including its parentheses.</param>
        /// <returns>The values as written, or null if the list is not well formed.</returns>
        private static List<string> SplitInListValues(string arrayParam)
        {
            // Drops the first and last character, which the IN regex guarantees are the
            // parentheses.
            string inner = arrayParam.Substring(1, arrayParam.Length - 2);
            var values = new List<string>();
            int position = 0;
            // Each iteration consumes one item and its following comma, so position always lands
            // at the start of the next item.
            while (position < inner.Length)
            {
                // The \G anchor forces each match to start exactly at position; text that is not
                // an item makes the match fail instead of being skipped.
                Match item = RegExpInItem.Match(inner, position);
                // A failed match means stray characters, e.g. the second comma in "1,,2", and the
                // whole list is rejected; the length test keeps the loop from stalling.
                if (!item.Success || item.Length == 0)
                {
                    return null;
                }

                // Group 1 is the item as written; "1, 'a''b', x-2" yields 1, 'a''b' and x-2, with
                // quotes still in place.
                values.Add(item.Groups[1].Value);
                position += item.Length;
            }

            // An empty list such as "()" gives no items and is rejected like a malformed one.
            return values.Count > 0 ? values : null;
        }

        /// <summary>
        /// Removes the enclosing single quote characters.
        /// </summary>
        /// <param name="exprValue">The expression value.</param>
        /// <returns>Contents inside ' characters.</returns>
        private static string RemoveEnclosingQuotes(string exprValue)
        {
            // The empty literal '' is returned unchanged rather than reduced to an empty string.
            if (exprValue.StartsWith("''"))
            {
                return exprValue;
            }

            // "'abc'" becomes abc by cutting one character from each end; unquoted text such as
            // 12.5 is returned as is.
            return exprValue.StartsWith("'") ? exprValue.Substring(1, exprValue.Length - 2) : exprValue;
        }
    }
}
