using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;

using Prirenor.UtilCommon.JSON;
using Prirenor.Metadata.BusinessRules.Rules;
using PrireNor.Defs;

namespace PrireNor.UI.Util
{
    // Summary:
    //     Represents the information for User FIELD THAT is in a Form.

    public struct SUserFieldInfo
    {        
        public SPropertyForm m_sPropertyForm;
        private object  m_oValue;
        #region OBSOLETE CODE
        private PrireNor.EntityManager.CEntity m_oEntityInstance;
        #endregion
        private DataColumn m_dcInfo;
        private bool supportScopes;

        /// <summary>
        /// Free-form parameters, for example a table built by CUtil.GetHashTableFromString.
        /// </summary>
        private Hashtable m_htParameters;

        public bool SupportScopes
        {
            set { supportScopes = value; }
        }

        public Hashtable Parameters
        {
            get
            {
                return m_htParameters;
            }
            set
            {
                m_htParameters = value;
            }
        }

        #region OBSOLETE CODE
        public PrireNor.EntityManager.CEntity EntityInstance
        {
            get
            {
                // When scopes are supported, reading the instance throws. The setter still accepts
                // a value.
                if (supportScopes)
                {
                    throw new Exception("UserField Entity Instance is not supported for process with scopes");
                }
                return m_oEntityInstance;
            }
            set { m_oEntityInstance = value; }
        }
        #endregion

        public DataColumn dcInfo
        {
            get { return m_dcInfo; }
            set { m_dcInfo = value; }
        }

        // Summary:
        //     Get or set the user defined value attached to the CUserField.
        public object Value
        {
            get { return m_oValue; }
            set { m_oValue = value; }
        }

        // Summary:
        //     Get the Display Name
        public string DisplayName
        {
            get { return m_sPropertyForm.sDisplayName; }
        }

        // Summary:
        //     Get the Propertie Name
        public string Name
        {
            get { return m_sPropertyForm.sName; }
        }

        // Summary:
        //     Get the Propertie BA Name (Name with prefix).
        public string BAName
        {
            get { return NamePrefix + Name;  }
        }

        // Summary:
        //     Get the atribute definition ID.
        public int idAttrib
        {
            get { return m_sPropertyForm.idAttrib; }
        }

        // Summary:
        //     Get the rendered field ID.
        public int idRender
        {
            get { return m_sPropertyForm.idRender; }
        }

        // Summary:
        //     Determines whether the user can enter a value on the Field.
        public bool Editable
        {
            // Editable, Required and Visible compare against SystemRule.TRUE_GUID rather than 1,
            // unlike LineBreak and SubmitOnChange.
            get { return m_sPropertyForm.iEditable.Equals(SystemRule.TRUE_GUID); }
        }

        // Summary:
        //     Get how the Label is aligned inside of the field.
        public int LabelAlign
        {
            get { return m_sPropertyForm.iLabelAlign; }
        }

        // Summary:
        //     USED ON COLUMNS RENDER: Set if field values will break line after rendering.
        public bool LineBreak
        {
            get { return m_sPropertyForm.iLineBreak == 1; }
        }

        // Summary:
        //     Get the maximum length in characters for the Label.
        public int MaxLength
        {
            get { return m_sPropertyForm.iMaxLength; }
        }

        // Summary:
        //     Determines whether the user must set a value on the Field.
        public bool Required
        {
            get { return m_sPropertyForm.iRequired.Equals(SystemRule.TRUE_GUID); }
        }

        // Summary:
        //     Determines whether the Form must be submitted right after this field is changed 
        public bool SubmitOnChange
        {
            get { return m_sPropertyForm.iSubmitOnChange == 1; }
        }

        // Summary:
        //     Get how the Value is aligned inside of the field.
        public byte ValueAlign
        {
            get { return m_sPropertyForm.iValueAlign; }
        }

        // Summary:
        //     Determines whether the field is visible or not.
        public bool Visible
        {
            get { return m_sPropertyForm.iVisible.Equals(SystemRule.TRUE_GUID); }
        }

