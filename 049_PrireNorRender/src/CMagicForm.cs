/*
 * Renders workflow case forms from a property-description table and processes submitted forms. The
 * constructor pulls the item, user, authorization and content-manager objects from the page
 * context and creates the script builders. Lazy properties such as formatUtil, oEntity,
 * ControlFocus, FocusTab and ReturnURL compute a value on first read and keep it in a field.
 * RenderPropertyDesc opens tab markup when the case's PD table yields tabs, delegates to
 * BaseRenderPropertyDesc, then closes the last open group and tab. ProcessForm wraps
 * PrivateProcessForm with an operation cache, external-transaction commit or rollback, and cleanup
 * of the process info.
 */
namespace PrireNor.Render
{
    using System;
    using System.Data;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Text;
    using System.Resources;
    using System.Globalization;
    using System.Diagnostics;
    using System.Threading;
    using System.Web;
    using Vision.Util;
    using PrireNor.Render.Util;
    using PrireNor.Render.ExceptionManagement;
    using PrireNor.Defs;
    using PrireNor.Cache;
    using PrireNor.BL.Item;
    using PrireNor.BL.User;	
    using PrireNor.BL;
    using PrireNor.PAL.Util;
    using PrireNor.PAL.historylog;
    using PrireNor.EntityManager;
    using Prirenor.Trace;
    using Prirenor.UtilCommon;
    using Prirenor.UtilCommon.Logger.EventLogCore;
    using Prirenor.Injection;
    using Prirenor.BusinessEntities.Forms;
    using PrireNor.WFES;
    using PrireNor.PAL;
    using PrireNor.Organization.UserDelegate;

    public partial class CMagicForm : IMagicForm, IDisposable
    {
        /// <summary>
        /// Both services are read from the global service locator as each instance is initialised,
        /// before the constructor body runs.
        /// </summary>
        private IScopeManager _scopeManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;
        private IUserDelegationManager _userDelegationManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
        public string sPagUp = null;
        /// <summary>
        /// -1 means no case yet; the constructor sets idCase to -1 again, and oEntity passes it to
        /// the entity lookup.
        /// </summary>
        public int idWFClass = -1;
        public int idCase = -1;
        /// <summary>
        /// Tables in this set are read by name: "FORM" for the confirmation flag, "PD" for property
        /// descriptions and tabs, and "Case" for column metadata in add mode.
        /// </summary>
        public DataSet dsCase;

        public string sDescription = string.Empty;
        public string sHelpText = string.Empty;
        private Tracer _oTraceWf;
        private Tracer _oTrace;
        protected string sBtnNext = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnNext");
        protected string sBtnBack = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnBack");
        protected string sBtnSave = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnSave");
        protected string sBtnReassign = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnReassign");
        protected string sBtnReturn = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnReturn");
        protected string sBtnJoinSearch = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnJoinSearch");
        /// <summary>
        /// Uses the same "BtnNext" resource key as sBtnNext, so submit and next show the same
        /// caption.
        /// </summary>
        protected string sBtnSubmit = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnNext");
        /// <summary>
        /// FocusTab compares the posted hidden Button value against sBtnSave, so these captions
        /// also serve as the posted command values.
        /// </summary>
        protected string sBtnFinish = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnFinish");
        protected string sBtnSearch = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnSearch");
        protected string sBtnUndo = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("BtnUndo");
        protected IScopeable m_Scope = null;
        protected ISite m_PageContext = null;
        protected StringBuilder sbJSValCode = null;
        protected StringBuilder sbJSOriginalValuesToCache;
        protected StringBuilder sbJSOriginalValuesFromCache;
        protected int iValFunctionIdx = 0;
        protected string sItemState = string.Empty;

