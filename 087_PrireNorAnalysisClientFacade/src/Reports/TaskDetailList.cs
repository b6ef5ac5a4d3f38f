/*
 * Builds a detail list that mixes case and task columns. Headers are the visible case headers plus
 * the visible task headers, sorted by output order when a task table exists and then renumbered
 * 1..n. Rows are built from the case table in header order by the base class. Then, for each case,
 * every task header position gets a cell holding one TaskItem per task row of that case, inserted
 * at that position.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.WFES.Query;
using Prirenor.Settings;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class TaskDetailList : DetailListTypeBase, IDetailListType
    {
        #region IDetailListType Members

        /// <summary>
        ///     Gets the model headers.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public IEnumerable<DetailListHeaders> GetModelHeaders(DataSet data)
        {
            var headers = new List<DetailListHeaders>();

            DataTable caseTable = data.Tables[QueryConsts.CaseTable];

            // Add case headers
            headers.AddRange(GetHeadersFromTable(caseTable, false));

            // Add task headers
            DataTable taskTable = data.Tables[QueryConsts.TaskTable];
            // Without a task table, headers keep case column order with no sorting.
            if (taskTable != null)
            {
                headers.AddRange(GetHeadersFromTable(taskTable, true));
                // OrderBy for task columns
                headers = headers.OrderBy(listHeaders => listHeaders.Order).ToList();
            }

            // After renumbering, Order equals the 1-based position, which GetModelRows uses as the
            // insertion index.
            for (int index = 0; index < headers.Count; index++)
            {
                headers[index].Order = index + 1;
            }

            return headers;
        }

        /// <summary>
        ///     Gets the model cells.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public IEnumerable<DetailListRow> GetModelRows(DataSet data)
        {
            string culture = CSettingsFactory.Settings["GlobalCulture_ShortDatePattern"];
            string cultureTime = CSettingsFactory.Settings["GlobalCulture_ShortTimePattern"];
            var caseDateInfo = new CultureInfo(CSettingsFactory.Settings["GlobalCulture"]);
            var ss_invariant = caseDateInfo.DateTimeFormat.ShortDatePattern;
            var sss_invariant = caseDateInfo.DateTimeFormat.ShortTimePattern;

            if (string.IsNullOrEmpty(cultureTime))
            {
                cultureTime = sss_invariant;
            }

            var rows = new List<DetailListRow>();

            // Headers are rebuilt here so their Order values match the positions used for
            // insertion below.
            var modelHeaders = GetModelHeaders(data).ToList();
            DataTable caseTable = data.Tables[QueryConsts.CaseTable];
            DataTable taskTable = data.Tables[QueryConsts.TaskTable];

            rows.AddRange(GetCaseRows(caseTable, modelHeaders));

            foreach (DetailListRow row in rows)
            {
                // For example, case 7 selects task rows with the filter "idCase = 7".
                string filter = string.Format("idCase = {0}", row.CaseId);
                DataRow[] results = taskTable != null ? taskTable.Select(filter) : new DataRow[0];
                // Both lists follow header order and are parallel: entry k gives the position and
                // column name of the same task header.
                var taskIndexes = modelHeaders.Where(listHeaders => listHeaders.TaskColumn).Select(listHeaders => listHeaders.Order).ToList();
                var taskColumns = modelHeaders.Where(listHeaders => listHeaders.TaskColumn).Select(listHeaders => listHeaders.Name).ToList();

                for (int taskIndex = 0; taskIndex < taskIndexes.Count; taskIndex++)
                {
                    // Example: headers CASE1(1), TASKA(2), CASE2(3) give case cells [CASE1,
                    // CASE2]. Inserting at index 1 gives [CASE1, TASKA, CASE2]. Task positions
                    // ascend, so each insert lands after earlier ones are in place.
                    int index = taskIndexes[taskIndex] - 1;
                    index = index < 0 ? 0 : index;
                    string activityName = taskColumns[taskIndex];
                    var taskItems = new List<object>();

                    for (int i = 0; i < results.Length; i++)
                    {
                        // Requires an idWorkItem column and a task column named like the header.
                        // DataColumnCollection falls back to a case-insensitive lookup, so the
                        // upper-cased header name still finds it.
                        var taskItem = new TaskItem
                        {
                            Id = Convert.ToInt64(results[i]["idWorkItem"]).ToString(),
                            Value = results[i][activityName].ToString()
                        };

                        if (results[i][activityName].GetType() == typeof(DateTime))
                        {
                            // The value's string form is parsed back under the current culture and
                            // rewritten with the invariant culture.
                            taskItem.Value = Convert.ToDateTime(taskItem.Value).ToString(CultureInfo.InvariantCulture);
                        }

                        taskItems.Add(taskItem);
                    }

                    // A position at or past the end, such as a trailing task column, is appended
                    // instead. A case with no task rows still gets an empty array cell.
                    if (index >= row.Cells.Count)
                    {
                        row.Cells.Add(taskItems.ToArray());
                    }
                    else
                    {
                        row.Cells.Insert(index, taskItems.ToArray());
                    }
                }
            }

            return rows;
        }

        #endregion
    }
}
