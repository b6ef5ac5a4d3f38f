/*
 * Builds and runs the SQL behind a case report over ad hoc processes, leaving only the paged query
 * form to each database-specific subclass. PrepareQuery must run first: it stores the request,
 * turns the process GUIDs into @proc0, @proc1... placeholder names and picks one of three select
 * texts, which it keeps in Select. ExecuteQuery then adds ordering or paging, ExecuteCount wraps
 * the same Select in a COUNT, and ExecuteDetailQuery fetches work-item rows for cases already
 * returned. Each execute method opens its own data provider and binds parameters to match the
 * placeholders the chosen select contains.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using PrireNor.Defs;
using PrireNor.EntityManager.Util;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    public abstract class AbstractQueryManager
    {
        /// <summary>
        /// Applied only when no paging is requested; the closed-activities variant sorts by case
        /// number, then by work-item entry date, so each case's items stay together.
        /// </summary>
        protected static string OrderSentence = "ORDER BY casCreationDate asc";
        protected static string CaseClosedOrderSentence = "ORDER BY radNumber, wiEntryDate asc";

        /// <summary>
        /// SQL text chosen by PrepareQuery, kept without ORDER BY so it can be wrapped both by the
        /// count query and by the subclass paging form.
        /// </summary>
        protected string Select { get; set; }

        protected CasesRequest Request { get; set; }

        protected IEnumerable<Tuple<string, Guid>> ProcessesParam { get; set; }

        private bool ReturnClosedActivities { get; set; }

        /// <summary>
        /// Subclasses return Select in paged form for the 1-based inclusive row positions
        /// rowFrom..rowTo computed in GetSql(bool).
        /// </summary>
        protected abstract string GetSql(int rowFrom, int rowTo);

        /// <summary>
        /// Select for the closed-activities mode: cases from both the closed-case and active-case
        /// views, each left-joined to the closed work-item view, giving one row per closed work
        /// item, or one row with null work-item columns for a case that has none. Only the process,
        /// creation-date and idCaseState != 4 conditions apply here; the request's creator,
        /// solution-date, assignee and case-state filters are not used.
        /// </summary>
        protected string GetClosedCasesSelect()
        {
            StringBuilder sbFilter = new StringBuilder();
            // For two processes this yields c.guidAdhocProcess IN (@proc0,@proc1); only
            // placeholder names enter the text, and the values are bound later. Both creation-date
            // bounds are strict.
            sbFilter.Append("c.guidAdhocProcess IN (").Append(string.Join(",", this.ProcessesParam.Select(p => p.Item1))).Append(")");
            sbFilter.Append(this.Request.DateCreationFrom.HasValue ? " AND c.casCreationDate > @dateFrom" : "");
            sbFilter.Append(this.Request.DateCreationTo.HasValue ? " AND c.casCreationDate < @dateTo" : "");
            sbFilter.Append(" AND c.idCaseState != 4 ");

            // The same filter text serves both halves of the UNION ALL, so both halves share one
            // set of bound parameters.
            string filter = sbFilter.ToString();
            StringBuilder sbSelect = new StringBuilder();

            sbSelect.AppendLine("SELECT")
                .AppendLine(" c.idCase, c.radNumber, c.casCreationDate, c.casSolutionDate, c.idCaseState, cc.fullName caseCreator,")
                .AppendLine(" ua.fullName currentAssignee, c.guidAdhocProcess, w.guidAdhocTask, w.idWorkItem, w.wiEntryDate, w.wiSolutionDate")
                .AppendLine(" FROM VWBA_WFE_WFCASECL c")
                .AppendLine(" LEFT JOIN VWBA_WFE_WORKITEMCL w ON c.idCase = w.idCase")
                .AppendLine(" LEFT JOIN WFUSER cc ON c.idCreatorUser = cc.idUser")
                .AppendLine(" LEFT JOIN CURRENTASSIGNEE ca ON w.idWorkItem = ca.idWorkItem")
                .AppendLine(" LEFT JOIN WFUSER ua ON ca.idUser = ua.idUser")
                .AppendLine(" LEFT JOIN WFADHOCCASEDATA cd ON c.idCase = cd.idCase")
                .AppendLine(" WHERE ").Append(filter)
                .AppendLine(" UNION ALL ")
                .AppendLine("SELECT")
                .AppendLine(" c.idCase, c.radNumber, c.casCreationDate, c.casSolutionDate, c.idCaseState, cc.fullName caseCreator,")
                .AppendLine(" ua.fullName currentAssignee, c.guidAdhocProcess, w.guidAdhocTask, w.idWorkItem, w.wiEntryDate, w.wiSolutionDate")
                .AppendLine(" FROM VWBA_WFE_WFCASE c")
                .AppendLine(" LEFT JOIN VWBA_WFE_WORKITEMCL w ON c.idCase = w.idCase")
                .AppendLine(" LEFT JOIN WFUSER cc ON c.idCreatorUser = cc.idUser")
                .AppendLine(" LEFT JOIN CURRENTASSIGNEE ca ON w.idWorkItem = ca.idWorkItem")
                .AppendLine(" LEFT JOIN WFUSER ua ON ca.idUser = ua.idUser")
                .AppendLine(" LEFT JOIN WFADHOCCASEDATA cd ON c.idCase = cd.idCase")
                .AppendLine(" WHERE ").Append(filter);

            return sbSelect.ToString();
        }

        /// <summary>
        /// One row per active case and work item, joined to the current assignee. When no
        /// assigned-user filter is given, this is followed by one row per closed case with null
        /// assignee, task and work-item columns. Both halves project 11 columns in the same order,
        /// as UNION ALL requires, and the column names come from the first half.
        /// </summary>
        protected string GetNormalizedSelectSentence()
        {
            StringBuilder sbFilter = new StringBuilder();

            sbFilter.Append("c.guidAdhocProcess IN (").Append(string.Join(",", this.ProcessesParam.Select(p => p.Item1))).Append(")");
            sbFilter.Append(this.Request.DateCreationFrom.HasValue ? " AND c.casCreationDate > @dateFrom" : string.Empty);
            sbFilter.Append(this.Request.DateCreationTo.HasValue ? " AND c.casCreationDate < @dateTo" : string.Empty);
            sbFilter.Append(this.Request.GuidCreatorUser.HasValue ? " AND c.idCreatorUser = @creatorUser" : string.Empty);
            sbFilter.Append(this.Request.DateSolutionFrom.HasValue ? " AND c.casSolutionDate >= @dateSolutionFrom" : string.Empty);
            sbFilter.Append(this.Request.DateSolutionTo.HasValue ? " AND c.casSolutionDate <= @dateSolutionTo" : string.Empty);
            // Compared against a table parameter of state values that BuildCaseStateParams builds.
            var filterCaseState = " AND c.idCaseState IN (@caseStates)";

            if (this.Request.GuidCreatorUser.HasValue)
            {
                sbFilter.Append(this.Request.DateCreationTo.HasValue ? " AND c.casCreationDate < @dateTo" : string.Empty);
            }

            string filter = sbFilter.ToString();
            // When AddAdditionalData is null or false, the data column is still emitted as null,
            // so both union halves and the result keep the same shape.
            var extraData = !this.Request.AddAdditionalData.HasValue || !this.Request.AddAdditionalData.Value ? ", null as data" : ", cd.data";
            var assignedUserFilter = this.Request.GuidAssignedUser.HasValue ? " AND ca.idUser = @assignedUser" : string.Empty;

            StringBuilder sbSelect = new StringBuilder();

            // The ca.Deleted = 0 condition sits in WHERE, so a work item with no current-assignee
            // row, whose ca columns are NULL, does not pass it.
            sbSelect.AppendLine("SELECT")
                .AppendLine(" c.idCase, c.radNumber, c.casCreationDate, c.casSolutionDate, c.idCaseState, cc.fullName caseCreator,")
                .AppendLine(" ua.fullName currentAssignee, c.guidAdhocProcess, w.guidAdhocTask, w.idWorkItem" + extraData + " ")
                .AppendLine(" FROM VWBA_WFE_WFCASE c")
                .AppendLine(" LEFT JOIN WFUSER cc ON c.idCreatorUser = cc.idUser")
                .AppendLine(" LEFT JOIN VWBA_WFE_WORKITEM w ON c.idCase = w.idCase")
                .AppendLine(" LEFT JOIN CURRENTASSIGNEE ca ON w.idWorkItem = ca.idWorkItem")
                .AppendLine(" LEFT JOIN WFUSER ua ON ca.idUser = ua.idUser")
                .AppendLine(" LEFT JOIN WFADHOCCASEDATA cd ON c.idCase = cd.idCase")
                .AppendLine(" WHERE ").Append(filter).AppendLine(assignedUserFilter).AppendLine(filterCaseState)
                .AppendLine(" AND ca.Deleted = 0");

            // An assigned-user filter drops the closed-cases half, whose rows carry a null
            // assignee and could not match it.
            if (assignedUserFilter == string.Empty)
            {
                // Closed cases whose abort reason is exactly the literal 'Aborted - Process
                // deleted' are left out, so the literal must match the stored text character for
                // character.
                sbSelect.AppendLine(" UNION ALL ")
                    .AppendLine("SELECT")
                    .AppendLine(" c.idCase, c.radNumber, c.casCreationDate, c.casSolutionDate, c.idCaseState, cc.fullName,")
                    .AppendLine(" null, c.guidAdhocProcess, null, null" + extraData + " ")
                    .AppendLine(" FROM VWBA_WFE_WFCASECL c")
                    .AppendLine(" LEFT JOIN WFUSER cc ON c.idCreatorUser = cc.idUser")
                    .AppendLine(" LEFT JOIN WFADHOCCASEDATA cd ON c.idCase = cd.idCase")
                    .AppendLine(" WHERE ").Append(filter).AppendLine(filterCaseState)
                    .AppendLine(" AND c.idCase NOT IN(SELECT ar.idCase FROM WFCASEABORTREASON ar WHERE ar.abortReason = 'Aborted - Process deleted')");
            }

            return sbSelect.ToString();
        }

        /// <summary>
        /// One row per case, without work-item columns; ExecuteDetailQuery supplies those for the
        /// returned cases. Closed cases are unioned in only when no assigned-user filter is given.
        /// </summary>
        protected string GetMasterSelectSentence()
        {
            StringBuilder sbFilter = new StringBuilder();

            sbFilter.Append("c.guidAdhocProcess IN (").Append(string.Join(",", this.ProcessesParam.Select(p => p.Item1))).Append(")");
            sbFilter.Append(this.Request.DateCreationFrom.HasValue ? " AND c.casCreationDate > @dateFrom" : string.Empty);
            sbFilter.Append(this.Request.DateCreationTo.HasValue ? " AND c.casCreationDate < @dateTo" : string.Empty);
            sbFilter.Append(this.Request.GuidCreatorUser.HasValue ? " AND c.idCreatorUser = @creatorUser" : string.Empty);
            sbFilter.Append(this.Request.DateSolutionFrom.HasValue ? " AND c.casSolutionDate >= @dateSolutionFrom" : string.Empty);
            sbFilter.Append(this.Request.DateSolutionTo.HasValue ? " AND c.casSolutionDate <= @dateSolutionTo" : string.Empty);
            var filterCaseState = " AND c.idCaseState IN (@caseStates)";
            var filter = sbFilter.ToString();
            var extraData = !this.Request.AddAdditionalData.HasValue || !this.Request.AddAdditionalData.Value ? ", null as data" : ", cd.data";
            // The assignee check is a subquery with IN rather than a join, so a case appears once
            // even if the user holds several of its work items.
            var assignedUserFilter = this.Request.GuidAssignedUser.HasValue ? " AND c.idcase in (SELECT w.idcase FROM vwba_wfe_workitem w inner JOIN currentassignee ca ON w.idworkitem = ca.idworkitem WHERE ca.idUser = @assignedUser AND ca.deleted = 0 ) " : string.Empty;

            var sbSelect = new StringBuilder();

            sbSelect.AppendLine("SELECT")
                .AppendLine(" c.idCase, c.radNumber, c.casCreationDate, c.casSolutionDate, c.idCaseState, cc.fullName caseCreator, c.guidAdhocProcess" + extraData + " ")
                .AppendLine(" FROM VWBA_WFE_WFCASE c")
                .AppendLine(" LEFT JOIN WFUSER cc ON c.idCreatorUser = cc.idUser")
                .AppendLine(" LEFT JOIN WFADHOCCASEDATA cd ON c.idCase = cd.idCase")
                .AppendLine(" WHERE ").Append(filter).AppendLine(assignedUserFilter).AppendLine(filterCaseState);

            if (assignedUserFilter == string.Empty)
            {
                sbSelect.AppendLine(" UNION ALL ")
                    .AppendLine("SELECT")
                    .AppendLine(" c.idCase, c.radNumber, c.casCreationDate, c.casSolutionDate, c.idCaseState, cc.fullName, c.guidAdhocProcess" + extraData + " ")
                    .AppendLine(" FROM VWBA_WFE_WFCASECL c")
                    .AppendLine(" LEFT JOIN WFUSER cc ON c.idCreatorUser = cc.idUser")
                    .AppendLine(" LEFT JOIN WFADHOCCASEDATA cd ON c.idCase = cd.idCase")
                    .AppendLine(" WHERE ").Append(filter).AppendLine(filterCaseState)
                    .AppendLine(" AND c.idCase NOT IN(SELECT ar.idCase FROM WFCASEABORTREASON ar WHERE ar.abortReason = 'Aborted - Process deleted')");
            }

            return sbSelect.ToString();
        }

        protected string GetDetailSelectSentence(IEnumerable<Tuple<string, int>> casesParam)
        {
            StringBuilder sbFilter = new StringBuilder();

            sbFilter.Append("c.idCase IN (").Append(string.Join(",", casesParam.Select(p => p.Item1))).Append(")");
            var filter = sbFilter.ToString();

            StringBuilder sbSelect = new StringBuilder();

            sbSelect.AppendLine("SELECT")
                .AppendLine(" c.idCase, ua.fullName currentAssignee, c.guidAdhocProcess, w.guidAdhocTask, w.idWorkItem, w.wiEstimatedSolutionDate as TaskState")
                .AppendLine(" FROM VWBA_WFE_WFCASE c")
                .AppendLine(" LEFT JOIN VWBA_WFE_WORKITEM w ON c.idCase = w.idCase")
                .AppendLine(" LEFT JOIN CURRENTASSIGNEE ca ON w.idWorkItem = ca.idWorkItem")
                .AppendLine(" LEFT JOIN WFUSER ua ON ca.idUser = ua.idUser")
                .AppendLine(" WHERE ").Append(filter).AppendLine(" AND c.idCaseState IN (@caseStates) AND ca.Deleted = 0")
                .AppendLine(this.Request.GuidAssignedUser.HasValue ? " AND ca.idUser = @assignedUser" : string.Empty);

            return sbSelect.ToString();
        }

        /// <summary>
        /// Counts the rows of Select before any paging or ordering, so the total covers all pages,
        /// and it binds the same parameters as ExecuteQuery.
        /// </summary>
        protected string GetCountSql()
        {
            return "SELECT COUNT(*) FROM (" + this.Select + ") ResultTable";
        }

        protected string GetSql(bool returnClosedActivities)
        {
            // PageSize 0 means no paging: the whole Select is returned with the order clause that
            // the argument picks.
            if (this.Request.PageSize == 0)
            {
                return Select + " " + (returnClosedActivities ? CaseClosedOrderSentence : OrderSentence);
            }

            // Page is zero-based: Page 2 with PageSize 10 gives rowFrom 2*10+1 = 21 and rowTo 3*10
            // = 30.
            var rowFrom = this.Request.PageSize == 0 ? 0 : this.Request.Page * this.Request.PageSize + 1;

            var rowTo = (this.Request.Page + 1) * this.Request.PageSize;

            return this.GetSql(rowFrom, rowTo);
        }

        /// <summary>
        /// Must precede any Execute call, since it sets Request, ProcessesParam and Select, which
        /// all of them read. Closed activities take priority, so normalized is ignored when
        /// returnClosedActivities is true.
        /// </summary>
        internal void PrepareQuery(CasesRequest request, IEnumerable<Guid> processesInGroup, bool normalized, bool returnClosedActivities)
        {
            this.Request = request;
            ReturnClosedActivities = returnClosedActivities;
            // The index gives each GUID a distinct placeholder; for example, the third process
            // becomes @proc2.
            this.ProcessesParam = processesInGroup.Select((guid, index) => new Tuple<string, Guid>(string.Format("@proc{0}", index), guid));

            if (this.ReturnClosedActivities)
            {
                this.Select = GetClosedCasesSelect();
                return;
            }

            this.Select = normalized ? GetNormalizedSelectSentence() : GetMasterSelectSentence();
        }

        /// <summary>
        /// Ordering follows this argument, while the select text and the parameter set follow the
        /// flag stored by PrepareQuery.
        /// </summary>
        internal DataTable ExecuteQuery(bool returnClosedActivities)
        {
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                string sql = GetSql(returnClosedActivities);

                this.SetParameters(dataProvider);

                // The result is read from the table named WFCASE in the returned set, and the
                // provider is disposed when the using block ends.
                return dataProvider.RunQuery(sql, "WFCASE").Tables["WFCASE"];
            }
        }

        internal DataTable ExecuteDetailQuery(DataTable cases)
        {
            var casesParam = new List<Tuple<string, int>>();

            for (int i = 0; i < cases.Rows.Count; i++)
            {
                casesParam.Add(new Tuple<string, int>(string.Format("@case{0}", i), Convert.ToInt32(cases.Rows[i]["idCase"])));
            }

            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                string sql = this.GetDetailSelectSentence(casesParam);
                this.AddDetailQueryParameters(dataProvider, casesParam);

                return dataProvider.RunQuery(sql, "WFCASE").Tables["WFCASE"];
            }
        }

        /// <summary>
        /// Binds the same parameters as ExecuteQuery, so it also depends on PrepareQuery having
        /// run.
        /// </summary>
        internal int ExecuteCount()
        {
            using (var dataProvider = UtilServer.CreateDataProvider())
            {
                string sql = this.GetCountSql();

                this.SetParameters(dataProvider);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sql));
            }
        }

        /// <summary>
        /// Binds a value for each placeholder the filters may contain, checking the same HasValue
        /// conditions that added them to the text. Users arrive as GUIDs but the columns compare
        /// integer ids, so each user is translated through GetIdUserByGuidUser.
        /// </summary>
        private void SetParameters(IDataProvider dataProvider)
        {
            foreach (var i in this.ProcessesParam)
            {
                dataProvider.AddParameter(i.Item1, EDataType.Guid, 0, i.Item2);
            }

            if (this.Request.DateCreationFrom.HasValue)
            {
                dataProvider.AddParameter("@dateFrom", EDataType.DateTime, 0, this.Request.DateCreationFrom.Value);
            }

            if (this.Request.DateCreationTo.HasValue)
            {
                dataProvider.AddParameter("@dateTo", EDataType.DateTime, 0, this.Request.DateCreationTo.Value);
            }

            if (this.Request.GuidCreatorUser.HasValue)
            {
                dataProvider.AddParameter("@creatorUser", EDataType.Int, 0, GetIdUserByGuidUser(this.Request.GuidCreatorUser));
            }

            if (this.Request.GuidAssignedUser.HasValue)
            {
                dataProvider.AddParameter("@assignedUser", EDataType.Int, 0, GetIdUserByGuidUser(this.Request.GuidAssignedUser));
            }

            if (this.Request.DateSolutionFrom.HasValue)
            {
                dataProvider.AddParameter("@dateSolutionFrom", EDataType.DateTime, 0, this.Request.DateSolutionFrom);
            }

            if (this.Request.DateSolutionTo.HasValue)
            {
                dataProvider.AddParameter("@dateSolutionTo", EDataType.DateTime, 0, this.Request.DateSolutionTo);
            }

            // The closed-cases select has no @caseStates placeholder, so the table parameter is
            // added only in the other modes.
            if (!this.ReturnClosedActivities)
            {
                this.BuildCaseStateParams(dataProvider);
            }
        }

        /// <summary>
        /// Reads .Value on the argument and on the lookup result, so callers check HasValue before
        /// calling.
        /// </summary>
        private int GetIdUserByGuidUser(Guid? guidUser)
        {
            return PrirenorIdUtil.GetUser(guidUser.Value).Value;
        }

        private void AddDetailQueryParameters(IDataProvider dataProvider, IEnumerable<Tuple<string, int>> casesParam)
        {
            foreach (var i in casesParam)
            {
                dataProvider.AddParameter(i.Item1, EDataType.Int, 0, i.Item2);
            }

            if (this.Request.GuidAssignedUser.HasValue)
            {
                dataProvider.AddParameter("@assignedUser", EDataType.Int, 0, GetIdUserByGuidUser(this.Request.GuidAssignedUser));
            }

            this.BuildCaseStateParams(dataProvider);
        }

        /// <summary>
        /// Passes all states as one table-valued parameter sized by its row count, so the IN clause
        /// needs no separate placeholder per state.
        /// </summary>
        private void BuildCaseStateParams(IDataProvider dataProvider)
        {
            var statesTable = TableParameter.CreateTableFromListParameterInt(this.GetListCaseState());
            dataProvider.AddParameter(ParameterFactory.CreateParameter("@caseStates", EDataType.Table, statesTable.Rows.Count, statesTable));
        }

        /// <summary>
        /// A CaseState of null or 0 selects all four states, and 2 selects Running and Suspended.
        /// Any other value is cast directly to EProcessState and yields a one-element list.
        /// </summary>
        private List<EProcessState> GetListCaseState()
        {
            if (this.Request.CaseState.HasValue && this.Request.CaseState != 0)
            {
                if (this.Request.CaseState == 2)
                    return new List<EProcessState> { EProcessState.Running, EProcessState.Suspended };
                return new List<EProcessState> { (EProcessState)this.Request.CaseState.Value };
            }
            return new List<EProcessState> { EProcessState.Running, EProcessState.Suspended, EProcessState.Completed, EProcessState.Aborted };
        }
    }
}