        // Summary:
        //     Get the Field Help Text.
        public string HelpText
        {
            get { return m_sPropertyForm.sHelpText; }
        }

        // Summary:
        //     USED ON COLUMNS RENDER: Get the Property description.
        public string Description
        {
            get { return m_sPropertyForm.sDescription; }
        }

        // Summary:
        //     Get the PropertyForm prefix.
        public string NamePrefix
        {
            get { return m_sPropertyForm.sNamePrefix; }
        }

    }

    public class CUtil
    {
        /// <summary>
        /// Set only for the duration of the two-argument DataTableToJSONObject call. Because it is
        /// static, the mapping is shared by all threads.
        /// </summary>
        private static DataTable CompleteDT;

        private CUtil()
        {
        }

        /// <summary>
        /// Parses "a=1;b=2" into a hashtable. A pair without exactly one '=' is skipped. Within a
        /// value, "[EQUAL]" and "[SEMICOLON]" are unescaped to '=' and ';'. A repeated key throws,
        /// because Hashtable.Add rejects duplicates.
        /// </summary>
        public static Hashtable GetHashTableFromString(string sData)
        {
            Hashtable htData = new Hashtable();
            foreach (string sPair in sData.Split(';'))
            {
                string[] aPair = sPair.Split('=');
                if (aPair.Length == 2)
                {
                    htData.Add(aPair[0], aPair[1].Replace("[EQUAL]", "=").Replace("[SEMICOLON]", ";"));
                }
            }
            return htData;
        }

        public static JSONObject DataTableToJSONObject(DataTable dtTable, DataTable CompleteDataTable)
        {
            // The case table is reached through the static field. It is cleared afterwards so that
            // later single-argument calls use the raw column names. If the inner call throws, the
            // field is not reset.
            CompleteDT = CompleteDataTable;
            JSONObject oResult = DataTableToJSONObject(dtTable);
            CompleteDT = null;
            return oResult;
        }

        /// <summary>
        /// Produces {Rows, Columns, ExtendedProperties}. Rows are arrays of strings by column
        /// position. Columns carry a display name, the .NET type name and their own extended
        /// properties.
        /// </summary>
        public static JSONObject DataTableToJSONObject(DataTable dtTable)
        {
            JSONObject oTable = new JSONObject();
            JSONArray aRows = new JSONArray();
            JSONArray aColumns = new JSONArray();
            JSONObject oTableProperties;
            IDictionaryEnumerator enTableProperties;

            try
            {
                for (int iRow = 0; iRow < dtTable.Rows.Count; iRow++)
                {
                    DataRow dr = dtTable.Rows[iRow];
                    aRows.put(DataRowToJSONObject(dr, iRow));
                }

                for (int iCol = 0; iCol < dtTable.Columns.Count; iCol++)
                {
                    DataColumn dc = dtTable.Columns[iCol];
                    JSONObject oColumn = new JSONObject();
                    string sColumnName = GetColumnDisplayName(dc.ColumnName, CompleteDT);
                    oColumn.put("ColumnName", sColumnName);
                    oColumn.put("DataType", dc.DataType.Name);

                    JSONObject oColumnProperties = new JSONObject();
                    IDictionaryEnumerator enColumnProperties = dc.ExtendedProperties.GetEnumerator();
                    while (enColumnProperties.MoveNext())
                    {
                        oColumnProperties.put(enColumnProperties.Key.ToString(), enColumnProperties.Value);
                    }
                    oColumn.put("ExtendedProperties", oColumnProperties);
                    aColumns.put(oColumn);
                }
            }
            catch (JSONException)
            {
                throw;
            }

            oTable.put("Rows", aRows);
            oTable.put("Columns", aColumns);

            oTableProperties = new JSONObject();
            enTableProperties = dtTable.ExtendedProperties.GetEnumerator();
            while (enTableProperties.MoveNext())
            {
                oTableProperties.put(enTableProperties.Key.ToString(), enTableProperties.Value);
            }
            oTable.put("ExtendedProperties", oTableProperties);

            return oTable;
        }

