/*
 * Turns a query DataSet of cases, and optionally their tasks, into the DataResponse sent to the
 * client. ProcessResult first builds the header list from the columns ProcessUtil accepts, sorted
 * by output order, then builds one Fields entry per case row with a cell per header. Each cell's
 * CustomValue is a JSONObject with displayName, dataType and value. Task columns gather values
 * from the case's child task rows through the case-task relation, so that relation must exist
 * whenever a task column reaches the header.
 */
using PrireNor.Defs.QueryEngine;
using PrireNor.Web.Services.Rest.HomeHandler.Model.ValueObject;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Services.Rest.HomeHandler.Utils
{
    class HandlerVOAssembler
    {
        /// <summary>
        /// Process Util attribute
        /// </summary>
        private ProcessUtil _util;

        internal HandlerVOAssembler(ProcessUtil util)
        {
            _util = util;
        }

        /// <summary>
        /// Request results without status realted
        /// </summary>
        /// <param name="data">all data</param>
        /// <returns>DataResponse</returns>
        internal DataResponse ProcessResult(DataSet data)
        {
            // Fills in the list with the data column
            var dataResponse = new DataResponse();
            // The header is built first because GetCasesRows walks it to decide which columns each
            // row's cells hold and in what order.
            dataResponse.Header = GetCasesHeader(data).ToArray();
            dataResponse.Rows = GetCasesRows(data, dataResponse.Header);
            return dataResponse;
        }

        /// <summary>
        /// Gets the cases header.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>List of CellVo</returns>
        private List<CellVo> GetCasesHeader(DataSet data)
        {
            var headers = new List<CellVo>();
            // Case columns
            GetPrintableHeaders(data.Tables[QueryConsts.CaseTable].Columns,
                                          ref headers, QueryConsts.ColumnHeaderProperty);

            // Task columns
            if (data.Tables.Contains(QueryConsts.TaskTable))
            {
                // The task table is optional; without it only case columns reach the header.
                GetPrintableHeaders(data.Tables[QueryConsts.TaskTable].Columns,
                                              ref headers, QueryConsts.ColumnHeaderProperty);
            }
            // Headers from both tables are merged and sorted by output order, so a task column can
            // sit between case columns; OrderBy is stable, so equal indexes keep table order.
            return headers.OrderBy(o => o.Index).ToList();
        }

        /// <summary>
        /// Gets the printable headers.
        /// </summary>
        /// <param name="dataColumns">The data columns.</param>
        /// <param name="headers">The headers.</param>
        /// <param name="extendedProperty">The extended property.</param>
        private void GetPrintableHeaders(DataColumnCollection dataColumns,
                                               ref List<CellVo> headers, string extendedProperty)
        {
            // Check case table columns
            foreach (DataColumn column in dataColumns)
            {
                // A column needs the header property and must pass CanAddColumn, which drops
                // TaskState and any column without a positive output order.
                if (column.ExtendedProperties.ContainsKey(extendedProperty)
                    && _util.CanAddColumn(column))
                {
                    var visibleColumn = new CellVo();
                    // On headers, CustomValue holds the display text: the header property's value,
                    // or a resource string when that value is empty.
                    visibleColumn.CustomValue = _util.ExtractColumnName(column, extendedProperty);
                    visibleColumn.DataType = _util.ExtractColumnDataType(column);
                    visibleColumn.Name = column.ColumnName;
                    // CanAddColumn has already required the output order property, so this read
                    // finds a value.
                    visibleColumn.Index =
                        Convert.ToInt32(column.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                    if (!headers.Contains(visibleColumn))
                    {
                        headers.Add(visibleColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the cases rows.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="header">The headers.</param>
        /// <returns>List of Fields</returns>
        private List<Fields> GetCasesRows(DataSet data, CellVo[] header)
        {
            var caseTable = data.Tables[QueryConsts.CaseTable];
            var fields = new List<Fields>();
            // Adds the rows to the fields list
            for (var j = 0; j < caseTable.Rows.Count; j++)
            {
                Fields field = new Fields();
                // Cells live in a 1 by N array, N being the header count; with three headers they
                // go at [0,0], [0,1] and [0,2].
                CellVo[,] rows = new CellVo[1, header.Length];
                // IDCASE and IDWFCLASS must exist in the case table, and Convert.ToInt32 throws if
                // either holds DBNull.
                field.IdCase = Convert.ToInt32(caseTable.Rows[j]["IDCASE"]);
                field.IdWfClass = Convert.ToInt32(caseTable.Rows[j]["IDWFCLASS"]);

                for (int k = 0; k < header.Length; k++)
                {
                    // The header's CustomValue is the display name string set in
                    // GetPrintableHeaders; the cell built here gets a JSONObject instead.
                    rows[0, k] = GetCasesValue(caseTable.Rows[j],
                                     header[k].Name, (string)header[k].CustomValue, header[k].DataType);
                }

                field.Rows = rows;
                fields.Add(field);
            }

            return fields;
        }

        /// <summary>
        /// Get Value based in name column
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="columnName">The column name.</param>
        /// <returns>Cell value</returns>
        private CellVo GetCasesValue(DataRow row, string columnName, string columnDisplayName, EDataType dataType)
        {
            var visibleColumn = new CellVo();
            var customColumn = new JSONObject();

            // Case-table columns other than CurrentTask read straight from the case row; a header
            // that came from the task table falls to the else branch.
            if (row.Table.Columns.Contains(columnName) && columnName != "CurrentTask")
            {
                // Dates become invariant-culture strings so the client sees one format whatever
                // the server culture; other values, DBNull included, are stored unchanged.
                object valueOb = row[columnName] is DateTime ?
                                 Convert.ToDateTime(row[columnName]).ToString(CultureInfo.InvariantCulture) :
                                 row[columnName];

                customColumn.put("displayName", columnDisplayName);
                customColumn.put("dataType", dataType.ToString());
                customColumn.put("value", valueOb);

                visibleColumn.CustomValue = customColumn;
            }
            else
            {
                // Gets the child row (task row)
                JSONArray tasks = new JSONArray();
                object value;
                // CurrentTask yields an array of task objects, one per child task row, each with
                // name, deadline colour, task id and work item id, under the fixed dataType
                // workitems.
                if (columnName.Equals("CurrentTask"))
                {
                    JSONObject taskValue = new JSONObject();

                    foreach (DataRow taskRow in row.GetChildRows(QueryConsts.CaseTaskRelation))
                    {
                        value = taskRow[columnName];

                        // Validate data type
                        if (value is Guid)
                        {
                            value = value.ToString();
                        }
                        else if (value is DateTime)
                        {
                            value = Convert.ToDateTime(value).ToString(CultureInfo.InvariantCulture);
                        }

                        customColumn = new JSONObject();
                        customColumn.put("taskName", value);
                        // The colour comes from the estimated solution date, or MinValue when none
                        // is found, which GetTaskStateColor rates Red.
                        customColumn.put("colorState", _util.GetTaskStateColor(GetEstimatedSolutionDate(taskRow)));
                        customColumn.put("idTask", taskRow["idTask"]);
                        customColumn.put("idWorkItem", taskRow["idWorkItem"]);
                        tasks.put(customColumn);
                    }

                    taskValue.put("displayName", columnDisplayName);
                    taskValue.put("dataType", "workitems");
                    taskValue.put("value", tasks);

                    visibleColumn.CustomValue = taskValue;
                }
                else
                {
                    // Other task columns become a plain array of that column's values across the
                    // child task rows, tagged workitems- plus the data type; a case without tasks
                    // gives an empty array.
                    foreach (DataRow taskRow in row.GetChildRows(QueryConsts.CaseTaskRelation))
                    {
                        value = taskRow[columnName];

                        // Validate data type
                        if (value is Guid)
                        {
                            // Guids and dates are turned into strings before entering the JSON
                            // array; other values pass unchanged.
                            value = value.ToString();
                        }
                        else if (value is DateTime)
                        {
                            value = Convert.ToDateTime(value).ToString(CultureInfo.InvariantCulture);
                        }
                        tasks.put(value);
                    }

                    customColumn.put("displayName", columnDisplayName);
                    customColumn.put("dataType", "workitems-" + dataType.ToString());
                    customColumn.put("value", tasks);

                    visibleColumn.CustomValue = customColumn;
                }
            }

            return visibleColumn;
        }

        /// <summary>
        /// Gets the estimated solution date.
        /// </summary>
        /// <param name="taskRow">The task row.</param>
        /// <returns>DateTime</returns>
        private DateTime GetEstimatedSolutionDate(DataRow taskRow)
        {
            // The estimated solution date is preferred; otherwise a present, non-null TASKSTATE
            // value is converted with Convert.ToDateTime.
            if (taskRow["WiEstimatedSolutionDate"] != null &&
                taskRow["WiEstimatedSolutionDate"] != DBNull.Value)
            {
                return Convert.ToDateTime(taskRow["WiEstimatedSolutionDate"]);
            }
            else if (taskRow.Table.Columns.Contains("TASKSTATE") &&
                taskRow["TASKSTATE"] != null
                && taskRow["TASKSTATE"] != DBNull.Value)
            {
                return Convert.ToDateTime(taskRow["TASKSTATE"]);
            }

            // MinValue is the fallback when neither column has a value.
            return DateTime.MinValue;
        }
    }
}
