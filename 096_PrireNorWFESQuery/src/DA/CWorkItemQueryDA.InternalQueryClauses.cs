/*
 * Builds the FROM joins and WHERE filters of a work item query into the class's shared builders,
 * for three variants at once. Open cases are read from VWBA_WFE_WFCASE as WFCASE, closed rows from
 * WFCASE as WFCASECL, and closed cases from WFCASECL. The method writes the base joins and
 * case-level filters first, then the joins each parameter needs, keeping the aliases AddJoinClause
 * returns. Only after that does it add value conditions through AddSelectConditionClauses and
 * related helpers, which write against those aliases. EAddToClauses chooses the variants each join
 * or condition goes to, and every WHERE fragment ends in " AND ", so each expects another term
 * after it.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Linq;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Globalization;
using PrireNor.Web.Interfaces;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES;
using Prirenor.Interfaces;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Settings;
namespace PrireNor.WFES.Query.DA
{
	/// <summary>
	/// This DA allows to get the tasks for a specific user from the workitem view
	/// </summary>
	internal partial class CWorkItemQueryDA : IDisposable
    {
        /// <summary>
        /// Every filter arrives as a CQueryParam whose Count and Values drive both its join and its
        /// condition. idUser and idPrevAssigned can be cleared, and idUser can be extended with
        /// delegate ids, so the caller's objects differ after the call.
        /// </summary>
        private void BuildInternalQueryClauses(bool bOpenCases, bool bClosedCases, bool bAbortedCases, bool bOnlyUserInteractionTasks,
            EQuerySearchType queryType, CQueryParam idCase, CQueryParam CaseGUID, CQueryParam RadNumber,
            CQueryParam idApp, CQueryParam idWFClass, CQueryParam liveProcessGuid,
            CQueryParam ETaskState, CQueryParam RadDate, CQueryParam ExpiryDate, CQueryParam ExtendedExpiryDate,
            CQueryParam SolutionDate, CQueryParam idTask, CQueryParam TaskCreationDate, CQueryParam idPrevTask,
            CQueryParam idUser, CQueryParam idUserDelegates, CQueryParam UserLoginName, CQueryParam UserFullName, CQueryParam UserPosition,
            CQueryParam idCreator, CQueryParam CreatorLoginName, CQueryParam CreatorFullName, CQueryParam CreatorPosition,
            CQueryParam idPrevAssigned, CQueryParam PrevAssignedLoginName, CQueryParam PrevAssignedFullName, CQueryParam PrevAssignedPosition,
            CQueryParam CaseClosed, CQueryParam wiSolutionDate, CQueryParam wiEstimatedSolutionDate, CQueryParam CaseState, bool bDelegatesAdded,
            CQueryParam AncestorPath, CQueryParam UserLocation, CQueryParam Amount, CQueryParam CasePath,
            bool bJoinOnWorkitem, ArrayList idOrganizations, bool bGetEventsAsTasks, CQueryParam securityCaseUserId,
            CQueryParam UserRole, CQueryParam UserSkill, CQueryParam UserLocations, CQueryParam guidWFClass, CQueryParam guidTask,
            bool avoidPlans, bool avoidLiveProcesses, CQueryParam wfClsName, CQueryParam wfClsDisplayName, CQueryParam appName,
            CQueryParam idWorkitem = null, CQueryParam idTaskDisplay = null, CQueryParam adRiskLambdaMin = null,
            CQueryParam idCategory = null, CQueryParam idWorkflow = null)
        {
            //ATT OPEN Task
            SelectListsRedirector openRedirector =
                new SelectListsRedirector
                    {
                        OpenSelect = m_slOpenSelect,
                        ClosedSelect = m_slClosedSelect,
                        TaskSelect = m_slTaskSelect,
                        OrderList = m_slOrder,
                        QueryParams = m_arrSQLParam,
                        TableManager = _tableManager,
                        m_sbOpenWhere = m_sbOpenWhere,
                        m_sbClosedWhere = m_sbClosedWhere,
                        m_sbClosedCasesWhere = m_sbClosedCasesWhere,
                        m_sFixedApplicationClause = m_sFixedApplicationClause,
                        m_sOriginalApplicationClause = m_sOriginalApplicationClause,
                        IsWorkitemQuery = false
                    };

            // For work item queries, task columns go to the open select list instead of
            // m_slTaskSelect, IsWorkitemQuery is set, and bJoinOnWorkitem is forced true so that
            // task-level filters always join the work item view.
            if (queryType == EQuerySearchType.Workitems)
            {
                openRedirector = new SelectListsRedirector
                {
                    OpenSelect = m_slOpenSelect,
                    ClosedSelect = m_slClosedSelect,
                    TaskSelect = m_slOpenSelect,
                    OrderList = m_slOrder,
                    QueryParams = m_arrSQLParam,
                    TableManager = _tableManager,
                    m_sbOpenWhere = m_sbOpenWhere,
                    m_sbClosedWhere = m_sbClosedWhere,
                    m_sbClosedCasesWhere = m_sbClosedCasesWhere,
                    m_sFixedApplicationClause = m_sFixedApplicationClause,
                    m_sOriginalApplicationClause = m_sOriginalApplicationClause,
                    IsWorkitemQuery = true
                };
                bJoinOnWorkitem = true;
            }

            // These three FROM strings fix the aliases WFCASE and WFCASECL that every later clause
            // is written against. The trailing space lets the next join be appended directly.
            m_sbOpenFromJoin.Append("FROM VWBA_WFE_WFCASE WFCASE"
                + " LEFT OUTER JOIN WORKFLOW ON WFCASE.idWorkflow = WORKFLOW.idWorkflow"
                + " LEFT OUTER JOIN WFPLAN ON WFCASE.guidPlan = WFPLAN.guidPlan"
                + " LEFT OUTER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass "
            	);

            m_sbClosedFromJoin.Append("FROM WFCASE WFCASECL"
                + " LEFT OUTER JOIN WORKFLOW ON WFCASECL.idWorkflow = WORKFLOW.idWorkflow"
                + " LEFT OUTER JOIN WFPLAN ON WFCASECL.guidPlan = WFPLAN.guidPlan"
                + " LEFT OUTER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass "
            	);

            m_sbClosedCasesFromJoin.Append("FROM WFCASECL"
                + " LEFT OUTER JOIN WORKFLOW ON WFCASECL.idWorkflow = WORKFLOW.idWorkflow"
                + " LEFT OUTER JOIN WFPLAN ON WFCASECL.guidPlan = WFPLAN.guidPlan"
                + " LEFT OUTER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass "
            	);

            // The access tables are outer joins, and the security WHERE below accepts rows whose
            // case has no idCaseAccess, so cases without access records stay visible.
            if (securityCaseUserId.Count > 0)
            {
                m_sbOpenFromJoin.Append("LEFT JOIN BACASEACCESSOPEN ON BACASEACCESSOPEN.idCaseAccess = WFCASE.idCaseAccess ");
                m_sbClosedFromJoin.Append("LEFT JOIN BACASEACCESS ON BACASEACCESS.idCaseAccess = WFCASECL.idCaseAccess ");
                m_sbClosedCasesFromJoin.Append("LEFT JOIN BACASEACCESS ON BACASEACCESS.idCaseAccess = WFCASECL.idCaseAccess ");
            }

            // Check if asks if the search is by a specific user to avoid tables join
            m_sUserIDsExpression = idUser.Count == 1 &&
                                   idUser.Values[0].ToString().Length > 6 &&
                                   idUser.Values[0].ToString().Substring(0, 6) == "SELECT"
                                       ? idUser.Values[0].ToString()
                                       : string.Empty;

            // m_sUserIDsExpression is set just above only when idUser holds exactly one value
            // longer than six characters that starts with "SELECT". The test is case-sensitive, so
            // "SELECT idUser FROM ..." qualifies while "42" leaves the expression empty.
            // bJoinOnAssignees holds for a single plain user id, a single previous assignee,
            // interaction-only tasks or added delegates.
            bool bJoinOnAssignees = ((idUser.Count == 1 && m_sUserIDsExpression.Length == 0) || idPrevAssigned.Count == 1 ||
                                     bOnlyUserInteractionTasks || bDelegatesAdded);
            // The open base condition comes from GetCurrentCasesClause with the assignee flag, and
            // the closed base condition needs CaseClosed = 1. Both end in AND, so the filters
            // below can be chained onto them.
            m_sbOpenWhere.Append(GetCurrentCasesClause(bJoinOnAssignees));
            m_sbClosedWhere.Append(" (WFCASECL.CaseClosed = 1 "
                                    + " OR (WFCASECL.guidPlan IS NOT NULL AND WFCASECL.CaseClosed = 1 ))"
								+ " AND ");

            // Security Management
            if (securityCaseUserId.Count > 0)
            {
                // The parameter names are added to openRedirector.QueryParams, the shared
                // m_arrSQLParam, and joined with commas. The closed variants compare
                // BACASEACCESS.idUser with that text, while the open variant uses IN over the list
                // that AddDelegatorsParameters builds for the user and their delegators.
                string sESMConditionParameter = string.Join(",", GetSQLParameterArray(openRedirector.QueryParams, securityCaseUserId.Values, securityCaseUserId.DataType, securityCaseUserId.MaxLength, false));
                m_sbClosedWhere.Append("  (WFCASECL.idCaseAccess IS NULL OR BACASEACCESS.idUser = " + sESMConditionParameter + ") AND ");
                m_sbClosedCasesWhere.Append("  (WFCASECL.idCaseAccess IS NULL OR BACASEACCESS.idUser = " + sESMConditionParameter + ") AND ");
                string delegatesConditionParameter = AddDelegatorsParameters(openRedirector, securityCaseUserId);
                m_sbOpenWhere.Append(string.Format("  (WFCASE.idCaseAccess IS NULL OR BACASEACCESSOPEN.idUser in ({0})) AND ", delegatesConditionParameter));
            }

            // The plan and live-process exclusions apply only while the
            // PRF_DisableQECasesPagination setting is false, which is its default here. Setting it
            // to true drops both filters even when avoidPlans or avoidLiveProcesses is passed.
            if (avoidPlans && !CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false))
            {
                m_sbOpenWhere.Append("  WFCASE.GUIDPLAN IS NULL AND ");
                m_sbClosedWhere.Append("  WFCASECL.GUIDPLAN IS NULL AND ");
                m_sbClosedCasesWhere.Append("  WFCASECL.GUIDPLAN IS NULL AND ");
            }

            if (avoidLiveProcesses && !CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false))
            {
                m_sbOpenWhere.Append("  WFCASE.guidAdhocProcess IS NULL AND ");
                m_sbClosedWhere.Append("  WFCASECL.guidAdhocProcess IS NULL AND ");
                m_sbClosedCasesWhere.Append("  WFCASECL.guidAdhocProcess IS NULL AND ");
            }

            // The state filter is written only when open cases are not wanted. With aborted
            // requested, the filter is "= Aborted" even if closed is requested too; with only
            // closed requested, it is "<> Aborted". With open cases requested, no state filter is
            // added.
            if (!bOpenCases && (bClosedCases || bAbortedCases))
            {
                m_sbClosedWhere.Append("WFCASECL.idCaseState "
                                       + (bAbortedCases ? " = " : " <> ")
                                       + Convert.ToInt32(EProcessState.Aborted)
                                       + " AND ");
                m_sbClosedCasesWhere.Append("WFCASECL.idCaseState "
                                       + (bAbortedCases ? " = " : " <> ")
                                       + Convert.ToInt32(EProcessState.Aborted)
                                       + " AND ");
            }

            // Begin task filters
            string sOrganizationsExpression = GetOrganizationsClause(idOrganizations);
            // The organizations clause is a format string whose {0} is the case alias, so one text
            // serves all three variants.
            if (sOrganizationsExpression.Length > 0)
            {
                m_sbOpenWhere.AppendFormat(sOrganizationsExpression, "WFCASE");
                m_sbClosedWhere.AppendFormat(sOrganizationsExpression, "WFCASECL");
                m_sbClosedCasesWhere.AppendFormat(sOrganizationsExpression, "WFCASECL");
            }

            // Conditions on previous assignees and closed work items go to this target. Open and
            // closed both requested gives Both, open only gives Open, and any other combination,
            // including neither, gives Closed.
            EAddToClauses addClosedConditions = EAddToClauses.Both;
            if (bOpenCases && bClosedCases)
                addClosedConditions = EAddToClauses.Both;
            else if (bOpenCases && !bClosedCases)
                addClosedConditions = EAddToClauses.Open;
            else
                addClosedConditions = EAddToClauses.Closed;
            

            // These hold the aliases AddJoinClause returns for joined user, position, location,
            // role and skill tables. Each stays empty unless its join below is added, and the
            // conditions at the end of the method use these names as their table.
            string sWFCASEUSERTableName, sAPPATTRIBUTEVALUEAssigneePosTableName, sAPPATTRIBUTEVALUEAssigneeLocTableName,
                sWFUSERAssigned2TableName, sAPPATTRIBUTEVALUEAssigned2PosTableName, sAPPATTRIBUTEVALUECreatorPosTableName;

            sWFCASEUSERTableName = sAPPATTRIBUTEVALUEAssigneePosTableName = sAPPATTRIBUTEVALUEAssigneeLocTableName =
                sWFUSERAssigned2TableName = sAPPATTRIBUTEVALUEAssigned2PosTableName = sAPPATTRIBUTEVALUECreatorPosTableName = string.Empty;

            sAPPATTRIBUTEVALUECreatorPosTableName = string.Empty;
            string sWFUSERCreatorTableName = string.Empty;

            string sROLE_RoleTableName = string.Empty;
            string sSKILL_SkillTableName = string.Empty;
            string sWFUSER_LocationTableName = string.Empty;
            string sORGPOSITION_AssignedPosTableName = string.Empty;

            //* New implementation for security when the user role filters have been changed
            bool bAddedAnyRoleClause = false;
            //*

            // Add join for application Id
            if (NeedsJoin(idApp))
            {
                // The application is reached from WFCLASS through CatInfoTable on idCategory and
                // then APPLICATION on idApplication. Both joins are outer and go to every variant,
                // so cases without a category are kept.
                AddJoinClause(CatInfoTable, "idCategory", "WFCLASS", "idCategory", false, EAddToClauses.Both);
                AddJoinClause("APPLICATION", "idApplication", CatInfoTable, "idApplication", false, EAddToClauses.Both);
            }

            // Because of operator precedence, bJoinOnWorkitem gates only the first parenthesized
            // group of task filters. Any assignee filter, a user-ID expression, a cases-query
            // filter or wiEstimatedSolutionDate adds the work item join on its own.
            if (bJoinOnWorkitem && (NeedsJoin(ETaskState) || NeedsJoin(ExpiryDate) || NeedsJoin(ExtendedExpiryDate)
                || NeedsJoin(idTask) || NeedsJoin(TaskCreationDate))
                || NeedsJoin(idUser) || NeedsJoin(UserLoginName) || NeedsJoin(UserFullName)
                || NeedsJoin(UserPosition) || NeedsJoin(UserLocation) || m_sUserIDsExpression.Length > 0
                || NeedsJoinWhenCasesQuery(ExpiryDate) || NeedsJoinWhenCasesQuery(ExtendedExpiryDate)
                || NeedsJoinWhenCasesQuery(idTask) || NeedsJoinWhenCasesQuery(TaskCreationDate)
                || NeedsJoinWhenCasesQuery(idWorkitem) || NeedsJoinWhenCasesQuery(idTaskDisplay)
                || NeedsJoin(wiEstimatedSolutionDate))
            {
                // The work item view is inner-joined to the case on idCase for the open variant
                // only, so an open case with no work item drops out; TASK and BAACTIVITY follow as
                // outer joins.
                AddJoinClause("VWBA_WFE_WORKITEM", "idCase", PVTableToken, "idCase", true, EAddToClauses.Open);
                AddJoinClause("TASK", "idTask", "VWBA_WFE_WORKITEM", "idTask", false, EAddToClauses.Open);
                AddJoinClause("BAACTIVITY", "guidActivity", "VWBA_WFE_WORKITEM", "guidActivity", false, EAddToClauses.Open);

                // Add new query param for have all plan activity configurations eg: queue, creator workbasket
                var planQueryParam = new CQueryParam
                {
                    DisplayAttrib = "activityPlanName",
                    OutputOrder = 0
                };
                // These two synthetic parameters add the plan activity name and guidActivityPlan
                // from the work item view to the open select list whenever the work item join is
                // present.
                AddSelectConditionClauses(openRedirector, planQueryParam, "VWBA_WFE_WORKITEM", EAddToClauses.Open, true);

                //Add new query param for env. evaluation asociate the workitem
                var evalQueryParam = new CQueryParam
                {
                    DisplayAttrib = "guidActivityPlan",
                    OutputOrder = 0
                };
                AddSelectConditionClauses(openRedirector, evalQueryParam, "VWBA_WFE_WORKITEM", EAddToClauses.Open, true);

                // idWorkitem and idTaskDisplay default to null, so they are checked here before
                // use, unlike the required parameters.
                if (idWorkitem != null)
                {
                    AddSelectConditionClauses(openRedirector, idWorkitem, "VWBA_WFE_WORKITEM", EAddToClauses.Open, true);
                }
                if (idTaskDisplay != null)
                {
                    AddSelectConditionClauses(openRedirector, idTaskDisplay, "TASK", EAddToClauses.Open, true);
                }

                // The manual task clause skips the assignee restriction when a previous assignee
                // filter needs its own join, and it is also told whether events count as tasks and
                // whether this is a cases query.
                m_sbOpenWhere.Append(GetManualTaskClause(bJoinOnAssignees && !NeedsJoin(idPrevAssigned), bGetEventsAsTasks, queryType == EQuerySearchType.Cases));
            }

            if (NeedsJoin(idUser) || NeedsJoin(UserLoginName) || NeedsJoin(UserFullName)
                || NeedsJoin(UserPosition) || NeedsJoin(UserLocation) || NeedsJoin(UserRole)
                || NeedsJoin(UserSkill) || NeedsJoin(UserLocations) || m_sUserIDsExpression.Length > 0)
            {
                // The join is inner only when some assignee filter carries values. When these
                // parameters need the join but none has a value, the join stays outer so rows
                // without a current assignee are kept.
                bool bInnerJoin = idUser.Count > 0 || UserLoginName.Count > 0 || UserFullName.Count > 0 ||
                                  UserPosition.Count > 0 || UserLocation.Count > 0 || UserRole.Count > 0
                                  || UserSkill.Count > 0 || UserLocations.Count > 0 ||
                                  m_sUserIDsExpression.Length > 0;

                AddJoinClause("VWBA_WFE_CURRENTASSIGNEE", "idWorkItem", "VWBA_WFE_WORKITEM", "idWorkItem", bInnerJoin, EAddToClauses.Open);
                sWFCASEUSERTableName = AddJoinClause("WFUSER", "idUser", "VWBA_WFE_CURRENTASSIGNEE", "idUser", bInnerJoin, EAddToClauses.Open);
            }


            // Add joins clauses for creators
            if (NeedsJoin(idCreator) || NeedsJoin(CreatorLoginName) || NeedsJoin(CreatorFullName)
                || NeedsJoin(CreatorPosition))
            {
                // The creator is inner-joined for all variants, so any creator filter drops cases
                // whose creator user does not resolve.
                sWFUSERCreatorTableName = AddJoinClause("WFUSER", "idUser", PVTableToken, "idCreatorUser", true, EAddToClauses.Both);
            }
            if (NeedsJoin(CreatorPosition))
            {
                // The creator position joins hang off the creator alias returned just above, so
                // this block depends on the creator join having been added first.
                AddJoinClause("USERPOSITION", "idUser", sWFUSERCreatorTableName, "idUser", false, EAddToClauses.Both);
                sAPPATTRIBUTEVALUECreatorPosTableName = AddJoinClause("ORGPOSITION", "idPosition", "USERPOSITION", "idPosition", false, EAddToClauses.Both);
            }

            // Add joins clauses for assignees
            if (NeedsJoin(UserPosition))
            {
                AddJoinClause("USERPOSITION", "idUser", sWFCASEUSERTableName, "idUser", false, EAddToClauses.Open);
                sAPPATTRIBUTEVALUEAssigneePosTableName = AddJoinClause("ORGPOSITION", "idPosition", "USERPOSITION", "idPosition", false, EAddToClauses.Open);
            }

            // Needed for securing use cases using the User Roles and Skills filters
            string sSecurityFilterClause = string.Empty;

            if (NeedsJoin(UserRole))
            {
                AddJoinClause("USERROLE", "idUser", sWFCASEUSERTableName, "idUser", false, EAddToClauses.Open);
                sROLE_RoleTableName = AddJoinClause("ROLE", "idRole", "USERROLE", "idRole", false, EAddToClauses.Open);
                // Role, skill and location filters share one parenthesized group joined by OR.
                // With a role and a skill it reads " (role-clause OR skill-clause", and the group
                // is closed further down; a user then matches if any one of them holds.
                sSecurityFilterClause = " (" + GetORClause(UserRole,
                    string.Format("{0}.{1}", sROLE_RoleTableName, UserRole.AttributePath));
                bAddedAnyRoleClause = true;
            }
            if (NeedsJoin(UserSkill))
            {
                AddJoinClause("USERSKILL", "idUser", sWFCASEUSERTableName, "idUser", false, EAddToClauses.Open);
                sSKILL_SkillTableName = AddJoinClause("SKILL", "idSkill", "USERSKILL", "idSkill", false,
                                                      EAddToClauses.Open);

                if (!bAddedAnyRoleClause)
                {
                    sSecurityFilterClause = " (";
                    bAddedAnyRoleClause = true;
                }
                else
                {
                    sSecurityFilterClause += " OR ";
                }

                sSecurityFilterClause += GetORClause(UserSkill,
                                                     string.Format("{0}.{1}", sSKILL_SkillTableName,
                                                                   UserSkill.AttributePath));
            }
            if (NeedsJoin(UserLocations))
            {
                sWFUSER_LocationTableName = AddJoinClause("LOCATION", "idLocation",
                                                          sWFCASEUSERTableName, "idLocation", false,
                                                          EAddToClauses.Open);

                if (!bAddedAnyRoleClause)
                {
                    sSecurityFilterClause = " (";
                    bAddedAnyRoleClause = true;
                }
                else
                {
                    sSecurityFilterClause += " OR ";
                }

                sSecurityFilterClause += GetORClause(UserLocations,
                                                     string.Format("{0}.{1}", sWFUSER_LocationTableName,
                                                                   UserLocations.AttributePath));
            }

            // This test repeats the three conditions that can open the group, so the "(" is always
            // closed and followed by AND.
            if (NeedsJoin(UserRole) || NeedsJoin(UserSkill) || NeedsJoin(UserLocations))
            {
                m_sbOpenWhere.Append(sSecurityFilterClause + ") AND ");
            }



            // Any excludeWISL value other than "0", including a missing setting, selects the
            // WFCASEUSER joins below; only "0" uses the closed work item view and WISTATELOG.
            bool setUseBfDb = ConfigurationManager.AppSettings["excludeWISL"] != "0";

            if (!setUseBfDb)
            {
                if (NeedsJoin(idPrevTask) || m_sUserIDsExpression.Length > 0
									|| NeedsJoin(idPrevAssigned) || NeedsJoin(PrevAssignedLoginName)
									|| NeedsJoin(PrevAssignedFullName) || NeedsJoin(PrevAssignedPosition) || NeedsJoin( wiSolutionDate ) )
                {
                    // The closed work item join targets addClosedConditions when it serves user-ID
                    // or previous-assignee filters, and Both when only idPrevTask or
                    // wiSolutionDate need it.
                    AddJoinClause("VWBA_WFE_WORKITEMCL", "idCase", PVTableToken, "idCase", true,
                        m_sUserIDsExpression.Length > 0 || NeedsJoin(idPrevAssigned) || NeedsJoin(PrevAssignedLoginName)
                        || NeedsJoin(PrevAssignedFullName) || NeedsJoin(PrevAssignedPosition) ? addClosedConditions : EAddToClauses.Both);
                }

                if (m_sUserIDsExpression.Length > 0 || NeedsJoin(idPrevAssigned) || NeedsJoin(PrevAssignedLoginName)
                    || NeedsJoin(PrevAssignedFullName) || NeedsJoin(PrevAssignedPosition))
                {
                    // WISTATELOG links closed work items to the users they passed through; the
                    // previous-assignee WFUSER join and the user-ID temp table join are attached
                    // to it.
                    AddJoinClause("WISTATELOG", "idWorkItem", "VWBA_WFE_WORKITEMCL", "idWorkItem", true, addClosedConditions);
                }
                if (NeedsJoin(idPrevAssigned) || NeedsJoin(PrevAssignedLoginName)
                    || NeedsJoin(PrevAssignedFullName) || NeedsJoin(PrevAssignedPosition))
                {
                    sWFUSERAssigned2TableName = AddJoinClause("WFUSER", "idUser", "WISTATELOG", "idUser", true, addClosedConditions);
                }
            }
            else
            {
                if (NeedsJoin(idPrevTask) || m_sUserIDsExpression.Length > 0
                                    || NeedsJoin(idPrevAssigned) || NeedsJoin(PrevAssignedLoginName)
                                    || NeedsJoin(PrevAssignedFullName) || NeedsJoin(PrevAssignedPosition)
                                    || NeedsJoin(wiSolutionDate))
                {
                    AddJoinClause("WFCASEUSER", "idCase", PVTableToken, "idCase", true,
                        m_sUserIDsExpression.Length > 0 || NeedsJoin(idPrevAssigned)
                        || NeedsJoin(PrevAssignedLoginName)
                        || NeedsJoin(PrevAssignedFullName) || NeedsJoin(PrevAssignedPosition)
                            ? addClosedConditions : EAddToClauses.Both);
                }

                if (NeedsJoin(idPrevAssigned) || NeedsJoin(PrevAssignedLoginName)
                    || NeedsJoin(PrevAssignedFullName) || NeedsJoin(PrevAssignedPosition))
                {
                    sWFUSERAssigned2TableName = AddJoinClause("WFUSER", "idUser", "WFCASEUSER", "idUser", true, addClosedConditions);
                }
            }

            if (NeedsJoin(PrevAssignedPosition))
            {
                // The previous assignee's position joins chain from the alias of the
                // previous-assignee WFUSER join, so they depend on that join having been added.
                sAPPATTRIBUTEVALUEAssigned2PosTableName = AddJoinClause("USERPOSITION", "idPosition",
                                                                        sWFUSERAssigned2TableName, "idUser", true, addClosedConditions);
                sORGPOSITION_AssignedPosTableName = AddJoinClause("ORGPOSITION", "idPosition", sAPPATTRIBUTEVALUEAssigned2PosTableName, "idPosition", true, addClosedConditions);
            }

            // Add joins clauses for other types
            if (NeedsJoin(UserLocation))
            {
                sAPPATTRIBUTEVALUEAssigneeLocTableName = AddJoinClause("LOCATION", "idLocation",
                                                                       sWFCASEUSERTableName, "idLocation", false, EAddToClauses.Open);
            }

            if (m_sUserIDsExpression.Length > 0)
            {
                // The SELECT expression is matched through UserIDsTempTable joins on both the
                // current assignee and WISTATELOG. idUser and idPrevAssigned are then cleared, so
                // the condition calls later add nothing more for them.
                AddJoinClause(UserIDsTempTable, "idUser", sWFCASEUSERTableName, "idUser", true, EAddToClauses.Open);
                AddJoinClause(UserIDsTempTable, "idUser", "WISTATELOG", "idUser", true, EAddToClauses.Closed);
                idUser.Clear();
                idPrevAssigned.Clear();
            }

            // Add where clauses for the select parameters
            // First of all, we need to ensure that we don't join tables that are not needed (i.e. the one that the parameter is in the same as the parameter)
            AddSelectConditionClauses(openRedirector, CaseClosed, PVTableToken, EAddToClauses.Both, false);
            // Case-level values sit on the case table itself, so they use PVTableToken for the
            // case alias and go to every variant.
            AddSelectConditionClauses(openRedirector, CaseState, PVTableToken, EAddToClauses.Both, false);

            AddSelectConditionClauses(openRedirector, idCase, PVTableToken, EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, CaseGUID, PVTableToken, EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, RadNumber, PVTableToken, EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, Amount, PVTableToken, EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, CasePath, PVTableToken, EAddToClauses.Both, false);

            AddSelectConditionClauses(openRedirector, idWorkflow, PVTableToken, EAddToClauses.Both, false);

            AddSelectConditionClauses(openRedirector, AncestorPath, PVTableToken, EAddToClauses.Both, false);

            // These conditions use APPLICATION and WFCLASS directly; APPLICATION exists only when
            // the idApp join above was added.
            AddSelectConditionClauses(openRedirector, idApp, "APPLICATION", EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, appName, "APPLICATION", EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, idWFClass, "WFCLASS", EAddToClauses.Both, false);

            AddSelectConditionClauses(openRedirector, RadDate, PVTableToken, EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, SolutionDate, PVTableToken, EAddToClauses.Both, false);

            AddSelectConditionClauses(openRedirector, guidWFClass, "WFCLASS", EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, wfClsName, "WFCLASS", EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, wfClsDisplayName, "WFCLASS", EAddToClauses.Both, false);

            // planName and idPlan are synthetic parameters with output orders 99 and 100, so they
            // land after the caller's columns; they are read from the WFCASE alias for all
            // variants.
            CQueryParam planName = new CQueryParam
            {
                DisplayAttrib = "planName",
                OutputOrder = 99,
                AttributePath = "planName",
                DataType = EDataType.Text
            };

            AddSelectConditionClauses(openRedirector, planName, "WFCASE", EAddToClauses.Both, false);

            CQueryParam planId = new CQueryParam
            {
                DisplayAttrib = "idPlan",
                OutputOrder = 100,
                AttributePath = "idPlan",
                DataType = EDataType.Text
            };

            AddSelectConditionClauses(openRedirector, planId, "WFCASE", EAddToClauses.Both, false);

            // Task state has its own helper, which is given the open work item view alias.
            AddTaskStateClause(openRedirector, ETaskState, "VWBA_WFE_WORKITEM");

            // Task-level dates and ids exist only in the open work item view, so these conditions
            // go to the open variant only.
            AddSelectConditionClauses(openRedirector, ExpiryDate, "VWBA_WFE_WORKITEM", EAddToClauses.Open, true);
            AddSelectConditionClauses(openRedirector, ExtendedExpiryDate, "VWBA_WFE_WORKITEM", EAddToClauses.Open, true);
            AddSelectConditionClauses(openRedirector, TaskCreationDate, "VWBA_WFE_WORKITEM", EAddToClauses.Open, true);
            AddSelectConditionClauses(openRedirector, wiEstimatedSolutionDate, "VWBA_WFE_WORKITEM", EAddToClauses.Open, true);

            AddSelectConditionClauses(openRedirector, idTask, "TASK", EAddToClauses.Open, true);

            // When the DelegatesByProcess setting is on and delegates exist,
            // AddSelectDelegatesClauses handles user and delegates together; otherwise only idUser
            // is matched.
            if (CSettingsFactory.GetBoolean("DelegatesByProcess", false))
            {
                if (idUserDelegates.Values.Count > 0)
                    AddSelectDelegatesClauses(openRedirector);
                else
                    AddSelectConditionClauses(openRedirector, idUser, sWFCASEUSERTableName, EAddToClauses.Open, true);
            }
            else
            {
                // if not, we keep the old behavior
                idUser.Values.AddRange(idUserDelegates.Values);
                // AddRange has just merged the delegate ids into idUser's own list, so one
                // IN-style condition covers the user and the delegates, and the caller's idUser
                // keeps those extra values.
                AddSelectConditionClauses(openRedirector, idUser, sWFCASEUSERTableName, EAddToClauses.Open, true);
            }

            // For assignee logins, the last argument is true except in work item queries.
            AddLoginLikeClause(UserLoginName, sWFCASEUSERTableName, EAddToClauses.Open, queryType != EQuerySearchType.Workitems);
            AddSelectConditionClauses(openRedirector, UserFullName, sWFCASEUSERTableName, EAddToClauses.Open, true);
            AddSelectConditionClauses(openRedirector, UserPosition, sAPPATTRIBUTEVALUEAssigneePosTableName, EAddToClauses.Open, true);
            AddSelectConditionClauses(openRedirector, UserLocation, sAPPATTRIBUTEVALUEAssigneeLocTableName, EAddToClauses.Open, true);

            AddSelectConditionClauses(openRedirector, guidTask, "TASK", EAddToClauses.Open, true);

            // Creator conditions go to every variant, using the creator alias, or an empty name
            // when no creator join was added.
            AddSelectConditionClauses(openRedirector, idCreator, sWFUSERCreatorTableName, EAddToClauses.Both, false);
            AddLoginLikeClause(CreatorLoginName, sWFUSERCreatorTableName, EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, CreatorFullName, sWFUSERCreatorTableName, EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, CreatorPosition, sAPPATTRIBUTEVALUECreatorPosTableName, EAddToClauses.Both, false);

            // any filter or rule to apply for Global State
            if (adRiskLambdaMin != null)
                AddSelectConditionClauses(openRedirector, adRiskLambdaMin, "WORKFLOW", addClosedConditions, false);

            // Previous task and work item solution date go to every variant against the closed
            // work item view name.
            AddSelectConditionClauses(openRedirector, idPrevTask, "VWBA_WFE_WORKITEMCL", EAddToClauses.Both, false);
            AddSelectConditionClauses(openRedirector, wiSolutionDate, "VWBA_WFE_WORKITEMCL", EAddToClauses.Both, false);

            // Previous-assignee conditions use the same target as the closed work item joins, so
            // they follow whichever variants received those joins.
            AddPrevAssignedClause(openRedirector, idPrevAssigned, sWFUSERAssigned2TableName, "VWBA_WFE_CURRENTASSIGNEE", addClosedConditions);
            AddLoginLikeClause(PrevAssignedLoginName, sWFUSERAssigned2TableName, addClosedConditions, false);
            AddSelectConditionClauses(openRedirector, PrevAssignedFullName, sWFUSERAssigned2TableName, addClosedConditions, false);
            AddSelectConditionClauses(openRedirector, PrevAssignedPosition, sORGPOSITION_AssignedPosTableName, addClosedConditions, false);

            var adhocTaskParam = new CQueryParam
            {
                DisplayAttrib = "guidAdhocTask"
            };

            // This synthetic parameter adds guidAdhocTask from the work item view for all
            // variants.
            AddSelectConditionClauses(openRedirector, adhocTaskParam, "VWBA_WFE_WORKITEM", EAddToClauses.Both, true);

            // Open and closed rows use different case aliases, so the live process filter is
            // written twice, once per alias, each to its own variant.
            AddSelectConditionClauses(
                openRedirector, liveProcessGuid, "WFCASE", EAddToClauses.Open, false);
            AddSelectConditionClauses(
                openRedirector, liveProcessGuid, "WFCASECL", EAddToClauses.Closed, false);

            var parentCaseParam = new CQueryParam
            {
                DisplayAttrib = "idParentCase"
            };

            // idParentCase is added the same way as the live process filter, once against WFCASE
            // for open rows and once against WFCASECL for closed rows.
            AddSelectConditionClauses(
                openRedirector, parentCaseParam, "WFCASE", EAddToClauses.Open, false);
            AddSelectConditionClauses(
                openRedirector, parentCaseParam, "WFCASECL", EAddToClauses.Closed, false);

            // Add categories
            if (NeedsJoin(idCategory))
                AddSelectCategoryConditionClauses(idCategory, openRedirector, idApp);
        }
    }
}
