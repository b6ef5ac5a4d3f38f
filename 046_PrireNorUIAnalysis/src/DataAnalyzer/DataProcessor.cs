/*
 * Post-processes query result tables for display. FixQueryResponse first renames columns that
 * contain apostrophes. It then handles the CASEPATH and IDCASESTATE id columns: when those
 * dimensions were selected it replaces the ids with display names from
 * DataAnalyzerInformationManager, and otherwise it replaces them with empty string columns.
 * Finally it converts numeric columns tagged as Boolean into bool columns. The injected
 * DataAnalyzerUtil is used only for null tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using PrireNor.WFES.Query;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.Analysis.DataAnalyzer
{
    internal class DataProcessor
    {
        DataAnalyzerUtil _helper;
        public DataProcessor(DataAnalyzerUtil helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// Works on a copy, so the caller's table is left untouched. The id column is renamed with
        /// an "XXX" suffix so that the new string column can take the same name, as both callers
        /// pass. The new column is appended at the end, and the renamed id column is removed once
        /// all rows are filled.
        /// </summary>
        internal DataTable replaceColumnValues(DataTable dtOriginalTable, string sIdColumn, Hashtable htReplaceValues, string sNewColumnName)
        {
            dtOriginalTable = dtOriginalTable.Copy();
            string tempIdColumnName = sIdColumn + "XXX";
            dtOriginalTable.Columns[sIdColumn].ColumnName = tempIdColumnName;
            DataColumn newColumn = new DataColumn(sNewColumnName, typeof(string));
            dtOriginalTable.Columns.Add(newColumn);
            // Ids missing from the hashtable leave the new cell as DBNull, while null ids get an
            // empty string, so the two cases differ downstream.
            for (int i = 0; i < dtOriginalTable.Rows.Count; ++i)
            {
				// Check for nulls
                if (!_helper.IsNull(dtOriginalTable.Rows[i][tempIdColumnName]))
                {
					// Check that there's a value
                    if (htReplaceValues[dtOriginalTable.Rows[i][tempIdColumnName]] != null)
                    {
						dtOriginalTable.Rows[i][sNewColumnName] = htReplaceValues[dtOriginalTable.Rows[i][tempIdColumnName]];
					}
                }
                else
                {
					// Set the value to empty
                    dtOriginalTable.Rows[i][sNewColumnName] = string.Empty;
                }
            }

            dtOriginalTable.Columns.Remove(tempIdColumnName);
            return dtOriginalTable;
        }

        internal DataTable FixQueryResponse(DataTable table, ArrayList selectedDimensions)
        {
            // The rename happens in place on the argument, whereas the case path and case state
            // replacements return a new table built from a copy.
            ReplaceSpecialCharactersInColumnNames(table);
            if (table.Columns.Contains("CASEPATH"))
            {
                if (selectedDimensions.Contains("CASEPATH"))
                {
                    table = ReplaceCasePathColumn(table);
                }
                else
                {
                    // An unselected dimension loses its ids: the column is recreated at the end as
                    // an all-null string column, so the column name still exists.
                    table.Columns.Remove("CASEPATH");
                    table.Columns.Add(new DataColumn("CASEPATH", typeof(string)));
                }
            }

            if (table.Columns.Contains("IDCASESTATE"))
            {
                if (selectedDimensions.Contains("IDCASESTATE"))
                {
                    table = ReplaceCaseStateColumn(table);
                }
                else
                {
                    table.Columns.Remove("IDCASESTATE");
                    table.Columns.Add(new DataColumn("IDCASESTATE", typeof(string)));
                }
            }

            table = FixBooleanColumns(table);
            return table;

        }

        internal DataTable ReplaceSpecialCharactersInColumnNames(DataTable dataTable)
        {
            foreach(DataColumn dataColumn in dataTable.Columns)
            {
                if (dataColumn.ColumnName.IndexOf('\'') >= 0)
                {
                    // Apostrophes become acute accents (U+00B4), so "Client's" becomes "Client´s".
                    // The table is changed in place and also returned.
                    dataColumn.ColumnName = dataColumn.ColumnName.Replace('\'', '\u00b4');
                }
            }
            return dataTable;
        }

        internal DataTable ReplaceCasePathColumn(DataTable dataTable)
        {
            DataAnalyzerInformationManager infoManager = new DataAnalyzerInformationManager();
            Hashtable casePath = infoManager.GetCasePathTable();
            // Source and target column names are the same, so display names replace the ids under
            // the original name.
            dataTable = replaceColumnValues(dataTable, "CASEPATH", casePath, "CASEPATH");
            return dataTable;
        }

        internal DataTable ReplaceCaseStateColumn(DataTable dataTable)
        {
            DataAnalyzerInformationManager infoManager = new DataAnalyzerInformationManager();
            Hashtable caseState = infoManager.GetCaseStateTable();
            dataTable = replaceColumnValues(dataTable, "IDCASESTATE", caseState, "IDCASESTATE");
            return dataTable;
        }

        /// <summary>
        /// Only Decimal or Int16 columns tagged with the Boolean attribute type are converted. Names
        /// are collected first because the column collection cannot change during its own
        /// enumeration.
        /// </summary>
        internal DataTable FixBooleanColumns(DataTable dtDable)
        {
            ArrayList columnsToFix = new ArrayList();
            foreach (DataColumn dColumn in dtDable.Columns)
            {
                if (dColumn.DataType.Name.Equals("Decimal") || dColumn.DataType.Name.Equals("Int16"))
                {
                    // The stored property is unboxed as EDataType, so it has to hold that enum for
                    // the comparison to run.
                    if (dColumn.ExtendedProperties.Contains(QueryConsts.AttributeDataTypeProperty) && (Prirenor.DA.Defs.EDataType)dColumn.ExtendedProperties[QueryConsts.AttributeDataTypeProperty] == Prirenor.DA.Defs.EDataType.Boolean)
                    {
                        columnsToFix.Add(dColumn.ColumnName);
                    }
                }
            }

            foreach (string columnName in columnsToFix)
            {
                DataColumn dtColumn = dtDable.Columns[columnName];
                // The original column is renamed first so the new Boolean column, appended at the
                // end, can take its name.
                dtColumn.ColumnName = columnName + "_Temp";
                dtDable.Columns.Add(new DataColumn(columnName, typeof(Boolean)));
                foreach (DataRow drRow in dtDable.Rows)
                {
                    if (drRow[dtColumn] != System.DBNull.Value)
                    {
                        // Only the text "1" maps to true. A decimal stored with scale, such as
                        // 1.0, gives "1.0" and maps to false, and DBNull cells stay DBNull.
                        drRow[columnName] = (drRow[dtColumn].ToString() == "1" ? true : false);
                    }
                }
                foreach (string key in dtColumn.ExtendedProperties.Keys)
                {
                    // Extended properties are copied onto the new column as strings, skipping null
                    // values and keys it already has.
                    if (!dtDable.Columns[columnName].ExtendedProperties.Contains(key) && dtColumn.ExtendedProperties[key] != null)
                    {
                        dtDable.Columns[columnName].ExtendedProperties.Add(key, dtColumn.ExtendedProperties[key].ToString());
                    }
                }
                // Removing the renamed original leaves the Boolean column as the only one with the
                // name.
                dtDable.Columns.Remove(dtColumn);
            }
            return dtDable;
        }
    }
}