        /// <summary>
        /// Replaces a column name with the COLUMNHEADER extended property of the first matching
        /// column in caseTable. A column matches on the exact name, the text inside parentheses, or
        /// a "name_" prefix. For example, with Amount mapped to Total, "SUM(Amount)" becomes
        /// "SUM(Total)".
        /// </summary>
        private static string GetColumnDisplayName(string columnName, DataTable caseTable)
        {
            if (caseTable == null)
            {
                return columnName;
            }

            bool hasParenthesis = false;
            string innerName = string.Empty;

            if (columnName.Contains("(") && columnName.Contains(")"))
            {
                hasParenthesis = true;
                // Everything after the first '(' with all ')' removed. For example, "SUM(Amount)"
                // gives "Amount".
                innerName = columnName.Remove(0, columnName.IndexOf("(") + 1).Replace(")", "");
            }

            foreach (DataColumn column in caseTable.Columns)
            {
                if (column.ColumnName.Equals(columnName) || column.ColumnName.Equals(innerName) || columnName.StartsWith(column.ColumnName + "_"))
                {
                    // A matching column with no header keeps the original name and stops the
                    // search, so later columns are never considered.
                    if (column.ExtendedProperties["COLUMNHEADER"] == null || string.IsNullOrEmpty(column.ExtendedProperties["COLUMNHEADER"].ToString()))
                    {
                        return columnName;
                    }

                    columnName = columnName.Replace(column.ColumnName, column.ExtendedProperties["COLUMNHEADER"].ToString());
                    // Parentheses that come from the header text are removed, but only when the
                    // source name had none of its own. Single quotes are always stripped.
                    if (!hasParenthesis && columnName.Contains("(") && columnName.Contains(")"))
                    {
                        columnName = columnName.Replace("(", "").Replace(")", "");
                    }
                    return columnName.Replace("'", "");
                }
            }

            return columnName;
        }

        public static JSONArray DataRowToJSONObject(DataRow dr, int iRowIndex)
        {
            JSONArray aRow = new JSONArray();
            try
            {
                for (int iCol = 0; iCol < dr.ItemArray.Length; iCol++)
                {
                    // Values are stringified. Single quotes become spaces and angle brackets are
                    // dropped. DBNull becomes an empty string, because only a true null gives
                    // "null".
                    object oValue = dr[iCol] == null ? "null" : dr[iCol].ToString().Replace("'", " ").Replace("<", "").Replace(">", "");
                    aRow.put(iCol, oValue);
                }
            }
            catch (JSONException)
            {
                throw;
            }
            return aRow;
        }

        public static JSONObject DataSetToJSONObject(DataSet dsData)
        {
            JSONObject oDataSet = new JSONObject();
            JSONArray aTables = new JSONArray();
            try
            {
                for (int iTable = 0; iTable < dsData.Tables.Count; iTable++)
                {
                    JSONObject oTable = DataTableToJSONObject(dsData.Tables[iTable]);
                    aTables.put(oTable);
                }
                // All tables are stored in one array keyed by the DataSet name. Each table is
                // converted without a case table, so column names are kept as they are.
                oDataSet.put(dsData.DataSetName, aTables);
            }
            catch (JSONException)
            {
                throw;
            }
            return oDataSet;
        }

        /// <summary>
        /// Returns a copy with the same schema, holding only the rows matching sFilter in sOrderBy
        /// order, using DataTable.Select syntax. Any failure, such as a bad filter expression, is
        /// wrapped in a generic exception.
        /// </summary>
        public static DataTable FilterDataTable(DataTable dtTable, string sFilter, string sOrderBy)
        {
            DataTable dtResult = null;
            DataRow[] aRows = null;
            try
            {
                dtResult = dtTable.Clone();
                aRows = dtTable.Select(sFilter, sOrderBy);
                for (int i = 0; i < aRows.Length; i++)
                {
                    dtResult.Rows.Add(aRows[i].ItemArray);
                }
                return dtResult;
            }
            catch (Exception ex)
            {
                throw new Exception("Error. [FilterDataTable]. Unable to filter the datatable.", ex);
            }
        }
    }
}
