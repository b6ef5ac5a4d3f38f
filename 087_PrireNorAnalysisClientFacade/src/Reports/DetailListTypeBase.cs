/*
 * Provides the shared helpers that turn DataTables into detail-list headers and rows. Headers are
 * read from column extended properties, and only visible ones are kept. For rows, the case table
 * is walked in order, and consecutive rows with the same idCase fold into one output row, so each
 * cell holds an array with one value per source row. One GetCaseRows overload follows table column
 * order; the other follows a given header list through GetVisibleHeaderColumn. Non-null DateTime
 * values are formatted with the invariant culture.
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
    internal abstract class DetailListTypeBase
    {
        #region Helper methods

        /// <summary>
        ///     Gets the headers from table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="isTask"></param>
        /// <returns></returns>
        protected IEnumerable<DetailListHeaders> GetHeadersFromTable(DataTable table, bool isTask)
        {
            var headers = new List<DetailListHeaders>();

            // Each column becomes a header named by its upper-cased column name. Optional
            // properties are copied only when present.
            foreach (DataColumn col in table.Columns)
            {
                var header = new DetailListHeaders { Name = col.ColumnName.ToUpper(CultureInfo.InvariantCulture) };
                if (col.ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty))
                {
                    header.Caption = col.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
                }

                if (col.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                {
                    header.Order = Convert.ToInt32(col.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                }

                if (col.ExtendedProperties.Contains("VISIBLE"))
                {
                    // Convert.ToBoolean accepts either a bool or a "True"/"False" string here.
                    header.Visible = Convert.ToBoolean(col.ExtendedProperties["VISIBLE"]);
                }

                if (col.ExtendedProperties.Contains(QueryConsts.LocalizedColumnNameProperty))
                {
                    header.LocalizedName = col.ExtendedProperties[QueryConsts.LocalizedColumnNameProperty].ToString();
                }

                if (col.ExtendedProperties.Contains("DataType"))
                {
                    header.DataType = col.ExtendedProperties["DataType"].ToString();
                }

                header.TaskColumn = isTask;

                if (header.Visible)
                {
                    headers.Add(header);
                }
            }

            return headers;
        }

        /// <summary>
        ///     Gets the case rows.
        /// </summary>
        /// <param name="caseTable">The case table.</param>
        /// <returns></returns>
        protected IEnumerable<DetailListRow> GetCaseRows(DataTable caseTable)
        {
            string culture = CSettingsFactory.Settings["GlobalCulture_ShortDatePattern"];
            string cultureTime = CSettingsFactory.Settings["GlobalCulture_ShortTimePattern"];

            var dateinfo = CultureInfo.InvariantCulture;
            var ss_invariant = dateinfo.DateTimeFormat.ShortDatePattern;
            var sss_invariant = dateinfo.DateTimeFormat.ShortTimePattern;

            if (string.IsNullOrEmpty(cultureTime))
            {
                cultureTime = sss_invariant;
            }

            int posCol = 0;

            var tableRows = new List<DetailListRow>();

            // Holds the previous source row's result, so the next row with the same idCase is
            // merged into the last emitted row instead of starting a new one.
            var lastPlacedRow = new DetailListRow(0);
            for (int ir = 0; ir < caseTable.Rows.Count; ir++)
            {
                DataRow dr = caseTable.Rows[ir];

                var row = new DetailListRow(0);
                for (int ic = 0; ic < dr.ItemArray.Length; ic++)
                {
                    row.CaseId = Convert.ToInt32(dr["idCase"]);

                    // Merge path: each visible value is appended to the matching cell of the last
                    // emitted row. For example, two rows for case 7 with values "A" then "B" give
                    // one cell of ["A", "B"].
                    if (lastPlacedRow.CaseId == row.CaseId)
                    {
                        string dataValue = dr.ItemArray[ic].ToString();
                        if (Convert.ToBoolean(caseTable.Columns[ic].ExtendedProperties["VISIBLE"]))
                        {
                            var cellsValues = tableRows[tableRows.Count - 1].Cells[posCol].ToList();

                            // A DBNull value stays as the empty string from its ToString. A
                            // DateTime becomes the invariant form, such as "03/15/2024 14:05:00".
                            if (caseTable.Columns[ic].DataType == typeof(DateTime) && !Convert.IsDBNull(dr.ItemArray[ic]))
                            {
                                dataValue = Convert.ToDateTime(dr.ItemArray[ic]).ToString(CultureInfo.InvariantCulture);
                            }

                            cellsValues.Add(dataValue);

                            tableRows[tableRows.Count - 1].Cells[posCol] = cellsValues.ToArray();
                            posCol++;
                        }
                    }
                    else
                    {
                        posCol++;

                        string dataValue = dr.ItemArray[ic].ToString();

                        // A column without a VISIBLE property counts as hidden, since
                        // Convert.ToBoolean of a null object is false.
                        if (Convert.ToBoolean(caseTable.Columns[ic].ExtendedProperties["VISIBLE"]))
                        {
                            if (caseTable.Columns[ic].DataType == typeof(DateTime) && !Convert.IsDBNull(dr.ItemArray[ic]))
                            {
                                dataValue = Convert.ToDateTime(dr.ItemArray[ic]).ToString(CultureInfo.InvariantCulture);
                            }

                            row.Cells.Add(new object[] { dataValue });
                        }
                    }
                }

                // A merged row gets no cells of its own and is not added. The same holds for a row
                // with no visible columns.
                if (row.Cells.Count > 0)
                {
                    tableRows.Add(row);
                }

                // The previous row is updated even when it was merged and not added. Its CaseId
                // still matches, so a third row for the same case also merges.
                lastPlacedRow = row;
                posCol = 0;
            }

            return tableRows;
        }

        /// <summary>
        /// Header-driven overload: ic is a header position, and the loop runs to the larger of the
        /// column count and the header count. Each cell comes from the case column named by the
        /// header at that position.
        /// </summary>
        protected IEnumerable<DetailListRow> GetCaseRows(DataTable caseTable, List<DetailListHeaders> headers)
        {
            string culture = CSettingsFactory.Settings["GlobalCulture_ShortDatePattern"];
            string cultureTime = CSettingsFactory.Settings["GlobalCulture_ShortTimePattern"];

            // Requires the GlobalCulture setting to name a valid culture, or the CultureInfo
            // constructor throws. Cell values are still formatted with the invariant culture.
            CultureInfo dateinfo = new CultureInfo(CSettingsFactory.Settings["GlobalCulture"]);
            var ss_invariant = dateinfo.DateTimeFormat.ShortDatePattern;
            var sss_invariant = dateinfo.DateTimeFormat.ShortTimePattern;

            if (string.IsNullOrEmpty(cultureTime))
            {
                cultureTime = sss_invariant;
            }

            int posCol = 0;

            var tableRows = new List<DetailListRow>();

            var lastPlacedRow = new DetailListRow(0);
            for (int ir = 0; ir < caseTable.Rows.Count; ir++)
            {
                DataRow dr = caseTable.Rows[ir];

                var row = new DetailListRow(0);
                for (int ic = 0; ic < dr.ItemArray.Length || ic < headers.Count; ic++)
                {
                    row.CaseId = Convert.ToInt32(dr["idCase"]);

                    if (lastPlacedRow.CaseId == row.CaseId)
                    {
                        // posCol advances only when a header position yields a visible case
                        // column. Task positions that give -1 are skipped, so merge targets line
                        // up with the cells built for the first row of the case.
                        int jc = GetVisibleHeaderColumn(caseTable, headers, ic);
                        if (jc >= 0)
                        {
                            string dataValue = dr.ItemArray[jc].ToString();
                            var cellsValues = tableRows[tableRows.Count - 1].Cells[posCol].ToList();

                            if (caseTable.Columns[jc].DataType == typeof(DateTime) && !Convert.IsDBNull(dr.ItemArray[jc]))
                            {
                                dataValue = Convert.ToDateTime(dr.ItemArray[jc]).ToString(CultureInfo.InvariantCulture);
                            }

                            cellsValues.Add(dataValue);

                            tableRows[tableRows.Count - 1].Cells[posCol] = cellsValues.ToArray();
                            posCol++;
                        }
                    }
                    else
                    {
                        posCol++;

                        int jc = GetVisibleHeaderColumn(caseTable, headers, ic);
                        if (jc >= 0)
                        {
                            string dataValue = dr.ItemArray[jc].ToString();

                            if (caseTable.Columns[jc].DataType == typeof(DateTime) && !Convert.IsDBNull(dr.ItemArray[jc]))
                            {
                                dataValue = Convert.ToDateTime(dr.ItemArray[jc]).ToString(CultureInfo.InvariantCulture);
                            }

                            // Cells follow header order. Task header positions produce nothing and
                            // leave gaps that TaskDetailList fills by insertion.
                            row.Cells.Add(new object[] { dataValue });
                        }
                    }
                }

                if (row.Cells.Count > 0)
                {
                    tableRows.Add(row);
                }

                lastPlacedRow = row;
                posCol = 0;
            }

            return tableRows;
        }

        /// <summary>
        /// Each header position is matched to the case column with the same name, ignoring case.
        /// Headers with no case column, such as task headers, produce no cell and leave that
        /// position for the caller to fill: they give -1, and so does a hidden matching column.
        /// </summary>
        private static int GetVisibleHeaderColumn(DataTable caseTable, List<DetailListHeaders> headers, int headerIndex)
        {
            // Header positions past the end of the list give -1, which happens when the case table
            // has more columns than there are headers.
            if (headerIndex > headers.Count - 1)
            {
                return -1;
            }

            for (int jc = 0; jc < caseTable.Columns.Count; jc++)
            {
                // The comparison ignores case because header names were upper-cased, so column
                // "idCase" matches header "IDCASE".
                if (caseTable.Columns[jc].ColumnName.Equals(headers[headerIndex].Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return Convert.ToBoolean(caseTable.Columns[jc].ExtendedProperties["VISIBLE"]) ? jc : -1;
                }
            }

            return -1;
        }

        #endregion
    }
}
