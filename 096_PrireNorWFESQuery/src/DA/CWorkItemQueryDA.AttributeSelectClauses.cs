/*
 * Builds the SELECT, ORDER BY and WHERE fragments of a work-item query, one query parameter at a
 * time. AddSelectConditionClauses picks the table alias for an attribute and may join a related
 * entity to show its display attribute. It makes the column name unique through GetDisplayAttrib,
 * stores the result on the parameter and passes it to AddClauseToBuilders, then builds the
 * attribute's filter with CreateWhereExpressionFromQueryParameter. AddClauseToBuilders appends
 * each fragment to the shared open and closed builders, or to the per-application ones, and swaps
 * PVPrefixToken for the matching table prefix. Filter values are passed to GetSQLParameter and
 * GetSQLParameterArray together with the shared m_arrSQLParam list, and the text those helpers
 * return is written into the clause.
 */
namespace PrireNor.WFES.Query.DA;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.QueryEngine.Model;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Expression;
using PrireNor.Authentication;
using Prirenor.BusinessEntities;
using Prirenor.Interfaces;
using PrireNor.WFES.Query.DA.Ods;
using PrireNor.WFES.Query.Engine;

internal partial class CWorkItemQueryDA : IDisposable
{
    #region Virtuals

    /// <summary>
    /// Retrieve the inner sentence for select clause
    /// </summary>
    /// <param name="oEntity">Entity which attribute belongs to</param>
    /// <param name="sAlias">Alias for the entity (given by user)</param>
    /// <param name="sAttribute">Attribute name WITHOUT alias (if any)</param>
    /// <param name="oParam"></param>
    /// <param name="bAllAppsSearch">Is an all apps search</param>
    /// <param name="htAliases">ALready in use alias. Allows to replace alias dynamically</param>
    /// <param name="idApps">Ids of apps to search for</param>
    /// <param name="decryptionService">Helps to collect all encrypted fields, so that they can be decrypted at the client-side.</param>
    protected virtual void AddSelectConditionClauses(
        CEntity oEntity,
        string sAlias,
        string sAttribute,
        CQueryParam oParam,
        bool bAllAppsSearch,
        HashSet<string> htAliases,
        CQueryParam idApps,
        IQueryDecryptionService decryptionService)
    {
        string sSelect = string.Empty;
        CEntity oEntityIn = oEntity;
        // A key request is matched case-insensitively, either by the entity's own surrogate key
        // name or by the generic "id" or "guid". Such requests take the surrogate-key branches
        // below and skip the WHERE step at the end.
        bool bIdIsRequested = sAttribute.Equals(oEntity.SurrogateKey, StringComparison.OrdinalIgnoreCase) || sAttribute.Equals("id", StringComparison.OrdinalIgnoreCase);
        bool bGuidIsRequested = sAttribute.Equals(oEntity.SurrogateGuidKey, StringComparison.OrdinalIgnoreCase) || sAttribute.Equals("guid", StringComparison.OrdinalIgnoreCase);
        var dbOpen = CDAUtil.DatabaseProperties.QuotedNameOpenChar;
        var dbClose = CDAUtil.DatabaseProperties.QuotedNameCloseChar;

        // Column aliases are quoted with the current database's quote characters and built for the
        // provider type of the default ODS data provider.
        var aliasBuilder = new AliasColumnBuilder(
            OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, CConfiguration.DefaultConfiguration).DatabaseConfiguration.ProviderType,
            dbOpen,
            dbClose);

        // For all-apps searches, a Parameter entity always uses PVTableAlias and other entities
        // use the caller's alias. Otherwise a non-empty alias wins. Without an alias, a Parameter
        // entity named "Client" gets PVPrefixToken + "Client", and AddClauseToBuilders later
        // replaces that token with the open or closed table prefix. Any other entity falls back to
        // its Source table.
        string sTable;
        if (bAllAppsSearch)
            sTable = oEntity.Type == Prirenor.Interfaces.Entities.EntityType.Parameter ? PVTableAlias : sAlias;
        else
            sTable = sAlias.Length > 0 ? sAlias : oEntity.Type == Prirenor.Interfaces.Entities.EntityType.Parameter ? PVPrefixToken + oEntity.Name : oEntity.Source;