        protected PrireNor.BL.Item.CItem m_oItem = null;
        protected PrireNor.BL.User.CUser m_oUser = null;
        /// <summary>
        /// -1 means no group is open; RenderPropertyDesc writes closing markup only when this is
        /// above zero and then resets it.
        /// </summary>
        protected int m_iLastIdRenderGroup = -1;
        /**
         * This stack contains the ids of the container groups layers (outer to inner), to control issues with floats
         * and other css features.
         */
        protected Stack<int> nestedFormGroupStack = new Stack<int>();
        /// <summary>
        /// Same sentinel rule as m_iLastIdRenderGroup, applied to the closing markup of the last
        /// open tab.
        /// </summary>
        protected int m_iLastIdRenderTab = -1;
        protected bool m_bPreviousLineBreak = true;
        protected string m_sEntityContext = string.Empty;
        protected bool m_bEditable = true;
        protected PrireNor.BL.CBLAuthorization m_oBLAuthorization = null;
        protected PrireNor.BL.CBLContentManager m_oBLContentManager = null;
        protected bool m_bDisplayReadOnlyEmptyFields = true;
        protected CASP A = null;
        protected CHTML H = null;
        protected bool bAllowDuplicatedFields = false;
        protected int m_iTabCount = 0;
        protected Hashtable m_htFormFields = new Hashtable();
        protected ArrayList m_alPrpTab = null;
        protected int m_idTask = 0;
        protected long m_idWorkItem = 0;
        protected int m_iWStep = 0;
        protected string m_sReturnURL = string.Empty;
        protected bool m_bLineBreakTagTable = false;
        protected CProcess m_pInfo = null;
        protected string m_sTaskHelpURL = string.Empty;
        protected ArrayList m_aUserWorkItem = null;
        protected int m_iUploadMaxFiles = 100;
        protected CEntity m_EntCache = null;
        protected bool m_bDisplayAlwaysLetterLink = true;
        protected int m_iGridSize = 100;
        private string m_sShowValidationExceptionMessage = string.Empty;
        protected CEntity m_oEntity = null;
        protected bool m_bDisplayConfirmationForm = false;
        protected bool m_bDisplaySummaryForm = false;
        protected bool m_bLetterGenerateAlways = false;
        private bool m_bLetterEditable = false;
        protected bool m_bSendDocsButton = false;
        protected bool m_bPrinterFriendly = false;
        /// <summary>
        /// Dispose sets this to null, so it must not be used after disposal.
        /// </summary>
        protected Hashtable htDataTableCache = new Hashtable();
        protected bool m_bIsSetFocus = false;
        /// <summary>
        /// -1 marks "not read yet" for ControlFocus; any other value is returned as cached.
        /// </summary>
        protected int m_iControlFocus = -1;
        /// <summary>
        /// An empty string marks "not read yet" for FocusTab, so an empty result is read again on
        /// every access.
        /// </summary>
        protected string m_sFocusTab = string.Empty;
        protected string m_sFirstFocableRender = "";
        protected bool bCDRendered = false;
        protected string m_sTempEntContext = string.Empty;
        protected string m_sLblSubProcesses = ((ResourceManager)PrireNor.Render.Util.CResourceManager.RM).GetString("SubProcesses");
        protected Dictionary<string, string> m_arrsRenderCommandScripts;
        protected Dictionary<string, string> m_arrsRenderValidationScripts;
        protected StringCollection m_arrsRequiredActionRenders;
        protected string sWaitingPage = "../ListaDetalle/Waiting.aspx";
        protected bool m_bNewCase = false;
        protected bool m_bIsFirstSearchList = true;
        System.Collections.SortedList listEnt = new System.Collections.SortedList();
        protected bool bWFEException = false;

        protected Dictionary<string, string> htPendingJSRenderOperations = new Dictionary<string, string>();
        protected Dictionary<string, string> htRenderPaths = new Dictionary<string, string>();
        protected Dictionary<string, SPropertyForm> htRenderPropertyForms = new Dictionary<string, SPropertyForm>();
        protected List<string> lstNestedForms = new List<string>();
        protected bool m_bRenderingMultipleMultiple = false;
        protected Hashtable c = new Hashtable();
        private bool _isJQuery = false;
        private bool _returnControlToJQuery;

