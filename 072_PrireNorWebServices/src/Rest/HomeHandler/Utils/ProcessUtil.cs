/*
 * Helpers shared by the home handler: in-memory paging of a case query DataSet, checks and lookups
 * on the extended properties of result columns, and mapping of process states and deadlines to
 * client labels and colours. GetPage copies every table, keeps one page of case rows and only the
 * task rows that belong to them, then re-creates the case-task relation so HandlerVOAssembler can
 * still read child rows. The column helpers decide which columns become headers and how each is
 * named and typed.
 */
using PrireNor.Defs;
using Prirenor.DA.Defs;
using PrireNor.Render.Util;
using PrireNor.WFES;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Services.Rest.HomeHandler.Utils
{
    /// <summary>
    /// Util clase for Process
    /// </summary>
    public class ProcessUtil
    {
        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>DataSet</returns>
        public DataSet GetPage(DataSet data, int pageSize, int pageNumber)
        {
            var tmpDS = new DataSet();
            var paginatedRows = new List<DataRow>();
            var filteredTaskRows = new List<DataRow>();
            // The string indexer of DataTableCollection returns null for a missing table, so this
            // decides whether task rows must be filtered too.
            var hasTaskTable = data.Tables[QueryConsts.TaskTable] != null;

            // Pages count from 1: with pageSize 10 and pageNumber 3, start is 20, and with 25 case
            // rows total is min(5, 10), so rows 20 to 24 are kept.
            var start = pageSize * (pageNumber - 1);
            var rows = data.Tables[QueryConsts.CaseTable].Rows.Count;
            var total = Math.Min(rows - start, pageSize);

            // Copy tables, including data and relations between them
            foreach (DataTable table in data.Tables)
            {
                // Table copies carry schema and data but not the DataSet's relations, which is why
                // the relation is added again at the end.
                tmpDS.Tables.Add(table.Copy());
            }

            // Get case rows
            for (int i = 0; i < total; i++)
            {
                // Rows are taken from the source table because the copy is cleared next; ImportRow
                // later copies them into the new DataSet.
                paginatedRows.Add(data.Tables[QueryConsts.CaseTable].Rows[start + i]);
            }

            // Clear temporal tables
            tmpDS.Tables[QueryConsts.CaseTable].Clear();
            if (hasTaskTable)
            {
                // Task rows are matched by comparing boxed idCase and IDCASE values, so both
                // columns must hold the same type for Contains to find a match.
                var idCases = paginatedRows.Select(row => row["IDCASE"]).ToList();
                filteredTaskRows = data.Tables[QueryConsts.TaskTable].
                    Select().Where(row => idCases.Contains(row["idCase"])).ToList();
                tmpDS.Tables[QueryConsts.TaskTable].Clear();
            }

            // Copy rows to temporal tables
            foreach (var row in paginatedRows)
            {
                tmpDS.Tables[QueryConsts.CaseTable].ImportRow(row);
            }

            // Copy rows to temporal tables
            foreach (var row in filteredTaskRows)
            {
                tmpDS.Tables[QueryConsts.TaskTable].ImportRow(row);
            }

            // Recreate Relation
            if (data.Relations.Count > 0)
            {
                tmpDS.Relations.Add(data.Relations[0].RelationName,
                                    tmpDS.Tables[QueryConsts.CaseTable].Columns["IDCASE"],
                                    tmpDS.Tables[QueryConsts.TaskTable].Columns["idCase"]);
            }

            return tmpDS;
        }

        /// <summary>
        /// Validate if column can be added
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>True or False</returns>
        public bool CanAddColumn(DataColumn column)
        {
            // TaskState never becomes a header; other columns need a positive output order
            // different from QueryConsts.FakeOutputOrder, so order 3 passes while 0 or a missing
            // property does not.
            if (!column.ColumnName.Equals("TaskState", StringComparison.InvariantCultureIgnoreCase)
                && column.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
            {
                var outputOrder = Convert.ToInt32(column.ExtendedProperties[QueryConsts.OutputOrderProperty]);

                if (outputOrder > 0 && outputOrder != QueryConsts.FakeOutputOrder)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Extract the real column name
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="extendedProperty">The extended property.</param>
        /// <returns>Column name</returns>
        public string ExtractColumnName(DataColumn column, string extendedProperty)
        {
            var colName = column.ColumnName;
            if (column.ExtendedProperties.ContainsKey(extendedProperty))
            {
                // A non-empty property value becomes the display name; an empty one falls back to
                // the resource lookup.
                colName = column.ExtendedProperties[extendedProperty].ToString();
                if (string.IsNullOrEmpty(colName))
                {
                    colName = GetNameFromResourceManager(column.ColumnName);
                }
            }
            return colName;
        }

        /// <summary>
        /// Extract the data type of the columns
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>Column datatype</returns>
        public EDataType ExtractColumnDataType(DataColumn column)
        {
            // Numeric is the default for any CLR type not listed below, such as Guid.
            var dataType = EDataType.Numeric;
            // An explicit ATTRIBDATATYPE property wins and must parse as an EDataType name or
            // number, or Enum.Parse throws; without it the column's CLR type name decides.
            if (column.ExtendedProperties["ATTRIBDATATYPE"] != null)
            {
                dataType = (EDataType)Enum.Parse(typeof(EDataType),
                                  column.ExtendedProperties["ATTRIBDATATYPE"].ToString());
            }
            else
            {
                switch (column.DataType.Name)
                {
                    case "Boolean":
                        dataType = EDataType.Boolean;
                        break;

                    case "Byte":
                        dataType = EDataType.Binary;
                        break;

                    case "Char":
                        dataType = EDataType.Text;
                        break;

                    case "DateTime":
                        dataType = EDataType.DateTime;
                        break;

                    // Decimal and Double both map to Money, while Single maps to Numeric.
                    case "Decimal":
                        dataType = EDataType.Money;
                        break;

                    case "Double":
                        dataType = EDataType.Money;
                        break;

                    case "Int16":
                        dataType = EDataType.Numeric;
                        break;

                    case "Int32":
                        dataType = EDataType.Numeric;
                        break;

                    case "Int64":
                        dataType = EDataType.Numeric;
                        break;

                    case "SByte":
                        dataType = EDataType.Numeric;
                        break;

                    case "Single":
                        dataType = EDataType.Numeric;
                        break;

                    case "String":
                        dataType = EDataType.VarChar;
                        break;

                    case "TimeSpan":
                        dataType = EDataType.DateTime;
                        break;

                    case "UInt16":
                        dataType = EDataType.Numeric;
                        break;

                    case "UInt32":
                        dataType = EDataType.Numeric;
                        break;

                    case "UInt64":
                        dataType = EDataType.Numeric;
                        break;
                }
            }
            return dataType;
        }

        /// <summary>
        /// Get resource name
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Name</returns>
        private string GetNameFromResourceManager(string name)
        {
            // Looks up ColHeader_ plus the column name, then retries with the name upper-cased:
            // for idCase the keys are ColHeader_idCase and ColHeader_IDCASE; null comes back when
            // neither exists.
            var myName = CResourceManager.RM.GetString("ColHeader_" + name);
            if (string.IsNullOrEmpty(myName))
            {
                myName = CResourceManager.RM.GetString("ColHeader_" + name.ToUpper());
            }
            return (myName);
        }

        /// <summary>
        /// Gets the task state.
        /// </summary>
        /// <param name="idCaseState">State of the id case.</param>
        /// <returns>string</returns>
        public string TaskState(string idCaseState)
        {
            string result = "";
            // Parsing ignores case and throws on a name that is not an EProcessState; every state
            // besides the three listed maps to lock.
            switch ((EProcessState)Enum.Parse(typeof(EProcessState), idCaseState, true))
            {
                case EProcessState.Aborted:
                    result = "aborted";
                    break;

                case EProcessState.Cancelled:
                    result = "cancelled";
                    break;

                case EProcessState.CancelledByCompensation:
                    result = "compensation";
                    break;

                default:
                    result = "lock";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gets the task state color.
        /// </summary>
        /// <param name="estimatedSolutionDate">The estimated solution date.</param>
        /// <returns>string</returns>
        public string GetTaskStateColor(DateTime estimatedSolutionDate)
        {
            // currentDate becomes the start of tomorrow: at 15:00 on any day it is 00:00 of the
            // next day.
            var currentDateTime = DateTime.Now;
            var currentDate = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day);
            currentDate = currentDate.AddDays(1);

            var stateColor = "";

            // Past deadlines are Red, deadlines later today Yellow and those after midnight
            // tonight Green; a date exactly equal to now or to the start of tomorrow matches none
            // of these and returns an empty string.
            if (estimatedSolutionDate < currentDateTime)
            {
                stateColor = "Red";
            }
            else if (estimatedSolutionDate > currentDateTime
                     && estimatedSolutionDate < currentDate)
            {
                stateColor = "Yellow";
            }
            else if (estimatedSolutionDate > currentDate)
            {
                stateColor = "Green";
            }
            else if (PrireNor.WFES.CWorkflowManager.ExtendedDurationEnabled &&
                estimatedSolutionDate < currentDateTime)
            {
                stateColor = "Black";
            }
            return stateColor;
        }
    }
}