        // Only parameters that are output, sorted or auxiliary get a column expression. A
        // parameter with neither order and no Auxiliar flag only reaches the WHERE step below.
        if (oParam.OutputOrder > 0 || oParam.SortOrder > 0 || oParam.Auxiliar)
        {
            // An auxiliary column is the attribute's own column on sTable. No related-entity join
            // is made for it, even when the attribute points to another entity.
            if (oParam.Auxiliar)
            {
                sSelect = aliasBuilder.CreateAliasColumn(
                    sTable,
                    oEntity.Attributes[sAttribute].Source,
                    oEntity.Attributes[sAttribute].AttributeType,
                    htAliases);

                // Encrypted columns are registered with the decryption service, together with
                // their data type, so the values can be decrypted after the query returns.
                if (oEntity.Attributes[sAttribute].AttributeType.IsEncrypted)
                {
                    decryptionService.AddColumn(oParam, oEntity.Attributes[sAttribute].AttributeType.DataType);
                }
            }
            else if (bIdIsRequested == false && bGuidIsRequested == false)
            {

                // The related entity's display value replaces the raw foreign key only when the
                // attribute references an entity and a display attribute can be found. That means
                // the parameter names an attribute of the related entity, or the related entity
                // has a default DisplayAttrib.
                if (oEntity.Attributes[sAttribute].IdRelatedEntity > 0 &&
                    ((oParam.DisplayAttribOriginal.Length > 0 &&
                    oEntity.Attributes[sAttribute].RelatedEntity.Attributes.Contains(oParam.DisplayAttribOriginal))
                    || oEntity.Attributes[sAttribute].RelatedEntity.DisplayAttrib.Length > 0))
                {
                    oEntityIn = oEntity.Attributes[sAttribute].RelatedEntity;

                    string displayAttr = "";

                    // The parameter's own DisplayAttribOriginal takes priority, but only if the
                    // related entity really has that attribute. Otherwise the entity's default
                    // display attribute is used.
                    if (oParam.DisplayAttribOriginal.Length > 0 &&
                        oEntity.Attributes[sAttribute].RelatedEntity.Attributes.Contains(oParam.DisplayAttribOriginal))
                    {
                        displayAttr = oParam.DisplayAttribOriginal;
                    }
                    else
                    {
                        displayAttr = oEntity.Attributes[sAttribute].RelatedEntity.DisplayAttrib;
                    }

                    string tableAlias = string.Empty;

                    // A single-application search needs one join. For several applications, one
                    // join is added per application id, and a Parameter entity's base table gets
                    // that application's suffix appended.
                    if (IsSingleSearchApp(bAllAppsSearch, idApps))
                    {
                        tableAlias = AddJoinClause(oEntityIn.Source,
                            oEntityIn.EntityKeySource,
                            oEntityIn.SurrogateKey,
                            oEntityIn.SurrogateKeyType,
                            oEntityIn.KeyAttributeColumns,
                            sTable,
                            oEntity.Attributes[sAttribute].Source,
                            false,
                            EAddToClauses.SELECT);
                    }
                    else
                    {
                        Hashtable htIDs = GetApplicationList(bAllAppsSearch, idApps);
                        // Each pass overwrites tableAlias, so the select column below uses the
                        // alias returned for the last application in the list.
                        foreach (int key in htIDs.Keys)
                        {
                            tableAlias =
                                AddJoinClause(oEntityIn.Source,
                                    oEntityIn.EntityKeySource,
                                    oEntityIn.SurrogateKey,
                                    oEntityIn.SurrogateKeyType,
                                    oEntityIn.KeyAttributeColumns,
                                    oEntity.Type != Prirenor.Interfaces.Entities.EntityType.Parameter ? sAlias : sTable + htIDs[key],
                                    oEntity.Attributes[sAttribute].Source, false, key /* Used for all-apps queries */);

                            
                        }
                    }
                    // The related entity's display column is selected through the join alias, not
                    // through the base table.
                    sSelect = aliasBuilder.CreateAliasColumn(tableAlias, oEntityIn.Attributes[displayAttr].Source, oEntityIn.Attributes[displayAttr].AttributeType, htAliases);
                    if (oEntityIn.Attributes[displayAttr].AttributeType.IsEncrypted)
                    {
                        decryptionService.AddColumn(oParam, oEntityIn.Attributes[displayAttr].AttributeType.DataType);
                    }
                }
                else
                {
                    // Without a usable related entity, the attribute's own column on sTable is
                    // selected.
                    sSelect = aliasBuilder.CreateAliasColumn(sTable, oEntity.Attributes[sAttribute].Source, oEntity.Attributes[sAttribute].AttributeType, htAliases);
                    if (oEntity.Attributes[sAttribute].AttributeType.IsEncrypted)
                    {
                        decryptionService.AddColumn(oParam, oEntity.Attributes[sAttribute].AttributeType.DataType);
                    }
                }
            }
            else if (bIdIsRequested)
            {
                // For a replicated entity, the key may have to come from an existing join rather
                // than from sTable. The same adjustment is made for both the id and the guid
                // cases.
                if (oEntity.Replicated)
                {
                    sTable = GetTableAliasWhenIsReplicatedEntity(oEntity, sAlias, sTable);
                }
                sSelect = aliasBuilder.CreateAliasColumnForSurrogateKey(sTable, oEntity.SurrogateKey, htAliases);
            }
            else
            {
                if (oEntity.Replicated)
                {
                    sTable = GetTableAliasWhenIsReplicatedEntity(oEntity, sAlias, sTable);
                }

                sSelect = aliasBuilder.CreateAliasColumnForSurrogateKey(sTable, oEntity.SurrogateGuidKey, htAliases);
            }

            // The uniqueness check runs before AddClauseToBuilders, so it only compares against
            // columns added by earlier parameters. Key columns are passed through unchanged.
            sSelect = GetDisplayAttrib(oEntity, sAttribute, bAllAppsSearch, sSelect, bIdIsRequested || bGuidIsRequested, dbOpen, dbClose, sTable);
            // The final expression is kept on the parameter. GetInClause later reads it back
            // through GetDisplayAttribExpression.
            oParam.DisplayAttrib = sSelect;

            // A parameter can be both output and sorted, in which case the same expression goes to
            // both builders.
            if (oParam.OutputOrder > 0)
            {
                AddClauseToBuilders(sSelect, EClauseType.Select, oParam, bAllAppsSearch, idApps);
            }

            if (oParam.SortOrder > 0)
            {
                AddClauseToBuilders(sSelect, EClauseType.Order, oParam, bAllAppsSearch, idApps);
            }
        }