        /// <summary>
        /// Matches an identifier starting with a letter, optionally wrapped in quotes or angle
        /// brackets, with word characters or spaces and optional dotted segments, e.g.
        /// Customer.Name.
        /// </summary>
        private Regex regexJSRender = new Regex(@"<?""?[A-Za-z][ \w]+(\.[A-Za-z][\w]+)*""?>?", RegexOptions.Compiled);
        /// <summary>
        /// Matches digits, exactly one comma, then digits, e.g. 12,50, capturing the whole number
        /// in group 1.
        /// </summary>
        private Regex regexDecimal = new Regex(@"(\d+[,]{1}\d+)", RegexOptions.Compiled);
        /// <summary>
        /// Matches a call of one of the listed BA functions whose argument is
        /// GetTypedValue("name"); group 1 is the function, group 2 the name, which may be wrapped
        /// in ### and may hold __ segments, e.g. Case__Amount.
        /// </summary>
        private Regex regexFunc = new Regex(@"(BAIsBlank|BABeginString|BAContainsString|BAIsChecked|BAYesSelected|BANoSelected|BAFileUploaded|BALetterEdited|BAIsInvalidEmail|BAIsTrue|BAIsFalse)\(GetTypedValue\(""((?:###)?[A-Za-z][\w]+(__[A-Za-z][\w]+)*(?:###)?)""\)", RegexOptions.Compiled);
        /// <summary>
        /// Matches a double-quoted string of one or two digits, a slash, one or two digits, a slash
        /// and four digits.
        /// </summary>
        private Regex regexDateLiteral = new Regex("\"[0-9]{1,2}/[0-9]{1,2}/[0-9]{4}\"", RegexOptions.Compiled);
        protected Util.CFormatUtil _formatUtil = null;
        protected bool m_isQueryForm;
        protected CEntity oContextEnt;
        protected SPropertyForm currentSPF;
        protected bool m_bUploadMessagesWritten;
        /// <summary>
        /// Reads every page-context object once here. The casts to CItem, CUser, CBLAuthorization
        /// and CBLContentManager throw InvalidCastException if the context returns other types.
        /// </summary>
        public CMagicForm(ISite PageContext)
        {
            m_PageContext = PageContext;
            this.idCase = -1;
            A = new CASP(m_PageContext);
            H = new CHTML(m_PageContext);
            m_oItem = (CItem)m_PageContext.GetItemObject();
            m_oUser = (CUser)m_PageContext.GetUserObject();
            m_oBLAuthorization = (CBLAuthorization)m_PageContext.oBLAuthorization;
            m_oBLContentManager = (CBLContentManager)m_PageContext.oBLContentManager;
            iValFunctionIdx = 0;
            sbJSValCode = new StringBuilder();
            sbJSOriginalValuesToCache = new StringBuilder();
            sbJSOriginalValuesFromCache = new StringBuilder();
            sItemState = m_sTempEntContext = string.Empty;

            m_arrsRenderCommandScripts = new Dictionary<string, string>();
            m_arrsRenderValidationScripts = new Dictionary<string, string>();
            m_arrsRequiredActionRenders = new StringCollection();

            // Two traces are kept: the workflow trace gets StartSession/EndSession in ProcessForm,
            // and the forms trace gets Begin/End.
            _oTraceWf = TraceManager.GetTrace(PrireNorTraces.Workflow);
            _oTrace = TraceManager.GetTrace(PrireNorTraces.Render_Forms);
        }

        /// <summary>
        /// Built on first read from the page context's currency and UI cultures; later culture
        /// changes on the context are not picked up by this instance.
        /// </summary>
        protected Util.CFormatUtil formatUtil
        {
            get
            {
                if (_formatUtil == null)
                {
                    _formatUtil = new Util.CFormatUtil(m_PageContext.CurrencyCulture, m_PageContext.CurrentUICulture);
                }
                return _formatUtil;
            }
        }
        /// <summary>
        /// Only m_EntCache is disposed here; the other fields are merely set to null. A and H are
        /// cleared too, so nothing on this form should render after Dispose.
        /// </summary>
        public virtual void Dispose()
        {
            m_oItem = null;
            A = null;
            H = null;
            dsCase = null;
            htDataTableCache = null;
            if (m_EntCache != null)
                m_EntCache.Dispose();
            m_EntCache = null;
        }

        /// <summary>
        /// Trace: without a FORM table or with no rows the result is false. If frmPromptUsrConf is
        /// null, the result is true only when process info exists and its state is Initiated.
        /// Otherwise the column value is converted to bool.
        /// </summary>
        protected virtual bool bPromptUserConfirmation
        {
            get
            {
                return dsCase != null && dsCase.Tables.Contains("FORM") && dsCase.Tables["FORM"].Rows.Count > 0 ?
                        IsNull(dsCase.Tables["FORM"].Rows[0]["frmPromptUsrConf"]) ? m_pInfo != null && m_pInfo.ProcessState == EProcessState.Initiated : Convert.ToBoolean(dsCase.Tables["FORM"].Rows[0]["frmPromptUsrConf"])
                        : false;
            }
        }


