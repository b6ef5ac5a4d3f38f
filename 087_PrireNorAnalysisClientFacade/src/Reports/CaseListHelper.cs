/*
 * Turns a report's query DataSet into the detail-list model shown by the client.
 * PostProcessDataTable trims the case table, and the task table when the set has one, to their
 * visible columns and renumbers their output order across both tables. BuildModel adds grid,
 * graphic-link and, for listed reports and authorized users, admin-case columns through
 * DatasetHelper. It then picks a "task" or "case" detail-list type from the report name, and that
 * type builds the headers and rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using Prirenor.Metadata;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.WFES.Query;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Analysis.ClientFacade.Reports
{

    /// <summary>
    /// Helper used to parse the result dataset into a model my the AnalysisDetailListTable clients control property
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class CaseListHelper : ICaseListHelper
    {
        private readonly IDetailListTypeFactory _detailListTypeFactory;
        private readonly DatasetHelper _datasetHelper;
        private readonly IBLAuthorization _authorizationFacade;

        private IBLAuthorization AuthorizationFacade
        {
            get { return _authorizationFacade; }
        }

        public CaseListHelper(IDetailListTypeFactory detailListTypeFactory, IBLAuthorization authorizationFacade)
        {
            _datasetHelper = new DatasetHelper();
            _detailListTypeFactory = detailListTypeFactory;
            _authorizationFacade = authorizationFacade;
        }

        public void PostProcessDataTable(DataSet data)
        {
            // Kept columns of both tables share one list keyed by output order, so the renumbering
            // runs across both tables; a repeated order value makes SortedList.Add throw.
            var time = new SortedList();

            string[] tablesList = data.Tables.Contains(QueryConsts.TaskTable)
                ? new[] { QueryConsts.CaseTable, QueryConsts.TaskTable }
                : new[] { QueryConsts.CaseTable };

            var indexToDelete = new List<int>();

            foreach (string tableName in tablesList)
            {
                // Indexes are stored per table, so the list is emptied before each table.
                indexToDelete.Clear();

                var currentTable = data.Tables[tableName];

                for (int i = 0; i < currentTable.Columns.Count; i++)
                {
                    var col = currentTable.Columns[i];

                    // Columns without a VISIBLE property are neither ordered nor removed.
                    if (!col.ExtendedProperties.Contains("VISIBLE"))
                    {
                        continue;
                    }

                    // Visible columns, and idCase whatever its VISIBLE value, are kept and
                    // ordered; every other hidden column except countWassignee is marked for
                    // removal.
                    if (Convert.ToBoolean(col.ExtendedProperties["VISIBLE"]) || col.ColumnName.Equals("idCase", StringComparison.InvariantCultureIgnoreCase))
                    {
                        time.Add(
                            Convert.ToInt32(
                                col.ExtendedProperties[
                                    QueryConsts.OutputOrderProperty]), col);
                    }
                    else if (!col.ColumnName.Equals("countWassignee"))
                    {
                        indexToDelete.Add(i);
                    }
                }

                // Removing from the highest index down keeps the lower stored indexes pointing at
                // the same columns; in ascending order each removal would shift them.
                indexToDelete.Reverse();

                foreach (int index in indexToDelete)
                {
                    // Hidden columns that belong to the primary key stay in the table.
                    if (!currentTable.PrimaryKey.Any(column => column == currentTable.Columns[index]))
                    {
                        currentTable.Columns.RemoveAt(index);
                    }
                }
            }

            int targetIndex = 0;

            // Keys come out in ascending order, so the orders become 0, 1, 2 and so on; kept
            // orders 5, 2 and 9 become 1, 0 and 2.
            foreach (object dr in time.Keys)
            {
                ((DataColumn)time[dr]).ExtendedProperties[QueryConsts.OutputOrderProperty] = targetIndex;
                targetIndex++;
            }
        }

        public bool NeedTaskColumn(string reportName)
        {
            switch (reportName)
            {
                case "BAM.Task.TaskStatus":
                case "BAM.Task.LoadAnalysis":
                case "BAM.Task.GoingOverdue":
                case "BAM.Resource.Task":
                case "BAM.Resource.User":
                case "BAM.Resource.MyTeam":
                case "Analytics.Task.Tasks":
                    return true;

                default:
                    return false;
            }
        }
        public AnalysisDetailLisModel BuildModel(DataSet data, ICredential credential, string reportName)
        {
            _datasetHelper.AddGridColumns(data);
            _datasetHelper.AddGraphicQueryLinks(data);

            // Admin case links need both a listed report and access to the CaseAdmin page for the
            // given credential.
            if (NeedAdminCasesColumn(reportName) && AuthorizationFacade.HasAccessToPage(credential, AuthorizationPages.CaseAdmin))
                _datasetHelper.AddAdminCaseLinks(data);

            var model = new AnalysisDetailLisModel();

            // The flag is true when the DataSet holds the task table, so a listed report with a
            // task table gets "task" and everything else gets "case".
            string caseListType = CaseListType(reportName, data.Tables[QueryConsts.TaskTable] != null);

            var detailListTypeFactory = _detailListTypeFactory.GetInstance(caseListType);

            model.DetailsTable.Headers.AddRange(detailListTypeFactory.GetModelHeaders(data));
            model.DetailsTable.Rows.AddRange(detailListTypeFactory.GetModelRows(data));

            return model;
        }

        /// <summary>
        /// For example, "BAM.Task.TaskStatus" with true gives "task", while
        /// "BAM.Process.CaseStatus" gives "case" whatever the flag.
        /// </summary>
        public string CaseListType(string reportName, bool isNullTaskTable)
        {
            if (NeedTaskColumn(reportName) && isNullTaskTable)
            {
                return "task";
            }
            return "case";
        }

        /// <summary>
        /// Unlike NeedTaskColumn, this list includes the process reports and leaves out
        /// "Analytics.Task.Tasks".
        /// </summary>
        private bool NeedAdminCasesColumn(string reportName)
        {
            switch (reportName)
            {
                case "BAM.Process.LoadAnalysis":
                case "BAM.Process.CaseStatus":
                case "BAM.Process.CasesGoingOverdue":
                case "BAM.Task.TaskStatus":
                case "BAM.Task.LoadAnalysis":
                case "BAM.Task.GoingOverdue":
                case "BAM.Resource.Task":
                case "BAM.Resource.User":
                case "BAM.Resource.MyTeam":
                    return true;

                default:
                    return false;
            }
        }

    }
}
