/*
 * Renders a per-column filter row for a grid and turns the values a user submits into an SQL WHERE
 * fragment. The hidden field named by sFilterEnabledField decides whether filtering is on. It is
 * read once from the form or query string and then cached. RenderFilter walks the grid columns and
 * derives a key for each one. It reads the posted value and operator, with query-string fallbacks,
 * and normalises the operator. It hands both to the EFilterHook subscriber, which builds each
 * condition, and joins the results with AND. QSFilter rebuilds the same keys to carry filter
 * values into the query-string hashtable. The static GetGridFilter builds one condition from a
 * value, type and operator.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Rules;
using PrireNor.Util;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Manages a grid query and displays it in a freecell of the magic form.
	/// </summary>
	public class CFilteredGrid : CGrid
	{
        /// <summary>
        /// Prefix of the hidden flag field. sFilterEnabledField appends the grid id, so two grids
        /// on one form keep separate flags, for example "h_filter_enabled" plus "G1".
        /// </summary>
        protected const string m_sFilterEnabledField = "h_filter_enabled";

		/// <summary>
		/// Callback type raised by RenderFilter for each filterable column. Its result is appended
		/// to the WHERE fragment, and an empty result makes RenderFilter throw once the row is
		/// written.
		/// </summary>
		public delegate string FilterHook (object sender, CFilterHookArgs e);

		// Operator constants
		public const string sOperatorEQUAL = "=";
		public const string sOperatorDIFERENT = "<>";
		public const string sOperatorGREATHERTHAN = ">";
		public const string sOperatorLESSTHAN = "<";
		public const string sOperatorGREATHEREQUALTHAN = ">=";
		public const string sOperatorLESSEQUALTHAN = "<=";
		public const string sOperatorLIKE = "LIKE";
        public const string sOperatorIN = "IN";
        public const string sOperatorNULL = "NULL";
        public const string sOperatorNOTNULL = "NOT NULL";

		/// <summary>
		/// Whitelist read by GetValidOperation. A posted operator that does not exactly match one
		/// of these strings is replaced by "=".
		/// </summary>
		public string[] m_sStringOperations = new string[] {sOperatorEQUAL, sOperatorDIFERENT, sOperatorGREATHERTHAN,
                                                            sOperatorLESSTHAN, sOperatorGREATHEREQUALTHAN, sOperatorLESSEQUALTHAN, 
                                                            sOperatorLIKE, sOperatorIN, sOperatorNULL, sOperatorNOTNULL};

		/// <summary>
		/// Only subscribers produce conditions. With no subscriber, RenderFilter still writes every
		/// control but returns an empty fragment.
		/// </summary>
		public event FilterHook EFilterHook;

        /// <summary>
        /// Null until m_bFilterEnabled first runs, then a boxed bool, so the request is examined
        /// once per instance.
        /// </summary>
        protected object m_bInternalFilterEnabled = null;
        public string m_sBtnSave;
		/// <summary>
		/// Suffix added to every field name this grid writes or reads, so filter inputs of
		/// different grids on one form do not collide.
		/// </summary>
		protected string m_sGridId = string.Empty;

        protected string sFilterEnabledField
        {
            get
            {
                return m_sFilterEnabledField + this.m_sGridId;
            }
        }
        /// <summary>
        /// The form value wins over the query string, even when the form says "0" and the query
        /// string says "1". Only the exact string "1" enables filtering; a missing field or any
        /// other text disables it.
        /// </summary>
        protected bool m_bFilterEnabled
        {
            get
            {
                bool bFilterEnabled = false;
                if (this.m_bInternalFilterEnabled == null)
                {
                    object oFilterEnabled = this.m_PageContext.Request.Form[this.sFilterEnabledField] != null ?
                        this.m_PageContext.Request.Form[this.sFilterEnabledField] :
                        this.m_PageContext.Request.QueryString[this.sFilterEnabledField];
                    
                    if (oFilterEnabled != null && oFilterEnabled.ToString() == "1")
                    {
                        bFilterEnabled = true;
                    }
                    this.m_bInternalFilterEnabled = bFilterEnabled;
                }
                else {
                    bFilterEnabled = Convert.ToBoolean(this.m_bInternalFilterEnabled);
                }

                return bFilterEnabled;
            }
        }
        /// <summary>
        /// Text form of the flag. It is written into the hidden field and copied into the
        /// query-string hashtable by QSFilter.
        /// </summary>
        protected string m_sFilterEnabled
        {
            get
            {
                if (!this.m_bFilterEnabled)
                {
                    return "0";
                }
                else
                {
                    return "1";
                }
            }
        }

        public string sGridId
        {
            get
            {
                return this.m_sGridId;
            }
            set
            {
                this.m_sGridId = value;
            }
        }

		public CFilteredGrid (ISite PageContext) : base(PageContext)
		{
		}

        protected static bool IsNull(object oValue)
        {
            return CHelper.IsDataNull(oValue);
        }

        /// <summary>
        /// Sends the current flag back with the next post, so the filter row keeps its state.
        /// DisplayFilterButton changes this field on the client before submitting.
        /// </summary>
        protected override void RenderFilterHiddenFields()
        {
            this.H.W(string.Format("<input Type=hidden name=\"{0}\" value=\"{1}\">",
                this.sFilterEnabledField,
                this.m_sFilterEnabled));
        }

        ///<summary>
        ///Generates the query.
        ///</summary>
        public override string RenderFilter(Hashtable htQS)
        {
            // With filtering off, nothing is written and the grid stays unfiltered.
            if (!this.m_bFilterEnabled) {
                return string.Empty;
            }

            // Cleared when any hook call returns an empty string. It is checked only after the
            // whole row has been written.
            bool bRenderErrors = true;
			string sFilter = "";
			this.H.W("<tr class=\"gridfilter\" valign=\"top\">");
			if (m_GridColumns.Count > 0)
			{
                Hashtable htIds = new Hashtable();
				for(int i = 0; i < m_GridColumns.Count; i++)
				{
					// The column at index m_iGroupingFields gets no cell at all.
					if (i != this.m_iGroupingFields)
					{
						CGridColumn oGridColumn = (CGridColumn)m_GridColumns[i];
						// A filter cell needs a positive column ID and a bound data column. Other
						// columns reach the else branch below.
						if (oGridColumn.ID > 0 && oGridColumn.GridDataColumn != null)
						{
							Hashtable htQSUsed = (Hashtable)htQS.Clone();
                            CAttribute oRelatedAttrib = null;
							// Resolves the type that drives the controls. It also returns the join
							// attribute, which changes the key and is passed to the hook.
							Type oColumnType = GetColumnType(oGridColumn.GridDataColumn, oGridColumn, ref oRelatedAttrib);
                            // The key is the column ID, or ID_attributeId for a join column. For
                            // example, column 5 showing attribute 12 becomes "5_12".
                            string sColumnName = (oRelatedAttrib != null)? oGridColumn.ID.ToString() + "_" + oRelatedAttrib.Id.ToString() : oGridColumn.ID.ToString();
                            string sColumnNameIncrement = sColumnName;
                            int iIndex = 0;
                            // Repeated keys get a counter suffix. The first repeat of "5" becomes
                            // "5_0" and the next "5_1", so each cell reads its own fields.
                            while (htIds.ContainsKey(sColumnNameIncrement))
                            {
                                sColumnNameIncrement = sColumnName + "_" + iIndex.ToString();
                                iIndex++;
                            }
                            sColumnName = sColumnNameIncrement;
                            htIds.Add(sColumnName, sColumnName);
							// "-1" means no form field was posted, which lets the fallbacks below
							// run.
							string sValue = (this.m_PageContext.Request.Form[sHiddenToken+"filter_"+this.m_sGridId+sColumnName] == null)?"-1":this.m_PageContext.Request.Form[sHiddenToken+"filter_"+this.m_sGridId+sColumnName].ToString();
                            string sOperationOption = (this.m_PageContext.Request.Form[sHiddenToken+"filterOption_"+this.m_sGridId+sColumnName] == null)?"-1":this.m_PageContext.Request.Form[sHiddenToken+"filterOption_"+this.m_sGridId+sColumnName].ToString();
                            if (sOperationOption == "-1")
                            {
                                // If the form has no operator, ReadQFString is asked for the same
                                // key before a default is chosen.
                                sOperationOption = (this.A.ReadQFString(sHiddenToken + "filterOption_" + this.m_sGridId + sColumnName) == null) ? "-1" : this.A.ReadQFString(sHiddenToken + "filterOption_" + this.m_sGridId + sColumnName);
                            }
                            if (sOperationOption == "-1")
                            {
                                // Nothing posted anywhere: text columns default to LIKE and all
                                // other types to "=".
                                if (oColumnType.Name == "String")
                                {
                                    sOperationOption = sOperatorLIKE;
                                }
                                else
                                {
                                    sOperationOption = sOperatorEQUAL;
                                }
                            }

                            sOperationOption = GetValidOperation(sOperationOption);
                            // NULL and NOT NULL take no value, so typed text is discarded. The
                            // control is then redrawn empty.
                            if (sOperationOption == sOperatorNULL || sOperationOption == sOperatorNOTNULL) {
                                sValue = string.Empty;
                            }
                            

                           // Reached both when no value was posted and when the Boolean
                           // "Unselected" radio posted "-1". For Boolean columns either case means
                           // no filter. Other types try the query string, where QSFilter stores
                           // carried values.
                           if (sValue == "-1")
                            {
                                if (oColumnType.FullName == "System.Boolean")
                                {
                                    sValue = string.Empty;
                                }
                                else
                                {
                                    sValue = (this.m_PageContext.Request.QueryString[sHiddenToken + "filter_" + this.m_sGridId + sColumnName] == null) ? string.Empty : this.m_PageContext.Request.QueryString[sHiddenToken + "filter_" + this.m_sGridId + sColumnName].ToString();
                                }
                            }
                            sValue = sValue.Trim();

                            // Gives the hook the trimmed raw value, the whitelisted operator, the
                            // resolved column type and the join attribute. The hook turns these
                            // into SQL, for example through GetGridFilter.
                            CFilterHookArgs eventArgs = new CFilterHookArgs();
							eventArgs.dcData = oGridColumn.GridDataColumn;
                            eventArgs.GridColumn = oGridColumn;
                            eventArgs.oUserParam = this.oUserParam;
                            eventArgs.oValue = sValue;
                            eventArgs.oFilterOperation = sOperationOption;
                            eventArgs.oDataType = oColumnType;
                            eventArgs.oRelatedAttrib = oRelatedAttrib;

                            if (EFilterHook != null)
                            {                                
                                // The hook runs only when there is a value or the operator needs
                                // none.
                                if (!IsNull(sValue) || sOperationOption == sOperatorNULL || sOperationOption == sOperatorNOTNULL) {
                                    string sResult = EFilterHook(this, eventArgs);
                                    if (sResult == string.Empty) {
                                        bRenderErrors = false;
                                    }
                                    sFilter += sResult;

                                    // A separator is added only if the fragment does not already
                                    // end with one. After "A = 1 " it becomes "A = 1  AND ", and
                                    // an empty hook result adds nothing.
                                    if (sFilter.Length > 0 && !sFilter.EndsWith("AND "))
                                    {
                                        sFilter += " AND ";
                                    }
                                }
							}

                            this.H.W("<td align=\"center\" valign=\"middle\">");
                            // Boolean columns get no select, because GetOperationsCombo returns an
                            // empty string for them. Their operator therefore always falls back to
                            // "=".
                            this.H.W(GetOperationsCombo(oColumnType, sColumnName, sOperationOption));
                            this.H.W("");
                            this.H.W(GetFilterControl(oColumnType, sColumnName, sValue));
                            // The find link submits the whole form with m_sBtnSave in the hidden
                            // Button field and this grid's id passed to SetFocusValue.
                            this.H.W(
                                "&nbsp;&nbsp;<a href=\"javascript:SetFocusValue('" +
                                sGridId + "');SetValue('" + MagicFormDefs.pfxHidden + "Button','" + this.m_sBtnSave + "');SetValueIfExists('h_URL', 'noredirect');document.frm.submit();\" ><img border=\"0\" src=../../img/tools/find4.png></a>");
                            this.H.W("");
														} else
						{
							this.H.W("");
						}
					}
				}
			}
            this.H.W("");
			
			// Drops the last 4 characters, "AND ". For example, "A = 1  AND " becomes "A = 1  ".
			if(sFilter.Length > 0 && sFilter.EndsWith("AND ")){
				sFilter = sFilter.Remove(sFilter.Length-4,4);
			}
            // Any empty hook result ends the render with an exception after the markup has been
            // written. The caller receives no fragment.
            if (!bRenderErrors)
            {
                throw new Exception();
            }
			return sFilter;
        }

        /// <summary>
        /// The attribute a join grid column shows: the CAttribute the column carries, else the attribute of
        /// the grid's right entity stored in the column; null when there is none (the data column's type is used).
        /// </summary>
        protected CAttribute GetRelatedAttribute(CMagicForm.JoinGridParam data, DataColumn dcData, object oUserData)
        {
            if (oUserData is CAttribute)
                return (CAttribute)oUserData;
            if (dcData == null || data.oRightEntity == null)
                return null;
            return data.oRightEntity.GetAttributeFromSource(dcData.ColumnName);
        }

        /// <summary>
        /// oUserParam is cast to JoinGridParam, so it must hold one or be null. With no related
        /// attribute, the data column's own type is used, or null without a data column. Otherwise
        /// the type of the attribute's source column in its entity's table is used. If that lookup
        /// throws, the column is treated as String.
        /// </summary>
        protected Type GetColumnType(DataColumn dcData, CGridColumn oGridColumn, ref CAttribute oRelatedAttribute)
        {
            CMagicForm.JoinGridParam data = (CMagicForm.JoinGridParam)oUserParam;
            oRelatedAttribute = this.GetRelatedAttribute(data, dcData,oGridColumn.UserData);
            if (oRelatedAttribute == null)
            {
				return (dcData == null)?null:dcData.DataType;
            } else
            {
                try
                {
                    return CEntityManager.GetEntity(oRelatedAttribute.IdEnt).GetDataTable().Columns[oRelatedAttribute.Source].DataType;
                }
                catch (Exception)
                {
                    return Type.GetType("System.String");
                }

            }
        }

        /// <summary>
        /// The option is marked selected when its value equals the operator currently in effect.
        /// </summary>
        protected string GetOperationOption(string sDisplayName, string sOperation, string sSelectedOperation)
        {
            return "<option value=\"" + sOperation + "\" " + ((sSelectedOperation == sOperation) ? "selected" : string.Empty) + ">" + sDisplayName + "</option>";
        }

        /// <summary>
        /// Strings and numbers get a text box, and DateTime gets a text box plus a calendar button.
        /// Boolean gets three radios that post 1, 0 or -1. Any other type gets an empty string. The
        /// value is HTML-encoded before it goes into the attribute.
        /// </summary>
        protected string GetFilterControl(Type oDataType, string sColumnName, string sValue)
        {
            string sResult = string.Empty;
            string sDataTypeName = oDataType.FullName.Replace("System.", "");
            switch (sDataTypeName)
            {
                case "Char":
                case "String":
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "Float":
                case "Double?":
                case "Decimal":
                    sResult = "<input type=\"text\" name=\"" + sHiddenToken + "filter_" + this.m_sGridId + sColumnName + "\" class=\"filterInput\" value=\"" + HttpUtility.HtmlEncode(sValue) + "\">";
                    break;
                case "DateTime":
                    sResult = "<input type=\"text\" name=\"" + sHiddenToken + "filter_" + this.m_sGridId + sColumnName + "\" class=\"filterInput\" value=\"" + HttpUtility.HtmlEncode(sValue) + "\" CLASS=\"mask\" preset=\"shortdate\" ><a class=\"so-BtnLink\" onclick=\"showCalendar('frm','" + sHiddenToken + "filter_" + this.m_sGridId + sColumnName + "','BTN_date',false, event, null, null, null, null, null, null);return false;\" href=\"javascript:void(0);\" tabindex=\"-1\"><IMG height=\"16\" src=\"../../img/tools/cal.gif\" width=\"16\" align=\"absMiddle\" border=\"0\" name=\"BTN_date\"></a>";
                    break;
                case "Boolean":
                    {
                        // "Unselected" is checked for an empty value, which is how RenderFilter
                        // stores both a missing value and a posted -1.
                        sResult =
                            "<input type=radio name=\"" + sHiddenToken + "filter_" + this.m_sGridId + sColumnName + "\" Value=\"1\" " + ((sValue == "1") ? "checked " : string.Empty) + ">" + CResourceManager.RM.GetString("YesOption") +
                            "<input type=radio name=\"" + sHiddenToken + "filter_" + this.m_sGridId + sColumnName + "\" Value=\"0\" " + ((sValue == "0") ? "checked " : string.Empty) + ">" + CResourceManager.RM.GetString("NoOption") +
                            "<input type=radio name=\"" + sHiddenToken + "filter_" + this.m_sGridId + sColumnName + "\" Value=\"-1\" " + ((sValue == string.Empty) ? "checked " : string.Empty) + ">" + CResourceManager.RM.GetString("UnselectedOption");
                        break;
                    }
            }

            return sResult;
        }

        /// <summary>
        /// Offers operators by type. Text columns get =, LIKE, IN, NULL and NOT NULL. Numeric
        /// columns get the six comparisons, IN, NULL and NOT NULL, and DateTime gets the same
        /// without IN.
        /// </summary>
        protected string GetOperationsCombo(Type oColumnType, string sColumnName, string sSelectedOperation)
        {
            
            StringBuilder sbHTML = new StringBuilder();
            sbHTML.Append("<select name=\"");
            sbHTML.Append(sHiddenToken + "filterOption_" + this.m_sGridId + sColumnName);
            sbHTML.Append("\">");
            string sDataTypeName = oColumnType.FullName.Replace("System.", "");
            switch (sDataTypeName)
            {
                case "Char":
                case "String":
                    sbHTML.Append(GetOperationOption("=", "=", sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorLIKE"), sOperatorLIKE, sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorIN"), sOperatorIN, sSelectedOperation));
                    
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorNULL"), sOperatorNULL, sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorNOTNULL"), sOperatorNOTNULL, sSelectedOperation));

                    break;
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "Float":
                case "Double?":
                case "Decimal":
                    sbHTML.Append(GetOperationOption("=", "=", sSelectedOperation));
                    sbHTML.Append(GetOperationOption("<>", "<>", sSelectedOperation));
                    sbHTML.Append(GetOperationOption(">", ">", sSelectedOperation));
                    sbHTML.Append(GetOperationOption(">=", ">=", sSelectedOperation));
                    sbHTML.Append(GetOperationOption("<", "<", sSelectedOperation));
                    sbHTML.Append(GetOperationOption("<=", "<=", sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorIN"), sOperatorIN, sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorNULL"), sOperatorNULL, sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorNOTNULL"), sOperatorNOTNULL, sSelectedOperation));
                    break;
                case "DateTime":
                    sbHTML.Append(GetOperationOption("=", "=", sSelectedOperation));
                    sbHTML.Append(GetOperationOption("<>", "<>", sSelectedOperation));
                    sbHTML.Append(GetOperationOption(">", ">", sSelectedOperation));
                    sbHTML.Append(GetOperationOption(">=", ">=", sSelectedOperation));
                    sbHTML.Append(GetOperationOption("<", "<", sSelectedOperation));
                    sbHTML.Append(GetOperationOption("<=", "<=", sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorNULL"), sOperatorNULL, sSelectedOperation));
                    sbHTML.Append(GetOperationOption(CResourceManager.RM.GetString("FilteredGrid_OperatorNOTNULL"), sOperatorNOTNULL, sSelectedOperation));
                    break;
                default: // Bool and others
                    // Emptying the builder also removes the opening select tag, so the method
                    // returns "" and no closing tag is added.
                    sbHTML.Length = 0;
                    break;
            }

            if (sbHTML.Length > 0)
            {
                sbHTML.Append("</select>");
            }

            return sbHTML.ToString();
        }
    

        /// <summary>
        /// Linear search over m_sStringOperations. It returns the matching entry, or "=" when
        /// nothing matches, so both null and "LIKE " with a trailing space become "=".
        /// </summary>
        protected string GetValidOperation(string sOperator)
        {
            string sValidOperator = sOperatorEQUAL;
            for (int i = 0; i < this.m_sStringOperations.Length; i++)
            {
                if (sOperator == this.m_sStringOperations[i])
                {
                    sValidOperator = this.m_sStringOperations[i];
                    break;
                }
            }
            return sValidOperator;
        }

        ///<summary>
		///Given a filtered query returns the querystring
		///</summary>

		public override Hashtable QSFilter (Hashtable htFilter)
		{
            // Adds the flag only if the caller has not set it, so an existing entry wins.
            if (htFilter[sFilterEnabledField] == null)
            {
                htFilter.Add(sFilterEnabledField, this.m_sFilterEnabled);
            }
			if (m_GridColumns.Count > 0)
			{
                Hashtable htIds = new Hashtable();
                // Builds keys like RenderFilter: the column ID or ID_attributeId, then _0, _1 for
                // repeats. The type returned by GetColumnType is not needed here.
                for (int i = 0; i < m_GridColumns.Count; i++)
				{
					CGridColumn oGridColumn = (CGridColumn)m_GridColumns[i];
					if (oGridColumn.ID > 0)
					{

                        CAttribute oAttribute = null;
                        this.GetColumnType(oGridColumn.GridDataColumn, oGridColumn, ref oAttribute);

                        string sFilterColumnValue = (oAttribute != null) ? oGridColumn.ID.ToString() + "_" + oAttribute.Id.ToString() : oGridColumn.ID.ToString();
                        string sFilterColumnValueIncrement = sFilterColumnValue;
                        int iIndex = 0;
                        while (htIds.ContainsKey(sFilterColumnValueIncrement))
                        {
                            sFilterColumnValueIncrement = sFilterColumnValue + "_" + iIndex.ToString();
                            iIndex++;
                        }
                        sFilterColumnValue = sFilterColumnValueIncrement;
                        htIds.Add(sFilterColumnValue, sFilterColumnValue);

                        string sFilterKey = sHiddenToken + "filter_" + this.m_sGridId + sFilterColumnValue;

						string sFilterValue = String.Empty;

						// The form is read before the query string, and both values are trimmed,
						// so a value survives a GET after the first post.
						if (m_PageContext.Request.Form[sFilterKey] != null)
						{
							sFilterValue = m_PageContext.Request.Form[sFilterKey].ToString().Trim();
						}
						else
						{
							if (m_PageContext.Request.QueryString[sFilterKey] != null)
							{
								sFilterValue = m_PageContext.Request.QueryString[sFilterKey].ToString().Trim();
							}
						}

						// Only non-empty values are carried, and a key already in htFilter keeps
						// its entry. The operator is added only together with its value, as an
						// empty string if none was found.
						if (sFilterValue.Length > 0 && !htFilter.Contains(sFilterKey))
						{
                            htFilter.Add(sFilterKey, sFilterValue);

                            string sFilterOption = sHiddenToken + "filterOption_" + this.m_sGridId + sFilterColumnValue;
                            string sOperationOption = String.Empty;

                            if (m_PageContext.Request.Form[sFilterOption] != null)
                            {
                                sOperationOption = m_PageContext.Request.Form[sFilterOption].ToString().Trim();
                            }
                            else
                            {
                                if (m_PageContext.Request.QueryString[sFilterOption] != null)
                                {
                                    sOperationOption = m_PageContext.Request.QueryString[sFilterOption].ToString().Trim();
                                }
                            }
                            htFilter.Add(sFilterOption,sOperationOption);
                        }
					}
				}
			}
			return htFilter;
		}

        public override void DisplayFilterButton()
        {
            // The link writes the opposite of the current flag, "0" when on and "1" when off, so
            // each click toggles the filter row before the form is submitted.
            string sFilterEnabled = (this.m_bFilterEnabled) ? "0" : "1";
            this.H.W("<a href=\"javascript:SetValue('" + sFilterEnabledField + "', '" + sFilterEnabled + "');SetFocusValue('" +
                sGridId + "');SetValue('" + MagicFormDefs.pfxHidden + "Button','" + this.m_sBtnSave + "');SetValueIfExists('h_URL', 'noredirect');document.frm.submit();\" ><img src=../../img/tools/find.png></a>");
        }

        #region Static methods

		/// <summary>
		/// Returns a Sql Filter for grid search.
		/// </summary>
		/// <param name="oFilterValue">Value to filter.</param>
		/// <param name="oColumnDataType">Column data type.</param>
		/// <param name="sColumnName">Column name.</param>
		/// <returns>An SQL query string.</returns>
		public static string GetGridFilter (string sOperation, object oFilterValue, Type oColumnDataType, string sColumnName)
		{
            // Without a culture, DateTime text is left to Convert.ChangeType.
            return GetGridFilter(sOperation, oFilterValue, oColumnDataType, sColumnName, null);
		}

        /// <summary>
        /// For ordinary operators the value is converted to the column type first, and any
        /// conversion failure returns "". Text values are wrapped in % unless the operator is "=",
        /// and their quotes are doubled. For example, ("LIKE", "ab'c", String, "Name") gives "Name
        /// LIKE '%ab''c%' ".
        /// </summary>
        public static string GetGridFilter(string sOperation, object oFilterValue, Type oColumnDataType, string sColumnName, CultureInfo CurrentUICulture)
        {
            string sResult = string.Empty;
            if (sOperation != sOperatorIN && sOperation != sOperatorNULL && sOperation != sOperatorNOTNULL)
            {
                try
                {

                    if (oColumnDataType.FullName == "System.Boolean")
                    {
                        // Turns "1" and "0" into 1 and 0, so ChangeType can produce true and
                        // false. An empty string throws here, so no condition is built.
                        oFilterValue = Convert.ToInt32(oFilterValue);
                    }
                    if (oColumnDataType.FullName == "System.DateTime" && CurrentUICulture != null)
                    {
                        oFilterValue = DateTime.Parse(oFilterValue.ToString(), CurrentUICulture, DateTimeStyles.NoCurrentDateDefault);
                    }
                    oFilterValue = Convert.ChangeType(oFilterValue, oColumnDataType);
                }
                catch (Exception)
                {
                    return "";
                }
                string sDataTypeName = oColumnDataType.FullName.Replace("System.", "");
                switch (sDataTypeName)
                {

                    case "Char":
                    case "String":
                        if (sOperation != sOperatorEQUAL)
                        {
                            oFilterValue = "%" + oFilterValue + "%";
                        }
                        if (oFilterValue.ToString().Length > 0)
                        {
                            sResult = sColumnName + " [OPERATOR] '" + oFilterValue.ToString().Replace("'", "''") + "' ";
                        }
                        break;

                    case "DateTime":
                    case "Byte":
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "Float":
                    case "Double?":
                    case "Decimal":
                    case "Boolean":
                        if (oFilterValue.ToString().Length > 0)
                        {
                            // Non-text types are formatted by CDAUtil.GetQuotedValue after
                            // conversion to their column type.
                            sResult = sColumnName + " [OPERATOR] " + CDAUtil.GetQuotedValue(oFilterValue) + " ";
                        }
                        break;

                    default:
                        if (oFilterValue.ToString().Length > 0)
                        {
                            sResult = sColumnName + " [OPERATOR] '%" + CDAUtil.GetQuotedValue(oFilterValue) + "%' ";
                        }
                        break;

                }

                // An empty operator falls back to "=".
                sResult = sResult.Replace("[OPERATOR]", sOperation == string.Empty ? sOperatorEQUAL : sOperation);
            }
            else
            {
                if (sOperation == sOperatorIN)
                {
                    // For IN, quotes are removed, the value is split on commas and each item is
                    // converted to the column type. One bad item makes the whole result "". An
                    // empty item fails conversion for numeric types; for String columns it is left
                    // out.
                    string[] sValues = oFilterValue.ToString().Replace("'", "").Split(',');
                    sResult = sColumnName + " "+sOperatorIN+" (";
                    for (int i = 0; i < sValues.Length; i++)
                    {
                        object oValue = sValues[i];
                        try
                        {
                            if (oColumnDataType.FullName == "System.Boolean")
                            {
                                oValue = Convert.ToInt32(oValue);
                            }
                            oValue = Convert.ChangeType(oValue, Type.GetType(oColumnDataType.FullName));
                        }
                        catch (Exception)
                        {
                            return "";
                        }
                        if (sValues[i] != string.Empty)
                        {
                            if (i != 0)
                            {
                                sResult += ",";
                            }
                            sResult += CDAUtil.GetQuotedValue(oValue);
                        }
                    }
                    sResult += " )";
                }
                else
                {
                    if (sOperation == sOperatorNULL || sOperation == sOperatorNOTNULL)
                    {
                        // Produces "Name IS NULL" or "Name IS NOT NULL". The value is ignored.
                        sResult = sColumnName + " IS " + sOperation;
                    }
                }
            }

            return sResult;
        }
        
		#endregion Static methods
	}
}