        /// <summary>
        /// Entitiy for response to workflow
        /// </summary>
        public virtual CEntity oEntity
        {
            // Looked up once and cached. With process info the application name comes from the
            // process definition's category; otherwise m_oItem.GetCaseAppName(idCase) supplies it.
            // A null lookup result is retried on the next read.
            get
            {
                if (m_oEntity == null)
                {
                    if (m_pInfo != null)
                    {
                        PrireNor.Defs.WFES.CApplicationVO app = (PrireNor.Defs.WFES.CApplicationVO)m_pInfo.ProcessDefinition.Category.Application;
                        m_oEntity = CEntityManager.GetEntity(app.Name, this.idCase);
                    }
                    else
                    {
                        m_oEntity = CEntityManager.GetEntity(m_oItem.GetCaseAppName(this.idCase), this.idCase);
                    }
                }
                return m_oEntity;
            }
            set
            {
                // Setting this replaces the cached entity and skips the lookup entirely.
                m_oEntity = value;
            }

        }
        protected virtual bool DisplayConfirmationForm
        {
            get { return m_bDisplayConfirmationForm; }
            set { m_bDisplayConfirmationForm = value; }
        }
        protected virtual int ControlFocus
        {
            get
            {
                // Reads the hidden Focus field with default 0, so a missing field gives 0, which
                // is then cached.
                if (m_iControlFocus == -1)
                    m_iControlFocus = this.A.ReadQFInt(MagicFormDefs.pfxHidden + "Focus", 0, "Focus");
                return m_iControlFocus;
            }
        }
        protected string FocusTab
        {
            get
            {
                // BAFocusTab is read only when the posted Button value equals the save caption;
                // any other button gives an empty string.
                if (m_sFocusTab == string.Empty)
                    m_sFocusTab = (this.A.ReadQFString(MagicFormDefs.pfxHidden + "Button") == sBtnSave) ? this.A.ReadQFString(MagicFormDefs.pfxHidden + "BAFocusTab") : string.Empty;

                return m_sFocusTab;
            }
        }

        protected virtual string ReturnURL
        {
            get
            {

                // Resolution order: the ReturnURL parameter (or its hidden-field form) mapped
                // through GetBAURL; if still empty, the referrer without its query string;
                // otherwise an integer value is treated as an id.
                if (m_sReturnURL.Length == 0)
                {
                    // Hook for those external pages that doesn't support ReturnURL parameter on the Query string
                    m_sReturnURL = m_PageContext.GetBAURL(this.A.ReadQFString("ReturnURL", "", MagicFormDefs.pfxHidden + "ReturnURL"));
                    // IndexOf must be above zero, so "/app/" must occur after the start of the
                    // path: "/x/app/page" qualifies, "/app/page" does not.
                    if (m_sReturnURL.Length == 0 && m_PageContext.Request.UrlReferrer != null && m_PageContext.Request.UrlReferrer.AbsolutePath.ToLower().IndexOf("/app/") > 0)
                    {
                        m_sReturnURL = this.A.CleanURLQueryString(m_PageContext.Request.ServerVariables["HTTP_REFERER"]);
                        m_sReturnURL = m_sReturnURL == null ? string.Empty : m_sReturnURL;
                    }
                    else
                    {
                        int iReturnUrlIdParameterValue = 0;
                        // Parsed with the invariant culture, e.g. "42" becomes id 42 and is
                        // replaced by m_oItem.GetReturnURL(42). Non-numeric URLs are kept as they
                        // are.
                        if (!string.IsNullOrEmpty(m_sReturnURL) && int.TryParse(m_sReturnURL, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out iReturnUrlIdParameterValue))
                        {
                            m_sReturnURL = m_oItem.GetReturnURL(iReturnUrlIdParameterValue);
                        }
                    }
                }
                return m_sReturnURL;
            }
        }

