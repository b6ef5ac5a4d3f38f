/*
 * Renders an HTML search form for a query form definition, either as a full page with its own form
 * tag, buttons, validation script and footer, or, when a stored query id is given, as a bare table
 * filled from that stored query's saved values. RenderQueryForm loads the form's render rows into
 * dsCase, may append synthetic process-state and users rows, and then writes the fields through
 * the inherited RenderForm together with the overrides below. RenderPropertyDescEdit looks up the
 * stored query and passes each field's value to RenderField, PreRenderField rewrites name prefixes
 * with range and search types, and PostRenderField adds include-in-results checkboxes and records
 * their names. The shared m_StoredQuery and the recorded checkbox names link these per-field steps
 * to the final output, so RenderForm must run before the list of checkbox names is written.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.Log;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.Persistence;
using PrireNor.Render.ExceptionManagement;
using PrireNor.Render.Util;
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;
using PrireNor.Util;
using Prirenor.UtilCommon;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES.Query;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    /// <summary>
    /// Magic Form for work item Query
    /// </summary>
    public class CQueryMagicForm : CMagicForm, IQueryMagicForm
    {
        /// <summary>
        /// attributes checked
        /// </summary>
        private ArrayList alCheckedNames = new ArrayList();

        // ID of the query to edit
        /// <summary>
        /// Query identifier
        /// </summary>
        private int m_idQueryForm;

        // Entity in which to search
        /// <summary>
        /// Entity identifier
        /// </summary>
        private int m_idEnt;

        // ID of the stored query of which to load values
        /// <summary>
        /// Stored query identifier
        /// </summary>
        private int m_idStoredQuery;

        // The Query form
        /// <summary>
        /// Query instance
        /// </summary>
        private CQueryForm m_QueryForm;

        // The stored query
        /// <summary>
        /// Stored query instance
        /// </summary>
        private CStoredQuery m_StoredQuery;

        /// <summary>
        /// Flags the base form as a query form that allows duplicated fields; nothing else is set
        /// up until RenderQueryForm runs.
        /// </summary>
        public CQueryMagicForm(ISite PageContext) : base(PageContext)
        {
            bAllowDuplicatedFields = true;
            m_isQueryForm = true;
        }

        /// <summary>
        /// Overload for callers that do not need to know whether the value came from the render
        /// default; it discards that flag.
        /// </summary>
        protected override object GetAttValue(ref SPropertyForm sPF)
        {
            var bValueFromRenderDefault = false;
            return GetAttValue(ref sPF, ref bValueFromRenderDefault);
        }

        /// <summary>
        /// Picks the field's value from one of two sources. If a stored query is loaded, the value
        /// saved for the same idRender is returned, and a missing entry gives null. Otherwise the
        /// render default is used and the flag reports whether one was found.
        /// </summary>
        protected override object GetAttValue(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;
            if (m_StoredQuery != null) {
                foreach (CStoredQueryValue sqv in m_StoredQuery.QueryValues.Values) {
                    if (sqv.idRender == sPF.idRender) {
                        // A saved value that is exactly one space is read as "no value" and
                        // returned as null.
                        if (sqv.Value != null && sqv.Value.ToString() == " ")
                            return null;
                        return sqv.Value;
                    }
                }
                return null;
            }
            else {
                // Any failure while evaluating the default is swallowed, and the field gets DBNull
                // instead of an exception.
                try {
                    var defValue = GetDefaultValue(ref sPF);
                    if (defValue != null)
                        bValueFromRenderDefault = true;
                    return defValue;
                }
                catch {
                    return DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Overload that discards the render-default flag, in the same way as the GetAttValue
        /// overload.
        /// </summary>
        protected override object GetAttId(ref SPropertyForm sPF)
        {
            var bValueFromRenderDefault = false;
            return GetAttId(ref sPF, ref bValueFromRenderDefault);
        }

        /// <summary>
        /// In a query form the id of a field is just its value, so this delegates to GetAttValue.
        /// The flag it passes in is always reset to false.
        /// </summary>
        protected override object GetAttId(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;
            return GetAttValue(ref sPF);
        }

        protected override ERenderMode RenderMode
        {
            get
            {
                // Query mode is chosen when either posted id (query form or stored query) reads as
                // 0. Both must be non-zero for Data mode. For example, idQueryForm=5 and
                // idStoredQuery=0 gives Query.
                return A.ReadQFInt("h_idQueryForm", 0, "idQueryForm") == 0 || A.ReadQFInt("h_idStoredQuery", 0, "idStoredQuery") == 0 ? ERenderMode.Query : ERenderMode.Data;
            }
        }

        /// <summary>
        /// Full-page rendering: -1 as the stored query id makes isStoredQuery false below.
        /// </summary>
        public virtual void RenderQueryForm(CQueryForm oQueryForm)
        {
            RenderQueryForm(oQueryForm, -1);
        }

        /// <summary>
        /// The operation cache is registered for the whole render and always unregistered in the
        /// finally block, even when validation throws.
        /// </summary>
        public virtual void RenderQueryForm(CQueryForm oQueryForm, int idStoredQuery)
        {
            m_idStoredQuery = idStoredQuery;
            try
            {
                CCacheManager.RegisterOperationCache();
                m_idQueryForm = oQueryForm.Id;
                m_idEnt = oQueryForm.idEnt;
                m_QueryForm = oQueryForm;

                // Both ids are checked after the fields are assigned, so on failure the instance
                // still holds the invalid ids.
                if (m_idQueryForm <= 0)
                {
                    throw new ApplicationException(CResources.GetResourceString("CQueryMagicForm_NotQuery", "Query form not specified"));
                }
                if (m_idEnt <= 0)
                {
                    throw new ApplicationException(CResources.GetResourceString("CQueryMagicForm_NotEntity", "Entity to search in not specified"));
                }

                // The form's render definitions are loaded into dsCase, and an empty CASE table is
                // added to that same DataSet.
                dsCase = m_oItem.GetFormInfo(oQueryForm.idForm);
                oEntity = CEntityManager.GetEntity(m_idEnt);
                DataTable dt = new DataTable();
                dt.TableName = "CASE";
                dsCase.Tables.Add(dt);

                // Stored-query mode depends only on a positive stored query id, because
                // m_idQueryForm was already checked above.
                var isStoredQuery = m_idQueryForm > 0 && m_idStoredQuery > 0;

                if (!isStoredQuery)
                {
                    Ballon(CResourceManager.RM.GetString("BtnSearch"), CResourceManager.RM.GetString("QueryFormsHelp"));
                    // The target page of the posted form depends on whether the query is over
                    // cases or over other entities. Header writes it into the form action, so it
                    // must be set before Header is called.
                    sPagUp = oQueryForm.EntType == EntityType.CaseInfo ? "ListaItems.aspx" : "EntityListaItems.aspx";

                    Header();
                }
                else
                {
                    // In stored-query mode no form tag or Header is written, only an outer table,
                    // so this output has to sit inside a form written by other code.
                    H.W("<table border=\"0\" width=\"100%\" cellspacing=\"2\" cellpadding=\"2\">\r");
                }
                H.W("<tr><td class=\"header\" colspan=3>");

                string strQueryFormDisplayName = "";
                strQueryFormDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(oQueryForm.Guid, "DisplayName", oQueryForm.DisplayName);
                H.WEnc(CResourceManager.RM.GetString("Search") + " - " + strQueryFormDisplayName);
                H.W("</td></tr>");
                H.W("<tr><td colspan=1>&nbsp;</td><td></td>");
                // Header row with a master checkbox whose onClick calls checkAll, used to toggle
                // the include-in-results checkboxes.
                H.W("<td align=\"right\" style=\"padding-right:50px\"><!--</td><TD align=right class=\"GroupHeaderRight\">-->" + CResourceManager.RM.GetString("UnselectedOption") + "<input type='checkbox' onClick='checkAll(this)'><br/>" + CResourceManager.RM.GetString("AddToList") + "</TD></tr>");
                H.W("<!-- formContents --><tr><td colspan=3><div id=\"formContents\" style=\"width:100%\"><table width=\"100%\">");

                // Process-state and users rows are only added for case queries, and they must be
                // added before RenderForm reads the PD table.
                if (m_QueryForm.EntType == EntityType.CaseInfo) {
                    CheckCaseStateRender();

                    // The "search all users" switch is read from the first FORM row; a null value
                    // counts as false.
                    if (UtilCommons.NullToBool(dsCase.Tables["FORM"].Rows[0]["qfSearchAllUsers"], false)) {
                        CheckOrAddUsersRender();
                    }
                }

                RenderForm();


                H.W("</table></div></td></tr><!-- formContents -->");
                H.W("<tr><td colspan=3>");


                // These hidden fields post the entity, the query form and the all-applications
                // flag back with the search.
                dHidden("idEnt", m_idEnt);
                dHidden("idQueryForm", m_idQueryForm);

                dHidden("AllAppsSearch", oQueryForm.AllAppsSearch);

                H.RenderLocation(CResourceManager.RM.GetString("Search") + " - " + strQueryFormDisplayName);
                H.W("");

                if (!isStoredQuery)
                {
                    // Full page only: search and clear buttons, the user script, the client
                    // validation script and the footer.
                    Buttons(false);
                    UserScript();
                    VerifyForm();

                    Footer();
                }
                else
                {
                    // In stored-query mode only the behaviours-and-actions function is emitted,
                    // without VerifyForm or SetPendingState.
                    H.W("\r\r<script language=\"JavaScript\">\r");

                    AppendExecuteBehavioursAndActions();

                    H.W("</script>\r");

                    // alCheckedNames was filled by PostRenderField during RenderForm, which is why
                    // this block comes after it. For example, names A and B are written as "A,B"
                    // once the trailing comma is removed.
                    if (alCheckedNames.Count > 0)
                    {
                        var sbAllCheckNames = new StringBuilder();
                        foreach (string sName in alCheckedNames)
                        {
                            sbAllCheckNames.Append(sName + ",");
                        }

                        if (sbAllCheckNames.Length > 0)
                        {
                            sbAllCheckNames = sbAllCheckNames.Remove(sbAllCheckNames.Length - 1, 1);
                            H.W("<input Type=hidden name=\"h_AllCheckNames\" value=\"" + sbAllCheckNames.ToString() + "\">");
                        }

                    }
                    H.W("</table>");
                    H.W("");
                }
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Returns the stored query's IncludeInResults flag for the field with the same idRender.
        /// It is false when no stored query is loaded or no saved value matches.
        /// </summary>
        private bool GetIncludeInResults(SPropertyForm sPF)
        {
            if (m_StoredQuery == null)
                return false;

            foreach (CStoredQueryValue sqv in m_StoredQuery.QueryValues.Values)
            {
                if (sqv.idRender == sPF.idRender)
                {
                    return sqv.IncludeInResults;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the stored query.
        /// </summary>
        /// <param name="queryForm">The query form.</param>
        /// <param name="idStoredQuery">The id stored query.</param>
        private CStoredQuery GetStoredQuery(CQueryForm queryForm, int idStoredQuery)
        {
            // Linear search by id. It returns null when no stored query matches, including the -1
            // used for full-page rendering.
            foreach (CStoredQuery sq in queryForm.StoredQueries.GetValueList())
            {
                if (sq.Id == idStoredQuery)
                {
                    return sq;
                }
            }
            return null;
        }

        /// <summary>
        /// Renders the list of fields using the given query parameter list
        /// </summary>
        /// <param name="dtPD">Params information</param>
        /// <param name="bEditable">Field editable</param>
        /// <param name="sEntityContext"> entity context </param>
        public override void RenderPropertyDescEdit(DataTable dtPD, bool bEditable, string sEntityContext)
        {
            // m_StoredQuery is set here, not in RenderQueryForm, so GetAttValue only reads saved
            // values for fields rendered from this point on.
            m_StoredQuery = GetStoredQuery(this.m_QueryForm, this.m_idStoredQuery);
            foreach (DataRow drPD in dtPD.Rows)
            {
                // For each render row, the value is wrapped in a one-column, one-row DataTable
                // named after the field, because RenderField takes the value as a row and column
                // pair.
                var sPF = FillPropertyVars(drPD, false, bEditable, sEntityContext);
                var eRenderType = (RenderType)sPF.iType;
                try
                {
                    var dcValues = new DataTable();
                    DataRow drValue = null;
                    string sValUniqueName = "";

                    // Case-state renders are keyed by their InternalName in RenderEx, not by
                    // sName. PROCESSSTATE takes its value from the stored query's ProcessState,
                    // and the other names use the saved value with the same idRender.
                    if (eRenderType == RenderType.QueryCaseState)
                    {
                        sValUniqueName = sPF.RenderEx["InternalName"].ToString();
                        if (sValUniqueName == "PROCESSSTATE")
                        {
                            var dcaValue = new DataColumn(sValUniqueName, typeof(string));
                            dcValues.Columns.Add(dcaValue);
                            drValue = dcValues.NewRow();
                            drValue.BeginEdit();
                            drValue[sValUniqueName] = m_StoredQuery.ProcessState.ToString();
                            drValue.EndEdit();
                        }
                        else
                        {
                            foreach (CStoredQueryValue sqv in m_StoredQuery.QueryValues.Values)
                            {
                                if (sqv.idRender == sPF.idRender)
                                {
                                    // The column type follows the saved value's runtime type and
                                    // falls back to string when the value is null.
                                    var dcaValue = new DataColumn(sValUniqueName, !IsNull(sqv.Value) ? sqv.Value.GetType() : typeof(string));
                                    dcValues.Columns.Add(dcaValue);
                                    drValue = dcValues.NewRow();
                                    drValue.BeginEdit();
                                    drValue[sValUniqueName] = sqv.Value;
                                    drValue.EndEdit();
                                    break;
                                }
                            }
                        }


                    }
                    else
                    {
                        object oValue;
                        sValUniqueName = sPF.sName;
                        // Other fields get their value from GetAttValue. When the value is null,
                        // no column or row is created, and the field is rendered below with null
                        // row and value.
                        oValue = GetAttValue(ref sPF);

                        if (!IsNull(oValue))
                        {
                            DataColumn dcValue = new DataColumn(sValUniqueName, !IsNull(oValue) ? oValue.GetType() : typeof(string));
                            // The entity attribute's MaxLength is copied to the column only when
                            // it is positive, so that the rendered input can carry the attribute's
                            // length limit.
                            if (oEntity != null && oEntity.Attributes.Contains(sValUniqueName))
                            {
                                CAttribute sPFOldAttr = oEntity.Attributes[sValUniqueName];
                                if (sPFOldAttr.MaxLength > 0)
                                {
                                    dcValue.MaxLength = sPFOldAttr.MaxLength;
                                }
                            }
                            dcValues.Columns.Add(dcValue);

                            drValue = dcValues.NewRow();
                            drValue.BeginEdit();
                            drValue[sValUniqueName] = oValue;
                            drValue.EndEdit();
                        }
                    }
                    // Fields marked not visible are skipped after their value is built. The
                    // continue also skips AppendVerifyScript, so no validation is emitted for
                    // them.
                    if (sPF.iVisible.Equals(SystemRule.FALSE_GUID))
                    {
                        continue;
                    }
                    DataColumn dcValues_Cols_SValUniqueName = dcValues.Columns[sValUniqueName];

                    if (drValue != null && dcValues_Cols_SValUniqueName != null)
                    {
                        // Case-state values are passed through GetInternalFieldValue, which keeps
                        // only a few known paths as strings. Other fields pass the raw cell value.
                        RenderField(ref sPF, drPD, drValue, dcValues_Cols_SValUniqueName, eRenderType == RenderType.QueryCaseState ? GetInternalFieldValue(ref sPF, drValue[dcValues_Cols_SValUniqueName]) : drValue[dcValues_Cols_SValUniqueName], sEntityContext);
                    }
                    else
                    {
                        RenderField(ref sPF, drPD, null, dcValues_Cols_SValUniqueName, null, sEntityContext);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while rendering a field is rethrown as a CMagicFormException.
                    // The message names the field's display name, XPath and render type, using
                    // empty strings for null names.
                    throw new CMagicFormException(BaseApplicationException.ENumberError.UnknowMagicFormException,
                        string.Format(CResources.GetResourceString("CEntityMagicForm_ErrorRenderingField", "Error Render={0}, on Xpath={1}, Type={2}; \r{3}"), 
                        (sPF.sDisplayName == null ? string.Empty : sPF.sDisplayName), 
                        (sPF.sXPath ==null ? string.Empty : sPF.sXPath), 
                        ((RenderType)sPF.iType).ToString(), ex.Message), ex, getParameters());
                }
                // Validation script is appended for each visible field, whether it succeeded or
                // not; a failure has already thrown above.
                AppendVerifyScript(ref sPF);
            }
        }

        /// <summary>
        /// Converts a case-state value for display. For PROCESSSTATE, IDWFCLASS, IDUSER, IDCREATOR
        /// and IDPREVASSIGNED a non-empty value is returned as its string, and an empty one as
        /// null. Every other path yields null.
        /// </summary>
        private object GetInternalFieldValue(ref SPropertyForm sPF, object oValue)
        {
            var sPath = GetRenderQueryParamInfo(sPF, true).sPath;
            if (sPath != null)
            {
                switch (sPath)
                {
                    case "PROCESSSTATE":
                    case "IDWFCLASS":
                    case "IDUSER":
                    case "IDCREATOR":
                    case "IDPREVASSIGNED":
                        if (oValue.ToString().Length > 0)
                        {
                            return oValue.ToString();
                        }
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the HTML form that posts to sPagUp, so sPagUp must already be set; RenderQueryForm
        /// sets it just before calling Header.
        /// </summary>
        protected override void Header()
        {
            m_PageContext.RespWrite("<form action=\"" + sPagUp + "\" method=\"post\" NAME=\"frm\"><table border=\"0\" width=\"100%\" cellspacing=\"2\" cellpadding=\"2\">\r");
        }

        /// <summary>
        /// Date and DateTime render types are rejected here with an exception, so such fields make
        /// the whole query form fail.
        /// </summary>
        protected override void PreRenderField(ref SPropertyForm sPF, ref object oItemVal, string sEntityContext)
        {
            var eRenderType = (RenderType)sPF.iType;
            if (eRenderType == RenderType.Date || eRenderType == RenderType.DateTime)
            {
                throw new ApplicationException(
                        String.Format(CResources.GetResourceString("CQueryMagicForm_NotRenderType", "Render type not supported in query forms: {0}."),
                        sPF.sName.ToString()));
            }

            // Get info about the parameter to render

            var qpi = GetRenderQueryParamInfo(sPF, false);

            // Replace sNamePrefix with prefix and search type to get right field name
            // Update prefix or external name with __EXACT__ or __APPROX__
            if (eRenderType != RenderType.QueryCaseState && qpi.sRangeType != "NONE")
            {
                // When the prefix is exactly the internal prefix, the range type is appended after
                // it; otherwise it is put in front. For a non-internal prefix P with range FROM, P
                // becomes "FROM__P".
                sPF.sNamePrefix = sPF.sNamePrefix == MagicFormDefs.pfxInternal ? sPF.sNamePrefix + qpi.sRangeType + "__" : qpi.sRangeType + "__" + sPF.sNamePrefix;
            }
            // Applied after the range rewrite. An internal prefix already extended with a range no
            // longer equals pfxInternal, so the search type is then put in front: P, then
            // P+"FROM__", then "APPROX__"+P+"FROM__".
            if (eRenderType != RenderType.QueryCaseState && qpi.sSearchType != "EXACT")
            {
                sPF.sNamePrefix = sPF.sNamePrefix == MagicFormDefs.pfxInternal ? sPF.sNamePrefix + qpi.sSearchType + "__" : qpi.sSearchType + "__" + sPF.sNamePrefix;
            }

        }

        /// <summary>
        /// Runs after each field and adds an include-in-results checkbox cell when
        /// NeedsAddToResultsCheckBox allows it.
        /// </summary>
        protected override void PostRenderField(ref SPropertyForm sPF, object oItemVal, string sEntityContext)
        {
            GetRenderQueryParamInfo(sPF, false);

            if (NeedsAddToResultsCheckBox(ref sPF))
            {
                // The checkbox name is the output prefix plus the field name. For internal fields
                // the first two characters of the prefix are swapped for pfxInternalOutput, and
                // the rest of the prefix is kept.
                var sCheckBoxName = sPF.sNamePrefix.Length > 0 && sPF.sNamePrefix.Substring(0, 2) == MagicFormDefs.pfxInternal ?
                    MagicFormDefs.pfxInternalOutput + (sPF.sNamePrefix.Length > 2 ? sPF.sNamePrefix.Substring(2) : String.Empty) :
                    MagicFormDefs.pfxOutput + sPF.sNamePrefix;
                sCheckBoxName += sPF.sName;
                // The initial checked state comes from the stored query; it is unchecked in
                // full-page mode, where no stored query matches.
                bool bsChecked = GetIncludeInResults(sPF);
                this.H.W("<td align=\"right\">");
                this.H.Button("checkbox", sCheckBoxName, "1", "", "", "", bsChecked);
                this.H.W("");
                // Each emitted checkbox name is recorded so that stored-query mode can post the
                // full list in h_AllCheckNames.
                this.alCheckedNames.Add(sCheckBoxName);
            }
        }

        /// <summary>
        /// Writes a reset button and a search button. The search button submits only when the
        /// generated VerifyForm returns true, and it disables itself first.
        /// </summary>
        protected override void Buttons(bool bDefaultForm)
        {
            this.H.W("<tr><td colspan=\"2\"><table><tr><td>");
            this.H.W("<table><tr><td>");
            this.H.WPButton("reset", "btnClear",
                m_PageContext.Server.HtmlEncode(CResourceManager.RM.GetString("BtnClear")),
                CResourceManager.RM.GetString("BtnReturn"),
                "sbttn",
                "onclick='document.frm.reset();'");
            this.H.W("");
            this.H.WPButton("button", "btnSearch",
                m_PageContext.Server.HtmlEncode(CResourceManager.RM.GetString("BtnSearch")),
                CResourceManager.RM.GetString("BtnSearch"),
                "sbttn",
                "onclick='if (VerifyForm(this)) { this.attributes.disabled=true; this.form.submit(); }'");
            this.H.W("</td></tr></table>");
            // idRuleToExecute is posted empty from this form.
            this.dHidden("idRuleToExecute", "");
            this.H.W("");

        }

        /// <summary>
        /// Emits the client script used by the search button: SetPendingState, the VerifyForm guard
        /// and validation loop, and then the behaviours-and-actions function.
        /// </summary>
        protected override void VerifyForm()
        {
            this.H.W("\r\r<script language=\"JavaScript\">\r");

            // Special case JavaScript function to set the process state to 'Running' if the user, position or location are defined
            this.H.W("function SetPendingState() { \r");
            // When any user field (id, login name, full name, position or location) has a value
            // other than empty or '0', the generated code checks the 'Running' option among the
            // I_PROCESSSTATE inputs and unchecks all others.
            this.H.W("\tvar bChangeState = false; \r");
            this.H.W("if ( GetValue('I_IDUSER').toString().length > 0 && GetValue('I_IDUSER') != '0') { \r"
                + "bChangeState = true; \r"
                + "} else if (GetValue('I_USERLOGINNAME').toString().length > 0 && GetValue('I_USERLOGINNAME') != '0') { \r"
                + "bChangeState = true; \r"
                + "} else if (GetValue('I_USERFULLNAME').toString().length > 0 && GetValue('I_USERFULLNAME') != '0') { \r"
                + "bChangeState = true; \r"
                + "} else if (GetValue('I_USERPOSITION').toString().length > 0 && GetValue('I_USERPOSITION') != '0') { \r"
                + "bChangeState = true; \r"
                + "} else if (GetValue('I_USERLOCATION').toString().length > 0 && GetValue('I_USERLOCATION') != '0') { \r"
                + "bChangeState = true; \r"
                + "} \r");
            this.H.W("if (bChangeState) { \r"
                + "var rProcessState = document.getElementsByName('I_PROCESSSTATE'); \r"
                + "for(var i = 0; i < rProcessState.length; i++) { \r"
                + "rProcessState[i].checked = false; \r"
                + "if(rProcessState[i].value == 'Running') { \r"
                + "rProcessState[i].checked = true; \r"
                + "} \r"
                + "} \r"
                + "} \r"
                + "} \r");
            // bOnSubmit blocks a second submit. After the first successful validation, every later
            // click only shows the please-wait alert.
            this.H.W("var bOnSubmit = false;\r");
            this.H.W("function " + "VerifyForm" + "(sBtn) { \r");
            this.H.W("\tif (bOnSubmit) { alert(\"" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "\"); return false; }\r");

            // Entity and composite queries must have at least one include-in-results checkbox
            // ticked; otherwise a help message is shown and submission stops.
            if (this.m_QueryForm.EntType == EntityType.Entity || this.m_QueryForm.EntType == EntityType.Composite)
            {//if is a dynamic entity query, then we have to check at least one field
                this.H.W("\r if(!IsAnyChecked()){");
                this.H.W("setHelp(\"" + CResourceManager.RM.GetString("CheckAtLeastOneField") + "\", \"" + CResourceManager.RM.GetString("CheckAtLeastOneField") + "\", 3);\r");
                this.H.W("return false; \r } \r");
            }

            // Calls the generated validators vf0 to vf(n-1), where n is iValFunctionIdx, and stops
            // at the first false. For n=3 it runs vf0, vf1 and vf2. Only then are the wizard
            // disabled, the pending state set and the wait cursor shown.
            this.H.W("\tvar bOK; for (i=0;i<" + this.iValFunctionIdx + ";i++) { bOK = false; eval(\"bOK = vf\" + i + \"();\".toString()); if (!bOK) { return false; } } "
                + "EnableWizzard" + "(false); SetPendingState();\r"
                + "\tbOnSubmit = true; "
                + "document.body" + ".style.cursor=\"wait\"; return true;\r}\r");

            AppendExecuteBehavioursAndActions();

            this.H.W("</script>\r");
        }

        /// <summary>
        /// Applies only when there is no XPath, a positive display attribute, and SelectValuesFrom
        /// is missing or "Last". If that display attribute itself points to another entity, the
        /// field is moved one level deeper into the related entity.
        /// </summary>
        protected override void fixForOldDangerousCombos(ref SPropertyForm sPF)
        {
            if (sPF.sXPath == null || sPF.sXPath.Length == 0)
            {
                if (UtilCommons.NullToInt(sPF.idDisplayAttrib, 0) > 0)
                {
                    if (!sPF.RenderEx.ContainsKey("SelectValuesFrom") || sPF.RenderEx["SelectValuesFrom"].ToString() == "Last")
                    {
                        CEntity o = GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), null);
                        CAttribute oAtt = o.AttributesID[sPF.idDisplayAttrib];
                        if (oAtt.IdRelatedEntity > 0)
                        {
                            // For example, with prefix P, name Owner and a display attribute Dept
                            // that refers to another entity: the prefix becomes "POwner__", the
                            // name becomes "Dept", and the display attribute and related entity
                            // switch to Dept's entity and its display attribute.
                            sPF.sXPath = sPF.sNamePrefix + sPF.sName + "__" + GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
                            sPF.sNamePrefix = sPF.sNamePrefix + sPF.sName + "__";
                            sPF.sName = oAtt.Name;
                            sPF.idDisplayAttrib = oAtt.RelatedEntity.Attributes[oAtt.RelatedEntity.DisplayAttrib].Id;
                            sPF.idEntRelated = oAtt.RelatedEntity.Id;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Render type 23 is an embedded form whose fields are rendered inline. Every other type is
        /// left to the base implementation.
        /// </summary>
        protected override void dNestedForm(SPropertyForm sPF, string sEntityContext)
        {
            if (sPF.iType == 23)
            { // Nested form (embeded)
                DataTable dtEmbeded = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm)).Tables["PD"];
                if (dtEmbeded.Rows.Count > 0)
                {
                    // All embedded rows are moved into the parent field's render group so they
                    // appear in the same group.
                    for (int i = 0; i < dtEmbeded.Rows.Count; i++)
                    {
                        dtEmbeded.Rows[i]["idRenderGroup"] = sPF.idRenderGroup;
                    }
                    // Walks backwards to find the last visible embedded row and forces a line
                    // break on it only.
                    for (int i = dtEmbeded.Rows.Count - 1; i >= 0; i--)
                    {
                        if (new Guid(dtEmbeded.Rows[i]["guidRdrVisible"].ToString()).Equals(SystemRule.TRUE_GUID))
                        {
                            dtEmbeded.Rows[i]["rdrLineBreak"] = 1;
                            break;
                        }
                    }

                    // An embedded form is read-only unless its FormAsReadOnly setting says
                    // otherwise; null also reads as true.
                    bool bFormReadOnly = true;
                    if (sPF.RenderEx.ContainsKey("FormAsReadOnly"))
                    {
                        bFormReadOnly = UtilCommons.NullToBool(sPF.RenderEx["FormAsReadOnly"], true);
                    }
                    RenderPropertyDesc(dtEmbeded, bFormReadOnly, sEntityContext);
                }
            }
            else
            {
                base.dNestedForm(sPF, sEntityContext);
            }
        }

        /// <summary>
        /// A join grid needs a display form and throws when none is set. It is rendered as a nested
        /// form under an extended entity context.
        /// </summary>
        protected override void dJoinGrid(SPropertyForm sPF, string sEntityContext)
        {
            if (IsNull(sPF.idDisplayForm))
            {
                throw new ApplicationException(String.Format(CResourceManager.RM.GetString("NoDisplayFormForFact"), sPF.idRender));
            }

            if (sPF.sXPath.Length == 0)
            {
                // Without an XPath, the context is extended with the field name, plus its prefix
                // when the prefix does not already start with the context. Parts are joined with
                // "__".
                if (!String.IsNullOrEmpty(sEntityContext) && sPF.sNamePrefix.StartsWith(sEntityContext))
                {
                    sEntityContext = sEntityContext + "__" + sPF.sName;
                }
                else
                {
                    sEntityContext += sEntityContext.Length > 0 ? "__" + sPF.sNamePrefix + sPF.sName : sPF.sNamePrefix + sPF.sName;
                }
            }
            else
            {
                // With an XPath, dots become "__". For example, XPath "A.B" gives "A__B" with an
                // empty context, and "C__A__B" with context "C".
                sEntityContext += sEntityContext.Length > 0 ? "__" + sPF.sXPath.Replace(".", "__") : sPF.sXPath.Replace(".", "__");
            }

            dNestedForm(sPF, sEntityContext);

        }


        /// <summary>
        /// Buttons render nothing in query forms.
        /// </summary>
        protected override void dButton(SPropertyForm sPF, string sEntityContext)
        {

        }

        /// <summary>
        /// Links render nothing in query forms.
        /// </summary>
        protected override void dLink(SPropertyForm sPF, string sEntityContext)
        {

        }

        /// <summary>
        /// Writes a hidden input. A DefaultValue in RenderEx replaces the passed value, and a value
        /// shaped like "&lt;RULE:...&gt;" is evaluated through EvalRule. The "&lt;RULE:" test
        /// ignores case; the closing "&gt;" must match exactly.
        /// </summary>
        protected override void dHidden(SPropertyForm sPF, object oValue)
        {
            string sHiddenPrefix = MagicFormDefs.pfxHidden;

            if (!UtilCommons.IsEmpty(sPF.RenderEx["DefaultValue"]))
            {
                var sDefaultValue = sPF.RenderEx["DefaultValue"].ToString();
                oValue = sDefaultValue.ToUpper().StartsWith("<RULE:") && sDefaultValue.EndsWith(">") ? this.EvalRule(sDefaultValue) : sDefaultValue;

                // No hidden prefix: It is not a real input - Therefore, the validation doesn't have to be invoked
                sHiddenPrefix = string.Empty;
            }

            string hiddenValue = FormatHiddenValue(oValue);

            // The input name is the hidden prefix (empty when a default was used) plus the field's
            // name prefix and name.
            this.H.W("<input Type=hidden name=\"" + sHiddenPrefix + sPF.sNamePrefix + sPF.sName + "\" Value=\"" + hiddenValue + "\"" + this.GetJSPropChangeCtrl(sPF) + ">");
        }

        /// <summary>
        /// If an attrib path has a range or search type prefix delete it
        /// </summary>
        /// <param name="sAttribPath"> path of the attribute </param>
        /// <param name="bAddEntity"> add entity </param>
        /// <returns> Query entity </returns>
        protected override CEntity GetEntityInstance(string sAttribPath, bool bAddEntity)
        {
            return base.GetEntityInstance(CleanPath(sAttribPath), bAddEntity);
        }

        /// <summary>
        /// Strips range and search tokens in the same way before the base relation lookup.
        /// </summary>
        protected override CEntity GetEntityRelInstance(string sAttribPath)
        {
            return base.GetEntityRelInstance(CleanPath(sAttribPath));
        }

        /// <summary>
        /// Each token is tested against the original path, not the shortened result. So
        /// "FROM__NAME" gives "NAME", but a second token after the first one is not removed by this
        /// check.
        /// </summary>
        private string CleanPath(string sPath)
        {
            string sRet = sPath;
            //If the name of the attribute starts with a range type (NONE, FROM, TO) and a search type (EXACT, APROX)
            foreach (string s in new string[] { "NONE", "FROM", "TO", "EXACT", "APPROX" })
            {
                if (sPath.StartsWith(s + "__"))
                {
                    //Then remove the range type so finally only the name remains
                    sRet = sRet.Substring(s.Length + 2);
                }
            }
            return sRet;
        }

        /// <summary>
        /// Just tells if the given parameter needs an "also include in results" checkbox
        /// </summary>
        /// <param name="sPF">The property form to check</param>
        /// <returns>True if needs a checkbox, False otherwise</returns>
        private bool NeedsAddToResultsCheckBox(ref SPropertyForm sPF)
        {
            var renderType = (RenderType)sPF.iType;
            var qpi = GetRenderQueryParamInfo(sPF, false);
            bool hidden = sPF.RenderEx.ContainsKey("IsHidden") ? UtilCommons.ReadBoolean(sPF.RenderEx["IsHidden"].ToString()) : false;

            if (!hidden)
            {
                switch (qpi.sPath)
                {
                    // We always want to render these controls
                    case "IDCASE":
                    case "RADNUMBER":
                    case "CREATIONDATE":
                    case "EXPIRYDATE":
                    case "EXTENDEDEXPIRYDATE":
                    case "TASKCREATIONDATE":
                    case "SOLUTIONDATE":
                    case "IDAPPLICATION":
                    case "IDCATEGORY":
                    case "IDWFCLASS":
                    case "IDTASK":
                    case "IDUSER":
                    case "USERLOGINNAME":
                    case "USERFULLNAME":
                    case "IDCREATOR":
                    case "CREATORLOGINNAME":
                    case "CREATORFULLNAME":
                    case "EXPIREDDAYS":
                        // For these paths, case-state renders qualify only when
                        // IsInternalBasicField is false. Other render types are checked by
                        // VerifyAttributePath.
                        if (renderType == RenderType.QueryCaseState)
                        {
                            return !IsInternalBasicField(sPF);
                        }
                        return VerifyAttributePath(ref sPF);

                    // We never want to render these controls
                    case "TASKSTATE":
                    case "PROCESSSTATE":
                    case "IDPREVTASK":
                    case "IDPREVASSIGNED":
                    case "WISOLUTIONDATE":
                    case "PREVASSIGNEDLOGINNAME":
                    case "PREVASSIGNEDFULLNAME":
                    case "PREVASSIGNEDPOSITION":
                    case "USERS":
                    case "CREATORPOSITION":
                    case "USERPOSITION":
                        return false;

                    // There will fall the rest of the controls
                    default:
                        return VerifyAttributePath(ref sPF);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether a field is a real attribute control that can be added to the results.
        /// Layout-only types and render type 23 are excluded, and internal-prefix fields always
        /// qualify.
        /// </summary>
        private bool VerifyAttributePath(ref SPropertyForm sPF)
        {
            var oRenderType = (RenderType)sPF.iType;
            // Verify if the control is a blank control. These controls never get a checkbox.
            if (oRenderType == RenderType.CUSTOM || oRenderType == RenderType.Group || oRenderType == RenderType.Label || oRenderType == RenderType.Form ||
                oRenderType == RenderType.Label || sPF.iType == 23)
            {
                return false;
            }

            //If we are handling an internal basic field, then we can return true as long as the form object in SPropertyForm represents
            //an actual form controle and it is not any other element. A good property to trace here is the RenderType
            if (sPF.sNamePrefix.Length > 0 && sPF.sNamePrefix.Substring(0, 2) == MagicFormDefs.pfxInternal)
                return true;

            //This is not an internal element, so we have to test if the information provided is valid
            if (sPF.idAttrib == 0)
                return false;

            string path = sPF.sNamePrefix + sPF.sName;

            // The first two characters of the combined prefix and name are passed as the prefix.
            // The rest, with "__" turned into dots, is passed as the name; for example
            // "Owner__Dept__Name" becomes "Owner.Dept.Name".
            var qpi = ServiceLocator.GlobalLazyComponentForLegacyCode<IParameterUtilServices>.Service.GetQueryParamInfoFromName(path.Substring(0, 2), path.Substring(2).Replace("__", "."));
            path = qpi.sPath;
            string[] aAttribs = path.Split('.');

            // Every segment except the last is followed through the attributes of the entity,
            // starting from the searched entity. For Owner.Dept.Name, it follows Owner and then
            // Dept.
            var oJoinEnt = CEntityManager.GetEntity(m_idEnt);
            if (aAttribs.Length > 1)
            {
                foreach (string s in aAttribs)
                {
                    if ((s != aAttribs[aAttribs.Length - 1]))
                    {
                        // A segment that is a fact rejects the checkbox, and a segment that is
                        // neither an attribute nor a fact throws an invalid-path exception.
                        if (oJoinEnt.Attributes.ContainsKey(s))
                            oJoinEnt = oJoinEnt.Attributes[s].RelatedEntity;
                        else if (oJoinEnt.Facts.ContainsKey(s))
                            //this means that the path point to a fact, then we have to skip the control
                            return false;
                        else
                            throw new ApplicationException(String.Format(
                                    CResources.GetResourceString("CWorkItemQueryDA_InvalidEntityPath",
                                    "Invalid Entity Path"), oJoinEnt.Name, path));
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Makes sure a case query has a visible PROCESSSTATE case-state render, either at top
        /// level or inside any display form it includes. If it has none, a default row is added.
        /// </summary>
        private void CheckCaseStateRender()
        {
            bool bHasPSRender = false;
            var dtRender = dsCase.Tables["PD"];

            foreach (DataRow drPD in dtRender.Rows)
            {
                var sPF = FillPropertyVars(drPD, false, true, "");
                var oRenderType = (RenderType)sPF.iType;

                if (oRenderType == RenderType.QueryCaseState)
                {
                    // Search PROCESSSTATE
                    if (sPF.RenderEx.Contains("InternalName"))
                    {
                        var sInternalName = sPF.RenderEx["InternalName"].ToString();
                        if (sInternalName.Equals("PROCESSSTATE", StringComparison.OrdinalIgnoreCase) && sPF.iVisible.Equals(SystemRule.TRUE_GUID))
                        {
                            bHasPSRender = true;
                            break;
                        }
                    }
                }
                else if (oRenderType == RenderType.Form)
                {
                    //Search in Display Forms
                    if (!CHelper.IsNull(sPF.idDisplayForm))
                    {
                        // The nested search result replaces the flag, and the loop stops as soon
                        // as it is true.
                        bHasPSRender = CheckInternalInDisplayForm(Convert.ToInt32(sPF.idDisplayForm), "PROCESSSTATE");
                    }

                    if (bHasPSRender)
                    {
                        break;
                    }
                }
            }

            if (!bHasPSRender)
            {
                // The synthetic row uses idRender 0 and display order -1 and is editable, visible
                // and not required. Its InternalName XML makes it a PROCESSSTATE render.
                var row1 = dtRender.NewRow();
                row1["idRender"] = 0;
                row1["idForm"] = m_idQueryForm;
                row1["rdrDisplayName"] = CResources.GetResourceString("CQueryMagicForm_DefaultProcessState", "Process State");
                row1["rdrDisplayOrder"] = -1;
                row1["rdrType"] = (int)RenderType.QueryCaseState;
                row1["guidRdrEditable"] = SystemRule.TRUE_GUID;
                row1["guidRdrVisible"] = SystemRule.TRUE_GUID;
                row1["guidRdrRequired"] = SystemRule.FALSE_GUID;
                row1["rdrTypeDisplayField"] = 1;
                row1["rdrLineBreak"] = 1;
                row1["rdrValueAlign"] = 1;
                row1["rdrLabelAlign"] = 1;
                row1["rdrXML"] = "<RENDER><InternalName>PROCESSSTATE</InternalName></RENDER>";
                dtRender.Rows.Add(row1);

            }
        }

        /// <summary>
        /// Recursively searches a display form, and any forms it includes, for a visible case-state
        /// render with the given InternalName, ignoring case. The form's rows come from dsCase's
        /// "PF"+id table when present, and otherwise are loaded from its PD table.
        /// </summary>
        private bool CheckInternalInDisplayForm(int iIdDisplayForm, string sInternalField)
        {
            bool bHasPSRender = false;
            var dtRender = dsCase.Tables.Contains("PF" + iIdDisplayForm.ToString()) ? dsCase.Tables["PF" + iIdDisplayForm.ToString()] : m_oItem.GetFormInfo(iIdDisplayForm).Tables["PD"];
            if (dtRender.Rows.Count > 0)
            {
                foreach (DataRow drPD2 in dtRender.Rows)
                {
                    var sPF2 = FillPropertyVars(drPD2, false, true, "");
                    var oRenderType = (RenderType)sPF2.iType;

                    if (oRenderType == RenderType.QueryCaseState)
                    {
                        // Search field
                        if (sPF2.RenderEx.Contains("InternalName"))
                        {
                            string sInternalName = sPF2.RenderEx["InternalName"].ToString();
                            if (sInternalName.Equals(sInternalField, StringComparison.OrdinalIgnoreCase) && sPF2.iVisible.Equals(SystemRule.TRUE_GUID))
                            {
                                bHasPSRender = true;
                                break;
                            }
                        }
                    }
                    else if (oRenderType == RenderType.Form)
                    {
                        //Search in Display Forms
                        if (!CHelper.IsNull(sPF2.idDisplayForm))
                        {
                            bHasPSRender = CheckInternalInDisplayForm(Convert.ToInt32(sPF2.idDisplayForm), sInternalField);
                        }

                        if (bHasPSRender)
                        {
                            break;
                        }
                    }
                }
            }
            return bHasPSRender;
        }

        /// <summary>
        /// Same search as CheckCaseStateRender but for USERS. At top level a USERS render counts
        /// whether or not it is visible; inside display forms, CheckInternalInDisplayForm also
        /// requires it to be visible.
        /// </summary>
        private void CheckOrAddUsersRender()
        {
            bool bHasUsersRender = false;
            var dtRender = dsCase.Tables["PD"];

            foreach (DataRow drPD in dtRender.Rows)
            {
                var sPF = FillPropertyVars(drPD, false, true, "");
                var oRenderType = (RenderType)sPF.iType;

                if (oRenderType == RenderType.QueryCaseState)
                {
                    // Search field
                    if (sPF.RenderEx.Contains("InternalName"))
                    {
                        if (sPF.RenderEx["InternalName"].ToString().Equals("USERS", StringComparison.OrdinalIgnoreCase))
                        {
                            bHasUsersRender = true;
                            break;
                        }
                    }
                }
                else if (oRenderType == RenderType.Form)
                {
                    //Search in Display Forms
                    if (!CHelper.IsNull(sPF.idDisplayForm))
                    {
                        bHasUsersRender = CheckInternalInDisplayForm(Convert.ToInt32(sPF.idDisplayForm), "USERS");
                    }

                    if (bHasUsersRender)
                    {
                        break;
                    }
                }
            }

            if (!bHasUsersRender)
            {
                // Appends a default "Users" case-state row with the same layout settings as the
                // default process-state row.
                var row1 = dtRender.NewRow();
                row1["idRender"] = 0;
                row1["idForm"] = m_idQueryForm;
                row1["rdrDisplayName"] = "Users";
                row1["rdrDisplayOrder"] = -1;
                row1["rdrType"] = (int)RenderType.QueryCaseState;
                row1["guidRdrEditable"] = SystemRule.TRUE_GUID;
                row1["guidRdrVisible"] = SystemRule.TRUE_GUID;
                row1["guidRdrRequired"] = SystemRule.FALSE_GUID;
                row1["rdrTypeDisplayField"] = 1;
                row1["rdrLineBreak"] = 1;
                row1["rdrValueAlign"] = 1;
                row1["rdrLabelAlign"] = 1;
                row1["rdrXML"] = "<RENDER><InternalName>USERS</InternalName></RENDER>";
                dtRender.Rows.Add(row1);

            }
        }

        /// <summary>
        /// Wraps every script collected in m_arrsRenderCommandScripts into one
        /// BAExecuteBehavioursAndActions function, in the collection's value order. When the
        /// collection is empty, the function is still written, with an empty body.
        /// </summary>
        private void AppendExecuteBehavioursAndActions()
        {
            H.W("function BAExecuteBehavioursAndActions() { \r");
            foreach (string sScript in m_arrsRenderCommandScripts.Values)
            {
                H.W(sScript);
            }
            H.W("}\r");
        }
    }
}
