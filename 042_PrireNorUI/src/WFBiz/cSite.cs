namespace PrireNor.UI.WFBiz
{
    using PrireNor.Authorization.Services;
    using PrireNor.Cache;
    using PrireNor.Defs;
    using PrireNor.Log;
    using PrireNor.Organization;
    using PrireNor.PALII;
    using PrireNor.Render.Util;
    using PrireNor.Rules;
    using PrireNor.UI.Authorization;
    using PrireNor.UI.WFBase;
    using PrireNor.UI.WFBiz.WorkPortal;

    using Prirenor.BusinessEntities.Forms;
    using Prirenor.DA;
    using Prirenor.DataServices;
    using Prirenor.Diagnostics.Collector;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    using Prirenor.Metadata;
    using Prirenor.MD.BusinessEntities.Security;
    using PrireNor.WFES.Query;
    using PrireNor.WFES.Query.GraphicAnalysis;


    /// <summary>
    /// BA PAL web interface
    /// </summary>
    public class CSite : PrireNor.UI.WFBase.CSite
    {
        /// <summary>
        /// Created on first use by caseRenderHelper and then reused for the lifetime of this page
        /// instance.
        /// </summary>
        protected CCaseRenderHelper m_caseRenderHelper;

        protected CCaseRenderHelper caseRenderHelper
        {
            get
            {
                if (m_caseRenderHelper == null)
                {
                    m_caseRenderHelper = new CCaseRenderHelper(this);
                }

                return m_caseRenderHelper;
            }
        }

        public CSite()
        {
            // Awake the cache monitor
            CCacheManager.CheckCacheSynchronization();
        }

        /// <summary>
        /// Overrides the Data Manipulation GDI instance
        /// </summary>
        public override PrireNor.UI.WFBase.CGrid GDI
        {
            // Built once per page; the field render hook and the Excel export handler are attached
            // only when the grid is first created, so they are never subscribed twice.
            get
            {
                if (m_GDI == null)
                {
                    m_GDI = new PrireNor.UI.WFBase.CGrid(this);
                    // Every attribute the grid renders is routed through FieldRenderCase, which
                    // passes it on to the case render helper.
                    m_GDI.EFieldRenderHook += new PrireNor.Render.Util.CGrid.FieldRenderHook(FieldRenderCase);
                    m_GDI._excelExportWriter._excelReport.evtExportToExcel += ExportToExcel;
                }

                return m_GDI;
            }
        }

        #region Methods

        public override object GetMagicFormInstance()
        {
            return new CMagicForm(this);
        }

        /// <summary>
        /// Validate if the currently autheticated user is enabled
        /// </summary>
        /// <returns></returns>
        public override bool ValidateUser()
        {
            // Only the Enabled flag of the credential is checked here; page permissions are
            // checked separately by CheckUserAuthorization.
            return this.oUser.Credential.Enabled;
        }

        /// <summary>
        /// Event Handler for call to wf render to render each attribute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void FieldRenderCase(object sender, CFieldRenderHookArgs e)
        {
            caseRenderHelper.FieldRenderCase(sender, e);
        }

        /// <summary>
        /// Checks whether the current user is authorized for the given pages
        /// </summary>
        protected void CheckUserAuthorization(params AuthorizationPages[] pages)
        {
            // The log info is given as a lambda, so the request path and page type name are read
            // only when the validator calls it.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthorizationAjaxValidator>.Service.CheckUserAuthorization(this.Response, () => new AuthorizationPageLogInfo(this.Request.Path, this.GetType().FullName), pages);
        }
        /// <summary>
        /// Existing special columns when building a grid
        /// </summary>
        public enum IDCaseColumn
        {
            /// <summary>
            /// Negative ids keep these special columns apart from real attribute ids, which are
            /// positive.
            /// </summary>
            GridEdit = -1,
            GridDelete = -2,
            GridInclude = -3,
            SubProcImgState = -10,
            SubProcRadNumber = -11,
            SubProcwfClsName = -12,
            AdminItem = -20,
            AdminWFItem = -21
        }
        #endregion
    }
}