        protected virtual bool CaseOpen
        {
            get
            {
                // With no process info the case counts as closed; with it, the case is open unless
                // the state is Completed or Aborted.
                if (m_pInfo == null)
                    return false;
                else
                    return m_pInfo.ProcessState != EProcessState.Completed && m_pInfo.ProcessState != EProcessState.Aborted && m_pInfo.ProcessState != EProcessState.Aborted && m_pInfo.ProcessState != EProcessState.Aborted;
            }
        }
        protected virtual bool CaseEditable
        {
            get
            {
                if (m_pInfo == null)
                    return false;
                // An open case is editable only while its process is not Running; no process info
                // gives false.
                return this.CaseOpen && !(m_pInfo.ProcessState == EProcessState.Running);
            }
        }

        protected bool isInScope
        {
            get
            {
                // Casts the process definition to CWorkflowClassVO, which throws
                // InvalidCastException if the definition is of another type.
                return m_pInfo != null && CaseOpen && ((PrireNor.Defs.WFES.CWorkflowClassVO)m_pInfo.ProcessDefinition).SupportsScopes;
            }
        }

        protected virtual string sXpathMetadataPrefix
        {
            get
            {
                // Check entity
                string XpathAttributePrefix = string.Empty;
                // An entity context such as "Customer" yields "Customer__"; a null or empty
                // context yields an empty prefix.
                if (m_sEntityContext != null && m_sEntityContext.Length > 0)
                    XpathAttributePrefix = m_sEntityContext + "__";

                return XpathAttributePrefix;
            }
        }
        protected virtual string sXpathPrefix
        {
            get
            {
                // Check entity
                string XpathAttributePrefix = string.Empty;
                // Same rule as sXpathMetadataPrefix; each is virtual, so subclasses can change
                // them separately.
                if (m_sEntityContext != null && m_sEntityContext.Length > 0)
                    XpathAttributePrefix = m_sEntityContext + "__";

                return XpathAttributePrefix;
            }
        }
        public virtual void RenderForm(bool bEditable)
        {
            // A null table makes RenderPropertyDesc use the case's own PD table, with tab handling
            // and an empty entity context.
            this.RenderPropertyDesc(null, bEditable, "");
        }

