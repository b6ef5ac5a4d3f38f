/*
 * Builds the SQL select lists, join clauses and case query text for case and workitem reports from
 * a workflow's customized column metadata, and falls back to fixed column lists when a workflow
 * has no usable customization. Each public builder has an int-id and a Guid overload that run the
 * same steps. The int overload of GetSelectFields stores the columns it picks in a field, and the
 * int overload of GetSqlJoinPart reads that field, so on one instance the select list must be
 * built before the joins. After a query runs, ConfigureResultList tags the resulting DataSet
 * columns with output order and names, restores "?" characters that the select builders turned
 * into "#*#", localizes case dates and sets primary keys.
 */
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Workportal.CustomColumns;
using PrireNor.Analysis.ClientFacade.Reports.Services.CustomColums;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.WFES.Query;
using PrireNor.WFES;
using LanguageExt;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using static LanguageExt.Prelude;
using Prirenor.Injection.ServiceLocator;
using MetadataCustomColumn = Prirenor.Metadata.Workportal.CustomColumns.CustomColumn;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CustomizedColumnService : ICustomizedColumnService
    {
        /// <summary>
        /// Parameter names placed inside the IN (...) clauses of the case queries: this one filters
        /// by case id, the next one by workitem id.
        /// </summary>
        public const string CASE_IDS_TVP_NAME = "@caseTableValueParam";
        public const string WORKITEM_IDS_TVP_NAME = "@workItemTableValueParam";

        private readonly ICustomizedColumnsProcess _customizedColumnsProcess;
        private readonly ICustomColumnService _customColumService;
        /// <summary>
        /// Set only by GetSelectFields(int, ...) and read by GetSqlJoinPart(int, ...). It stays
        /// null until GetSelectFields runs, and the join loop then throws, so the select list has
        /// to be built first on the same instance.
        /// </summary>
        private List<CustomColumn> calculatedCustomColumns;
        /// <summary>
        /// Aliases that GetSelectFields drops when omitDefaultColumns is true. The check uses a
        /// case-insensitive comparer, and GetCaseListSelectFields adds the matching c.* fields back
        /// itself.
        /// </summary>
        public readonly System.Collections.Generic.HashSet<string> defaultCustomColumns = new System.Collections.Generic.HashSet<string> { "idCase", "caseClosed", "radNumber" };

        /// <summary>
        /// Tail of a correlated subquery that closes the parenthesis opened by "(select count(1)"
        /// or "(SELECT MAX(...)". It matches assignees of any non-deleted workitem of the outer
        /// case c, so the outer query must expose alias c.
        /// </summary>
        const string assigneesFromAndWhere = @" from currentassignee curass 
                                               inner join wfuser curassUser on curassUser.idUser = curass.idUser 
                                               inner join vwba_wfe_workitem wi on wi.idWorkItem = curass.idWorkItem 
                                               where wi.idCase = c.idCase 
                                               and deleted = 0 )";

        /// <summary>
        /// Same tail, but it matches only the assignees of the outer workitem wi, so the outer
        /// query must expose alias wi.
        /// </summary>
        const string assigneesFromAndWhereInTask = @" from currentassignee curass 
                                               inner join wfuser curassUser on curassUser.idUser = curass.idUser 
                                               inner join vwba_wfe_workitem wkm on wkm.idWorkItem = curass.idWorkItem 
                                               where  curass.idWorkItem = wi.idWorkItem 
                                               and deleted = 0 )";

        /// <summary>
        /// Same tail, but it matches assignees of every workitem in the outer case c that is on the
        /// same task as the outer wi, so both aliases must be in scope.
        /// </summary>
        const string assigneesFromAndWhereInSpecificTask = @" from currentassignee curass 
                                               inner join wfuser curassUser on curassUser.idUser = curass.idUser 
                                               inner join vwba_wfe_workitem wiInside on wiInside.idWorkItem = curass.idWorkItem 
                                               where wiInside.idCase = c.idCase 
                                               and wiInside.idtask = wi.idtask 
                                               and deleted = 0 )";

        /// <summary>
        /// Both collaborators are kept for the instance's lifetime; ICustomizedColumnsProcess
        /// supplies the metadata, and ICustomColumnService turns each metadata entry into a
        /// CustomColumn and its joins.
        /// </summary>
        public CustomizedColumnService(ICustomizedColumnsProcess customizedColumnsProcess, ICustomColumnService customColumService)
        {
            _customizedColumnsProcess = customizedColumnsProcess;
            _customColumService = customColumService;
        }

        /// <summary>
        /// Joins come from the columns that the last GetSelectFields(int) call left in
        /// calculatedCustomColumns, not from the workflow given here. Invalid columns add nothing.
        /// Each column's list first goes through RemoveWorkitemJoinsRepeated, then only join texts
        /// not seen before are appended, so the first occurrence keeps its place. The kept texts
        /// are joined with single spaces.
        /// </summary>
        public string GetSqlJoinPart(int idWorkflow, CasesType casesType, EInstanceType instanceType, bool involvesClosedCases)
        {
            GetWorkflowCustomizedResult(idWorkflow);
            var customColumns = this.calculatedCustomColumns;
            var joins = new List<string>();
            // One dictionary instance is passed to every GetSqlJoinList call in the loop, so
            // anything it holds carries from one column to the next.
            var totalCases = new Dictionary<string, string>();
            foreach (var column in customColumns)
            {
                var tmpJoins = column.ValidColumn ? this._customColumService.GetSqlJoinList(column, casesType, instanceType, totalCases) : null;
                if (tmpJoins != null)
                {
                    tmpJoins = RemoveWorkitemJoinsRepeated(tmpJoins, involvesClosedCases);
                    foreach (string join in tmpJoins)
                    {
                        // Exact, case-sensitive string match, so two joins that differ only in
                        // casing or spacing are both kept.
                        if (!joins.Contains(join))
                        {
                            joins.Add(join);
                        }
                    }
                }
            }

            return string.Join(" ", joins.ToArray());
        }

        /// <summary>
        /// Unlike the int overload, this one rebuilds each column from the Guid workflow's metadata
        /// and does not depend on calculatedCustomColumns. Each entry goes through SetRowValues
        /// with entry number 0, and the joins are filtered and deduplicated the same way.
        /// </summary>
        public string GetSqlJoinPart(Guid guidWorkflow, CasesType casesType, EInstanceType instanceType, bool involvesClosedCases)
        {
            MetadataCustomColumn customColumns = GetWorkflowCustomizedResult(guidWorkflow);
            var joins = new List<string>();
            var totalCases = new Dictionary<string, string>();
            foreach (CustomizedColumnResult column in customColumns.Columns)
            {
                // The workflow is looked up again on every iteration, and its Id is used for both
                // workflow arguments of SetRowValues.
                Workflow workflow = DataContext.Processes.GetObjectByGuid<Workflow>(guidWorkflow);
                var col1 = this._customColumService.SetRowValues(workflow.Id, column, workflow.Id, workflow.IdWorkflowClass, 0);
                var tmpJoins = col1.ValidColumn ? this._customColumService.GetSqlJoinList(col1, casesType, instanceType, totalCases) : null;
                if (tmpJoins != null)
                {
                    tmpJoins = RemoveWorkitemJoinsRepeated(tmpJoins, involvesClosedCases);
                    foreach (string join in tmpJoins)
                    {
                        if (!joins.Contains(join))
                        {
                            joins.Add(join);
                        }
                    }
                }
            }

            return string.Join(" ", joins.ToArray());
        }

        /// <summary>
        /// Builds the comma-separated select list and, as a side effect, replaces
        /// calculatedCustomColumns with the columns it kept, which GetSqlJoinPart(int) then reads.
        /// Columns stay in the order CustomColumns returns them and are not sorted by Order.
        /// </summary>
        public string GetSelectFields(int idWorkflow, EInstanceType instanceType, string reportName, bool omitDefaultColumns = false)
        {
            var cResult = GetWorkflowCustomizedResult(idWorkflow);
            var columns1 = CustomColumns(idWorkflow, instanceType, reportName, cResult);


            this.calculatedCustomColumns = new List<CustomColumn>();
            foreach (CustomColumn column in columns1)
            {
                string columnName = column.ColumnName;
                if (omitDefaultColumns)
                {
                    // Only the alias after " AS " is compared. For example, "c.idCase AS idCase"
                    // has " AS " at index 8, and Substring(12) leaves "idCase", which is in
                    // defaultCustomColumns and is therefore skipped.
                    int idxof = columnName.IndexOf(" AS ", StringComparison.InvariantCultureIgnoreCase);
                    if (idxof > 0)
                    {
                        columnName = columnName.Substring(idxof + 4);
                    }

                    idxof = columnName.IndexOf(".", StringComparison.InvariantCultureIgnoreCase);
                    if (idxof > 0)
                    {
                        columnName = columnName.Substring(idxof + 2);
                    }

                    if (!this.defaultCustomColumns.Contains(columnName, StringComparer.InvariantCultureIgnoreCase))
                    {
                         this.calculatedCustomColumns.Add(column);
                    }
                }
                else
                {
                    this.calculatedCustomColumns.Add(column);
                }
            }
            // PrepareColumns turns each kept column into its select clause text, and the texts are
            // then joined with commas without spaces.
            var cleanColumns3 = PrepareColumns(this.calculatedCustomColumns);

            return string.Join(",", cleanColumns3.ToArray());
        }

        /// <summary>
        /// Turns each metadata entry into a CustomColumn and keeps the valid ones. Internal columns
        /// are kept only if GetColumn allows them for this report and instance type. The first
        /// entry gets entry number 0, and later entries get the number parsed from the most recent
        /// column name that contains "WFUSER".
        /// </summary>
        public List<CustomColumn> CustomColumns(int idWorkflow, EInstanceType instanceType, string reportName, MetadataCustomColumn customResult)
        {
            var customColumns = new List<CustomColumn>();
            var numEntry = 0;

            foreach (var columnResult in customResult.Columns)
            {
                var workflow = DataContext.Processes.GetWorkflow(idWorkflow);
                var column1 = this._customColumService.SetRowValues(idWorkflow, columnResult, idWorkflow, workflow.IdWorkflowClass, numEntry);
                if (column1.ColumnName != null && column1.ColumnName.Contains("WFUSER"))
                {
                    var list = column1.ColumnName.Split('_');
                    // Reads the third underscore-separated part of the name, up to its first dot;
                    // a name shaped like "A_B_2.x" gives 2. Names with fewer than three parts, or
                    // a part that is not a number, make this throw.
                    numEntry = int.Parse(list[2].Split('.')[0]);
                }
                if (column1.ValidColumn)
                {
                    if (column1.ColumnType == ECustomColumnType.Internal)
                    {
                        var customColumn = GetColumn(instanceType, reportName, column1);
                        if (customColumn != null)
                        {
                            customColumns.Add(customColumn);
                        }
                    }
                    else
                    {
                        customColumns.Add(column1);
                    }
                }
            }

            return customColumns;
        }

        /// <summary>
        /// Builds the select list for a Guid workflow. It does not change calculatedCustomColumns,
        /// and it sorts the kept columns by their Order value before preparing them.
        /// </summary>
        public string GetSelectFields(Guid guidWorkflow, EInstanceType instanceType, string reportName)
        {
            var cResult = GetWorkflowCustomizedResult(guidWorkflow);
            var columns1 = new List<CustomColumn>();
            foreach (CustomizedColumnResult column in cResult.Columns)
            {
                int idWorkflow = DataContext.Processes.GetObjectByGuid<Workflow>(guidWorkflow).Id;
                Workflow workflow = DataContext.Processes.GetWorkflow(idWorkflow);
                var column1 = this._customColumService.SetRowValues(idWorkflow, column, workflow.Id, workflow.IdWorkflowClass, 0);
                if (column1.ValidColumn)
                {
                    if (column1.ColumnType == ECustomColumnType.Internal)
                    {
                        var customColumn = GetColumn(instanceType, reportName, column1);
                        if (customColumn != null)
                        {
                            columns1.Add(customColumn);
                        }
                    }
                    else
                    {
                        columns1.Add(column1);
                    }
                }
            }

            // List.Sort is not stable, so columns with equal Order values can come out in any
            // relative order.
            columns1.Sort(ColumnComparisonFunction);
            var cleanColumns3 = PrepareColumns(columns1);

            return string.Join(",", cleanColumns3.ToArray());
        }

        /// <summary>
        /// With a usable customization, the select list omits the default aliases, and the needed
        /// c.* fields are then prepended. If the customization is absent, or yields only
        /// whitespace, the fixed six-field list at the end is returned.
        /// </summary>
        public string GetCaseListSelectFields(bool useCustomizedResults, int idWorkflow, string reportName)
        {
            if (useCustomizedResults && WorkflowHasCustomResult(idWorkflow))
            {
                string customSelect = GetSelectFields(idWorkflow, EInstanceType.Case, reportName, true);
                if (customSelect.Trim().Length > 0)
                {
                    // For this report the case-level CurrentFullName subquery is swapped for the
                    // version that looks at the assignees of the row's own workitem, which only
                    // works if the text matches exactly what GetFullNameAssigneeQuery produces.
                    if (reportName.Equals("BAM.Task.TaskStatus", StringComparison.InvariantCultureIgnoreCase))
                    {
                        customSelect = customSelect.Replace(GetFullNameAssigneeQuery(), GetFullNameAssigneeQueryTask());
                    }

                    // Each base field is added unless its alias already appears, checked
                    // case-sensitively in these exact spellings. For example, a list containing
                    // "AS idcase" but not the other two becomes "  c.caseClosed,  c.radNumber,
                    // <list> ".
                    customSelect = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} ", customSelect.Contains("AS idcase") ? string.Empty : "c.idCase, ", customSelect.Contains("AS caseClosed") ? string.Empty : "c.caseClosed, ", customSelect.Contains("AS radnumber") ? string.Empty : "c.radNumber, ", customSelect);

                    if (customSelect.Contains("?"))
                    {
                        // Every "?" in the SQL text becomes "#*#". ConfigureResultList turns "#*#"
                        // back into "?" in the result column names.
                        customSelect = customSelect.Replace("?", "#*#");
                    }

                    return customSelect;
                }
            }

            return " c.idCase, c.idCaseState, c.caseClosed, c.radNumber, c.casCreationdate, c.casSolutionDate ";
        }

        /// <summary>
        /// The Guid variant always prefixes c.idCase, c.guidCase and c.caseClosed. It adds
        /// c.radNumber only when "radnumber" appears nowhere in the list, compared
        /// case-insensitively. It does not swap the assignee subquery and does not replace "?".
        /// </summary>
        public string GetCaseListSelectFields(bool useCustomizedResults, Guid guidWorkflow, string reportName)
        {
            if (useCustomizedResults && WorkflowHasCustomResult(guidWorkflow))
            {
                string customSelect = GetSelectFields(guidWorkflow, EInstanceType.Case, reportName);
                if (customSelect.Trim().Length > 0)
                {
                    if (customSelect.ToLower().Contains("radnumber"))
                    {
                        customSelect = string.Format(CultureInfo.InvariantCulture, " c.idCase, c.guidCase, c.caseClosed, {0} ", customSelect);
                    }
                    else
                    {
                        customSelect = string.Format(CultureInfo.InvariantCulture, " c.idCase, c.guidCase, c.caseClosed, c.radNumber, {0} ", customSelect);
                    }

                    return customSelect;
                }
            }

            return " c.idCase, c.guidCase, c.idCaseState, c.caseClosed, c.radNumber, c.casCreationdate, c.casSolutionDate ";
        }

        /// <summary>
        /// With a usable customization, the joins come from GetSqlJoinPart(int), which requires
        /// that GetSelectFields(int) has already run on this instance. Otherwise the fixed joins
        /// add the WORKFLOW and WFCLASS tables as w and wf.
        /// </summary>
        public string GetCaseListCustomizedColumnJoins(int idWorkflow, CasesType casesType, bool useCustomizedResults, bool involvesClosedCases)
        {
            string customJoins = string.Empty;

            if (useCustomizedResults && WorkflowHasCustomResult(idWorkflow))
            {
                customJoins += GetSqlJoinPart(idWorkflow, casesType, EInstanceType.Case, involvesClosedCases);
            }
            else
            {
                customJoins += @" INNER JOIN WORKFLOW w ON w.idworkflow = c.idworkflow ";
                customJoins += @" INNER JOIN WFCLASS wf ON wf.idwfclass = w.idwfclass ";
            }

            return customJoins;
        }

        /// <summary>
        /// Same choice as the int overload in one expression; GetSqlJoinPart(Guid) rebuilds its own
        /// columns, so no earlier call is needed.
        /// </summary>
        public string GetCaseListCustomizedColumnJoins(Guid guidWorkflow, CasesType casesType, bool useCustomizedResults, bool involvesClosedCases)
        {
            string customJoins = string.Empty;

            customJoins += (useCustomizedResults && this.WorkflowHasCustomResult(guidWorkflow)) ? GetSqlJoinPart(guidWorkflow, casesType, EInstanceType.Case, involvesClosedCases) : @" INNER JOIN WORKFLOW w ON w.idworkflow = c.idworkflow  INNER JOIN WFCLASS wf ON wf.idwfclass = w.idwfclass ";

            return customJoins;
        }

        /// <summary>
        /// Customized lists keep all columns (omitDefaultColumns is false) and are prefixed with
        /// the case, workitem and task ids. The fixed list adds one assignee user-name subquery for
        /// three named reports: the same-task form for LoadAnalysis and GoingOverdue, and the
        /// own-workitem form for TaskStatus.
        /// </summary>
        public string GetWorkItemListSelectFields(bool useCustomizedResults, int idWorkflow, string reportName)
        {
            if (useCustomizedResults && WorkflowHasCustomResult(idWorkflow))
            {
                string customSelect = GetSelectFields(idWorkflow, EInstanceType.Workitem, reportName, false);
                if (customSelect.Trim().Length > 0)
                {
                    if (reportName.Equals("BAM.Task.TaskStatus", StringComparison.InvariantCultureIgnoreCase))
                    {
                        customSelect = customSelect.Replace(GetFullNameAssigneeQuery(), GetFullNameAssigneeQueryTask());
                    }

                    // string.Format is called without a culture here; only the {0} slot is filled,
                    // with a string.
                    customSelect = string.Format(@" c.idCase, wi.idWorkitem, t.idTaskType, t.idTask, {0} ", customSelect);

                    if (customSelect.Contains("?"))
                    {
                        customSelect = customSelect.Replace("?", "#*#");
                    }

                    return customSelect;
                }
            }

            var result =
                @"wi.idCase, wi.idWorkItem , t.idtask, t.idTaskType, t.tskDisplayName CurrentTask, wi.wientrydate, wi.wiEstimatedSolutionDate ";

            // Report names are compared case-insensitively, so "bam.task.loadanalysis" also
            // matches.
            if (reportName.Equals("BAM.Task.LoadAnalysis", StringComparison.InvariantCultureIgnoreCase) || reportName.Equals("BAM.Task.GoingOverdue", StringComparison.InvariantCultureIgnoreCase))
            {
                result += " , " + GetCurrentUserAssigneeQueryInSpecificTask();
            }

            if (reportName.Equals("BAM.Task.TaskStatus", StringComparison.InvariantCultureIgnoreCase))
            {
                result += " , " + GetCurrentUserAssigneeQueryTask();
            }

            return result;
        }

        /// <summary>
        /// Same as the int overload, except that a customized list gets no assignee swap and no "?"
        /// replacement.
        /// </summary>
        public string GetWorkItemListSelectFields(bool useCustomizedResults, Guid guidWorkflow, string reportName)
        {
            if (useCustomizedResults && WorkflowHasCustomResult(guidWorkflow))
            {
                string customSelect = GetSelectFields(guidWorkflow, EInstanceType.Workitem, reportName);
                if (customSelect.Trim().Length > 0)
                {
                    customSelect = string.Format(@" c.idCase, wi.idWorkitem, t.idTaskType, t.idTask, {0} ", customSelect);

                    return customSelect;
                }
            }

            var result =
               @"wi.idCase, wi.idWorkItem , t.idtask, t.idTaskType, t.tskDisplayName CurrentTask, wi.wientrydate, wi.wiEstimatedSolutionDate ";

            if (reportName.Equals("BAM.Task.LoadAnalysis", StringComparison.InvariantCultureIgnoreCase) || reportName.Equals("BAM.Task.GoingOverdue", StringComparison.InvariantCultureIgnoreCase))
            {
                result += " , " + GetCurrentUserAssigneeQueryInSpecificTask();
            }

            if (reportName.Equals("BAM.Task.TaskStatus", StringComparison.InvariantCultureIgnoreCase))
            {
                result += " , " + GetCurrentUserAssigneeQueryTask();
            }

            return result;
        }

        /// <summary>
        /// The fixed fallback only adds the TASK table as t, which the fixed workitem select list
        /// reads from. The customized path uses GetSqlJoinPart(int), so GetSelectFields(int) must
        /// have run before it.
        /// </summary>
        public string GetWorkItemListInnerJoinPart(int idWorkflow, CasesType casesType, bool useCustomizedResults, bool involvesClosedCases)
        {
            string customJoins = string.Empty;

            customJoins += (useCustomizedResults && WorkflowHasCustomResult(idWorkflow)) ? GetSqlJoinPart(idWorkflow, casesType, EInstanceType.Workitem, involvesClosedCases) : @" INNER JOIN TASK t ON t.idTask = wi.idTask ";

            return customJoins;
        }

        public string GetWorkItemListInnerJoinPart(Guid guidWorkflow, CasesType casesType, bool useCustomizedResults, bool involvesClosedCases)
        {
            string customJoins = string.Empty;

            customJoins += (useCustomizedResults && WorkflowHasCustomResult(guidWorkflow)) ? GetSqlJoinPart(guidWorkflow, casesType, EInstanceType.Workitem, involvesClosedCases) : @" INNER JOIN TASK t ON t.idTask = wi.idTask ";

            return customJoins;
        }

        /// <summary>
        /// Prepares a result DataSet for display. It turns the workflow path column into path text,
        /// sets an output order, attribute path and data type name on every column, adds localized
        /// names when a customization exists, converts every DateTime cell of the case table with
        /// the credential's time zone, and sets primary keys. The DataSet must contain the case
        /// table, or the code after the column loop throws.
        /// </summary>
        public void ConfigureResultList(DataSet data, bool useCustomizedResults, int idWorkflow, EInstanceType instanceType, string reportName, ICredential credential)
        {
            CreateWorkflowPath(data);

            string[] defaultColumns = { "idcase", "taskstate", "radnumber", "baworkflowpath", "wfclsdisplayname", "currenttask", "wassignee", "currentfullname", "cascreationdate", "wiestimatedsolutiondate", "cassolutiondate" };
            // Stays None unless a customization is used, and then the resource-key step below is
            // skipped for every column.
            Option<MetadataCustomColumn> cResult = LanguageExt.Prelude.None;
            if (useCustomizedResults && WorkflowHasCustomResult(idWorkflow))
            {
                cResult = LanguageExt.Prelude.Optional(GetWorkflowCustomizedResult(idWorkflow));
                // The select list is built again here, which also resets calculatedCustomColumns,
                // and it is split on commas. PrepareColumns replaces commas in display names, so
                // this split does not break inside a custom alias.
                List<string> queryColumns = new List<string>(GetSelectFields(idWorkflow, instanceType, reportName, false).Split(','));

                // idcase and radnumber lead the custom order, so they get output orders 1 and 2.
                // If they also appear later in the list, LastIndexOf uses the later position.
                var customDefaultColumns = new List<string> { "idcase", "radnumber" };
                foreach (string column in queryColumns)
                {
                    // For a piece with " AS ", the text after it is taken, trimmed, stripped of
                    // single quotes and lower-cased. For example, "x AS 'Due Date'" becomes "due
                    // date". Pieces without an alias are kept unchanged, and since they are not
                    // lower-cased they can only match lower-case column names.
                    string queryColumn = (column.IndexOf(" AS ", StringComparison.Ordinal) >= 0) ? column.Substring(column.IndexOf(" AS ", StringComparison.Ordinal) + 3).Trim().Replace("'", "").ToLower() : column;

                    customDefaultColumns.Add(queryColumn.Replace("\"", ""));
                }
                defaultColumns = customDefaultColumns.ToArray();
            }

            foreach (DataTable table in data.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {

                    // Reverses the "#*#" marker that the select builders put in place of "?", so
                    // the displayed column name shows the original character.
                    if (column.ColumnName.Contains("#*#"))
                    {
                        column.ColumnName = column.ColumnName.Replace("#*#", "?");
                    }

                    // Output order is the 1-based position in defaultColumns, and 0 means not
                    // listed. With "idcase" at index 0 the order is 1. The value must fit in a
                    // byte, so a list longer than 254 entries makes Convert.ToByte throw.
                    int colIndex = System.Array.LastIndexOf(defaultColumns, column.ColumnName.ToLower());
                    colIndex++;
                    column.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, Convert.ToByte(colIndex));
                    // Uses the indexer, so an existing value is overwritten; the two Add calls
                    // around it throw if the column already has that key.
                    column.ExtendedProperties[QueryConsts.AttributePathProperty] = column.ColumnName;

                    column.ExtendedProperties.Add("DataType", column.DataType.Name);

                    cResult.IfSome(cr =>
                    {
                        AddResourceKeyExtendedPropertyToColumn(cr, column);
                    });
                }
            }

            DataTable caseTable = data.Tables[QueryConsts.CaseTable];
            // The row position (0, 1, 2, ...) becomes the case table's primary key, which is
            // unique even when other columns repeat.
            caseTable.Columns.Add(new DataColumn("indexCol", typeof(int)));
            for (int i = 0; i < caseTable.Rows.Count; i++)
            {
                caseTable.Rows[i]["indexCol"] = i;


                // Localize date fields in the dataset
                foreach (DataColumn column in caseTable.Rows[i].Table.Columns)
                {
                    // DBNull cells are not DateTime, so empty dates are left as they are.
                    if (caseTable.Rows[i][column.ColumnName] is DateTime)
                        caseTable.Rows[i][column.ColumnName] = LocalizeDate(caseTable.Rows[i][column.ColumnName] as DateTime?, credential);
                }
            }

            // The index column was filled for every row above, so this key has no duplicate or
            // null values when it is set.
            caseTable.PrimaryKey = new[] { caseTable.Columns["indexCol"] };

            if (data.Tables.Contains(QueryConsts.TaskTable))
            {
                DataTable taskTable = data.Tables[QueryConsts.TaskTable];
                // ADO.NET throws when a primary key is set on a column with duplicate or null
                // values, so each idWorkitem must appear once.
                taskTable.PrimaryKey = new[] { taskTable.Columns["idWorkitem"] };
            }
        }

        /// <summary>
        /// The metadata column whose DisplayName equals the result column name (case-sensitive) is
        /// looked up. When one exists, its localized name is read from the resource catalog with
        /// the key "&lt;metadata id&gt;:&lt;column id&gt;:DisplayName", for example
        /// "5:7:DisplayName", and the display name is the fallback. With no match or null Columns,
        /// nothing is added.
        /// </summary>
        private void AddResourceKeyExtendedPropertyToColumn(MetadataCustomColumn cResult, DataColumn column)
        {
            var resourceKey = cResult.Columns?.FirstOrDefault(c => c.DisplayName == column.ColumnName);
            Optional(resourceKey).IfSome(cc =>
            {
                column.ExtendedProperties.Add(QueryConsts.LocalizedColumnNameProperty, GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(string.Format("{0}:{1}:DisplayName", cResult.Id, cc.Id), cc.DisplayName));
            });
        }

        /// <summary>
        /// Same steps as the int overload, but with these differences: no DataType or
        /// localized-name properties; the table names are given literally; and custom aliases keep
        /// their double quotes when compared.
        /// </summary>
        public void ConfigureResultList(DataSet data, bool useCustomizedResults, Guid guidWorkflow, EInstanceType instanceType, string reportName, ICredential credential)
        {
            CreateWorkflowPath(data);

            string[] defaultColumns = { "idcase", "taskstate", "radnumber", "baworkflowpath", "wfclsdisplayname", "currenttask", "wassignee", "currentfullname", "cascreationdate", "wiestimatedsolutiondate", "cassolutiondate" };
            if (useCustomizedResults && WorkflowHasCustomResult(guidWorkflow))
            {
                List<string> queryColumns = new List<string>(GetSelectFields(guidWorkflow, instanceType, reportName).Split(','));

                var customDefaultColumns = new List<string> { "idcase", "radnumber" };
                foreach (string column in queryColumns)
                {
                    string queryColumn = (column.IndexOf(" AS ", StringComparison.Ordinal) >= 0) ? column.Substring(column.IndexOf(" AS ", StringComparison.Ordinal) + 3).Trim().Replace("'", "").ToLower() : column;

                    customDefaultColumns.Add(queryColumn);
                }

                defaultColumns = customDefaultColumns.ToArray();
            }

            foreach (DataTable table in data.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (column.ColumnName.Contains("#*#"))
                    {
                        column.ColumnName = column.ColumnName.Replace("#*#", "?");
                    }

                    int colIndex = System.Array.LastIndexOf(defaultColumns, column.ColumnName.ToLower());
                    colIndex++;
                    column.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, Convert.ToByte(colIndex));
                    column.ExtendedProperties[QueryConsts.AttributePathProperty] = column.ColumnName;
                }
            }

            DataTable caseTable = data.Tables["CASETABLE"];
            caseTable.Columns.Add(new DataColumn("indexCol", typeof(int)));
            for (int i = 0; i < caseTable.Rows.Count; i++)
            {
                caseTable.Rows[i]["indexCol"] = i;

                // Localize date fields in the dataset
                foreach (DataColumn column in caseTable.Rows[i].Table.Columns)
                {
                    if (caseTable.Rows[i][column.ColumnName] is DateTime)
                        caseTable.Rows[i][column.ColumnName] = LocalizeDate(caseTable.Rows[i][column.ColumnName] as DateTime?, credential);
                }
            }

            caseTable.PrimaryKey = new[] { caseTable.Columns["indexCol"] };

            if (data.Tables.Contains("TASKTABLE"))
            {
                DataTable taskTable = data.Tables["TASKTABLE"];
                taskTable.PrimaryKey = new[] { taskTable.Columns["idWorkitem"] };
            }
        }



        /// <summary>
        /// When the case table has the workflow path column, that column is replaced by a string
        /// column of the same name. The values are first copied as text into a temporary column,
        /// the original is removed and the copy renamed, and then each value is parsed as an int
        /// and replaced with the element path from CApplicationUtils.GetElementPath. The copy step
        /// lets text be stored even when the original column's type could not hold it.
        /// </summary>
        public void CreateWorkflowPath(DataSet data)
        {
            //Create temp colum
            if (data.Tables["CASETABLE"].Columns[QueryConsts.WorkflowPathColumn] != null)
            {
                data.Tables["CASETABLE"].Columns.Add(QueryConsts.WorkflowPathColumn + "_temp", typeof(string));
                foreach (DataRow dr in data.Tables["CASETABLE"].Rows)
                {
                    dr[QueryConsts.WorkflowPathColumn + "_temp"] = dr[QueryConsts.WorkflowPathColumn].ToString();
                }

                //Create data
                data.Tables["CASETABLE"].Columns.Remove(QueryConsts.WorkflowPathColumn);
                data.Tables["CASETABLE"].Columns[QueryConsts.WorkflowPathColumn + "_temp"].ColumnName = QueryConsts.WorkflowPathColumn;
                foreach (DataRow dr in data.Tables["CASETABLE"].Rows)
                {
                    dr[QueryConsts.WorkflowPathColumn] = CApplicationUtils.GetElementPath(Convert.ToInt32(dr[QueryConsts.WorkflowPathColumn]), true);
                }
            }
        }

        /// <summary>
        /// The case source is the closed-case view for ClosedOnly, the open-case view for OpenOnly,
        /// and otherwise a UNION ALL of both. The placeholders are then filled in order. The select
        /// list is built before the joins, which GetSqlJoinPart(int) needs. The {DIMENSION_JOIN}
        /// token is not replaced here, so it remains in the returned text.
        /// </summary>
        public string GetInvolvedCasesFromWorkitem(CasesType casesType, bool useCustomizedResults, int idWorkflow, string reportName, bool involvesClosedCases)
        {
            var caseEntity = casesType == CasesType.ClosedOnly ? @"VWBA_WFE_WFCASECL" : casesType == CasesType.OpenOnly ? @"VWBA_WFE_WFCASE" : @"(SELECT * FROM VWBA_WFE_WFCASE UNION ALL SELECT * from VWBA_WFE_WFCASECL)";

            return @" SELECT DISTINCT {CUSTOMIZED_COLUMNS}
                      FROM {CASE_TABLE} c
                      {DIMENSION_JOIN}
                      {CUSTOMIZED_COLUMNS_JOIN}
                      WHERE c.idCase IN ({TVP_CASES_QUERY})
                      ORDER BY c.radNumber"
                            .Replace("{CUSTOMIZED_COLUMNS}", GetCaseListSelectFields(useCustomizedResults, idWorkflow, reportName))
                            .Replace("{CASE_TABLE}", caseEntity)
                            .Replace("{CUSTOMIZED_COLUMNS_JOIN}", GetCaseListCustomizedColumnJoins(idWorkflow, casesType, useCustomizedResults, involvesClosedCases))
                            .Replace("{TVP_CASES_QUERY}", CASE_IDS_TVP_NAME);
        }

        /// <summary>
        /// Same template filling as the case-id query, but filtered by workitem ids through an
        /// inner join to the workitem view. A case with several matching workitems appears once
        /// because of DISTINCT, unless the selected columns differ.
        /// </summary>
        public string GetCasesWithWorkItem(CasesType casesType, bool useCustomizedResults, int idWorkflow, string reportName, bool involvesClosedCases)
        {
            var caseEntity = casesType == CasesType.ClosedOnly ? @"VWBA_WFE_WFCASECL" : casesType == CasesType.OpenOnly ? @"VWBA_WFE_WFCASE" : @"(SELECT * FROM VWBA_WFE_WFCASE UNION ALL SELECT * from VWBA_WFE_WFCASECL)";

            return @" SELECT DISTINCT {CUSTOMIZED_COLUMNS}
                      FROM {CASE_TABLE} c
                      {DIMENSION_JOIN}
                      {CUSTOMIZED_COLUMNS_JOIN} 
                      INNER JOIN vwba_wfe_workitem wi ON wi.idcase = c.idcase
                      WHERE wi.idWorkItem  IN ({TVP_WORKITEM_QUERY})
                      ORDER BY c.radNumber"
                            .Replace("{CUSTOMIZED_COLUMNS}", GetCaseListSelectFields(useCustomizedResults, idWorkflow, reportName))
                            .Replace("{CASE_TABLE}", caseEntity)
                            .Replace("{CUSTOMIZED_COLUMNS_JOIN}", GetCaseListCustomizedColumnJoins(idWorkflow, casesType, useCustomizedResults, involvesClosedCases))
                            .Replace("{TVP_WORKITEM_QUERY}", WORKITEM_IDS_TVP_NAME);
        }

        /// <summary>
        /// Guid form of the case-id query; unlike the int overload, it has no ORDER BY, and
        /// {DIMENSION_JOIN} is likewise left in the text.
        /// </summary>
        public string GetInvolvedCasesFromWorkitem(CasesType casesType, bool useCustomizedResults, Guid guidWorkflow, string reportName, bool involvesClosedCases)
        {
            var caseEntity = casesType == CasesType.ClosedOnly ? @"VWBA_WFE_WFCASECL" : casesType == CasesType.OpenOnly ? @"VWBA_WFE_WFCASE" : @"(SELECT * FROM VWBA_WFE_WFCASE UNION ALL SELECT * from VWBA_WFE_WFCASECL)";

            return @" SELECT DISTINCT {CUSTOMIZED_COLUMNS}
                      FROM {CASE_TABLE} c
                      {DIMENSION_JOIN}
                      {CUSTOMIZED_COLUMNS_JOIN}  
                      WHERE c.idCase IN ({TVP_CASES_QUERY}) "
                            .Replace("{CUSTOMIZED_COLUMNS}", GetCaseListSelectFields(useCustomizedResults, guidWorkflow, reportName))
                            .Replace("{CASE_TABLE}", caseEntity)
                            .Replace("{CUSTOMIZED_COLUMNS_JOIN}", GetCaseListCustomizedColumnJoins(guidWorkflow, casesType, useCustomizedResults, involvesClosedCases))
                            .Replace("{TVP_CASES_QUERY}", CASE_IDS_TVP_NAME);
        }

        /// <summary>
        /// Produces "CASE WHEN (count of case assignees) &gt; 1 THEN '&lt;localized text&gt;' ELSE
        /// (highest full name of those assignees) END AS CurrentFullName". With exactly one
        /// assignee, MAX returns that user's name, and with none, it gives NULL.
        /// </summary>
        public static string GetFullNameAssigneeQuery()
        {
            return GetAssigneeCaseQuery() + @"(SELECT MAX (curassUser.fullName)" + assigneesFromAndWhere + " END AS CurrentFullName";
        }

        public static string GetCurrentUserAssigneeQuery()
        {
            return GetAssigneeCaseQuery() + @"(SELECT MAX (curassUser.userName) " + assigneesFromAndWhere + " END AS wassignee";
        }

        public static string GetCurrentUserAssigneeQueryTask()
        {
            return GetAssigneeCaseQueryTask() + @"(SELECT MAX (curassUser.userName) " + assigneesFromAndWhereInTask + " END AS wassignee";
        }

        public static string GetFullNameAssigneeQueryTask()
        {
            return GetAssigneeCaseQueryTask() + @"(SELECT MAX (curassUser.fullName)" + assigneesFromAndWhereInTask + " END AS CurrentFullName";
        }

        public static string GetFullNameAssigneeQueryInSpecificTask()
        {
            return GetAssigneeCaseQuerInSpecificTask() + @"(SELECT MAX (curassUser.fullName)" + assigneesFromAndWhereInSpecificTask + " END AS CurrentFullName";
        }

        public static string GetCurrentUserAssigneeQueryInSpecificTask()
        {
            return GetAssigneeCaseQuerInSpecificTask() + @"(SELECT MAX (curassUser.userName) " + assigneesFromAndWhereInSpecificTask + " END AS wassignee";
        }

        /// <summary>
        /// Opens the CASE expression; the caller appends the ELSE subquery and END. Single quotes
        /// in the resource text are doubled so that it stays one SQL string literal, and a null
        /// resource yields the empty literal ''.
        /// </summary>
        private static string GetAssigneeCaseQuery()
        {
            return @" CASE 
                       WHEN (select count(1) " + assigneesFromAndWhere + @" > 1 THEN " + "'" + GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("knowing-case-ownership-current-user")?.Replace("'", "''") + "'" + " ELSE ";
        }

        private static string GetAssigneeCaseQueryTask()
        {
            return @" CASE 
                       WHEN (select count(1) " + assigneesFromAndWhereInTask + @" > 1 THEN " + "'" + GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("knowing-case-ownership-current-user")?.Replace("'", "''") + "'" + " ELSE ";
        }

        private static string GetAssigneeCaseQuerInSpecificTask()
        {
            return @" CASE 
                       WHEN (select count(1) " + assigneesFromAndWhereInSpecificTask + @" > 1 THEN " + "'" + GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("knowing-case-ownership-current-user")?.Replace("'", "''") + "'" + " ELSE ";
        }

        /// <summary>
        /// Returns true at the first valid internal column that is a current-assignee user name or
        /// full name, but only for two Process reports, or for the CasesGoingOverdue report when
        /// the instance type is Workitem. Every other column and report gives false.
        /// </summary>
        private bool ContainsUserField(int idWorkflow, EInstanceType instanceType, string reportName)
        {
            bool containsUserField = false;
            MetadataCustomColumn customResult = GetWorkflowCustomizedResult(idWorkflow);
            var workflow = DataContext.Processes.GetWorkflow(idWorkflow);
            foreach (CustomizedColumnResult columnResult in customResult.Columns)
            {
                CustomColumn column = this._customColumService.SetRowValues(idWorkflow, columnResult, idWorkflow, workflow.IdWorkflowClass, 0);
                if (!column.ValidColumn || column.ColumnType != ECustomColumnType.Internal)
                {
                    continue;
                }

                var internalColumn = (EInternalColumns)column.IdInternalColumn;
                if (internalColumn != EInternalColumns.WI_CURRENTASSIGNEE && internalColumn != EInternalColumns.WI_CURRENTASSIGNEEFULLNAME)
                {
                    continue;
                }

                if (reportName.Equals("BAM.Process.LoadAnalysis", StringComparison.InvariantCultureIgnoreCase) || reportName.Equals("BAM.Process.CaseStatus", StringComparison.InvariantCultureIgnoreCase) || (reportName.Equals("BAM.Process.CasesGoingOverdue", StringComparison.InvariantCultureIgnoreCase) && instanceType == EInstanceType.Workitem))
                {
                    containsUserField = true;
                    break;
                }
            }

            return containsUserField;
        }
        /// <summary>
        /// Every copy of the exact workitem join, matched case-insensitively, is removed. One copy
        /// is then added back at the end only when closed cases are not involved. For example,
        /// ["A", WI, "B", WI] becomes ["A", "B", WI] when involvesClosedCases is false and ["A",
        /// "B"] when it is true. The list passed in is changed in place.
        /// </summary>
        private static List<string> RemoveWorkitemJoinsRepeated(List<string> joins, bool involvesClosedCases)
        {
            var wiDimensionJoins = joins.FindAll(s => s.Equals(" INNER JOIN WORKITEM wi on wi.idCase = c.idCase ", StringComparison.InvariantCultureIgnoreCase));
            if (wiDimensionJoins.Count >= 1)
            {
                joins.RemoveAll(s => s.Equals(" INNER JOIN WORKITEM wi on wi.idCase = c.idCase ", StringComparison.InvariantCultureIgnoreCase));

                if (!involvesClosedCases)
                {
                    joins.Add(wiDimensionJoins[0]);
                }
            }

            return joins;
        }
        /// <summary>
        /// Returns null both when there is no metadata and when the metadata says to use the
        /// default, so callers treat both cases alike.
        /// </summary>
        private MetadataCustomColumn GetWorkflowCustomizedResult(int idWorkflow)
        {
            MetadataCustomColumn result = this._customizedColumnsProcess.GetWorkflowCustomizedResult(idWorkflow);

            return (result != null && !result.UseDefault) ? result : null;
        }

        private MetadataCustomColumn GetWorkflowCustomizedResult(Guid guidWorkflow)
        {
            MetadataCustomColumn result = this._customizedColumnsProcess.GetWorkflowCustomizedResult(guidWorkflow);

            return (result != null && !result.UseDefault) ? result : null;
        }
        private bool WorkflowHasCustomResult(int idWorkflow)
        {
            MetadataCustomColumn customResult = GetWorkflowCustomizedResult(idWorkflow);

            return ValidateCustomResult(customResult);
        }

        private bool WorkflowHasCustomResult(Guid guidWorkflow)
        {
            MetadataCustomColumn customResult = GetWorkflowCustomizedResult(guidWorkflow);

            return ValidateCustomResult(customResult);
        }

        /// <summary>
        /// Usable only when the result is not null and has at least one entry in Columns.
        /// </summary>
        private bool ValidateCustomResult(MetadataCustomColumn customResult)
        {
            bool result = true;

            if (customResult == null)
            {
                result = false;
            }
            else if (customResult.Columns == null)
            {
                result = false;
            }
            else if (customResult.Columns.Count == 0)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Non-internal columns get a sanitized alias. Quotes, apostrophes and commas become "_", a
        /// blank name becomes "COLUMN", and a name that was already used gets "_" plus the column's
        /// Order. For example, a second "Total" with Order 4 becomes "Total_4". The suffixed name
        /// is not checked again. Internal columns contribute their ColumnName text unchanged.
        /// </summary>
        private List<string> PrepareColumns(IEnumerable<CustomColumn> customColumns)
        {
            var columnNames = new List<string>();
            var preparedColumns = new List<string>();

            foreach (CustomColumn column in customColumns)
            {
                if (column.ColumnType != ECustomColumnType.Internal)
                {
                    var cleanName = column.DisplayName.Replace("'", "_").Replace(",", "_").Replace("\"", "_");
                    if (cleanName.Trim().Length == 0)
                    {
                        cleanName = "COLUMN";
                    }

                    if (columnNames.Contains(cleanName))
                    {
                        cleanName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", cleanName, column.Order);
                    }

                    columnNames.Add(cleanName);

                    preparedColumns.Add(column.BuildColumnClause(cleanName));
                }
                else
                {
                    preparedColumns.Add(string.Format(CultureInfo.InvariantCulture, "{0}", column.ColumnName));
                }
            }

            return preparedColumns;
        }

        /// <summary>
        /// Orders ascending by Order; used only by the Guid GetSelectFields.
        /// </summary>
        private int ColumnComparisonFunction(CustomColumn firstColumn, CustomColumn otherColumn)
        {
            return firstColumn.Order.CompareTo(otherColumn.Order);
        }

        /// <summary>
        /// Decides whether an internal column can appear. Current-assignee columns are kept only
        /// for the six named reports and the Case or Workitem instance types. Case dates and
        /// electronic file ids are always kept, and workitem dates only for Workitem. Any other
        /// value, including the assignee-and-date type, gives null, so the caller leaves the column
        /// out.
        /// </summary>
        private CustomColumn GetColumn(EInstanceType instanceType, string reportName, CustomColumn customColumn)
        {
            EInternalColumns internalColumnType = (EInternalColumns)customColumn.IdInternalColumn;

            switch (internalColumnType)
            {
                case EInternalColumns.WI_CURRENTASSIGNEE:
                case EInternalColumns.WI_CURRENTASSIGNEEFULLNAME:
                    if (reportName.Equals("BAM.Process.LoadAnalysis", StringComparison.InvariantCultureIgnoreCase)
                        || reportName.Equals("BAM.Process.CaseStatus", StringComparison.InvariantCultureIgnoreCase)
                        || reportName.Equals("BAM.Process.CasesGoingOverdue", StringComparison.InvariantCultureIgnoreCase)
                        || reportName.Equals("BAM.Task.TaskStatus", StringComparison.InvariantCultureIgnoreCase)
                        || reportName.Equals("BAM.Task.LoadAnalysis", StringComparison.InvariantCultureIgnoreCase)
                        || reportName.Equals("BAM.Task.GoingOverdue", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (instanceType == EInstanceType.Workitem || instanceType == EInstanceType.Case)
                        {
                            return customColumn;
                        }
                    }

                    break;
                case EInternalColumns.WI_CURRENTASSIGNEANDASSIGNDDATEXTRAINFORMATION:
                    break;
                case EInternalColumns.CASE_CREATIONDATE:
                case EInternalColumns.CASE_SOLUTIONDATE:
                case EInternalColumns.WI_ELECTRONICFILEID:
                case EInternalColumns.WI_ELECTRONICFILEFOLDERID:
                case EInternalColumns.WI_ELECTRONICFILEREFID:
                    return customColumn;
                case EInternalColumns.WI_ENTRYDATE:
                case EInternalColumns.WI_ESTIMATESOLUTIONDATE:
                case EInternalColumns.WI_ROUTEDATE:
                    if (instanceType == EInstanceType.Workitem)
                    {
                        return customColumn;
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// With a credential, the date is converted from server time to the client's time zone
        /// through CBLGlobalization. Without one, the date is returned as it is.
        /// </summary>
        private DateTime LocalizeDate(DateTime? date, ICredential credential)
        {
            if (credential != null && date.HasValue)
                return new CBLGlobalization(credential.TimeZone, string.Empty).ServerDateToClientDate(date.Value);

            return date.Value;
        }
    }
}
