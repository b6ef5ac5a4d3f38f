/*
 * Prepares the case table, and the task table when present, of a query DataSet for display by
 * writing column extended properties. Two methods add link columns for a graphic query page and an
 * admin page. AddGridColumns decides which columns with an output order are shown, and
 * FindColumnHeader and GetColumnCaption settle each shown column's caption. The order, VISIBLE and
 * header properties written here are the ones DetailListTypeBase reads when it builds headers and
 * rows.
 */
#region

using System;
using System.Collections;
using System.Data;
using PrireNor.WFES.Query;
using Prirenor.Settings;
using PrireNor.Defs.AppDomains.Interfaces;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{

    /// <summary>
    ///     Generic helper for case queries
    /// </summary>
    internal class DatasetHelper
    {
        /// <summary>
        /// A localized column name wins over an existing header property. When both are missing or
        /// empty, the caption comes from GetColumnCaption. The result is always written back to the
        /// header property.
        /// </summary>
        private void FindColumnHeader(DataColumn column)
        {
            string columnCaption = string.Empty;

            if (column.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty))
            {
                columnCaption = column.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
            }

            if (column.ExtendedProperties.ContainsKey(QueryConsts.LocalizedColumnNameProperty))
            {
                columnCaption = column.ExtendedProperties[QueryConsts.LocalizedColumnNameProperty].ToString();
            }

            if (columnCaption == string.Empty)
            {
                columnCaption = GetColumnCaption(column.ColumnName);
            }

            column.ExtendedProperties[QueryConsts.ColumnHeaderProperty] = columnCaption;

        }

        /// <summary>
        /// Adds the link column only once: a second call finds the column and returns without
        /// touching the rows.
        /// </summary>
        public void AddGraphicQueryLinks(DataSet data)
        {
            if (data.Tables[QueryConsts.CaseTable].Columns.Contains("GraphicQuery"))
            {
                return;
            }

            var column = new DataColumn("GraphicQuery", typeof(string));

            // The order is stored as a byte, and AddGridColumns reads it back with
            // Convert.ToInt16, so 200 passes its positive-order test.
            column.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (byte)200);
            column.ExtendedProperties.Add(QueryConsts.AttributePathProperty, "idCase AS idCase");
            column.ExtendedProperties.Add(QueryConsts.IgnoreLinkHeader, true);
            column.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, ResourceCatalogServiceLocator.Service.GetResource("ColHeader_" + "GRAPHICQUERY"));
            column.ExtendedProperties.Add("VISIBLE", true);
            data.Tables[QueryConsts.CaseTable].Columns.Add(column);

            foreach (DataRow oDatarow in data.Tables[QueryConsts.CaseTable].Rows)
            {
                // Deleted rows are skipped because reading a field of a deleted DataRow throws.
                if (oDatarow.RowState != DataRowState.Deleted)
                {
                    // For example, idCase 42 gives
                    // "App/Cockpit/graphicquery.aspx?analysisType=2&CaseId=42".
                    oDatarow["GraphicQuery"] = string.Format("App/Cockpit/graphicquery.aspx?analysisType=2&CaseId={0}", oDatarow["idCase"]);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as AddGraphicQueryLinks, with order 210 and a URL built from
        /// radNumber and idCase. Every row is visited, and the method requires both columns to
        /// exist.
        /// </summary>
        public void AddAdminCaseLinks(DataSet data)
        {
            if (data.Tables[QueryConsts.CaseTable].Columns.Contains("AdminCase"))
            {
                return;
            }

            var column = new DataColumn("AdminCase", typeof(string));

            column.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (byte)210);
            column.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, ResourceCatalogServiceLocator.Service.GetResource("ColHeader_" + "ADMINCASE"));
            column.ExtendedProperties.Add(QueryConsts.AttributePathProperty, "idCase AS idCase");
            column.ExtendedProperties.Add(QueryConsts.IgnoreLinkHeader, true);
            column.ExtendedProperties.Add("VISIBLE", true);
            data.Tables[QueryConsts.CaseTable].Columns.Add(column);

            foreach (DataRow oDatarow in data.Tables[QueryConsts.CaseTable].Rows)
            {
                string sQuery = "App/Admin/ListItemsAdmin.aspx?";

                // For example, radNumber R1 and idCase 7 give
                // "App/Admin/ListItemsAdmin.aspx?I_radNumber=R1&I_ProcessState=ALL&I_Users=ALL&I_idCase=7".
                // The values are concatenated as they are, without URL encoding.
                sQuery += "I_radNumber=" + oDatarow["radNumber"] + "&I_ProcessState=ALL&I_Users=ALL";
                sQuery += "&I_idCase=" + oDatarow["idCase"];

                oDatarow["AdminCase"] = sQuery;
            }
        }

        /// <summary>
        ///     Creates column headers
        /// </summary>
        /// <param name="data">
        ///     Dataset returned from the database
        /// </param>
        public void AddGridColumns(DataSet data)
        {
            // Keyed by output order, so the first column to claim an order keeps it and later
            // columns with the same order are hidden.
            var sortedHeaders = new SortedList();
            // The case table is walked before the task table, so a case column wins when both
            // share an order value.
            foreach (string tableName in data.Tables.Contains(QueryConsts.TaskTable) ? new[] { QueryConsts.CaseTable, QueryConsts.TaskTable } : new[] { QueryConsts.CaseTable })
            {
                foreach (DataColumn column in data.Tables[tableName].Columns)
                {
                    if (column.ExtendedProperties.ContainsKey(QueryConsts.OutputOrderProperty))
                    {
                        int generatedTemporalInteger = 99999;
                        short num = Convert.ToInt16(column.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                        // For example, two columns with order 5: the first is shown with its
                        // caption resolved, the second is hidden. Columns without an order
                        // property get neither an order nor a VISIBLE flag here.
                        if (num > 0 && num != generatedTemporalInteger && !sortedHeaders.ContainsKey(num)) // Checks if the column has a valid order property
                        {
                            sortedHeaders.Add(num, column); // Adds to the sorted list for later adding
                            // The order is written back as a short, whatever numeric type it was
                            // stored as.
                            data.Tables[tableName].Columns[column.ColumnName].ExtendedProperties[QueryConsts.OutputOrderProperty] = num;
                            data.Tables[tableName].Columns[column.ColumnName].ExtendedProperties.Add("VISIBLE", true);
                            FindColumnHeader(data.Tables[tableName].Columns[column.ColumnName]);
                        }
                        else
                        {
                            // A hidden column stays in the table and is only marked with order -1
                            // and VISIBLE false.
                            data.Tables[tableName].Columns[column.ColumnName].ExtendedProperties[QueryConsts.OutputOrderProperty] = -1; // "Hides" the column to avoid deleting errors
                            data.Tables[tableName].Columns[column.ColumnName].ExtendedProperties.Add("VISIBLE", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lookup goes to the setting "ColHeader_" plus the name as given, then to the resource
        /// with the upper-cased name, then to the bare name. For example, "radNumber" tries
        /// "ColHeader_radNumber", then "ColHeader_RADNUMBER", then "radNumber".
        /// </summary>
        private static string GetColumnCaption(string sColumnName)
        {
            string sCaption = CSettingsFactory.Settings["ColHeader_" + sColumnName];

            if (sCaption == null)
            {
                sCaption = ResourceCatalogServiceLocator.Service.GetResource("ColHeader_" + sColumnName.ToUpper());
            }

            if (sCaption == null)
            {
                sCaption = sColumnName;
            }

            return sCaption;
        }
    }
}
