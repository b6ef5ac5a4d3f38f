/*
 * Builds the entity and fact joins of a work-item search query and writes them into the partial
 * class's shared clause builders. ProcessEntityParams and ProcessEntityParamsForSmartFolder ask
 * the query engine for an entity subquery filtered by the entity parameters plus a case-id
 * parameter. They join that subquery to the case table under an "E"-based alias and register its
 * encrypted columns with the decryption service. They then turn each parameter into a uniquely
 * aliased select column with order clauses and, for smart folders, where clauses. The relation
 * builders add one attribute or fact step of a path through AddJoinClause, either once or once per
 * application. GetTableJoinAlias scans the join text already built to reuse the alias of an
 * identical join or to pick a non-colliding one, and each alias is cut to the database's maximum
 * identifier length.
 */
using PrireNor.Defs;
using PrireNor.EntityManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using Prirenor.Injection;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.UtilCommon;
using PrireNor.WFES.Query.Engine;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Expression;
using PrireNor.Globalization;
using PrireNor.Web.Interfaces.PAL.Model;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// CWorkItemQueryDA - aplication for wfclass search.
    /// </summary>
    internal partial class CWorkItemQueryDA : IDisposable
    {
        #region Build From Entity

        /// <summary>
        /// Adds the entity subquery join and its select and order columns. The application clause
        /// lists are set up before the empty-parameter return, so a multi-application search gets
        /// them even when there are no entity parameters.
        /// </summary>
        private void ProcessEntityParams(CEntityQueryParamHashTable htEntityQueryParam, bool bAllAppsSearch,
            int idRootEntity, CQueryParam idApps, CQueryParam idCases, IQueryDecryptionService decryptionService)
        {
            if (!IsSingleSearchApp(bAllAppsSearch, idApps))
            {
                SetAppClauseLists(idApps);
            }
            if (htEntityQueryParam.Count <= 0)
                return;

            // The settings below are made on the object returned by CloneAsQueryParameterOnly, not
            // on idCases itself; that object is appended to the parameter list so the subquery
            // exposes the idCase column the join matches on.
            CQueryParam caseParam = idCases.CloneAsQueryParameterOnly();
            caseParam.OutputOrder = 1;
            // es para que en insertcases nos muestre el idCase y no el campo conectado a la tabla maestra : <TableName>.idcase
            caseParam.AttributePath = "idCase";// como funciona el select de case el id es idCase en item el id del case es <TableName>.idcase (Id)

            // The system ODS provider supplies the database type and the quoted-name characters,
            // so the generated column aliases are quoted for that database.
            IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.System, CConfiguration.DefaultConfiguration);
            AliasColumnBuilder aliasBuilder = new AliasColumnBuilder(dataProvider.DatabaseConfiguration.ProviderType,
                dataProvider.DatabaseProperties.QuotedNameOpenChar, dataProvider.DatabaseProperties.QuotedNameCloseChar);
            // All unique alias of columns
            var aliases = new HashSet<string>();
            // aliases collects every alias handed out during this call, so CreateStringAliasColumn
            // can keep the aliases distinct.
            List<CQueryParam> lParams = htEntityQueryParam.Values.Cast<CQueryParam>().ToList();
            lParams.Add(caseParam);
            // True when any parameter other than the case parameter has at least one value (Count
            // > 0); it is passed to every AddJoinSubqueryClause call below.
            bool bCaseNotateParam = lParams.Any(p => p != caseParam && p.Count > 0);

            SubQueryResult sqResult = null;
            if (IsSingleSearchApp(bAllAppsSearch, idApps))
            {
                // Single application: one subquery over the root entity, joined under alias "E"
                // into both the open and the closed clauses.
                sqResult = ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryEngineAdapter>.Service.BuildSubQuery(idRootEntity, lParams, new CaseQueryParameterManager(this), false, ShowDisabledInstances, true);
                AddJoinSubqueryClause(sqResult.SubQuery, "E", caseParam.DisplayAttrib, PVTableToken, "idCase", bCaseNotateParam, EAddToClauses.Both);
            }
            else
            {
                // htbApps maps application ids to entity names; the subquery is built from the
                // first application's entity and then joined once per application id.
                Hashtable htbApps = GetApplicationList(bAllAppsSearch, idApps);
                foreach (int idApp in htbApps.Keys)
                {
                    if (sqResult == null)
                    {
                        // Only builds the subquery the first time (all application have the same invariant structure)
                        CEntity oEntity = CEntityManager.GetEntity(htbApps[idApp].ToString());
                        sqResult = ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryEngineAdapter>.Service.BuildSubQuery(oEntity.Id, lParams, new CaseQueryParameterManager(this), OnlyInstancesFoundInExtSource, ShowDisabledInstances, true);
                    }
                    AddJoinSubqueryClause(sqResult.SubQuery, "E", caseParam.DisplayAttrib, PVTableToken, "idCase", bCaseNotateParam, EAddToClauses.Both, idApp);
                }
            }
            // Columns the subquery reports as encrypted are registered with the decryption service
            // together with their data types.
            foreach (var p in sqResult.EncryptedParameters)
            {
                decryptionService.AddColumn(p, p.DataType);
            }

            // Each non-auxiliary parameter gets a unique quoted alias under "E", and that alias
            // replaces DisplayAttrib, so later clauses refer to the subquery's column instead of
            // the original attribute.
            foreach (CQueryParam oParam in htEntityQueryParam.Values)
            {
                if (!oParam.Auxiliar)
                {
                    string column = aliasBuilder.CreateStringAliasColumn("E", oParam.DisplayAttribAlias, aliases);
                    oParam.DisplayAttrib = column;
                    if (oParam.OutputOrder > 0)
                    {
                        AddClauseToBuilders(
                            column,
                            EClauseType.Order,
                            oParam,
                            bAllAppsSearch,
                            idApps);
                    }

                    if (oParam.SortOrder > 0)
                    {
                        AddClauseToBuilders(
                            column,
                            EClauseType.Order,
                            oParam,
                            bAllAppsSearch,
                            idApps);
                    }
                }
            }
        }

        /// <summary>
        /// Method in charge of processing the entity parameters for Smart Folders, integrating the name of the 
        /// instance, the case created date, the state and smart filters clauses.
        /// </summary>
        /// <param name="htEntityQueryParam">CEntityQueryParamHashTable containint the information of the query</param>
        /// <param name="bAllAppsSearch"> Boolean saying that all apps will be searched</param>
        /// <param name="idRootEntity">Int, the id of the root entity</param>
        /// <param name="idApps">CQueryParam with the category information</param>
        /// <param name="idCases">CQueryParam with the cases</param>
        /// <param name="decryptionService">IQueryDecryptionService that sets the decryption services</param>
        /// <param name="idWFClass">CQueryParam containing the wfclass information</param>
        /// <param name="isSmartFolder">Boolean representing if this is a smart folder query</param>
        private void ProcessEntityParamsForSmartFolder(CEntityQueryParamHashTable htEntityQueryParam, bool bAllAppsSearch,
           int idRootEntity, CQueryParam idApps, CQueryParam idCases, IQueryDecryptionService decryptionService, CQueryParam idWFClass, bool isSmartFolder = false)
        {
            // Unlike ProcessEntityParams, this method sets up no application clause lists, and the
            // empty case returns before any subquery or join is added.
            if (htEntityQueryParam.Count <= 0)
            {
                return;
            }

            // Same case-id parameter as in ProcessEntityParams: an idCase column is added to the
            // subquery for the join to the case table.
            var caseParam = idCases.CloneAsQueryParameterOnly();
            caseParam.AttributePath = "idCase";
            caseParam.OutputOrder = 1;

            var dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.System, CConfiguration.DefaultConfiguration);
            var aliasBuilder = new AliasColumnBuilder(dataProvider.DatabaseConfiguration.ProviderType,
                dataProvider.DatabaseProperties.QuotedNameOpenChar, dataProvider.DatabaseProperties.QuotedNameCloseChar);

            var aliases = new HashSet<string>();
            var lParams = htEntityQueryParam.Values.Cast<CQueryParam>().ToList();

            lParams.Add(caseParam);
            var bCaseNotateParam = lParams.Any(p => p != caseParam && p.Count > 0);
            SubQueryResult sqResult = null;

            // The create date and state clauses will be queried with filters of those fields
            if (idWFClass.Count > 1)
            {
                // With several workflow classes, the case-notate flag passed to each per-entity
                // join is forced to false, whatever values the parameters hold.
                bCaseNotateParam = false;
                // We need to loop it searching each unique application, because some of them
                // could have custom fields
                var applications = new List<int>();
                // Each workflow class resolves to its process application and then to the entity
                // id in the first row's idEntityPV column. Classes sharing an entity are joined
                // once; e.g. classes 10 and 11 on entity 7 and class 12 on entity 9 give joins E7
                // and E9.
                for (var wfc = 0; wfc < idWFClass.Count; wfc++)
                {
                    var wfclass = Convert.ToInt32(idWFClass.Values[wfc]);
                    var processApplication = CApplicationUtils.GetProcessApplication(wfclass);
                    var application = CApplicationUtils.GetApplicationData(processApplication);
                    var idEntity = Convert.ToInt32(application.Rows[0]["idEntityPV"].ToString());
                    if (!applications.Contains(idEntity))
                    {
                        applications.Add(idEntity);

                        // sqResult is replaced for each new entity, so the encrypted parameters
                        // registered below are those of the last subquery built.
                        sqResult = ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryEngineAdapter>.Service.BuildSubQuery(idEntity, lParams, new CaseQueryParameterManager(this), OnlyInstancesFoundInExtSource, ShowDisabledInstances, false);

                        AddJoinSubqueryClause(sqResult.SubQuery, "E" + idEntity, caseParam.DisplayAttrib, PVTableToken, "idCase", bCaseNotateParam, EAddToClauses.Both);
                    }
                }
            }
            else
            {
                // Single workflow class: one subquery over the root entity under the plain alias
                // "E", as in the non-smart-folder path.
                sqResult = ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryEngineAdapter>.Service.BuildSubQuery(idRootEntity, lParams, new CaseQueryParameterManager(this), false, ShowDisabledInstances, false);
                AddJoinSubqueryClause(sqResult.SubQuery, "E", caseParam.DisplayAttrib, PVTableToken, "idCase", bCaseNotateParam, EAddToClauses.Both);
            }
            foreach (var sqResultEncryptedParameter in sqResult.EncryptedParameters)
            {
                decryptionService.AddColumn(sqResultEncryptedParameter, sqResultEncryptedParameter.DataType);
            }

            var ordParams = new List<CQueryParam>();
            var whereParams = new List<CQueryParam>();
            foreach (var oParam in htEntityQueryParam.Values.Cast<CQueryParam>())
            {
                // The prefix must match the join alias chosen above: "E" plus the parameter's root
                // entity id when several classes were joined, otherwise plain "E". For root entity
                // 7 with several classes this gives E7.
                string columnOrderBy = oParam.RootEntityId.HasValue && idWFClass.Count > 1 ? "E" + oParam.RootEntityId : "E";
                if (!oParam.Auxiliar)
                {
                    // The alias stored in DisplayAttrib is read back later: the CASE ordering
                    // below takes the select alias after " AS " from it.
                    string column = aliasBuilder.CreateStringAliasColumn(columnOrderBy, oParam.DisplayAttribAlias, aliases);
                    oParam.DisplayAttrib = column;

                    if (oParam.OutputOrder > 0)
                    {
                        AddClauseToBuilders(column, EClauseType.Order, oParam, bAllAppsSearch, idApps);
                    }

                    if (oParam.SortOrder > 0)
                    {
                        //when smart folder, the sorting of mixed columns will be in the main query
                        if (oParam.IsMixedColumn)
                        {
                            // Deferred: these columns are combined into one CASE expression after
                            // the loop instead of each getting its own order clause.
                            ordParams.Add(oParam);
                        }
                        else
                        {
                            AddClauseToBuilders(column, EClauseType.Order, oParam, bAllAppsSearch, idApps);
                        }
                    }
                }

                // Smart Folder - Integrate processing values
                if (oParam.IsSmartInboxFilterParam && oParam.ParameterType != EParamType.None)
                {
                    // Mixed-column filters skip the per-parameter path and are written later as
                    // grouped clauses into the open where builder.
                    if (oParam.IsMixedColumn)
                    {
                        whereParams.Add(oParam);
                        continue;
                    }
                    // The filter targets the original attribute name on the subquery alias, e.g.
                    // E7.Amount, not the quoted select alias.
                    var relatedProperty = string.Format("{0}.{1}", columnOrderBy, oParam.DisplayAttribOriginal);
                    var query_attr = oParam.GetQueryAttribute(oParam.RootEntityId.Value);
                    string whereClause = BuildWhereExpressionFromQueryParameter(query_attr, oParam, relatedProperty);

                    //we add the clause for the current process
                    AddClauseToBuilders(whereClause, EClauseType.Where, oParam, bAllAppsSearch, idApps);

                    // Each additional filter becomes its own where clause, built against the same
                    // query attribute and property as the main filter.
                    if (oParam.AdditionalFilterQueryParam != null)
                    {
                        foreach (var additionalParameter in oParam.AdditionalFilterQueryParam)
                        {
                            whereClause = BuildWhereExpressionFromQueryParameter(query_attr, additionalParameter, relatedProperty);
                            AddClauseToBuilders(whereClause, EClauseType.Where, additionalParameter, bAllAppsSearch, idApps);
                        }
                    }
                }
            }

            //we order the cases, based in the processes order
            if (ordParams.Count > 0 && m_slOrder.Count == 0)
            {
                // Only added while m_slOrder is still empty. Builds one CASE that picks the first
                // non-null mixed column; e.g. for select aliases A and B it yields CASE WHEN A IS
                // NOT NULL THEN A WHEN B IS NOT NULL THEN B END, with " DESC" appended when
                // descending.
                var caseCondition = new StringBuilder("CASE ").AppendLine();
                short sortOrder = 0;
                var sortAscending = true;
                foreach (var sortedParam in ordParams.OrderBy(obj => obj.DisplayAttribAlias)) //we should order by process
                {
                    // The text after " AS " in DisplayAttrib is the select alias; e.g. for
                    // E7.Amount AS [Col1] the CASE refers to [Col1].
                    var columnIndex = sortedParam.DisplayAttrib.IndexOf(" AS ");
                    caseCondition.AppendFormat("WHEN {0} IS NOT NULL THEN {0} ", sortedParam.DisplayAttrib.Substring(columnIndex + 4)).AppendLine();
                    // The sort position and direction come from the last parameter in alias order,
                    // and the whole CASE is stored in m_slOrder under that position.
                    sortOrder = sortedParam.SortOrder;
                    sortAscending = sortedParam.SortAscending;
                }
                caseCondition.AppendFormat("END{0}", sortAscending ? string.Empty : " DESC");
                m_slOrder.Add(sortOrder, caseCondition.ToString());
            }

            //we fill the where clause (that already includes the smart folder where clauses)
            if (whereParams.Count > 0)
            {
                // Sorting by InternalAlias makes parameters that share an alias adjacent, and each
                // run forms one parenthesized group; e.g. aliases A, A, B give one group of two
                // expressions and one group of one.
                var orderedWhereParams = whereParams.OrderBy(obj => obj.InternalAlias).ToList();
                var clause = new StringBuilder("(");
                // One builder per index of AdditionalFilterQueryParam, shared by all parameters in
                // the current group, so the j-th additional filters of a group are grouped
                // together.
                var additionalClauses = new Dictionary<int, StringBuilder>();

                for (int i = 0, max = orderedWhereParams.Count() - 1; i <= max; i++)
                {
                    var wparam = orderedWhereParams[i];
                    // Same alias rule as for the select columns: "E" plus the root entity id with
                    // several workflow classes, otherwise "E".
                    string columnWhere = (wparam.RootEntityId.HasValue && idWFClass.Count > 1) ? "E" + wparam.RootEntityId : "E";
                    var relatedProperty = string.Format("{0}.{1}", columnWhere, wparam.DisplayAttribOriginal);
                    var query_attr = wparam.GetQueryAttribute(wparam.RootEntityId.Value);
                    clause.Append(BuildWhereExpressionFromQueryParameter(query_attr, wparam, relatedProperty));

                    if (wparam.AdditionalFilterQueryParam != null)
                    {
                        for (int j = 0; j < wparam.AdditionalFilterQueryParam.Count; j++)
                        {
                            if (!additionalClauses.ContainsKey(j))
                            {
                                additionalClauses.Add(j, new StringBuilder("("));
                            }
                            additionalClauses[j].Append(BuildWhereExpressionFromQueryParameter(query_attr, wparam.AdditionalFilterQueryParam[j], relatedProperty));
                        }
                    }

                    // A group ends at the last parameter, or when the next parameter has a
                    // different InternalAlias.
                    if (i == max
                        || orderedWhereParams[i + 1].InternalAlias != wparam.InternalAlias)
                    {
                        // Removes the four characters just before the final one, then closes the
                        // group with ") AND " so the group chains onto the next where condition.
                        clause.Remove(clause.Length - 5, 4).Append(") AND ");
                        // Finished groups go only to the open where builder, with the prefix token
                        // swapped for the open-table prefix.
                        m_sbOpenWhere.Append(clause.ToString().Replace(PVPrefixToken, AppOpenTablePrefix));
                        // The builder is reset only when more parameters follow.
                        if (i < max)
                        {
                            clause.Clear().Append("(");
                        }

                        // Additional-filter groups are closed the same way. A builder that holds
                        // only "(" (length 1) received nothing in this group and is skipped.
                        if (additionalClauses.Count > 0)
                        {
                            foreach (var addClause in additionalClauses.Values)
                            {
                                if (addClause.Length <= 1)
                                {
                                    continue;
                                }
                                addClause.Remove(addClause.Length - 5, 4).Append(") AND ");
                                m_sbOpenWhere.Append(addClause.ToString().Replace(PVPrefixToken, AppOpenTablePrefix));
                                if (i < max)
                                {
                                    addClause.Clear().Append("(");
                                }
                            }
                        }

                    }
                }
            }
        }

        #endregion

        #region Join Entity Tables

        /// <summary>
        /// Joins the entity an attribute refers to onto the former entity for one application; the
        /// incoming alias is replaced by the alias AddJoinClause returns. A parameter-type former
        /// entity is referenced as the prefix token plus its name instead of its source table. The
        /// flag passed is true when the parameter has values.
        /// </summary>
        private string BuildEntityRelationClauseSingleApp(
            CQueryParam oParam,
            string sAlias,
            CEntity oFormerEntity,
            CAttribute attribute)
        {
            sAlias = AddJoinClause(
                attribute.RelatedEntity.Source,
                attribute.RelatedEntity.EntityKeySource,
                attribute.RelatedEntity.SurrogateKey,
                attribute.RelatedEntity.SurrogateKeyType,
                attribute.RelatedEntity.KeyAttributeColumns,
                oFormerEntity.Type != EntityType.Parameter ? oFormerEntity.Source : PVPrefixToken + oFormerEntity.Name,
                attribute.Source,
                oParam.Values.Count > 0,
                EAddToClauses.Both);
            return sAlias;
        }

        /// <summary>
        /// Adds the same attribute join once per application id, each time starting from the
        /// incoming alias. The alias returned is the one from the last application visited in the
        /// Hashtable's key order.
        /// </summary>
        private string BuildEntityRelationClauseMultipleApps(
            CQueryParam oParam,
            string sAlias,
            CEntity oFormerEntity,
            Hashtable htApps,
            CAttribute attribute)
        {
            String sFormerAlias = sAlias;
            foreach (int idApp in htApps.Keys)
            {
                sAlias = AddJoinClause(
                attribute.RelatedEntity.Source,
                attribute.RelatedEntity.EntityKeySource,
                attribute.RelatedEntity.SurrogateKey,
                attribute.RelatedEntity.SurrogateKeyType,
                attribute.RelatedEntity.KeyAttributeColumns,
                sFormerAlias,
                attribute.Source,
                oParam.Values.Count > 0,
                idApp);
            }
            return sAlias;
        }

        #endregion

        #region Join Fact Tables

        /// <summary>
        /// Adds one fact step of an attribute path and moves oEntity to the fact's right entity, so
        /// the caller continues the path from there. Relation types other than the two joined below
        /// return the incoming alias and leave oEntity unchanged.
        /// </summary>
        private string BuildFactRelationClauseSingleApp(
            CQueryParam oParam,
            string sAlias,
            ref CEntity oEntity,
            CEntity oFormerEntity,
            string sPart)
        {
            CFact oFact = oFormerEntity.Facts[sPart];
            switch (oFact.RelationType)
            {
                case FactRelationType.Multiple_Multiple:
                    {
                        // Multiple_Multiple facts cannot be searched; the message is the resource
                        // string formatted with the parameter's attribute path.
                        throw new ApplicationException(string.Format(CResources.GetResourceString(
                        "CWorkItemQueryDA_CannotSearchSSFact",
                        "Cannot Search 1-1 Facts"), oParam.AttributePath));
                    }

                // Many-to-one: a single join adds the right entity directly from the left entity's
                // table, passing the fact's Source and the left entity's surrogate key as the key
                // columns.
                case FactRelationType.ManyToOne:
                    {
                        oEntity = oFact.RightEntity;
                        sAlias = AddJoinClause(
                            oEntity.Source,
                            oEntity.EntityKeySource,
                            oFormerEntity.Facts[sPart].Source,
                            EntityKeyType.SurrogateKey,
                            null,
                            GetFactLeftEntitySource(oFormerEntity, null),
                            oFormerEntity.SurrogateKey,
                            oParam.Values.Count > 0,
                            EAddToClauses.Both);
                        break;
                    }
                // Single-to-multiple: two joins. First the fact's own table is joined from the
                // left entity on its surrogate key, then the right entity is joined from that
                // fact-table alias on the right entity's surrogate key.
                case FactRelationType.Single_Multiple:
                    {
                        oEntity = oFact.RightEntity;
                        string sAlias0 = AddJoinClause(
                            oFact.Source,
                            null,
                            oFormerEntity.SurrogateKey,
                            EntityKeyType.SurrogateKey,
                            null,
                            GetFactLeftEntitySource(oFormerEntity, null),
                            oFormerEntity.SurrogateKey,
                            oParam.Values.Count > 0,
                            EAddToClauses.Both);
                        sAlias = AddJoinClause(
                            oEntity.Source,
                            oEntity.EntityKeySource,
                            oEntity.SurrogateKey,
                            oEntity.SurrogateKeyType,
                            oEntity.KeyAttributeColumns,
                            sAlias0,
                            oEntity.SurrogateKey,
                            oParam.Values.Count > 0,
                            EAddToClauses.Both);
                        break;
                    }
            }
            return sAlias;
        }

        /// <summary>
        /// Same fact walk as BuildFactRelationClauseSingleApp, repeated for each application id.
        /// Every application starts from the incoming alias, so the returned alias belongs to the
        /// last application visited.
        /// </summary>
        private string BuildFactRelationClauseMultipleApps(
            CQueryParam oParam,
            string sAlias,
            ref CEntity oEntity,
            CEntity oFormerEntity,
            Hashtable htApps,
            string sPart)
        {
            string sFormerAlias = sAlias;
            CFact oFact = oFormerEntity.Facts[sPart];
            switch (oFact.RelationType)
            {
                case FactRelationType.Multiple_Multiple:
                    {
                        throw new ApplicationException(string.Format(CResources.GetResourceString(
                        "CWorkItemQueryDA_CannotSearchSSFact",
                        "Cannot Search 1-1 Facts"), oParam.AttributePath));
                    }

                case FactRelationType.ManyToOne:
                    {
                        oEntity = oFact.RightEntity;
                        foreach (int idApp in htApps.Keys)
                        {
                            // Each application's join starts from the same former alias.
                            sAlias = AddJoinClause(
                                oEntity.Source,
                                oEntity.EntityKeySource,
                                oFormerEntity.Facts[sPart].Source,
                                EntityKeyType.SurrogateKey,
                                null,
                                GetFactLeftEntitySource(oFormerEntity, sFormerAlias),
                                oFormerEntity.SurrogateKey,
                                oParam.Values.Count > 0,
                                idApp);
                        }
                        break;
                    }
                case FactRelationType.Single_Multiple:
                    {
                        oEntity = oFact.RightEntity;
                        foreach (int idApp in htApps.Keys)
                        {
                            // The left side is resolved with the former alias, so a parameter-type
                            // entity is referenced through the alias already joined rather than
                            // through its entity name.
                            string sAlias0 = AddJoinClause(
                                    oFact.Source,
                                    null,
                                    oFormerEntity.SurrogateKey,
                                    EntityKeyType.SurrogateKey,
                                    null,
                                    GetFactLeftEntitySource(oFormerEntity, sFormerAlias),
                                    oFormerEntity.SurrogateKey,
                                    oParam.Values.Count > 0,
                                    idApp);
                            sAlias = AddJoinClause(
                                oEntity.Source,
                                oEntity.EntityKeySource,
                                oEntity.SurrogateKey,
                                oEntity.SurrogateKeyType,
                                oEntity.KeyAttributeColumns,
                                sAlias0,
                                oEntity.SurrogateKey,
                                oParam.Values.Count > 0,
                                idApp);
                        }
                        break;
                    }
            }
            return sAlias;
        }

        /// <summary>
        /// Left-side table of a fact join: a non-parameter entity uses EntityKeySource when its key
        /// is a string and Source otherwise. A parameter entity uses the prefix token followed by
        /// sCurrentAppName, or by the entity name when that is empty (the single-application
        /// callers pass null).
        /// </summary>
        protected virtual string GetFactLeftEntitySource(CEntity oLeftEntity, string sCurrentAppName)
        {
            if (oLeftEntity.Type != EntityType.Parameter)
            {
                if (oLeftEntity.SurrogateKeyType == EntityKeyType.String)
                    return oLeftEntity.EntityKeySource;

                return oLeftEntity.Source;
            }
            return PVPrefixToken + (UtilCommons.IsEmpty(sCurrentAppName) ? oLeftEntity.Name : sCurrentAppName);
        }
        #endregion

        #region Instered Tables Control Methods

        /// <summary>
        /// Looks for an existing join of sTable from sFormerTable on sFormerTableKey in the join
        /// text that eAddTo or idApp selects. It returns that join's alias with bAddJoin false, or
        /// a new alias with bAddJoin true.
        /// </summary>
        protected virtual string GetTableJoinAlias(string sTable,
                                                   string sFormerTable,
                                                   string sFormerTableKey,
                                                   EAddToClauses eAddTo,
                                                   int idApp,
                                                   out bool bAddJoin)
        {
            string sSourceQuery = string.Empty;
            string sDestinationQuery = string.Empty;
            bAddJoin = true;

            // With an application id, that application's open and closed join texts are searched
            // whatever eAddTo says.
            if (idApp > 0)// More than one Application
            {
                sSourceQuery = m_htsbOpenAppJoin[idApp].ToString();
                sDestinationQuery = m_htsbClosedAppJoin1[idApp].ToString();
            }
            else// Single Application Search
            {
                switch (eAddTo)
                {
                    case EAddToClauses.Open:
                    case EAddToClauses.Both:
                        sSourceQuery = m_sbOpenFromJoin.ToString();
                        break;
                    default:
                        sSourceQuery = string.Empty;
                        break;
                }
                sDestinationQuery = eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both
                                        ? m_sbClosedFromJoin.ToString()
                                        : string.Empty;
            }
            // The table keeps the prefix token when joining into both clauses and it starts with
            // that token; otherwise the token becomes the closed or the open table prefix. In the
            // former table, the case-table token becomes WFCASECL for closed-only joins and WFCASE
            // otherwise.
            string sNewTable = sTable.Replace(PVPrefixToken,
                                              eAddTo == EAddToClauses.Both && sTable.StartsWith(PVPrefixToken)
                                                  ? PVPrefixToken
                                                  : eAddTo == EAddToClauses.Closed
                                                        ? AppClosedTablePrefix
                                                        : AppOpenTablePrefix);
            string sNewFormer = sFormerTable.Replace(PVTableToken,
                                                     eAddTo == EAddToClauses.Closed
                                                         ? "WFCASECL"
                                                         : "WFCASE").Replace(PVPrefixToken,
                                                                             eAddTo == EAddToClauses.Closed
                                                                                 ? AppClosedTablePrefix
                                                                                 : AppOpenTablePrefix);
            string sReturnValue = string.Empty;
            // The open text is searched first. With the base BuildTableAlias, a non-empty table
            // always yields a non-empty alias from that search, so the closed text is searched
            // only when the open text is empty. bAddJoin keeps the result of the last search made,
            // and stays true if none was made.
            if (sSourceQuery != string.Empty)
                sReturnValue = GetTableJoinAlias(sSourceQuery, sNewTable, sFormerTable, sNewFormer, sFormerTableKey,
                                                 out bAddJoin);
            if (sDestinationQuery != string.Empty && sDestinationQuery != sSourceQuery && sReturnValue == string.Empty)
                sReturnValue = GetTableJoinAlias(sDestinationQuery, sNewTable, sFormerTable, sNewFormer, sFormerTableKey,
                                                 out bAddJoin);

            // The WFUSER alias is recorded in m_sWFUSERCloseAlias only while that field still
            // holds the plain table name, so the first alias found is kept.
            if (sNewTable == "WFUSER" && m_sWFUSERCloseAlias == "WFUSER")
            {
                m_sWFUSERCloseAlias = sReturnValue;
            }

            return FormatAliasLength(sReturnValue);
        }


        /// <summary>
        /// Gets the table join alias and specifies whether the alias exists or not in the current query.
        /// </summary>
        /// <param name="sQuery">The SQL query.</param>
        /// <param name="sNewTable">The new table.</param>
        /// <param name="sFormerTable">The former table.</param>
        /// <param name="sNewFormerTable">The new former table.</param>
        /// <param name="sFormerTableKey">The former table key.</param>
        /// <param name="bAddJoin">The parameter that specifies whether the query must add the table join or not.</param>
        protected virtual string GetTableJoinAlias(string sQuery,
                                                   string sNewTable,
                                                   string sFormerTable,
                                                   string sNewFormerTable,
                                                   string sFormerTableKey,
                                                   out bool bAddJoin)
        {
            string sReturnValue = string.Empty;
            bAddJoin = true;

            //The regex is configured to detect if the new table is already present in the columns name
            // JOIN XXXX CCC
            // WHERE BBB.AAA
            Regex rgx =
                new Regex(string.Format("JOIN {0} ([A-Za-z0-9_\\-]*) ON {2}.{3} ",
                                        sNewTable.Replace("[", "\\[").Replace("]", "\\]").Replace(PVPrefixToken,
                                                                                                  AppOpenTablePrefix), "",
                                        sNewFormerTable.Replace("[", "\\[").Replace("]", "\\]"), sFormerTableKey));
            //The regex validates the existence of a suffix: _ek that avoids duplicate aliases whe searching multiple tables with the same base name.
            // JOIN XXXX_EK CCC
            // WHERE BBB.AAA
            Regex rgxEK =
                new Regex(string.Format("JOIN {0}_EK ([A-Za-z0-9_\\-]*) ON {2}.{3} ",
                                        sNewTable.Replace("[", "\\[").Replace("]", "\\]").Replace(PVPrefixToken,
                                                                                                  AppOpenTablePrefix), "",
                                        sNewFormerTable.Replace("[", "\\[").Replace("]", "\\]"), sFormerTableKey));

            // A match means this exact join, the same table joined from the same former table on
            // the same key, is already in the text. For table T, former F and key K, the first
            // pattern is "JOIN T (alias) ON F.K ", and the second one expects T_EK.
            Match mtch = rgx.Match(sQuery);
            Match matchEK = rgxEK.Match(sQuery);
            if (mtch.Success)
            {
                // Group 1 is the alias token between the table name and ON; an empty capture falls
                // back to the table name itself.
                sReturnValue = mtch.Groups[1].Captures[0].Value;
                sReturnValue = sReturnValue.Length > 0 ? sReturnValue : sNewTable;
                if (!sReturnValue.StartsWith(PVTableAlias) && sReturnValue.StartsWith("<") &&
                    sReturnValue.StartsWith(sFormerTable.Replace("<", "").Replace(">", "")))
                {
                    sReturnValue = sReturnValue.Insert(2, ">").Insert(0, "<");
                }
                // The join already exists, so the caller must not add it again and reuses the
                // alias.
                bAddJoin = false;
            }
            else if (matchEK.Success)
            {
                sReturnValue = matchEK.Groups[1].Captures[0].Value;
                sReturnValue = sReturnValue.Length > 0 ? sReturnValue : sNewTable;
                // An alias ending in _EK loses that suffix, e.g. CUST_EK becomes CUST.
                if (sReturnValue.EndsWith("_EK"))
                    sReturnValue = sReturnValue.Substring(0,sReturnValue.Length - 3);
                if (!sReturnValue.StartsWith(PVTableAlias) && sReturnValue.StartsWith("<") &&
                    sReturnValue.StartsWith(sFormerTable.Replace("<", "").Replace(">", "")))
                {
                    sReturnValue = sReturnValue.Insert(2, ">").Insert(0, "<");
                }
                bAddJoin = false;
            }
            else
            {
                // If the table does not exist, a new one is built
                string sProbeFrom = "FROM " + sNewTable + " ";
                // The table already counts as used, but reached from a different table or key,
                // when it appears right after FROM or after an INNER or LEFT OUTER JOIN.
                bool bProbeFrom = sQuery.Contains(sProbeFrom);

                // The WFCASE table could be joined by a "left outer" clause 
                Regex recJoinedClause = new Regex(string.Format("(?:INNER|LEFT OUTER) JOIN {0} ", sNewTable));

                if (recJoinedClause.Match(sQuery).Success | bProbeFrom)
                {
                    // A distinct alias former_key_table is built, e.g. WFCASE_idCase_USR. While
                    // its truncated form, with the case-table token read as WFCASE, already occurs
                    // in the query, a counter follows the former table cut two characters below
                    // the limit, e.g. WFCASE1_idCase_USR, then WFCASE2_idCase_USR.
                    sReturnValue = sNewFormerTable + "_" + sFormerTableKey + "_" + sNewTable;
                    var indexFix = 0;
                    var maxDbIdLength = CDAUtil.DatabaseProperties.MaxDbIdLength;
                    while (sQuery.IndexOf(FormatAliasLength(sReturnValue).Replace(PVTableToken, "WFCASE")) >= 0)
                    {
                        indexFix++;
                        sReturnValue = FormatAliasLength(sNewFormerTable, maxDbIdLength - 2) + indexFix + "_" + sFormerTableKey + "_" + sNewTable;
                    }
                }
                else
                {
                    // The table is not in the query at all, so the alias comes from
                    // BuildTableAlias, which by default is the table name.
                    sReturnValue = BuildTableAlias(sNewTable);
                }
            }
            return FormatAliasLength(sReturnValue);
        }

        /// <summary>
        /// Builds the table alias.
        /// </summary>
        /// <param name="sNewTable">The new table name.</param>
        /// <returns>The built alias</returns>
        protected virtual string BuildTableAlias(string sNewTable)
        {
            // Default alias is the table name unchanged; derived classes can override this virtual
            // method.
            return sNewTable;
        }

        protected virtual string FormatAliasLength(string sAlias)
        {
            // Uses the database's maximum identifier length from CDAUtil.DatabaseProperties.
            return FormatAliasLength(sAlias, CDAUtil.DatabaseProperties.MaxDbIdLength);
        }

        protected string FormatAliasLength(string sAlias, int iLength)
        {
            // Keeps the first iLength characters; e.g. with a limit of 30, a 35-character alias
            // keeps characters 0 to 29, and one of exactly 30 comes back unchanged.
            return sAlias.Length >= iLength ? sAlias.Substring(0, iLength) : sAlias;
        }
        #endregion
    }
}