        public virtual void RenderForm()
        {
            this.RenderPropertyDesc(null, true, "");
        }
        public virtual void ProcessForm()
        {
            // get aditional information
            getAditionalInformation();
            this.ProcessForm(false);
        }
        public virtual void ProcessForm(bool bDefaultForm)
        {
            try
            {
                _oTraceWf.StartSession();
                _oTrace.Begin("Proccess Form");
                // Registered before any processing, and unregistered in finally, so the operation
                // cache spans exactly one PrivateProcessForm call.
                CCacheManager.RegisterOperationCache();

                if (_oTrace.IsLevelEnabled(TraceLevel.Info))
                {
                    _oTrace.TraceInformation("Register Operation Cache");
                }

                PrivateProcessForm(bDefaultForm);
                // External transactions commit only after PrivateProcessForm returns without
                // throwing.
                CEntityManager.CommitExternalTransactions();
            }
                #region catch
            catch (ThreadAbortException)
            {
                // A thread abort is handled as completion and commits; the runtime rethrows
                // ThreadAbortException at the end of this catch block.
                CEntityManager.CommitExternalTransactions();
            }
            catch (Exception e)
            {
                // Any other failure rolls back, is written to the trace and the event log, and is
                // rethrown as CMagicFormException e859 with the form parameters.
                CEntityManager.RollbackExternalTransactions();
                string gError = PrireNor.Defs.UtilServer.ExtractException(e);
                if (_oTrace.IsLevelEnabled(TraceLevel.Error))
                {
                    _oTrace.TraceError(gError);
                }

                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(gError);

                throw new CMagicFormException(BaseApplicationException.ENumberError.e859, "Error on ProcessForm", e, this.getParameters());
            }
                #endregion catch
            finally
            {
                this._oTrace.End();
                this._oTraceWf.EndSession();
                HistoryLogManager.serialize();
                // The process info is disposed and cleared after every run, so CaseOpen,
                // CaseEditable and isInScope return false afterwards until it is set again.
                if (m_pInfo != null)
                {
                    m_pInfo.Dispose();
                }
                m_pInfo = null;
                CCacheManager.UnregisterOperationCache();
            }
        }
        public virtual void RenderPropertyDesc()
        {
            this.RenderPropertyDesc(null, true, "");
        }
        public virtual void RenderPropertyDesc(DataTable dtPD, bool bEditable, string sEntityContext)
        {
            // For tabs, I can't wait until ProcessForm method runs, this must be the first method call
            try
            {
                // Reading oEntity here forces the entity lookup before any markup is produced.
                _oTrace.Begin("Rendering form in mode " + RenderMode + " for entity id=" + oEntity.Id + " name=" + oEntity.Name);
                bool bCloseForm = false;
                // With a null table the tab list is rebuilt from the PD table, so dsCase must
                // already hold it; with a caller-supplied table the earlier tab list is kept.
                if (dtPD == null)
                {
                    m_alPrpTab = GetPropertyTab(dsCase.Tables["PD"]);
                }

                // Tabs are opened only for top-level rendering; bCloseForm records that the tab
                // footer must be written at the end.
                if (dtPD == null && m_alPrpTab.Count > 0)
                {
                    this.RenderTabHeader();
                    this.ProcessTabInnerForms(dsCase.Tables["PD"], 0);
                    bCloseForm = true;
                }

                BaseRenderPropertyDesc(dtPD, bEditable, sEntityContext);

                // Closing markup is written only for top-level rendering, so a nested call with
                // its own table leaves the outer group and tab open.
                if (dtPD == null)
                {
                    if (this.m_iLastIdRenderGroup > 0)
                    {
                        if (this.m_bPrinterFriendly)
                        {
                            // Printer-friendly output closes a nested table layout and the other
                            // mode closes a div; both add a marker with the group id, e.g.
                            // <!--G12--> for group 12.
                            this.H.W("</table>\r</td></tr></table><!--G" + this.m_iLastIdRenderGroup + "-->");
                        }
                        else
                        {
                            this.H.W("</table>\r</div><!--G" + this.m_iLastIdRenderGroup + "-->");
                            if (m_iTabCount > 0)
                            {
                                this.H.W("");
                            }
                        }
                    }
                    if (m_iLastIdRenderTab > 0)
                    {
                        if (this.m_bPrinterFriendly)
                        {
                            this.H.W("");
                            this.H.W("</table>\r<!--T" + m_iLastIdRenderTab + "-->");
                        }
                        else
                        {
                            this.H.W("</table>\r</div><!--T" + m_iLastIdRenderTab + "-->");
                        }
                    }
                    // Resetting both ids makes a later call start with no group or tab open.
                    m_iLastIdRenderGroup = -1;
                    m_iLastIdRenderTab = -1;
                }
                // sEntityContext must not be null here, since its Length is read; additional info
                // is rendered only with an empty context.
                if (sEntityContext.Length == 0)
                {
                    this.RenderAditionalInfo();
                }
                if (bCloseForm)
                {
                    // The tab footer follows the additional info, so that info is emitted before
                    // the tabs close.
                    RenderTabFooter();
                }
            }
            finally
            {
                _oTrace.End();
            }
        }
        /// <summary>
        /// Empty hook; subclasses override it to add content after the top-level fields.
        /// </summary>
        public virtual void RenderAditionalInfo()
        {

        }


        public virtual void RenderPropertyDescAdd(DataTable dtPD, bool bEditable, string sEntityContext)
        {
            // In add mode only column metadata from the "Case" table is used, and RenderField gets
            // a null row, so fields render without current values.
            int iNoColEnt = this.dsCase.Tables["Case"].Columns.Count;
            DataTable dtcase = this.dsCase.Tables["Case"];
            foreach (DataRow drPD in dtPD.Rows)
            {
                SPropertyForm sPF = this.FillPropertyVars(drPD, false, bEditable, sEntityContext);
                try
                {
                    // Columns[sName] returns null when the Case table has no column with that
                    // name, and that null is passed on to RenderField.
                    this.RenderField(ref sPF, drPD, null, dtcase.Columns[sPF.sName], sEntityContext);
                    this.AppendVerifyScript(ref sPF);
                }
                catch (Exception e)
                {
                    // Wraps any rendering failure as e860 with display name, XPath and render
                    // type; null name or XPath are shown as empty strings.
                    throw new CMagicFormException(BaseApplicationException.ENumberError.e860, string.Format(CResources.GetResourceString("CEntityMagicForm_ErrorRenderingField", "Error Render={0}, on Xpath={1}, Type={2}; \r{3}"), (sPF.sDisplayName != null ? sPF.sDisplayName : string.Empty), (sPF.sXPath != null ? sPF.sXPath : string.Empty), ((RenderType)sPF.iType).ToString(), e.Message), e, this.getParameters());
                }
            }
        }