        // Filters are built only for ordinary attributes. Key requests get no WHERE text here.
        if (!bIdIsRequested && !bGuidIsRequested)
        {
            // Add where clauses
            CAttribute oAttrib = oEntity.Attributes[sAttribute];

            // Encrypted columns are never filtered in SQL, since their stored values cannot be
            // compared with plain parameter values. A parameter without values adds no filter.
            if (oParam.Count > 0 && !oAttrib.AttributeType.IsEncrypted)
            {
                string sWhere = CreateWhereExpressionFromQueryParameter(oAttrib, oParam, sTable);
                AddClauseToBuilders(sWhere, EClauseType.Where, oParam, bAllAppsSearch, idApps);
            }
        }
    }

    /// <summary>
    /// Runs only for non-key columns: the select expression is renamed when its column name already
    /// appears among the open select columns.
    /// </summary>
    string GetDisplayAttrib(CEntity oEntity, string sAttribute, bool bAllAppsSearch, string sSelect, bool bSurrogateKey, string sDBOpen, string sDBClose, string sTable)
    {
        // For an all-apps search, the check uses the open select list of the application in the
        // first row of m_dtAppInfo. Otherwise it uses the single open select list.
        SortedList slCheck = bAllAppsSearch ? (SortedList)m_htslOpenAppSelect[Convert.ToInt32(m_dtAppInfo.Rows[0]["idApplication"])] : m_slOpenSelect;

        if (!bSurrogateKey)
        {
            // Generate an identifier to this column has unique displayname			
            sSelect = CreateColumnNameAlias(oEntity.Attributes[sAttribute], slCheck, sSelect, sDBOpen, sDBClose, sTable);
        }

        return sSelect;
    }

    /// <summary>
    /// True when this is not an all-apps search and at most one application id is given. With
    /// idApps null or holding one value it returns true, and with two values it returns false.
    /// </summary>
    static bool IsSingleSearchApp(bool bAllAppsSearch, CQueryParam idApps)
    {
        return (bAllAppsSearch == false && (idApps == null || idApps.Count <= 1));
    }

    /// <summary>
    /// Returns the table to read a replicated entity's key from. An existing SELECT join on the
    /// entity's source (application -1) replaces sTable when its alias is non-empty.
    /// </summary>
    private string GetTableAliasWhenIsReplicatedEntity(CEntity oEntity, string sAlias, string sTable)
    {
        bool foundAlias;
        string tableAlias = GetTableJoinAlias(oEntity.Source, "", "", EAddToClauses.SELECT, -1, out foundAlias);
        sTable = tableAlias.Length > 0 ? tableAlias : sTable;
        if (foundAlias)
        {
            // When a join was found, BuildNewJoinEntityKeyClause receives sAlias by reference, and
            // whatever alias it leaves there becomes the table used.
            BuildNewJoinEntityKeyClause(oEntity, ref sAlias);
            sTable = sAlias;
        }

        return sTable;
    }
    /// <summary>
    /// Creates the column alias from the display name
    /// </summary>
    /// <param name="attrib">Attribute which comlumn will be selected</param>
    /// <param name="slCheck">Select columns list (open)</param>
    /// <param name="sSelect">Current sSelect statement</param>
    /// <param name="sDBOpen">Database open quoted char for column alias delimiter</param>
    /// <param name="sDBClose">Database close quoted char for column alias delimiter</param>
    /// <param name="sTable"></param>
    /// <returns>Select statement ready to be sent to query</returns>
    static string CreateColumnNameAlias(CAttribute attrib, SortedList slCheck, string sSelect, string sDBOpen, string sDBClose, string sTable)
    {
        // sName is the quoted source column, for example "[Status]" with bracket quoting. It is
        // the text searched for and replaced in sSelect.
        bool needsChange = false;
        string sName = $"{sDBOpen}{attrib.Source}{sDBClose}";

        // If its id column the name will be always the same
        if (attrib.DisplayName == "idCase")
            needsChange = true;

        // The column is renamed when any earlier select entry contains the quoted name, compared
        // case-insensitively as a substring. The "idCase" display name is always renamed.
        if (!needsChange)
        {
            foreach (string sAttr in slCheck.Values)
            {
                if (sAttr.ToUpper().IndexOf(sName.ToUpper()) >= 0)
                {
                    needsChange = true;
                    break;
                }
            }
        }

        // Example: a table "T", source "Status" and display name "State" give "[T_Status_State]".
        // Every occurrence of "[Status]" in the expression is replaced, so a parameter-value
        // table's prefix token is first turned into the open table prefix.
        if (needsChange)
            sSelect = sSelect.Replace(sName, $"{sDBOpen}{sTable.Replace(PVPrefixToken, AppOpenTablePrefix)}_{attrib.Source}_{attrib.DisplayName}{sDBClose}");

        return sSelect;
    }

    string CreateWhereExpressionFromQueryParameter(CAttribute oAttrib, CQueryParam oParam, string sTableAlias)
    {
        // Uses the attribute's own column and type with the given table alias. The result ends
        // with " AND " so several filters can be appended one after another.
        string sColumnName = oAttrib.Source;
        EDataType eDataType = oAttrib.Type;
        string sWhere = string.Empty;
        switch (oParam.ParameterType)
        {
            case EParamType.In:
                // SimpleWild is an exact-match IN list, NOT IN when Include is false, unless the
                // parameter is a null check.
                if (oParam.SearchType == ESearchType.SimpleWild)
                {
                    if (oParam.NullValue == false)
                        sWhere = $"{sTableAlias}.{sColumnName} {(oParam.Include ? string.Empty : "NOT")} IN({string.Join(",", GetSQLParameterArray(m_arrSQLParam, oParam.Values, eDataType, oAttrib.MaxLength, false))}) AND ";
                    else
                    {
                        // The null check reads only the first value. Trimmed "NOT NULL" in any
                        // case gives IS NOT NULL, and any other text, or a null first value, gives
                        // IS NULL.
                        string nullCheck = string.Equals(oParam.Values[0]?.ToString().Trim(), "NOT NULL", StringComparison.OrdinalIgnoreCase) ? "NOT NULL" : "NULL";
                        sWhere = $"{sTableAlias}.{sColumnName} IS {nullCheck} AND ";
                    }
                }
                else
                {
                    // Every other In search is a contains match. A leading "%" is added unless the
                    // value already has one, and a trailing "%" is always added, so "abc" and
                    // "%abc" both become "%abc%".
                    var loParam = new System.Collections.ArrayList(oParam.Count);
                    foreach (object oValue in oParam)
                        loParam.Add((!oValue.ToString().StartsWith("%") ? "%" : "") + oValue.ToString() + "%");

                    // On Oracle, text columns are compared in upper case. The same flag is passed
                    // to GetSQLParameterArray for the values.
                    var useUpperCase = CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle &&
                        oParam.DataType == EDataType.Text;

                    var checkField = string.Empty;
                    if (!OracleTraslate)
                    {
                        checkField = $"{(useUpperCase ? "UPPER(" : "")}{sTableAlias}.{sColumnName}{(useUpperCase ? ")" : "")} {(oParam.Include ? " " : " NOT ")} LIKE ";
                    }
                    else
                    {
                        // With OracleTraslate set, the upper-cased column is also wrapped in
                        // TRANSLATE with the literal arguments written here. When the column is
                        // not upper-cased, neither wrapper is added.
                        checkField = $"{(useUpperCase ? "UPPER(TRANSLATE(" : "")}{sTableAlias}.{sColumnName}{(useUpperCase ? ", **FROM**, **TO**))" : "")} {(oParam.Include ? " " : " NOT ")} LIKE ";
                    }


                    // Each value becomes its own "column LIKE param" term joined by OR (AND when
                    // excluding), and the whole group is parenthesised so the trailing AND binds correctly.
                    sWhere = string.Join($" {(oParam.Include ? "OR" : "AND")} {checkField}", GetSQLParameterArray(m_arrSQLParam, loParam, eDataType, oAttrib.MaxLength, useUpperCase));
                    // The join leaves out the column part before the first parameter, so it is
                    // added here. Two included values give "(UPPER(T.c) LIKE p1 OR UPPER(T.c) LIKE
                    // p2) AND ".
                    sWhere = $"({checkField} {sWhere}) AND ";
                }
                break;
            // Range filters are built entirely by GetRangeClause on the qualified column. Any
            // other parameter type returns an empty string.
            case EParamType.Range:
                sWhere = GetRangeClause(m_arrSQLParam, oParam, $"{sTableAlias}.{sColumnName}");
                break;
        }

        return sWhere;
    }

    /// <summary>
    /// Unlike CreateWhereExpressionFromQueryParameter, alias is the full column expression. Most
    /// fragments end with "OR " instead of "AND " when the parameter is a mixed column, so it can
    /// be combined with the next fragment.
    /// </summary>
    string BuildWhereExpressionFromQueryParameter(CAttribute attrib, CQueryParam param, string alias)
    {
        // The attribute may be null, in which case type and length come from the parameter itself.
        var eDataType = attrib?.Type ?? param.DataType;
        var maxLength = attrib?.MaxLength ?? param.MaxLength;

        string sWhere = string.Empty;
        switch (param.ParameterType)
        {
            case EParamType.In:
                switch (param.SearchType)
                {
                    // Included: matches an empty-text value or NULL, as "(c IN(p) OR c IS NULL)".
                    // Excluded: matches neither, as "(c NOT IN(p) AND c IS NOT NULL)".
                    case ESearchType.NullandValue:
                        sWhere = $"{alias} {(param.Include ? string.Empty : "NOT")} IN({GetSQLParameter(m_arrSQLParam, "", EDataType.Text)}) {(param.Include ? "OR " : "AND")} ";
                        sWhere = $"({sWhere} {alias} IS {(param.Include ? string.Empty : "NOT ")}NULL) {(param.IsMixedColumn && !param.Include ? "OR " : "AND")} ";
                        break;
                    case ESearchType.NullValue:
                        sWhere = $"{alias} IS NULL AND ";
                        break;
                    case ESearchType.NotNullValue:
                        sWhere = $"{alias} IS NOT NULL {(param.IsMixedColumn ? "OR " : "AND")} ";
                        break;
                    // When excluding, "c IS NULL OR" is opened first because NOT IN and NOT LIKE
                    // are never true for NULL in SQL. The closing parenthesis is added below only
                    // in the excluded case.
                    case ESearchType.SimpleWild:
                        if (param.Include == false)
                        {
                            sWhere = $"({alias} IS NULL OR ";
                        }
                        // Int and LongText columns use a single LIKE on the first value with a
                        // leading "%", so only values ending in it match. Other types use an IN
                        // list over all values.
                        if (eDataType == EDataType.Int || eDataType == EDataType.LongText)
                        {
                            sWhere = $"{sWhere}{alias} {(param.Include ? "" : "NOT")} LIKE {GetSQLParameter(m_arrSQLParam, "%" + param.Values[0], eDataType)}{(param.Include ? "" : ")")} {(param.IsMixedColumn && param.Include ? "OR " : "AND")} ";
                        }
                        else
                        {
                            sWhere = $"{sWhere}{alias} {(param.Include ? string.Empty : "NOT")} IN({string.Join(",", GetSQLParameterArray(m_arrSQLParam, param.Values, eDataType, maxLength, false))}){(param.Include ? "" : ")")} {(param.IsMixedColumn && param.Include ? "OR " : "AND")} ";
                        }
                        break;
                    // WildcardPosition 0 puts "%" before each value (ends with), 1 puts it after
                    // (starts with), and any other value puts it on both sides (contains).
                    case ESearchType.Wildcard:
                        var sMWConditions = new StringBuilder();
                        if (param.Include == false)
                        {
                            sMWConditions.AppendFormat("{0} IS NULL OR ", alias);
                        }

                        // Excluded values must match none of them, so their terms are joined by AND.
                        string sValuesJoin = param.Include ? " OR " : " AND ";
                        // The join word is added after every value except the last, so no joiner
                        // trails the list.
                        for (int i = 0; i < param.Values.Count; i++)
                        {
                            if (param.WildcardPosition == 0)
                            {
                                sMWConditions.AppendFormat("{0} {1}LIKE {2}{3}", alias, param.Include ? "" : "NOT ", GetSQLParameter(m_arrSQLParam, "%" + param.Values[i], eDataType), (i < param.Values.Count - 1) ? sValuesJoin : "");
                            }
                            else if (param.WildcardPosition == 1)
                            {
                                sMWConditions.AppendFormat("{0} {1}LIKE {2}{3}", alias, param.Include ? "" : "NOT ", GetSQLParameter(m_arrSQLParam, param.Values[i] + "%", eDataType), (i < param.Values.Count - 1) ? sValuesJoin : "");
                            }
                            else
                            {
                                sMWConditions.AppendFormat("{0} {1}LIKE {2}{3}", alias, param.Include ? "" : "NOT ", GetSQLParameter(m_arrSQLParam, "%" + param.Values[i] + "%", eDataType), (i < param.Values.Count - 1) ? sValuesJoin : "");
                            }
                        }
                        // Several values are grouped in one parenthesis. Excluding "ab" and "cd"
                        // gives "(c IS NULL OR c NOT LIKE p1 AND c NOT LIKE p2)", and since AND
                        // binds tighter, that is NULL or matches neither.
                        if (param.Values.Count > 1)
                        {
                            sWhere = $"({sMWConditions.ToString()}) {(param.IsMixedColumn && param.Include ? "OR " : "AND")} ";
                        }
                        else
                        {
                            // A single included value stays bare. A single excluded value is
                            // parenthesised so its "IS NULL OR" does not leak into the next
                            // fragment.
                            sWhere = $"{(param.Include ? "" : "(")}{sMWConditions.ToString()}{(param.Include ? "" : ")")} {(param.IsMixedColumn && param.Include ? "OR " : "AND")} ";
                        }

                        break;

                    // SpecialDate compares with ">" against the first value. For DateTime columns
                    // only the date part is compared: TRUNC on Oracle, CAST AS DATE elsewhere.
                    case ESearchType.SpecialDate:
                        if (eDataType == EDataType.DateTime)
                        {
                            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                            {
                                sWhere = $"TRUNC({alias}) > TRUNC({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)}) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                            else
                            {
                                sWhere = $"CAST({alias} AS DATE) > CAST({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} AS DATE) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                        }
                        else
                        {
                            sWhere = $"{alias} > {GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} {(param.IsMixedColumn ? "OR " : "AND")} ";
                        }
                        break;
                    // SpecialEquals uses ">=", with the same date-only handling as above.
                    case ESearchType.SpecialEquals:
                        if (eDataType == EDataType.DateTime)
                        {
                            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                            {
                                sWhere = $"TRUNC({alias}) >= TRUNC({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)}) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                            else
                            {
                                sWhere = $"CAST({alias} AS DATE) >= CAST({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} AS DATE) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                        }
                        else
                        {
                            sWhere = $"{alias} >= {GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} {(param.IsMixedColumn ? "OR " : "AND")} ";
                        }
                        break;
                    // SpecialLess uses "<", with the same date-only handling as above.
                    case ESearchType.SpecialLess:
                        if (eDataType == EDataType.DateTime)
                        {
                            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                            {
                                sWhere = $"TRUNC({alias}) < TRUNC({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)}) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                            else
                            {
                                sWhere = $"CAST({alias} AS DATE) < CAST({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} AS DATE) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                        }
                        else
                        {
                            sWhere = $"{alias} < {GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} {(param.IsMixedColumn ? "OR " : "AND")} ";
                        }
                        break;
                    // SpecialMoreEquals uses "<=", with the same date-only handling as above.
                    case ESearchType.SpecialMoreEquals:
                        if (eDataType == EDataType.DateTime)
                        {
                            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                            {
                                sWhere = $"TRUNC({alias}) <= TRUNC({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)}) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                            else
                            {
                                sWhere = $"CAST({alias} AS DATE) <= CAST({GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} AS DATE) {(param.IsMixedColumn ? "OR " : "AND")} ";
                            }
                        }
                        else
                        {
                            sWhere = $"{alias} <= {GetSQLParameter(m_arrSQLParam, param.Values[0], eDataType, maxLength)} {(param.IsMixedColumn ? "OR " : "AND")} ";
                        }
                        break;

                    case ESearchType.SpecialPeriod:
                        {
                            string value = param.Values[0].ToString();

                            // The period name is matched case-sensitively. A value other than the
                            // three listed leaves the fragment empty.
                            switch (value)
                            {
                                case "today":
                                    if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                                    {
                                        sWhere = $"trunc({alias}) = trunc(sysdate) {(param.IsMixedColumn ? "OR " : "AND")} ";
                                    }
                                    else
                                    {
                                        sWhere = $"cast({alias} as Date) = cast(getdate() as Date) {(param.IsMixedColumn ? "OR " : "AND")} ";
                                    }
                                    break;

                                // On Oracle this keeps rows at most 7 days before now. Elsewhere
                                // DateDiff in weeks against getdate() must be 0, meaning the same
                                // calendar week.
                                case "this-week":
                                    if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                                    {
                                        sWhere = $"(SYSDATE - {alias}) <= 7 {(param.IsMixedColumn ? "OR " : "AND")} ";
                                    }
                                    else
                                    {
                                        sWhere = $"DateDiff(wk,getdate(),{alias}) = 0 {(param.IsMixedColumn ? "OR " : "AND")} ";
                                    }
                                    break;

                                // On Oracle this keeps rows at most 30 days before now. Elsewhere
                                // DateDiff in months must be 0, meaning the same calendar month.
                                case "this-month":
                                    if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
                                    {
                                        sWhere = $"(SYSDATE - {alias}) <= 30 {(param.IsMixedColumn ? "OR " : "AND")} ";
                                    }
                                    else
                                    {
                                        sWhere = $"DateDiff(mm,getdate(),{alias}) = 0 {(param.IsMixedColumn ? "OR " : "AND")} ";
                                    }
                                    break;
                            }
                        }
                        break;
                }
                break;
            //------------------------------------------------------------------
            // RANGE
            //------------------------------------------------------------------
            case EParamType.Range:
                sWhere = GetRangeClause(m_arrSQLParam, param, alias);
                break;

        }
        return sWhere;
    }

    /// <summary>
    /// Makes a string valid for a Alias in a query column
    /// </summary>
    /// <param name="columnName">Display name of the column</param>
    /// <returns>Valid alias that will not break the select statement</returns>
    public static string MakeValidAliasName(string columnName)
    {
        // Strips square brackets and double quotes so the name cannot close a quoted alias early.
        // For example, "[A]\"b" becomes "Ab".
        return columnName.Replace("[", "").Replace("]", "").Replace("\"", "");
    }

    /// <summary>
    /// Returns the display attribute cut at its first " AS ", so only the column expression is
    /// kept and the alias is dropped. The match is case-sensitive.
    /// </summary>
    /// <param name="displayAttrib">Display attribute, such as "X AS Y"</param>
    /// <returns>The expression before " AS ", or the whole attribute when it has no alias</returns>
    private static string GetDisplayAttribExpression(string displayAttrib)
    {
        return displayAttrib.Contains(" AS ") ? displayAttrib.Split(new[] { " AS " }, StringSplitOptions.None)[0].TrimEnd() : displayAttrib;
    }

    /// <summary>
    /// No text to ntext column conversion is performed
    /// </summary>
    /// <param name="column">Column string</param>
    /// <returns>Always null</returns>
    protected static string ProcessNTextColumns(string column)
    {
        return null;
    }

    /// <summary>
    /// Escapes a text value to be used in custom SQL sentences
    /// </summary>
    /// <param name="oValue">Object value to be escaped</param>
    /// <returns>Value with escape characters added if necessary</returns>
    protected virtual string EscapeValue(object oValue, EDataType eDataType)
    {
        // Text values have each single quote doubled, so "O'Neil" becomes "O''Neil".
        if (eDataType == EDataType.Text || eDataType == EDataType.LongText)
            return oValue.ToString().Replace("'", "''");

        // Booleans become the literals "1" and "0". All other types use ToString unchanged.
        if (eDataType == EDataType.Boolean)
        {
            if (Convert.ToBoolean(oValue))
                return "1";
            else
                return "0";
        }

        return oValue.ToString();
    }

    /// <summary>
    /// Adds a clause to the select, where or order builders
    /// </summary>
    protected virtual void AddClauseToBuilders(string sClause, EClauseType eClauseType, CQueryParam oParam, bool bAllAppsSearch, CQueryParam idApps)
    {
        // Order entries go to the shared order list even for multi-application searches, because
        // the sort uses only the column alias.
        if (IsSingleSearchApp(bAllAppsSearch, idApps) || eClauseType == EClauseType.Order)
        {
            switch (eClauseType)
            {
                case EClauseType.Select:
                    // OutputOrder is the key in both select lists, so two output parameters with
                    // the same order make SortedList.Add throw.
                    m_slOpenSelect.Add(oParam.OutputOrder, sClause.Replace(PVPrefixToken, AppOpenTablePrefix));
                    m_slClosedSelect.Add(oParam.OutputOrder, sClause.Replace(PVPrefixToken, AppClosedTablePrefix));
                    break;
                case EClauseType.Where:
                    m_sbOpenWhere.Append(sClause.Replace(PVPrefixToken, AppOpenTablePrefix));
                    m_sbClosedWhere.Append(sClause.Replace(PVPrefixToken, AppClosedTablePrefix));
                    m_sbClosedCasesWhere.Append(sClause.Replace(PVPrefixToken, AppClosedTablePrefix));
                    break;
                case EClauseType.Order:
                    // Order is to add the display column only and is equal for both select statements.
                    int iAliasIdx = sClause.IndexOf(" AS ");
                    // The clause is expected to contain " AS ". Only the alias after it is kept,
                    // so "T.[Col] AS [Col]" sorts by "[Col]", or "[Col] DESC" when descending.
                    m_slOrder.Add(oParam.SortOrder, sClause.Substring(iAliasIdx + 4) + (oParam.SortAscending ? string.Empty : " DESC"));

                    // A sorted column that is not also output must still be in the select list. It
                    // is added under the next free internal index, except for all-apps searches,
                    // which handle it in the per-application loop below.
                    if (bAllAppsSearch == false && oParam.OutputOrder <= 0)
                    {
                        // Append the order column to the select column list
                        m_slOpenSelect.Add(GetNextInternalIndex(m_slOpenSelect), sClause.Replace(PVPrefixToken, AppOpenTablePrefix));
                        m_slClosedSelect.Add(GetNextInternalIndex(m_slClosedSelect), sClause.Replace(PVPrefixToken, AppClosedTablePrefix));
                    }
                    break;
            }
        }

        // For several applications, every fragment is written into each application's own
        // builders, keyed by application id.
        if (IsSingleSearchApp(bAllAppsSearch, idApps) == false)
        {
            var htSearchApps = GetApplicationList(bAllAppsSearch, idApps);
            foreach (int key in htSearchApps.Keys)
            {
                // The application value is appended to the open or closed prefix, so each
                // application's fragment points at that application's tables.
                string sApplication = htSearchApps[key].ToString();
                switch (eClauseType)
                {
                    case EClauseType.Select:
                        ((SortedList)m_htslOpenAppSelect[key]).Add(oParam.OutputOrder, sClause.Replace(PVPrefixToken, AppOpenTablePrefix + sApplication));
                        ((SortedList)m_htslClosedAppSelect[key]).Add(oParam.OutputOrder, sClause.Replace(PVPrefixToken, AppClosedTablePrefix + sApplication));
                        break;
                    case EClauseType.Where:
                        ((StringBuilder)m_htsbOpenAppWhere[key]).Append(sClause.Replace(PVPrefixToken, AppOpenTablePrefix + sApplication));
                        ((StringBuilder)m_htsbClosedAppWhere[key]).Append(sClause.Replace(PVPrefixToken, AppClosedTablePrefix + sApplication));
                        ((StringBuilder)m_htsbClosedCasesAppWhere[key]).Append(sClause.Replace(PVPrefixToken, AppClosedTablePrefix + sApplication));
                        break;
                    case EClauseType.Order:
                        // Order is to add the display column only and is equal for both select statements.
                        if (oParam.OutputOrder == 0)
                        {
                            // Append the order column to the select column list
                            ((SortedList)m_htslOpenAppSelect[key]).Add(GetNextInternalIndex((SortedList)m_htslOpenAppSelect[key]), sClause.Replace(PVPrefixToken, AppOpenTablePrefix + sApplication));
                            ((SortedList)m_htslClosedAppSelect[key]).Add(GetNextInternalIndex((SortedList)m_htslClosedAppSelect[key]), sClause.Replace(PVPrefixToken, AppClosedTablePrefix + sApplication));
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Builds an " AND "-terminated IN or NOT IN filter. The values, type and column can be swapped
    /// for display-attribute or customized-attribute filtering.
    /// </summary>
    static string GetInClause(List<SQLQueryParam> queryParams, CQueryParam oParam, string sColName, bool useCaseInsensitiveCondition, bool useUpperCase)
    {
        string clause = null;

        ArrayList values = oParam.Values;
        EDataType dataType = oParam.DataType;
        int maxLength = oParam.MaxLength;

        // The case-insensitive option upper-cases the column. The values are upper-cased only
        // through useUpperCase passed to the parameter helpers.
        if (useCaseInsensitiveCondition)
        {
            sColName = "UPPER(" + sColName + ")";
        }

        // Display-attribute filtering can combine two conditions: the raw values, when there are
        // any, on the key column, and a filter on the display column.
        if (oParam.UseDisplayAttribAsFilter)
        {
            string mainAttribClause = "";
            string customAttributeClause = "";

            if (oParam.Values != null && oParam.Values.Count > 0)
            {
                mainAttribClause = $"{sColName} {(oParam.Include ? string.Empty : "NOT")} IN({string.Join(",", GetSQLParameterArray(queryParams, oParam.Values, oParam.DataType, oParam.MaxLength, useUpperCase))}) AND ";
            }

            // Wildcard display filters are built by GetWildcardClause. All others become an IN
            // list on the display column.
            if (oParam.DisplayAttribFilterType == ESearchType.Wildcard)
            {
                customAttributeClause = GetWildcardClause(queryParams, oParam, sColName, useCaseInsensitiveCondition, useUpperCase);
            }
            else
            {

                // The expression before the first " AS " is taken as the display column. The match
                // is case-sensitive.
                string displayAttribName = GetDisplayAttribExpression(oParam.DisplayAttrib);
                // The table alias, the part before the first '.', is kept, and the column is
                // replaced. "T.idClient" with display attribute "Name AS [Client]" becomes
                // "T.Name".
                string[] aux = sColName.Split('.');
                sColName = aux[0] + "." + displayAttribName;

                // Without display filter values, a single empty text parameter is used, so the
                // list matches only an empty string.
                clause = oParam.DisplayAttribFilterValue != null && oParam.DisplayAttribFilterValue.Count > 0 ?
                string.Join(",", GetSQLParameterArray(queryParams, oParam.DisplayAttribFilterValue, EDataType.Text, 0, useUpperCase)) :
                GetSQLParameter(queryParams, "", EDataType.Text);

                customAttributeClause = $"{sColName} {(oParam.Include ? string.Empty : "NOT")} IN({clause}) AND ";
            }

            return mainAttribClause + customAttributeClause;
        }
        else if (oParam.CustomizedAttribFilter?.Length > 0)
        {
            // A customized attribute filter compares that column, on the same table alias, against
            // the display filter values, as text with no length limit.
            string[] aux = sColName.Split('.');
            sColName = aux[0] + "." + oParam.CustomizedAttribFilter;
            values = oParam.DisplayAttribFilterValue;
            dataType = EDataType.Text;
            maxLength = 0;
        }

        // An empty or null value list falls back to one empty text parameter instead of producing
        // an empty IN().
        clause = values != null && values.Count > 0 ?
            string.Join(",", GetSQLParameterArray(queryParams, values, dataType, maxLength, useUpperCase)) :
            GetSQLParameter(queryParams, "", EDataType.Text);

        return $"{sColName} {(oParam.Include ? string.Empty : "NOT")} IN({clause}) AND ";
    }
    #endregion
}
