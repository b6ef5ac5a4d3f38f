/*
 * Runs a search dialog over one entity. Each request takes the entity id, a search attribute and
 * search text, builds or loads a search form definition, and writes that form with hidden fields,
 * buttons and client validation script. Once a search has run, it also draws a results grid whose
 * first column links back with a SelectedInstance key. When that key comes back,
 * ProcessSelectedInstance turns it into a surrogate key, hands a caption and value to the parent
 * window and closes the dialog, which ends the request. CalculateResults builds an entity query
 * from the form's fields and posted values, and its table is cached under the random "Opened"
 * number, so later save posts of the same dialog reuse it. GetCaseDataSet builds the form
 * definition once and keeps it in dsCase, where the renderers, the query builder and the grid all
 * read it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.UtilCommon.Security.RandomGenerator;
using N2 = Aspose.Cells;
using PrireNor.Log.Extended;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Render.Util;
using PrireNor.BL;
using Prirenor.DA;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Cache;
using PrireNor.WFES.Query;
using BBusinessEntities = Prirenor.BusinessEntities;
using BBusinessEntitiesForms = Prirenor.BusinessEntities.Forms;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Render
{
    /// <summary>
    /// Search dialog form built on CMagicForm. The link, letter, upload, join, nested-form and
    /// balloon render hooks are overridden empty, so the dialog shows only plain inputs, hidden
    /// fields, buttons and the results grid.
    /// </summary>
    public class CJSDialogMagicForm : CMagicForm, IMagicForm
    {
        /// <summary>
        /// Id of the entity being searched, taken from "idEnt"; it is written back as a hidden
        /// field and used in the CreateNew URL.
        /// </summary>
        protected int m_idEnt;
        /// <summary>
        /// Rows from the last search or from the cache; while null, no results grid is drawn.
        /// </summary>
        protected DataTable dtResults;
        /// <summary>
        /// Attribute name that is pre-filled from sSearchCriteria on first open and whose value
        /// becomes the caption sent back on selection.
        /// </summary>
        protected String sSearchAttrib;
        /// <summary>
        /// Search text after URL decoding and optional left padding; it only pre-fills a field on
        /// the first open.
        /// </summary>
        protected String sSearchCriteria;
        /// <summary>
        /// True when no hidden "Opened" value was posted, i.e. on the dialog's first render.
        /// </summary>
        protected bool bFirstTime;
        /// <summary>
        /// Random number assigned on the first render and posted back afterwards; it is the key of
        /// this dialog's cached results under "JSD".
        /// </summary>
        protected int iOpenedNumber;
        /// <summary>
        /// Entity used for metadata lookups; PrivateProcessForm sets it to the same object as
        /// oEntity.
        /// </summary>
        protected CEntity oEntJsDialog;
        /// <summary>
        /// Selects the form definition in GetCaseDataSet: positive loads that form, zero builds one
        /// field for sSearchAttrib, negative builds one field per entity attribute.
        /// </summary>
        protected int idJoinSearchForm;
        protected string sJSDFilter;
        /// <summary>
        /// Set by GetAttValue when the search text was actually placed in a field; it gates the
        /// automatic search click on first open.
        /// </summary>
        private bool bSearchAttributeFound;
        protected string sTabName;
        /// <summary>
        /// Name of the hidden field that the client script fills from the caller's window parameter
        /// and that CalculateResults turns into an extra where clause.
        /// </summary>
        protected const string sJSDFilterFieldName = "BA_JSDFilter";
        /// <summary>
        /// When true after ProcessButton, PrivateProcessForm returns before writing any form
        /// output.
        /// </summary>
        protected bool closingWindow = false;
        /// <summary>
        /// Flag to control the new button is showed or not
        /// </summary>
        protected bool m_bShowNewButton;

        /// <summary>
        /// Use this variable to record the form that will be opened on add new.
        /// </summary>
        protected int m_IdAddForm;

        /// <summary>
        /// Chooses a render type from a data type when the attribute has no display type of its
        /// own. Numeric, money, text and unrecognised types become JoinSearchDialog whenever
        /// idEntRelated is positive. For example, Int with idEntRelated 5 gives JoinSearchDialog,
        /// and Int with 0 gives Numeric. Booleans always give Check and date types always give
        /// Date.
        /// </summary>
        public static BBusinessEntitiesForms.RenderType MapRenderType(EDataType dataType, int idEntRelated)
        {
            switch (dataType)
            {
                case EDataType.BigInt:
                case EDataType.Int:
                case EDataType.SmallInt:
                case EDataType.TinyInt:
                case EDataType.Decimal:
                case EDataType.Numeric:
                case EDataType.Float:
                case EDataType.Real:
                    if (idEntRelated > 0)
                    {
                        return BBusinessEntitiesForms.RenderType.JoinSearchDialog;
                    }
                    return BBusinessEntitiesForms.RenderType.Numeric;
                case EDataType.Boolean:
                    return BBusinessEntitiesForms.RenderType.Check;
                case EDataType.Money:
                    if (idEntRelated > 0)
                    {
                        return BBusinessEntitiesForms.RenderType.JoinSearchDialog;
                    }
                    return BBusinessEntitiesForms.RenderType.Money;
                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    return BBusinessEntitiesForms.RenderType.Date;
                case EDataType.Char:
                case EDataType.VarChar:
                case EDataType.Text:
                case EDataType.NChar:
                case EDataType.NVarChar:
                case EDataType.NText:
                    if (idEntRelated > 0)
                    {
                        return BBusinessEntitiesForms.RenderType.JoinSearchDialog;
                    }
                    return BBusinessEntitiesForms.RenderType.Text;
                // Binary types ignore idEntRelated and always render as text.
                case EDataType.Binary:
                case EDataType.VarBinary:
                case EDataType.Image:
                    return BBusinessEntitiesForms.RenderType.Text;
                default:
                    if (idEntRelated > 0)
                    {
                        return BBusinessEntitiesForms.RenderType.JoinSearchDialog;
                    }
                    return BBusinessEntitiesForms.RenderType.Text;
            }
        }

        /// <summary>
        /// Query parameters parsed from the hidden URL on a save post; DrawResultsGrid takes the
        /// page from "pag" and the sort from "orden".
        /// </summary>
        protected Hashtable htParams = new Hashtable();
        /// <summary>
        /// Label of the select link and of the grid's select column.
        /// </summary>
        protected string sSelectLabel = string.Empty;
        /// <summary>
        /// URL-encoded caption that is appended to the CreateNew window URL.
        /// </summary>
        protected string m_sNewFormCaption = string.Empty;

        /// <summary>
        /// Resource strings are loaded here, so the tab name and select label exist before any
        /// rendering.
        /// </summary>
        public CJSDialogMagicForm(ISite PageContext)
            : base(PageContext)
        {
            this.sTabName = CResourceManager.RM.GetString("JoinSearchTabName");
            sSelectLabel = CResourceManager.RM.GetString("LnkSelect");
        }
        /// <summary>
        /// The operation cache is registered before any work and removed in the finally block, even
        /// when processing throws.
        /// </summary>
        public override void ProcessForm()
        {
            try
            {
                // Create the cache
                CCacheManager.RegisterOperationCache();

                PrivateProcessForm();

                // Reached after normal completion, including the early returns inside
                // PrivateProcessForm, but skipped when an exception escapes.
                CEntityManager.CommitExternalTransactions();
            }
            finally
            {
                // Dispose the cache
                CCacheManager.UnregisterOperationCache();
            }
        }
        protected override void Header()
        {
            // bVerified starts false, so TestVerifiedForm rejects any submit that does not go
            // through the VerifyForm script.
            this.H.W("\r\r<script language=\"JavaScript\">\r");
            this.H.W("var bVerified = false;\r");
            this.H.W("function TestVerifiedForm() { \r");
            this.H.W("    return bVerified;\r");
            this.H.W("}\r");
            this.H.W("</script>\r");
            this.H.W("<form action=\"" + this.sPagUp + "\" method=\"post\" NAME=\"frm\" onSubmit=\"return TestVerifiedForm()\"><table border=\"0\" width=\"100%\" cellspacing=\"2\" cellpadding=\"2\">\r");
        }

        /// <summary>
        /// Drives one request: read parameters, handle a returned selection, run the pressed
        /// button, then write form, buttons, scripts and footer, and finally the grid. The order
        /// matters, because later steps read fields set by earlier ones.
        /// </summary>
        protected virtual void PrivateProcessForm()
        {
            // The pressed button name is captured first; a selection that is not handled can
            // replace it with the search button.
            string sButton = A.ReadQFString(MagicFormDefs.pfxHidden + "Button");
            // Process info is loaded only when none is set yet and a positive case id was posted.
            if (this.m_pInfo == null && A.ReadQFInt("idCase") > 0)
            {
                int idCase = A.ReadQFInt("idCase");
                this.m_pInfo = this.m_oItem.GetProcessInfo(this.m_oUser, idCase);
            }
            this.m_idEnt = A.ReadQFInt("idEnt");
            this.sSearchAttrib = A.ReadQFString("sSearchAttrib");
            this.sSearchCriteria = HttpUtility.UrlDecode(A.ReadQFString("sSearch"));

            // Optional left padding of the search text. For example, PadLength 6 and PadChar "0"
            // turn "42" into "000042". A missing or empty PadChar pads with spaces, and text
            // already at or above the length is left unchanged.
            int iPadLength = A.ReadQFInt("PadLength", 0);
            char iPadChar = A.ReadQFString("PadChar", "") == "" ? ' ' : A.ReadQFString("PadChar", "")[0];
            if (iPadLength > 0)
            {
                this.sSearchCriteria = this.sSearchCriteria.PadLeft(iPadLength, iPadChar);
            }

            // An empty hidden "Opened" value marks the first render of the dialog.
            this.bFirstTime = A.ReadQFString(MagicFormDefs.pfxHidden + "Opened") == String.Empty ? true : false;
            this.idJoinSearchForm = A.ReadQFInt("idJoinSearchForm");
            object oSelectedInstanceKey = A.ReadQFString("SelectedInstance");

            // Search Join in report forms
            if (!bFirstTime)
            {
                // On postbacks the number created on the first render is restored, so the results
                // cache key stays the same.
                iOpenedNumber = A.ReadQFInt(MagicFormDefs.pfxHidden + "Opened");
            }

            // A SelectedInstance value comes from the select link in the grid. The shown
            // ProcessSelectedInstance only returns true, so the request ends there; an override
            // returning false falls through to a new search.
            if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(oSelectedInstanceKey))
            {
                if (ProcessSelectedInstance(oSelectedInstanceKey))
                {
                    return;
                }
                else
                {
                    sButton = sBtnSearch;
                }
            }

            // The entity is loaded only after selection handling, because a handled selection
            // never needs it here.
            this.oEntity = CEntityManager.GetEntity(this.m_idEnt);
            this.oEntJsDialog = this.oEntity;

            // Only the save and search buttons fill dtResults; any other value leaves it null.
            this.ProcessButton(sButton, null, 0);

            if (this.closingWindow)
            {
                return;
            }

            // The entity's table is added as "CASE" to the form dataset; GetCaseDataSet builds
            // that dataset now if CalculateResults has not already done so.
            this.oEntity.FillSchema = false;
            DataTable dtCase = this.oEntity.GetDataTable();
            dtCase.TableName = "CASE";
            this.GetCaseDataSet().Tables.Add(dtCase);
            this.Header();
            this.RenderForm();

            // These values are set before Buttons and VerifyForm because RenderButtons reads
            // m_bShowNewButton and the CreateNew script reads m_IdAddForm and the caption.
            this.m_bShowNewButton = A.ReadQFInt("AllowNew", 0) == 1;
            this.m_IdAddForm = A.ReadQFInt("AllowNewForm", 0);
            this.m_sNewFormCaption = HttpUtility.UrlEncode(A.ReadQFString("Caption", ""));
            this.Buttons(true);

            this.UserScript();
            this.VerifyForm();
            this.Footer();

            // On first open, when search text and attribute were given and the text was placed in
            // a field, the written script clicks Search so results appear without user action.
            if (sSearchCriteria.Length > 0 && sSearchAttrib.Length > 0 && bFirstTime && this.bSearchAttributeFound)
            {
                this.H.W("<SCRIPT language=javascript>GetObject(\"btnSearch\").onclick();</SCRIPT>");
            }

            // The grid is written after the footer, and only when a search or save produced
            // results.
            if (this.dtResults != null)
            {
                DrawResultsGrid(this.dsCase);
            }
        }
        /// <summary>
        /// Every field is made optional. Auxiliary fields go to render group 2, and all other
        /// fields go to group 1, where non-editable ones render as labels. All fields are put in
        /// tab 1, the only tab GetPropertyTab defines. The render row drPD is modified in place.
        /// </summary>
        public override SPropertyForm FillPropertyVars(DataRow drPD, bool isInGrid, bool bEditable, string sEntityContext)
        {
            SPropertyForm sPF = base.FillPropertyVars(drPD, isInGrid, bEditable, sEntityContext);

            sPF.iRequired = SystemRule.FALSE_GUID;
            if (IsAuxiliarField(sPF.sName))
            {
                drPD["IdRenderGroup"] = 2;
            }
            else
            {
                sPF.iType = sPF.isEditable ? sPF.iType : (int)BBusinessEntitiesForms.RenderType.Label;
                drPD["IdRenderGroup"] = 1;
            }

            drPD["IdRenderTab"] = 1;
            return sPF;
        }
        /// <summary>
        /// Group "2", which holds the auxiliary fields, is headed by the selection header. Other
        /// groups are headed by the localized entity display name, with the entity's DisplayName as
        /// the fallback.
        /// </summary>
        public override String GetItemSeparator(String sTagContent, string sCaption)
        {
            String sSepText;
            if (sTagContent == "2")
            {
                sSepText = CResourceManager.RM.GetString("SimpleList_Selection_Header");
            }
            else
            {
                sSepText = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    eMetadataType.ENTITY,
                    "entDisplayName",
                    this.oEntJsDialog.Id,
                    this.oEntJsDialog.DisplayName);
            }

            return base.GetItemSeparator(sTagContent, sSepText);
        }
        /// <summary>
        /// A null value is written as an empty value attribute, with the property-change control
        /// script appended.
        /// </summary>
        protected override void dHidden(SPropertyForm sPF, object oValue)
        {
            this.H.W("<input Type=hidden name=\"" + sPF.sNamePrefix + sPF.sName + "\" Value=\"" + (!IsNull(oValue) ? oValue.ToString() : "") + "\"" + this.GetJSPropChangeCtrl(sPF) + ">");
        }
        /// <summary>
        /// Like most overrides from here down to RenderForm, this one only forwards to the base
        /// class.
        /// </summary>
        public override void RenderPropertyDesc(DataTable dtPD, bool bEditable, String sEntityContext)
        {
            base.RenderPropertyDesc(dtPD, bEditable, sEntityContext);
        }
        /// <summary>
        /// The explicit interface member routes to the base class's parameterless
        /// RenderPropertyDesc.
        /// </summary>
        void IMagicForm.RenderPropertyDesc()
        {
            base.RenderPropertyDesc();
        }
        public override void ProcessForm(bool bDefaultForm)
        {
            base.ProcessForm(bDefaultForm);
        }
        public override void dText(object sDisplay, object sName, object sValue, object iLong, object sDesc, object sNamePrefix)
        {
            base.dText(sDisplay, sName, sValue, iLong, sDesc, sNamePrefix);
        }
        public override void dText(object sDisplay, object sName, object sValue, object iLong, object sDesc)
        {
            base.dText(sDisplay, sName, sValue, iLong, sDesc);
        }
        public override void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext, EProcessType processTypes)
        {
            base.dCategoryInternal(idApplication, bRedirectOnSingleCat, PageContext, processTypes);
        }
        public override void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext)
        {
            base.dCategoryInternal(idApplication, bRedirectOnSingleCat, PageContext);
        }
        public override void dApplicationInternal(int idOrg, ISite PageContext)
        {
            base.dApplicationInternal(idOrg, PageContext);
        }
        public override void dDateTime(object sDisplay, object sName, object sValue, bool bHour)
        {
            base.dDateTime(sDisplay, sName, sValue, bHour);
        }
        public override void AppendVerifyScript(ref SPropertyForm sPF)
        {
            base.AppendVerifyScript(ref sPF);
        }
        public override string RequiredJS(SPropertyForm sPF)
        {
            return base.RequiredJS(sPF);
        }
        public override void dMoney(object sDisplay, object sName, object sValue)
        {
            base.dMoney(sDisplay, sName, sName);
        }
        /// <summary>
        /// Edit rendering is sent to the base's plain RenderPropertyDesc, so the dialog draws
        /// properties the same way in both cases.
        /// </summary>
        public override void RenderPropertyDescEdit(DataTable dtPD, bool bEditable, String sEntityContext)
        {
            base.RenderPropertyDesc(dtPD, bEditable, sEntityContext);
        }
        public override void dNumeric(object sDisplay, object sName, object sValue, object sNamePrefix)
        {
            base.dNumeric(sDisplay, sName, sValue, sNamePrefix);
        }
        public override void dNumeric(object sDisplay, object sName, object sValue)
        {
            base.dNumeric(sDisplay, sName, sValue);
        }
        protected override void dNumeric(ref SPropertyForm sPF)
        {
            base.dNumeric(ref sPF);
        }
        public override void RenderForm()
        {
            base.RenderForm();
        }

        /// <summary>
        /// This override and the empty ones after it make links, letters, uploads, join grids, join
        /// search controls, internal fields, nested forms and balloons render nothing in this
        /// dialog.
        /// </summary>
        protected override void dLink(SPropertyForm sPF, String sEntityContext)
        {
        }
        protected override void dLetter(SPropertyForm sPF, int idAttrib, String sEntityContext)
        {
        }
        protected override void dLetter(SPropertyForm sPF, int idAttrib, String sEntityContext, bool bLetterEditable)
        {
        }
        protected override void dUpload(SPropertyForm sPF)
        {
        }
        protected override void dJoinGrid(SPropertyForm sPF, String sEntityContext)
        {
        }
        protected override void dJoinSearchText(SPropertyForm sPF)
        {
        }
        protected override void dJoinSearchDialog(SPropertyForm sPF)
        {
        }
        protected override void dJoinSearchNumber(SPropertyForm sPF)
        {
        }
        protected override void dInternalField(ref SPropertyForm sPF, DataRow drPD, DataRow drItem, DataColumn dcItem, object oItemVal)
        {
        }
        protected override void dNestedForm(SPropertyForm sPF, String sEntityContext)
        {
        }
        protected override void Ballon(String sBallonTitle, String sBallonText)
        {
        }
        /// <summary>
        /// No help control script is attached to any field.
        /// </summary>
        protected override string GetJSHelpCtrl(SPropertyForm sPF)
        {
            return string.Empty;
        }
        /// <summary>
        /// Hook for derived classes; returning null makes GetAttValue fall back to the field's
        /// default value.
        /// </summary>
        protected virtual object GetAuxiliarFieldValue(string sValue)
        {
            return null;
        }
        /// <summary>
        /// Ids and values are resolved the same way, both through GetAttValue.
        /// </summary>
        protected override object GetAttId(ref SPropertyForm sPF)
        {
            bool bValueFromRenderDefault = false;
            return GetAttId(ref sPF, ref bValueFromRenderDefault);
        }

        protected override object GetAttId(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;
            return GetAttValue(ref sPF, ref bValueFromRenderDefault);
        }

        protected override object GetAttValue(ref SPropertyForm sPF)
        {
            bool bValueFromRenderDefault = false;
            return GetAttValue(ref sPF, ref bValueFromRenderDefault);
        }

        /// <summary>
        /// Picks a field value in this order: the posted value formatted by its attribute type,
        /// then the search text for the search attribute on first open, then the auxiliary hook. If
        /// all are null, the default value is used. For example, with sSearchAttrib "Name", first
        /// open, sSearch "Ann" and nothing posted, the result is "Ann" and bSearchAttributeFound
        /// becomes true.
        /// </summary>
        protected override object GetAttValue(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;
            object oItemValOut = null;
            // Fields with no positive attribute id skip straight to the default value.
            if (sPF.idAttrib > 0)
            {
                if (!IsAuxiliarField(sPF.sName))
                {
                    // Get values from headers...
                    if (this.A.ReadQFString(sPF.sNamePrefix + sPF.sName).Length > 0)
                    {
                        oItemValOut = this.FormatValue(A.ReadQFString(sPF.sNamePrefix + sPF.sName), this.GetAttType(sPF.sNamePrefix + sPF.sName));
                    }
                    else if (this.sSearchCriteria.Length > 0 && this.sSearchAttrib.Length > 0 && this.bFirstTime && sPF.sNamePrefix + sPF.sName == this.sSearchAttrib)
                    {
                        // This branch is reached only when the prefix plus field name equals
                        // sSearchAttrib exactly.
                        oItemValOut = this.sSearchCriteria;
                        this.bSearchAttributeFound = true;
                    }
                }
                else
                {
                    oItemValOut = this.GetAuxiliarFieldValue(sPF.sName);
                }
            }
            if (IsNull(oItemValOut))
            {
                try
                {
                    oItemValOut = GetDefaultValue(ref sPF);
                    // The flag is raised only when the default produced a non-null value.
                    if (oItemValOut != null)
                        bValueFromRenderDefault = true;
                }
                catch
                {
                    // Any failure while computing the default yields DBNull instead of an
                    // exception.
                    oItemValOut = DBNull.Value;
                }
            }
            return oItemValOut;
        }

        protected override void PreRenderField(ref SPropertyForm sPF, ref object oItemVal, String sEntityContext)
        {
            // Auxiliary fields get their value from the hook and are not given a max length.
            if (IsAuxiliarField(sPF.sName))
            {
                oItemVal = GetAuxiliarFieldValue(sPF.sName);
                return;
            }
            // Letter, link and EXCEL renders and unnamed fields keep their max length; all others
            // get it from the attribute path built from sXpathPrefix, prefix and name.
            if (sPF.sName.Length > 0 && sPF.iType != (int)BBusinessEntitiesForms.RenderType.Letter && sPF.iType != (int)BBusinessEntitiesForms.RenderType.Link && sPF.iType != (int)BBusinessEntitiesForms.RenderType.EXCEL)
            {
                sPF.iMaxLength = this.GetAttMaxLength(this.sXpathPrefix + sPF.sNamePrefix + sPF.sName);
            }
        }
        protected override ArrayList GetPropertyTab(DataTable dtPD)
        {
            // Defines a single tab with display order "1", matching the IdRenderTab of 1 that
            // FillPropertyVars sets.
            return new ArrayList() { new PropertyTab() { srdrTabDisplayName = this.sTabName, srdrTabDisplayOrder = "1" } };
        }
        /// <summary>
        /// Hook for derived classes to add hidden fields; it runs after the standard ones and
        /// before "Opened".
        /// </summary>
        protected virtual void AdditionalHiddenFields(bool bDefaultForm)
        {
        }

        /// <summary>
        /// Writes the hidden fields the client script and the next post rely on: Button is filled
        /// by VerifyForm, URL and Focus by BASubmitOnChance, and the filter field from the caller's
        /// window parameter.
        /// </summary>
        protected override void Buttons (bool bDefaultForm)
        {
           this.H.W ("<tr><td colspan=\"2\">");
     
		   this.dHidden ("idEnt", this.m_idEnt);
           this.dHidden ("Button", "");
           this.dHidden ("URL", "");
           this.dHidden ("Focus", "");
           this.dHidden ("ReturnURL", this.m_PageContext.Server.UrlEncode(this.ReturnURL));
		   this.dHidden (sJSDFilterFieldName, "");
           this.AdditionalHiddenFields(bDefaultForm);

           // A new random number is drawn only on the first render; later posts carry the first
           // one back, so each open dialog keeps its own cache entry.
           if (this.bFirstTime)
			{
			   this.iOpenedNumber = RandomGeneratorUtil.getRandomValue();
		 	}
           //IE9 auto tab workaround - autofill of a text field will get the first available text field
           this.H.W("<input name=\"h_BADummyToPreventFormSubmit\" type=\"text\" tabindex=\"-1\" style=\"width: 0px;height: 0px;border: none\">");

           // Written after the possible regeneration, so the value posted back is the one used as
           // the cache key.
           this.dHidden ("Opened", this.iOpenedNumber);
           
           RenderButtons();

           this.H.W ("");
        }

        /// <summary>
        /// Back calls closeWindow, Search runs VerifyForm, and New appears only when AllowNew was
        /// 1.
        /// </summary>
        protected virtual void RenderButtons()
        {
            this.H.W("<table  cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
            this.H.W("<tr>");
            this.H.WPButtonCell ("button", "btnBack", this.m_PageContext.Server.HtmlEncode(this.sBtnBack), "", "sbttn", "onclick='closeWindow();'");
            this.H.WPButtonCell ("button", "btnSearch", this.m_PageContext.Server.HtmlEncode(this.sBtnSearch), "", "sbttn", "onclick='VerifyForm(this);'");

            if (m_bShowNewButton)
                this.H.WPButtonCell("button", "btnNew", CResourceManager.RM.GetString("TitleNew"), "", "sbttn", "onclick='CreateNew();'");

            this.H.W("</tr></table>");
        }
        
        /// <summary>
        /// Only the save and search button names are handled. Save reuses cached results and search
        /// always queries again.
        /// </summary>
        protected override void ProcessButton (string sButton, Hashtable htItem, int idTask)
        {
			if ( sButton == sBtnSave )
			{
				// A save post may carry the grid's URL. For example, "...?pag=2&orden=5" gives
				// htParams pag=2 and orden=5, and a repeated key overwrites the earlier one.
				// "noredirect", set by BASubmitOnChance, skips parsing.
				string sReturnUrl = A.ReadQFString(MagicFormDefs.pfxHidden + "URL");
				if ( sReturnUrl.Length > 0 && sReturnUrl != "noredirect" )
				{
					string sQryParams = sReturnUrl.Split('?')[1];
					string[] sParams = sQryParams.Split('&');
					foreach ( string sPair in sParams )
					{
						string sKey = sPair.Split('=')[0];
						string sValue = sPair.Split('=')[1];
						if ( this.htParams.Contains ( sKey ) )
						{
							this.htParams [ sKey ] = sValue;
						}
						else
						{
							this.htParams.Add ( sKey, sValue );
						}
					}
				}
                // The cached table for this dialog's number is used if present. Otherwise it is
                // calculated and added without a time span or priority.
                this.dtResults = (DataTable)CCacheManager.GlobalCache.GetData("JSD", iOpenedNumber.ToString());
                if (dtResults == null)
                {
                    this.dtResults = this.CalculateResults();
                    CCacheManager.GlobalCache.Add("JSD", iOpenedNumber.ToString(), this.dtResults);
                }
			}
			else if ( sButton == sBtnSearch )
			{
				// Search always recalculates, removes any earlier entry for this dialog's number,
				// then stores the new table with a three-minute time span and low priority.
				this.dtResults = this.CalculateResults();
                CCacheManager.GlobalCache.Remove("JSD", iOpenedNumber.ToString());
                CCacheManager.GlobalCache.Add("JSD", iOpenedNumber.ToString(), this.dtResults, new TimeSpan(0, 3, 0), CacheItemPriority.Low);
			}
        }

        /// <summary>
        /// Writes the client script that validates and submits the form, closes the window, handles
        /// change-submits and opens the new-entity window.
        /// </summary>
        protected override void VerifyForm()
        {
            this.H.W("\r\r<script language=\"JavaScript\" src=\"../../js/BusinessKeys.js\"></script>\r");

            this.H.W("\r\r<script language=\"JavaScript\">\r");
            // The caller's filter from parent.parent.BAWindowParam[1] is copied into the hidden
            // filter field, which is how CalculateResults receives it.
            this.H.W("SetValue(\"" + MagicFormDefs.pfxHidden + sJSDFilterFieldName + "\", parent.parent.BAWindowParam[1]);\r"); 

            // dtCreacion is defined only when the form has a CreationDate hidden field.
            this.H.W("var dtToday = new Date(); " +
                "if (document.frm." + MagicFormDefs.pfxHidden + "CreationDate) { " +
                    "var dtCreacion = new Date(GetValue(\"" + MagicFormDefs.pfxHidden + "CreationDate\")); " +
                "}var bOnSubmit = false;\r");
            this.H.W("function VerifyForm(sBtn) { \r");

            // bOnSubmit blocks a second submit while one is in progress, showing the please-wait
            // message instead.
            this.H.W("\tif (bOnSubmit) { alert(\"" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "\"); return false; } bValidar = false;\r");

			this.H.W("\tvar bFilled = false;\r\n");
			this.H.W("\tvar i;\r\n");
			// The loop looks for at least one filled search field and stops at the first one it
			// finds.
			this.H.W("\tfor( i = 0; document.frm[i] != null; i++ )\r\n");
			this.H.W("\t{\r\n");
			this.H.W("\t\tvar obj = document.frm[i]\r\n");
			this.H.W("\t\tif(obj.name != null)\r\n");
			this.H.W("\t\t{\r\n");
			// Names starting with "h_" or "btn" are ignored, which also excludes the zero-size
			// dummy text input.
			this.H.W("\t\t\tif (obj.name.substr(0, 2) != 'h_' && obj.name.substr(0, 3) != 'btn')\r\n");
			this.H.W("\t\t\t{\r\n");
			// A radio button counts only when it is checked; any other element counts when its
			// value is not empty.
			this.H.W("\t\t\t\tif (obj.type && obj.type == 'radio') {\r\n");
			this.H.W("\t\t\t\t    if (obj.checked == true) {\r\n");
			this.H.W("\t\t\t\t\t    bFilled = true;\r\n");
			this.H.W("\t\t\t\t\t    break;\r\n");
			this.H.W("\t\t\t\t    }\r\n");
			this.H.W("\t\t\t\t} else if (obj.value != '') {\r\n");
			this.H.W("\t\t\t\t\tbFilled = true;\r\n");
			this.H.W("\t\t\t\t\tbreak;\r\n");
			this.H.W("\t\t\t\t}\r\n");
			this.H.W("\t\t\t}\r\n");
			this.H.W("\t\t}\r\n");
			this.H.W("\t}\r\n");
			// With no field filled, the validation message is shown and nothing is submitted.
			this.H.W("\tif (!bFilled)\r\n");
			this.H.W("\t{\r\n");
			this.H.W("\t\talert(\"" + CResourceManager.RM.GetString("JoinSearchValidation") + "\");\r\n");
			this.H.W("\t\treturn false;\r\n");
			this.H.W("\t}\r\n");
            
        
            // The clicked button's value goes into the hidden Button field; confirmation is
            // considered only for the submit button.
            this.H.W("\tif (sBtn!=null && document.frm." + MagicFormDefs.pfxHidden + "Button) { SetValue(\"" + MagicFormDefs.pfxHidden + "Button\", sBtn.value); if (GetValue(\"" + MagicFormDefs.pfxHidden + "Button\") == \"" + this.sBtnSubmit + "\") bValidar = true; } \r");
            // The confirm prompt is written only when bPromptUserConfirmation is set, and it
            // applies only when bValidar was raised.
            if (this.bPromptUserConfirmation)
            {
                this.H.W("\tif (bValidar && !confirm(\"" + CResourceManager.RM.GetString("ConfirmMessage").Replace("\n", "\\n") + "\")) { return false; }\r");
            }
            // Raising bVerified lets TestVerifiedForm accept the submission.
            this.H.W("\tbOnSubmit = true; bVerified = true; document.frm.submit(); document.body.style.cursor=\"wait\"; return true;\r");
            this.H.W("}\r");
            this.H.W("function BAExecuteBehavioursAndActions() { } \r"); //Just for engine compatibility
            this.H.W("function closeWindow(){\n" +
					"\tparent.parent.CloseCurrentWindow(null);\n" +
					"}\n");
            // A field change posts as a save with URL "noredirect" and the changed render as
            // focus. The server then takes the save branch and reuses the cached results. Passing
            // null skips the button copy in VerifyForm.
            this.H.W("function BASubmitOnChance(idRender) { \r");
			this.H.W("\tSetValue(\"" + MagicFormDefs.pfxHidden + "URL\", \"noredirect\"); SetValue(\"" + MagicFormDefs.pfxHidden + "Focus\", idRender); SetValue(\"" + MagicFormDefs.pfxHidden + "Button\", \"" + this.sBtnSave + "\"); VerifyForm(null);\r");
			this.H.W("}\r");

            // Take the form id that will launch on new
            if (m_IdAddForm <= 0)
            {
                // When no positive AllowNewForm was posted, the add-form guid from the entity
                // metadata is mapped to a form id.
                System.Guid guidForm = GetEntityMetaData(m_idEnt).IdAddForm;
                m_IdAddForm = Prirenor.DataServices.DataContext.Forms.TryGetIdFormFromGuid(guidForm);
            }

            // The new-entity URL carries the entity id, surrogate key -1, Action=New,
            // referer=joinsearch, the encoded search attribute, the add form id and the caption.
            this.H.W("function CreateNew(){\r");
            this.H.W("\tDisplayNewEntityWindow('../Admin/Entity.aspx?idEntity=" + this.m_idEnt + "&idSurrogateKey=-1&Action=New&referer=joinsearch&sSearchAttrib=" + HttpUtility.UrlEncode(this.sSearchAttrib) + "&idForm=" + this.m_IdAddForm + "&Caption=" + this.m_sNewFormCaption + "');\r");
            this.H.W("\tToggleMainWindow();\r");
            this.H.W("}\r");
            this.H.W("</script>\r");
        }

        /// <summary>
        /// The metadata returned for the id is cast to CEntityMD.
        /// </summary>
        private CEntityMD GetEntityMetaData(int idEntity)
        {
            return (CEntityMD)CEntityManagerMD.GetEntityMD(idEntity);
        }

        /// <summary>
        /// Grid hook for two kinds of cells: the select column, created with ID -4 in
        /// DrawResultsGrid, and columns whose attribute points to a related entity.
        /// </summary>
        public override void FieldRenderGrid(object sender, CFieldRenderHookArgs e)
        {
            if (e.GridColumn != null && e.GridColumn.ID == -4)
            {
                // Check if entity is literally in a request from entity/root
                string sId;
                // For entities that are not of the internal source type, the key is the surrogate
                // key column when the table has one, else the "id" column that CalculateResults
                // always requests.
                if (oEntJsDialog.SourceType != EntitySourceType.PrireNorInternal)
                {
                    sId = e.drData.DataView.Table.Columns.Contains(this.oEntJsDialog.SurrogateKey) ? e.drData[this.oEntJsDialog.SurrogateKey].ToString() : e.drData["id"].ToString();
                }
                else
                {
                    // For internal entities the key is a JSON object of the business-key values,
                    // or of the surrogate key when there are no business keys.
                    // ProcessSelectedInstance recognises this form by its leading "{".
                    JSONObject btnActions = new JSONObject();
                    if (oEntJsDialog.BizKeyAttributes.Length > 0)
                    {
                        foreach (CAttribute tmpAtt in oEntJsDialog.BizKeyAttributes)
                        {
                            btnActions.put(tmpAtt.Name, e.drData[tmpAtt.Name]);
                        }
                    }
                    else
                    {
                        btnActions.put(oEntJsDialog.SurrogateKey, e.drData[oEntJsDialog.SurrogateKey]);
                    }
                    
                    sId = btnActions.ToString();
                    // The JSON text is URI-escaped so it can be appended to the link's query
                    // string.
                    sId = Uri.EscapeUriString(sId);
                }

                // "?" or "&" is chosen by whether the current URL already has a query string.
                string sSelected = this.m_PageContext.URL.IndexOf('?') == -1 ? "?SelectedInstance=" + sId : "&SelectedInstance=" + sId;
                // The link target is the current URL cut to start at the last occurrence of the
                // application path, compared case-insensitively.
                int index = this.m_PageContext.URL.ToLower().LastIndexOf(this.m_PageContext.Request.ApplicationPath.ToLower() + "/");
                string returnUrl = this.m_PageContext.URL.Substring(index);
                this.H.A(returnUrl, "", "", "", sSelected, this.sSelectLabel);

                // Marking the field as rendered stops the grid from writing its own cell content.
                e.bFieldRendered = true;
            }
            else
            {
                // For other columns, the UserData set by DrawResultsGrid carries the attribute and
                // render row; only attributes with a related entity are handled here.
                object oUserData = e.GridColumn != null ? e.GridColumn.UserData : null;

                // A potential format attribute. In this case, draw a link to edit the pointed instance
                if (!IsNull(e.dcData) && oUserData is JSDGridParam oGridParam && oGridParam.oAttribute.IdRelatedEntity > 0)
                {
                    // An optional render-level choice of which attribute of the related instance
                    // to display.
                    var idDisplayAttrib = oGridParam.oDataRow["idDisplayAttrib"];
                    // Empty cells are left to the grid's own rendering.
                    if (!IsEmpty(e.drData[e.dcData.Ordinal]))
                    {
                        object oIdRemote;
                        CAttribute oRemoteAttrib = null;
                        // Check if entity is literally in a request from entity/root
                        if (oEntJsDialog.SourceType != EntitySourceType.PrireNorInternal)
                        {
                            // External entities need the surrogate key column to load the
                            // instance; without it the cell is handed back to the grid.
                            if (e.drData.Row.Table.Columns.Contains(oEntJsDialog.SurrogateKey))
                            {
                                oIdRemote = e.drData[oEntJsDialog.SurrogateKey];
                                oRemoteAttrib = PrireNor.EntityManager.CEntityManager.GetEntity(oGridParam.oAttribute.IdEnt, oIdRemote).AttributesID[oGridParam.oAttribute.Id];
                            }
                            else
                            {
                                e.bFieldRendered = false;
                                return;
                            }
                        }
                        else
                        {
                            // Prirenor entity!
                            if (oGridParam.oAttribute.RelatedEntity.Type == Prirenor.Interfaces.Entities.EntityType.MASTER_DETAIL || oGridParam.oAttribute.RelatedEntity.Type == Prirenor.Interfaces.Entities.EntityType.SPLIT)
                            {
                                // Master-detail and split related entities return without marking
                                // the field rendered.
                                return;
                            }
                            else
                            {
                                // The filter joins business-key equalities with " AND ", each
                                // value converted to a string and quoted, for example Code =
                                // <quoted "A1"> AND Num = <quoted "3">.
                                StringBuilder sbFilter = new StringBuilder();
                                
                                // Build query to obtain the remote attibute value (using biz keys)
                                foreach (CAttribute tmpAtt in oEntJsDialog.BizKeyAttributes)
                                {
                                    if (sbFilter.Length > 0)
                                        sbFilter.Append(" AND ");
                                    sbFilter.Append(tmpAtt.Name);
                                    sbFilter.Append(" = ");
                                    object o = e.drData[tmpAtt.Name].ToString();
                                    sbFilter.Append(CDAUtil.GetQuotedValue(o));
                                }
                                // Retrieve the entity
                                CEntity[] oRemoteEntityList = PrireNor.EntityManager.CEntityManager.GetEntity(oGridParam.oAttribute.IdEnt).GetEntityList("", "", sbFilter.ToString(), "");
                                // Exactly one instance must match; zero or several matches throw
                                // "Not found".
                                if (oRemoteEntityList.Length == 1)
                                {
                                    oRemoteAttrib = oRemoteEntityList[0].AttributesID[oGridParam.oAttribute.Id];
                                    oIdRemote = oRemoteEntityList[0].SurrogateKeyValue;
                                }
                                else
                                {
                                    throw new ApplicationException("Not found");
                                }
                            }
                        }

                        if (oRemoteAttrib != null)
                        {
                            // The displayed attribute is the one named by idDisplayAttrib, or the
                            // related entity's DisplayAttrib when the row has none.
                            CAttribute oTestAttr = idDisplayAttrib == null || idDisplayAttrib == DBNull.Value ? oRemoteAttrib.RelatedEntity.Attributes[oRemoteAttrib.RelatedEntity.DisplayAttrib] : oRemoteAttrib.RelatedEntity.AttributesID[Convert.ToInt32(idDisplayAttrib)];

                            // The localized value of the chosen attribute replaces the raw key in
                            // the cell.
                            this.H.W(oTestAttr.ValueLocalized);
                        }

                        e.bFieldRendered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts either a plain surrogate key or a JSON object of key values, resolves it to a
        /// surrogate key, and writes script that fills BAWindowParam[0] with a caption and that
        /// value, then closes the window.
        /// </summary>
        protected virtual bool ProcessSelectedInstance(object oSelectedInstanceKey)
		{
			// The script tag is opened before the try, so both the success and the failure path
			// close it at the end.
			this.H.W ( "<SCRIPT LANGUAGE=\"javascript\">" );
			try
			{               

				// Only values starting with "{" are parsed as JSON; anything else is used directly
				// as the surrogate key.
				if ( oSelectedInstanceKey != null && oSelectedInstanceKey.ToString().StartsWith("{"))
				{
					CEntity oThisEntity = CEntityManager.GetEntity(m_idEnt);

					//Create the JSONObject from the received string
					JSONObject jsonBizKeys = new JSONObject(oSelectedInstanceKey.ToString());

					//Convert to filter
					StringBuilder sbFilter = new StringBuilder();

					JSONArray jsonAtts = jsonBizKeys.names();
					
					//Check if only one biz att was selected
					if (jsonAtts.length() == 1 && jsonAtts.getString(0) == oThisEntity.SurrogateKey)
					{
						// A single member named like the surrogate key is taken as the key itself,
						// for example {"id":"15"} becomes the integer 15 when the surrogate key is
						// "id".
						String sBizAtt = jsonAtts.getString(0);
						String sBizAttValue = jsonBizKeys.getString(sBizAtt);
                        oSelectedInstanceKey = FormatValue(sBizAttValue, EDataType.Int);
					}
					else
					{
						// Otherwise each member becomes an equality on the attribute of that name,
						// with the value formatted by that attribute's type.
						for (int i = 0; i < jsonAtts.length(); i++)
						{
							String sBizAtt = jsonAtts.getString(i);
							String sBizAttValue = jsonBizKeys.getString(sBizAtt);

							CAttribute tmpAtt = oThisEntity.Attributes[sBizAtt];
							Object formattedValue = FormatValue(sBizAttValue, tmpAtt.Type);

							sbFilter.Append(sBizAtt + " = " + CDAUtil.GetQuotedValue(formattedValue));
							if (i < jsonAtts.length() - 1)
								sbFilter.Append(" AND ");
						}

						CEntity[] oEntityList = oThisEntity.GetEntityList("", "", sbFilter.ToString(), "");
						// Exactly one match is required; zero or several throw, and the catch
						// below then leaves the key as the original JSON text.
						if (oEntityList.Length == 1)
						{
							oSelectedInstanceKey = oEntityList[0].SurrogateKeyValue;
						}
						else
						{
							throw new ApplicationException();
						}
					}
				}
				
				// The caption is the resolved instance's value for sSearchAttrib.
				String sCaption = CEntityManager.GetEntity(this.m_idEnt, oSelectedInstanceKey).Attributes[this.sSearchAttrib].Value.ToString();
				// Line breaks become spaces and double quotes are removed before the text is
				// JavaScript-encoded into the string literal.
				sCaption = sCaption.Replace("\r", " ").Replace("\n", " ").Replace("\"", "");
				this.H.W(string.Format("parent.parent.BAWindowParam[0].text  = \"{0}\";", HttpUtility.JavaScriptStringEncode(sCaption)));
			}
			catch ( Exception )
			{
				// Any failure during resolution or caption lookup yields an empty caption, and the
				// value is still sent.
				this.H.W(string.Format("parent.parent.BAWindowParam[0].text  = \"{0}\";", ""));
			}
			
            // The value is written whether or not resolution succeeded.
            this.H.W(string.Format("parent.parent.BAWindowParam[0].value = \"{0}\";", HttpUtility.JavaScriptStringEncode(Convert.ToString(oSelectedInstanceKey))));
			this.H.W ( "parent.parent.CloseCurrentWindow(parent.parent.BAWindowParam);" );
            this.H.W ( "</SCRIPT>" );

			return true;
		}

        /// <summary>
        /// Adds aditional infomation to the "fake" form dataset, useful for derived classes
        /// </summary>
        /// <param name="dsData">render information</param>
        protected virtual void AddAditionalData(DataSet dsData)
        {
        }

        /// <summary>
        /// Builds a form dataset for idJoinSearchForm 0: the related tables and the PD table come
        /// from m_oItem with render id 0, and one PD row is added for sSearchAttrib when the entity
        /// has it. If the entity has no such attribute, PD keeps only the rows it was fetched with.
        /// </summary>
        protected DataSet CreateDefaultForm()
        {
            DataSet ds = new DataSet();

            DataTable dtPD = this.m_oItem.GetRenderData(0, "PD");

            // The related tables are added before PD, and PD is added before rows are appended to
            // it.
            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URVA"));
            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URBV"));
            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URAC"));
            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URAT"));
            ds.Tables.Add(dtPD);

            if (this.oEntJsDialog.Attributes.Contains(this.sSearchAttrib))
            {
                CAttribute oSearchAttrib = this.oEntJsDialog.Attributes[this.sSearchAttrib];
                // The caption falls back to the attribute name when the localized display name is
                // empty.
                String sCaption = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    eMetadataType.ATTRIB,
                    "attribDisplayName",
                    oSearchAttrib.Id,
                    oSearchAttrib.DisplayName);
                if (IsEmpty(sCaption))
                {
                    sCaption = oSearchAttrib.Name;
                }
                // The row is given render id 0 and fixed settings: not required, editable,
                // visible, line break, and alignment 1 for label and value.
                DataRow drPD = dtPD.NewRow();
                drPD["idRender"] = 0;
                drPD["idAttrib"] = oSearchAttrib.Id;
                drPD["attribName"] = oSearchAttrib.Name;
                drPD["attribSrc"] = oSearchAttrib.Source;
                drPD["rdrDisplayName"] = sCaption;
                drPD["rdrDescription"] = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                   eMetadataType.ATTRIB,
                   "attribDescription",
                   oSearchAttrib.Id,
                   oSearchAttrib.Description);
                drPD["rdrHelpText"] = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    eMetadataType.ATTRIB,
                    "attribHelpText",
                    oSearchAttrib.Id,
                    oSearchAttrib.HelpText);
                // The attribute's own display type wins; MapRenderType is used only when that type
                // is None.
                drPD["rdrType"] = (int)(oSearchAttrib.GetDisplayType() != BBusinessEntitiesForms.RenderType.None ? oSearchAttrib.GetDisplayType() : MapRenderType(oSearchAttrib.Type, oSearchAttrib.IdRelatedEntity));
                if (oSearchAttrib.IdRelatedEntity > 0)
                {
                    drPD["idEntRelated"] = oSearchAttrib.IdRelatedEntity;
                }
                drPD["guidRdrRequired"] = SystemRule.FALSE_GUID;
                drPD["guidRdrEditable"] = SystemRule.TRUE_GUID;
                drPD["guidRdrVisible"] = SystemRule.TRUE_GUID;
                drPD["rdrTypeDisplayField"] = 1;
                drPD["rdrSubmitOnChange"] = 0;
                drPD["rdrLineBreak"] = 1;
                drPD["rdrLabelAlign"] = (byte)1;
                drPD["rdrValueAlign"] = (byte)1;
                drPD["XPath"] = oSearchAttrib.Name;
                // A relation rendered as a join dialog whose related entity has no display
                // attribute is left out, and the dataset is returned without it.
                if (Prirenor.UtilCommon.UtilCommons.NullToInt(drPD["rdrType"]) == (int)BBusinessEntitiesForms.RenderType.JoinSearchDialog && oSearchAttrib.RelatedEntity.DisplayAttrib.Length == 0)
                {
                    // Relation attribute without display attribute - cannot be displayed
                    return ds;
                }
                else
                {
                    dtPD.Rows.Add(drPD);
                }
            }

            return ds;
        }

        /// <summary>
        /// Builds the dataset for a negative idJoinSearchForm: one PD row per entity attribute with
        /// the same fixed settings as CreateDefaultForm, but without the display-attribute check.
        /// </summary>
        protected DataSet CreateDefaultFullForm()
        {
            DataSet ds = new DataSet();

            DataTable dtPD = this.m_oItem.GetRenderData(0, "PD");

            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URVA"));
            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URBV"));
            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URAC"));
            ds.Tables.Add(this.m_oItem.GetRenderRelatedData(0, "PD", "URAT"));
            ds.Tables.Add(dtPD);

            foreach (DictionaryEntry attributeEntry in this.oEntJsDialog.Attributes)
            {
                CAttribute oSearchAttrib = (CAttribute)attributeEntry.Value;
                String sCaption = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    eMetadataType.ATTRIB,
                    "attribDisplayName",
                    oSearchAttrib.Id,
                    oSearchAttrib.DisplayName);
                if (IsEmpty(sCaption))
                {
                    sCaption = oSearchAttrib.Name;
                }
                DataRow drPD = dtPD.NewRow();
                drPD["idRender"] = 0;
                drPD["idAttrib"] = oSearchAttrib.Id;
                drPD["attribName"] = oSearchAttrib.Name;
                drPD["attribSrc"] = oSearchAttrib.Source;
                drPD["rdrDisplayName"] = sCaption;
                drPD["rdrDescription"] = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    eMetadataType.ATTRIB,
                    "attribDescription",
                    oSearchAttrib.Id,
                    oSearchAttrib.Description);
                drPD["rdrHelpText"] = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    eMetadataType.ATTRIB,
                    "attribHelpText",
                    oSearchAttrib.Id,
                    oSearchAttrib.HelpText);
                drPD["rdrType"] = (int)(oSearchAttrib.GetDisplayType() != BBusinessEntitiesForms.RenderType.None ? oSearchAttrib.GetDisplayType() : MapRenderType(oSearchAttrib.Type, oSearchAttrib.IdRelatedEntity));
                if (oSearchAttrib.IdRelatedEntity > 0)
                {
                    drPD["idEntRelated"] = oSearchAttrib.IdRelatedEntity;
                }
                drPD["guidRdrRequired"] = SystemRule.FALSE_GUID;
                drPD["guidRdrEditable"] = SystemRule.TRUE_GUID;
                drPD["guidRdrVisible"] = SystemRule.TRUE_GUID;
                drPD["rdrTypeDisplayField"] = 1;
                drPD["rdrSubmitOnChange"] = 0;
                drPD["rdrLineBreak"] = 1;
                drPD["rdrLabelAlign"] = (byte)1;
                drPD["rdrValueAlign"] = (byte)1;
                drPD["XPath"] = oSearchAttrib.Name;
                dtPD.Rows.Add(drPD);
            }
            return ds;
        }

        /// <summary>
        /// Builds the results grid with FieldRenderGrid as cell hook, page and order taken from
        /// htParams, a select column first, and one column for each visible PD row that has a
        /// source.
        /// </summary>
        protected void DrawResultsGrid(DataSet dsData)
        {
            CGrid oGrid = new CGrid(this.m_PageContext);
            oGrid.EFieldRenderHook += new CGrid.FieldRenderHook(this.FieldRenderGrid);
            oGrid.m_bSaveForm = true;
            oGrid.oUserParam = new JoinGridParam();
            oGrid.iActualPag = this.htParams.Contains("pag") ? Convert.ToInt32(htParams["pag"]) : 0;
            oGrid.sOrden = htParams.Contains("orden") ? htParams["orden"].ToString() : string.Empty;

            oGrid.AddColumn(new CGridColumn(-4, "Select", sSelectLabel, null));

            foreach (DataRow drPD in dsData.Tables["PD"].Rows)
            {
                string sSource = drPD["attribSrc"].ToString();
                // Auxiliary fields and rows with an empty source get no column.
                if (IsAuxiliarField(sSource) || sSource == string.Empty)
                {
                    // Exclude "TODAY" & "NOW" & Empty this is a hidden field
                    continue;
                }
                // Column names follow CalculateResults' renaming. For example, XPath
                // "Customer.Name" selects column "Customer__Name", and a row without an XPath uses
                // its source as both path and column.
                string sXPath = drPD["XPATH"].ToString();
                if (sXPath.Length == 0)
                {
                    sXPath = sSource;
                }
                else
                {
                    sSource = sXPath.Replace(".", "__");
                }
                CAttribute oAttrib = BACEntityManagerUtil.GetEMAttXPath(this.oEntJsDialog, sXPath);

                // The attribute and render row travel in the column's UserData, where
                // FieldRenderGrid reads them for related-entity cells.
                JSDGridParam oParam = new JSDGridParam();
                oParam.oAttribute = oAttrib;
                oParam.oDataRow = drPD;
                
                // Only rows whose visible guid is TRUE_GUID get a column.
                if(Guid.Parse(drPD["guidRdrVisible"].ToString()).Equals(SystemRule.TRUE_GUID))
                {
                    String sDisplayName;
                    // Without a render display name, the localized attribute display name is used;
                    // otherwise the render's own name is localized.
                    if (IsEmpty(drPD["rdrDisplayName"]))
                    {
                        sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                            eMetadataType.ATTRIB,
                            "attribDisplayName",
                            Convert.ToInt32(drPD["idAttrib"]),
                            drPD["attribDisplayName"].ToString());
                    }
                    else
                    {
                        sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                            eMetadataType.RENDER,
                            "rdrDisplayName",
                            Convert.ToInt32(drPD["idRender"]),
                            drPD["rdrDisplayName"].ToString());
                    }
                    CGridColumn oGridColumn = new CGridColumn(
                        Convert.ToInt32(drPD["idAttrib"]),
                        drPD["attribName"].ToString(),
                        sDisplayName,
                        dtResults.Columns[sSource],
                        oParam,
                        EGridColumnAlign.Left,
                        EGridColumnVAlign.Top,
                        oAttrib.Type);
                    oGrid.AddColumn(oGridColumn);
                }
            }

            H.W("<DIV align=\"center\">");
            // The grid is given the whole result table.
            oGrid.Draw(this.dtResults);
            H.W("</DIV>");
        }

        /// <summary>
        /// Hook for derived classes; here it returns false, so the base dialog treats no field as
        /// auxiliary.
        /// </summary>
        protected virtual bool IsAuxiliarField(string sField)
        {
            return false;
        }

        /// <summary>
        /// Turns the form's fields and the posted values into an entity query and returns its first
        /// table, with attribute-path columns renamed to use "__".
        /// </summary>
        protected DataTable CalculateResults()
        {
            DataTable dtAux;
            CEntity oEntMain = CEntityManager.GetEntity(m_idEnt);

            bool bFullLike = GetFullLike();
            
            EntityQueryDefinition entityQuery = new EntityQueryDefinition(m_idEnt);
            // "id" is always requested; FieldRenderGrid falls back to it for external entities.
            entityQuery.AddOutputXPaths("id");
                        
            // The form dataset may not exist yet when a search runs during ProcessButton, before
            // rendering.
            if (this.dsCase == null)
            {
                this.dsCase = this.GetCaseDataSet();
            }
           
            foreach (DataRow drPD in this.dsCase.Tables["PD"].Rows)
            {
                // Each render row is read as a non-editable grid field only to learn its XPath and
                // name.
                SPropertyForm sPF = this.FillPropertyVars(drPD, true, false, "");

                // A field's XPath is preferred; otherwise its name is requested only when its
                // attribute id is below 10000.
                if (sPF.sXPath != null && sPF.sXPath.Length > 0)
                {
                    entityQuery.AddOutputXPaths(sPF.sXPath);
                }
                else if (sPF.idAttrib < 10000 && !string.IsNullOrEmpty(sPF.sName))
                {
                    entityQuery.AddOutputXPaths(sPF.sName);
                }
            }

            // Business keys are added when missing because FieldRenderGrid builds the JSON
            // selection key from those columns.
            foreach ( CAttribute oAttrib in oEntMain.BizKeyAttributes )
            {
                if ( !entityQuery.OutputXPaths.Contains ( oAttrib.Name ) )
                {
                    entityQuery.AddOutputXPaths ( oAttrib.Name );
                }
            }
            
            NameValueCollection formVariables = m_PageContext.Request.Form;
            // Every posted form variable is considered.
            for (int i = 0; i < formVariables.Count; i++)
            {
                string sKey = formVariables.GetKey(i);
                string sValue = formVariables[i];
                
                // Exclude hidden variables
                if ((sKey.Length > 2 ? sKey.Substring(0, 2) : "") == MagicFormDefs.pfxHidden)
                {
                    // Among hidden-prefixed keys, only a non-empty filter field is used, and it
                    // becomes the additional where clause. Keys of two characters or fewer never
                    // count as hidden.
                    if (sKey == MagicFormDefs.pfxHidden + sJSDFilterFieldName && sValue.Length > 0)
                    {
                        // Replace " by ' for the filter clause, because " doesn't work
                        // Note: All dispatcher parameters will be wrapped in " when building the final url.
                        string sPlainFilter = HttpUtility.UrlDecode(sValue);
                        sPlainFilter = sPlainFilter.Trim().Replace(@"""", "'");
                        entityQuery.AdditionalWhereClause = sPlainFilter;
                    }
                }
                else if (!IsAuxiliarField( sKey ))
                {
                    // Any other non-auxiliary key is resolved as an attribute path of the main
                    // entity.
                    CAttribute oKeyAttrib = BACEntityManagerUtil.GetEMAttXPath( oEntMain, sKey );
                    
                    // String attributes get an approximate match that honours the full-like flag.
                    if (oKeyAttrib.PlatformType == typeof(String) && !string.IsNullOrEmpty(sValue))
                    {
                        // Text search type
                        entityQuery.AddApproxSearchParameter(sKey, sValue, bFullLike);
                    }
                    else if (!string.IsNullOrEmpty(sValue))
                    {
                        // Otherwise, treat it as a numeric value
                        sKey = sKey.StartsWith("P_") ? "JSD_" + sKey : sKey;
                        // Non-string values are matched exactly; keys beginning with "P_" are
                        // renamed first, for example "P_Code" becomes "JSD_P_Code".
                        entityQuery.AddExactSearchParameter(sKey, sValue); 
                    }
                }
            }

            // Where Clause is added as custom filter, since filters with like cannot be resolved at BL-Level
            if (entityQuery.AdditionalWhereClause != null)
            {
                // The filter clause is parsed with a flag that differs for internal and external
                // entities, and the related paths it mentions are added as outputs. The parsed
                // values are not used afterwards.
                if (oEntMain.SourceType == EntitySourceType.PrireNorInternal)
                {
                    Dictionary<String, object> dValues = new Dictionary<string, object>();
                    Dictionary<String, string> dMapValues = new Dictionary<string, string>();
                    CEMUtil.ParseJSDFilterClause(entityQuery.AdditionalWhereClause, dValues, oEntMain, null, dMapValues, true);
                    // verify if the related values need to be added...
                    foreach (String s in dMapValues.Keys)
                    {
                        entityQuery.AddOutputXPaths(dMapValues[s].ToString());
                    }
                }
                else
                {
                    Dictionary<String, object> dValues = new Dictionary<string, object>();
                    Dictionary<String, string> dMapValues = new Dictionary<string, string>();
                    CEMUtil.ParseJSDFilterClause(entityQuery.AdditionalWhereClause, dValues, oEntMain, null, dMapValues, false);
                    // verify if the related values need to be added...
                    foreach (String s in dMapValues.Keys)
                    {
                        entityQuery.AddOutputXPaths(dMapValues[s]);
                    }
                }
            }

            // Now sort the search...
            String sOrderByColumn = string.Empty;
            
            // "orden" holds an attribute id; the query is sorted by that attribute's name.
            if (A.ReadQFString("orden").Length > 0)
            {
                sOrderByColumn = oEntJsDialog.AttributesID[A.ReadQFInt("orden")].Name;
                entityQuery.AddSortByColumn(sOrderByColumn, true);
            }

            // The query runs through the query facade in the current culture, and only its first
            // table is used.
            dtAux = ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFacade>.Service.ExecuteQuery(EQueryClass.ENTITIES, entityQuery, null, CultureInformation.CurrentCulture(), null).Data.Tables[0];
            
            foreach (DataColumn column in dtAux.Columns)
            {
                // Columns tagged with ATTRIBPATH are renamed from "." to "__" so DrawResultsGrid
                // finds them by its own column names.
                if(column.ExtendedProperties.Count > 0 && column.ExtendedProperties["ATTRIBPATH"] != null)
                {
                    column.ColumnName = column.ExtendedProperties["ATTRIBPATH"].ToString().Replace(".", "__");
                }
            }

            return dtAux;
        }

        /// <summary>
        /// Copies the first iMaxNumberOfRows rows into a clone of the table; a count below 1 copies
        /// all rows, for example 0 with 5 rows copies 5.
        /// </summary>
        private DataTable aplyMaxNumberOfRows(DataTable dtData, int iMaxNumberOfRows)
        {
            //create data schema of the new table
            DataTable dtSearchResult = dtData.Clone();

            //check if the max number of rows was provided
            if (iMaxNumberOfRows < 1)
                iMaxNumberOfRows = dtData.Rows.Count;

            //populate the table with actual rows
            for (int i = 0; i < iMaxNumberOfRows; i++)
                dtSearchResult.ImportRow(dtData.Rows[i]);

            return dtSearchResult;
        }

        /// <summary>
        /// Reports whether a filter still contains "." once quoted literals are removed, so dots
        /// inside values are not counted. For example, "Customer.Name = 'a.b'" gives true and "Name
        /// = 'a.b'" gives false.
        /// </summary>
        private bool checkForPointsInFilter(string sFinalFilter)
        {
            Regex regexStrValues = new Regex(@"'[\w\s:\./(\')%]*'", RegexOptions.Singleline | RegexOptions.Compiled);
            int iIndex;
            //detele strings from the clause, because they may contain
            // . (point on date/time)
            // String containing " ' / % (value will not be evaluated if contains " or ' or % in the value)
            MatchCollection mcStrValuesAppearances = regexStrValues.Matches(sFinalFilter);
            // Each matched literal is cut at its first occurrence in the shrinking string.
            if (mcStrValuesAppearances.Count > 0)
            {

                for (int iMatch = 0; iMatch < mcStrValuesAppearances.Count; iMatch++)
                {
                    iIndex = sFinalFilter.IndexOf(mcStrValuesAppearances[iMatch].Value);
                    sFinalFilter = sFinalFilter.Remove(iIndex, mcStrValuesAppearances[iMatch].Value.Length);
                }
            }
            return sFinalFilter.IndexOf(".") >= 0;
        }



        /// <summary>
        /// Adds to the given table, the columns of the given data
        /// </summary>
        /// <param name="dtData">Dataset to be modified</param>
        /// <param name="htRelatedValues">table containing the columns to add to the given dataset, spected as: (column, datatable)</param>
        /// <returns>dataset</returns>
        protected DataTable MergeResults(DataTable dtData, Hashtable htRelatedValues)
        {
            // Each entry maps a "local__remote" column name to a table from local key to value. An
            // "F_" prefix also drops rows whose local value has no entry. For example,
            // "F_Customer__Name" removes rows whose Customer value is missing. The target columns
            // must already exist in dtData.
            IEnumerator dTableEnumerator = htRelatedValues.GetEnumerator();
            while (dTableEnumerator.MoveNext())
            {
                bool bLeftInnerJoin = false;
                DictionaryEntry htEntry = (DictionaryEntry)dTableEnumerator.Current;
                Hashtable htNewValues = (Hashtable)htEntry.Value;
                String sNewColName = htEntry.Key.ToString();

                // The name must have at least two characters, and after the prefix it must contain
                // "__" to split into local and remote parts.
                if (sNewColName.Substring(0, 2) == "F_")
                {
                    bLeftInnerJoin = true;
                    sNewColName = sNewColName.Substring(2);
                }

                int iIndex = sNewColName.IndexOf("__");
                string sRemoteAttribName = sNewColName.Substring(iIndex + 2);
                string sLocalAttribName = sNewColName.Substring(0, iIndex);
                CAttribute oLocalAttrib = oEntJsDialog.Attributes[sLocalAttribName];
                CAttribute oRemote = BACEntityManagerUtil.GetEMAttXPath(this.oEntJsDialog, BAUtil.BuildXPath(sLocalAttribName + "__" + sRemoteAttribName));

                int count = dtData.Rows.Count;
                // Rows to drop are collected first because removing rows while enumerating the
                // collection would throw.
                List<DataRow> lstRowsToDelete = new List<DataRow>();
                foreach (DataRow row in dtData.Rows)
                {
                    String sValue = row[oLocalAttrib.Source].ToString();
                    if (!htNewValues.ContainsKey(sValue) & bLeftInnerJoin)
                    {
                        lstRowsToDelete.Add(row);
                    }
                    else if (htNewValues[sValue] != null && htNewValues[sValue] != DBNull.Value)
                    {
                        row[sNewColName] = htNewValues[sValue].ToString();
                    }
                }

                // Pending changes are accepted before and after the removals, so the returned
                // table has none.
                dtData.AcceptChanges();
                foreach (DataRow oRow in lstRowsToDelete)
                {
                    dtData.Rows.Remove(oRow);
                }
                dtData.AcceptChanges();
            }

            return dtData;
        }

        /// <summary>
        /// Returns "%" only when AllowFullLike is exactly "true"; any other casing or value gives
        /// an empty string.
        /// </summary>
        protected string GetFullLikeOperator()
        {
            if (!A.ReadQFString("AllowFullLike").Equals("true"))
            {
                return string.Empty;
            }
            return @"%";
        }

        /// <summary>
        /// The same rule as GetFullLikeOperator but as a boolean: only the exact text "true" gives
        /// true.
        /// </summary>
        protected bool GetFullLike()
        {
            return A.ReadQFString("AllowFullLike").Equals("true").ToString().ToLower() == "true";
        }

        /// <summary>
        /// Loads one attribute of the entity related through sMainAttrib and maps each surrogate
        /// key to that value, adding a column named "main__remote" to alColumnsToAdd for
        /// MergeResults. For example, "Customer" and "Address__City" give column
        /// "Customer__Address__City" and values read from "City".
        /// </summary>
        protected Hashtable GetRelatedValues(string sMainAttrib, string sRemoteAttrib, string sFilter, ArrayList alColumnsToAdd)
        {
            CEntity oRemoteEntity = PrireNor.EntityManager.CEntityManager.GetEntity(this.oEntJsDialog.Attributes[sMainAttrib].IdRelatedEntity);

            string sNewColName = sMainAttrib + "__" + sRemoteAttrib;

            DataTable dtAux = oRemoteEntity.GetDataTable(sRemoteAttrib, "", null, "", sFilter);
            int count = dtAux.Rows.Count;
            if (sRemoteAttrib.Contains("__"))
            {
                int iIndex = sRemoteAttrib.LastIndexOf("__");
                sRemoteAttrib = sRemoteAttrib.Substring(iIndex + 2, sRemoteAttrib.Length - iIndex - 2);
            }

            DataColumn colToAdd = new DataColumn(sNewColName, dtAux.Columns[sRemoteAttrib].DataType);
            alColumnsToAdd.Add(colToAdd);

            Hashtable htResult = new Hashtable();
            for (int i = 0; i < count; i++)
            {
                // Integer keys go through Convert.ToInt32, so a value such as 5.0 is stored as
                // "5". Hashtable.Add throws if a key repeats.
                string sId = oRemoteEntity.SurrogateKeyType == EntityKeyType.String ? dtAux.Rows[i][oRemoteEntity.SurrogateKey].ToString() : Convert.ToInt32(dtAux.Rows[i][oRemoteEntity.SurrogateKey]).ToString();
                htResult.Add(sId, dtAux.Rows[i][sRemoteAttrib]);
            }

            return htResult;
        }

        /// <summary>
        /// Turns one parsed date into a whole-day range, from 00:00:00.000 to 23:59:59.999, written
        /// with the UI culture. The format is "(src &gt;= start AND src &lt;= end) " with a
        /// trailing space.
        /// </summary>
        protected string BuildDateTimeFilter(string sValue, string sSource)
        {
            DateTime dt = DateTime.Parse(sValue, m_PageContext.CurrentUICulture, DateTimeStyles.NoCurrentDateDefault);
            DateTime dtStart = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, 0);
            DateTime dtEnd = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59, 999);

            return String.Format("({0} >= {1} AND {0} <= {2}) ", sSource, CDAUtil.GetQuotedValue(dtStart.ToString(m_PageContext.CurrentUICulture)), CDAUtil.GetQuotedValue(dtEnd.ToString(m_PageContext.CurrentUICulture)));
        }

        /// <summary>
        /// Returns the first PD row matching the attribute id as an editable, non-grid field, and
        /// throws when no row matches.
        /// </summary>
        protected SPropertyForm GetPropertyForm(int idAttrib)
        {
            foreach (DataRow drPD in this.GetCaseDataSet().Tables["PD"].Rows)
            {
                if (Convert.ToInt32(drPD["idAttrib"]) == idAttrib)
                {
                    SPropertyForm sPF = this.FillPropertyVars(drPD, false, true, "");
                    return sPF;
                }
            }
            throw new Exception("Render not found in Form");
        }

        /// <summary>
        /// Builds the form dataset once, choosing by idJoinSearchForm: positive loads that form,
        /// zero calls CreateDefaultForm, negative calls CreateDefaultFullForm. AddAditionalData
        /// runs only on that first build.
        /// </summary>
        protected DataSet GetCaseDataSet()
        {
            if (this.dsCase == null)
            {
                if (this.idJoinSearchForm > 0)
                {
                    this.dsCase = this.m_oItem.GetFormInfo(this.idJoinSearchForm, null);
                }
                else if (this.idJoinSearchForm == 0)
                {
                    // Make an artificial result set to cope with this situation
                    this.dsCase = CreateDefaultForm();
                }
                else
                {
                    // idJoinSearchForm < 0 => All entity attributes are listed as search parameters
                    this.dsCase = CreateDefaultFullForm();
                }
                // Entry point for additional form related data
                AddAditionalData(dsCase);
            }
            return dsCase;
        }

        /// <summary>
        /// Carries a grid column's attribute and render row from DrawResultsGrid to FieldRenderGrid
        /// through the column's UserData.
        /// </summary>
        public struct JSDGridParam
        {
            public CAttribute oAttribute;
            public DataRow oDataRow;
        }
    }
}