        private bool isRenderCombo(RenderType RenderType)
        {

            // Combo, List and Radio are the only render types treated as combos.
            if (RenderType == RenderType.Combo || RenderType == RenderType.List || RenderType == RenderType.Radio)
            {
                return true;
            }
            return false;
        }

        private void checkThirdEntityCombo(ref SPropertyForm sPF)
        {
            // Walks XPath, metadata XPath, attribute and related-entity id for the display
            // attribute; any exception in that lookup is caught, so this method does not throw.
            try
            {

                if (!IsNull(sPF.idDisplayAttrib))
                {
                    string xPath = PrireNor.PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix + sPF.sNamePrefix + sPF.sName);
                    string xPathmetadata = BACEntityManagerUtil.convertXPathToMetadata(xPath);
                    int model = GetEMAttXPath(xPathmetadata).RelatedEntity.AttributesID[sPF.idDisplayAttrib].IdRelatedEntity;
                }
            }

            catch { }
        }

        public virtual void RenderPropertyDescEdit(DataTable dtPD, bool bEditable, string sEntityContext)
        {
            foreach (DataRow drPD in dtPD.Rows)
            {
                // Load prop.form variables 
                SPropertyForm sPF = this.FillPropertyVars(drPD, false, bEditable, sEntityContext);
                try
                {
                    string sName = sPF.sName;
                    // With an entity context the attribute name is its first __ segment, e.g.
                    // "Order__Lines" gives "Order".
                    if (sEntityContext != null && sEntityContext.Length > 0)
                        sName = CString.Split(sEntityContext, "__")[0];
                    // When the entity has that attribute, its Source name is used instead for the
                    // value lookup below.
                    if (sPF.sName.Length > 0 && oEntity.Attributes.Contains(sName))
                        sName = oEntity.Attributes[sName].Source;
                    // A one-column table is built so RenderField gets the same column-and-row
                    // shape as in add mode, with the current attribute value.
                    DataTable dt = new DataTable();
                    DataRow dr = null;

                    if (oEntity.Attributes.Contains(sName))
                    {
                        CAttribute oAttribute = this.oEntity.Attributes[sName];
                        // The column type follows the runtime type of the value, falling back to
                        // string when IsNull reports no value; MaxLength is copied only when
                        // positive.
                        DataColumn dc = new DataColumn(oAttribute.Name, (!IsNull(oAttribute.Value) ? oAttribute.Value.GetType() : typeof(string)));
                        if (oAttribute.MaxLength > 0)
                            dc.MaxLength = oAttribute.MaxLength;

                        dt.Columns.Add(dc);
                        dr = dt.NewRow();
                        dr.BeginEdit();
                        dr[sName] = oAttribute.Value;
                        dr.EndEdit();
                    }

                    // If the entity lacks the attribute, both the row and the column passed here
                    // are null.
                    this.RenderField(ref sPF, drPD, dr, dt.Columns[sName], sEntityContext);
                }
                catch (Exception e)
                {
                    throw new CMagicFormException(BaseApplicationException.ENumberError.e860, String.Format(CResources.GetResourceString("CEntityMagicForm_ErrorRenderingField", "Error Render={0}, on Xpath={1}, Type={2}; \r{3}"), sPF.sDisplayName != null ? sPF.sDisplayName : string.Empty, sPF.sXPath != null ? sPF.sXPath : string.Empty, ((RenderType)sPF.iType).ToString(), e.Message), e, this.getParameters());
                }
                // Runs outside the try block, so errors from AppendVerifyScript propagate without
                // the e860 wrapping.
                this.AppendVerifyScript(ref sPF);
            }
        }


    }
}
