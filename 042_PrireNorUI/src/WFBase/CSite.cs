/*
 * Provides an abstract ASP.NET page base that supplies the pages derived from it with wrapped
 * request and response objects, HTML and grid helpers, the current user and a set of
 * business-layer facades, each built on first access and cached in a field. OnInit rejects a
 * failed application start and checks the session. It then decides whether the referer check is
 * skipped, maps the page to a required authorization and checks it, logs access, computes the
 * relative base path sDots and starts a timing counter that Render stops and reports. OnUnload
 * disposes the facades that were created.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Configuration;
using System.IO;
using System.Data;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.UI.Util;
using PrireNor.BL.Item;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;


using PrireNor.Defs.BL.Organization.UserProperty;
using PrireNor.Defs.Organization;
using PrireNor.Render.Util;
using CHTML = PrireNor.UI.Util.CHTML;
using CASP = PrireNor.UI.Util.CASP;
using PrireNor.Authentication.ExceptionManagement;
using Prirenor.Metadata;
using PrireNor.Defs.BL;
using PrireNor.BL.Archiving;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Cache;

namespace PrireNor.UI.WFBase
{
    /// <summary>
    /// Summary description for CSite.
    /// </summary>    
    public abstract class CSite : System.Web.UI.Page, ISite
    {
        #region Event Handlers

        /// <summary>
        /// Subclasses decide whether the current user is valid; GetHeader calls it and raises an
        /// exception when it returns false.
        /// </summary>
        public abstract bool ValidateUser();

        #endregion Event Handlers

        #region Public Attributes

        // Instance attributes --------------------

        // HTTP Elements
        private CHttpRequest m_HttpRequest;
        /// <summary>
        /// Together with m_HttpRequest, these hold the wrappers behind the Request, Response and
        /// Server properties; each is created from this.Context on first use and kept for the
        /// page's lifetime.
        /// </summary>
        private CHttpResponse m_HttpResponse;
        private CHttpServerUtility m_HttpServerUtility;

        // User Instance
        private PrireNor.BL.User.CUser m_oUser;

        // Utilities
        protected PrireNor.UI.Util.CHTML m_H;
        /// <summary>
        /// Helper instances created lazily by the H, A, GD and GDI getters and set back to null in
        /// Dispose.
        /// </summary>
        protected PrireNor.UI.Util.CASP m_A;
        protected CGrid m_GD;
        /// <summary>
        /// Kept apart from m_GD because the GDI getter wires this grid's field-render and
        /// Excel-export events to the page's overridable handlers.
        /// </summary>
        protected CGrid m_GDI;

        // Database connection string
        public string sODBC;

        // Item instance
        protected CItem m_oItem;

        // AuthenticationService instance
        protected IAuthenticationService m_authenticationService = null;

        // Configuration instance
        protected PrireNor.Defs.IBLConfiguration m_oBLConfiguration = null;
        //Application instance
        protected PrireNor.Defs.IBLApplication m_oBLApplication = null;
        //WFES instance	
        protected PrireNor.Defs.IBLWFES m_oBLWFES = null;
        //Log instance	
        protected PrireNor.Defs.IBLLog m_oBLLog = null;
        //Alarm instance	
        protected PrireNor.Defs.IBLAlarm m_oBLAlarm = null;
        //Entity instance
        protected PrireNor.Defs.IBLEntity m_oBLEntity = null;
        //OrganizationAdmin instance
        protected Organization.IUserManager m_oUserManager = null;
        //Rule instance
        protected PrireNor.Defs.IBLRule m_oBLRule = null;
        //WorkPortal instance
        protected PrireNor.Defs.IBLWorkPortal m_oBLWorkPortal = null;
        //Authorization instance
        protected PrireNor.Defs.IBLAuthorization m_oBLAuthorization = null;
        //BusinessPolicies instance
        protected PrireNor.Defs.IBLBusinessPolicy m_oBLBusinessPolicy = null;
        //Organization instance
        protected Organization.IOrganizationManager m_oOrganizationManager = null;
        //Globalization instance
        protected PrireNor.Defs.IBLGlobalization m_oBLGlobalization = null;
        //Content Manager instance
        protected PrireNor.Defs.IBLContentManager m_oBLContentManager = null;

        // Instance fields ------------------------

        private PrireNor.Defs.BL.IBLApplicationSettings _applicationSettingsFacade;

        /// <summary>
        /// Resolved once in the constructor from the service locator and used by DisableDelegation
        /// to find the users a given user has delegated to.
        /// </summary>
        private readonly PrireNor.Organization.UserDelegate.IUserDelegationManager _userDelegationManager;

        // Flag indicating if the current page is an admin page.
        protected Boolean m_bIsAdminPage = false;

        // Flag indicating if the Referer header should be checked.
        protected Boolean m_bIgnoreReferer = false;

        // Logo and banner
        public string sImgLogoHeader;
        public string sImgTDBackgroundHeader;

        // Path to the Default initial page
        protected string sInitialPage;

        // Relative path to the base directory from the executing assembly.
        protected string sDots;
        /// <summary>
        /// Page authorization required by the current request; it starts as None and
        /// ValidateRefererSecurity reassigns it only when the page matches one of its entries. Any
        /// value other than None triggers the HasAccessToPage check, so a subclass that sets it
        /// before OnInit keeps that requirement for pages the method does not list.
        /// </summary>
        protected Prirenor.MD.BusinessEntities.Security.AuthorizationPages m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.None;
        //URI path to login page
        protected string sLoginResource = @"/App/Inicio/Login.aspx";
        //URI path to start page
        protected string sStartResource = "/Default.aspx";

        /// <summary>
        /// Cached facade behind oBLUserProperties, disposed and cleared in OnUnload.
        /// </summary>
        private IUserPropertiesFacade m_oBLUserProperties;
        private string userPreferencesPage = String.Empty;
        /// <summary>
        /// Built on first use of formatUtil from the currency and UI cultures in effect at that
        /// moment and reused afterwards, so a culture change later in the same page instance does
        /// not reach it.
        /// </summary>
        private CFormatUtil _formatUtil;

        #endregion Public Attributes

        #region Constructors

        /// <summary>
        /// Settings are read through ApplicationSettingsFacade, which is therefore created during
        /// construction of every page; the image names come from ImgLogoHeader and
        /// ImgTDBackgroundHeader, sODBC from DSNDB, and sStartResource is overwritten from its
        /// field value to /index.html.
        /// </summary>
        public CSite()
            : base()
        {
            //Set up images
            this.sImgLogoHeader = ReadAppSettings("ImgLogoHeader");
            this.sImgTDBackgroundHeader = ReadAppSettings("ImgTDBackgroundHeader");

            // Get odbc string
            this.sODBC = ReadAppSettings("DSNDB");
            // 
            this.sStartResource = "/index.html";

            // Resolved once per page instance; unlike the lazily built facades it is readonly and
            // this class never disposes it.
            _userDelegationManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Organization.UserDelegate.IUserDelegationManager>.Service;

        }
        #endregion Constructors

        #region Dispose
        /// <summary>
        /// Clean
        /// </summary>
        public override void Dispose()
        {
            // Clears the helper references and disposes the cached item; m_oItem is set to null
            // afterwards, so a Dispose that follows OnUnload, which also disposes it, does not
            // dispose it a second time.
            this.m_H = null;
            this.m_GD = null;
            this.m_GDI = null;
            this.m_A = null;
            this.m_oUser = null;
            if (this.m_oItem != null)
            {
                this.m_oItem.Dispose();
            }
            this.m_oItem = null;
            // Page disposal runs last, after this class has released its own objects.
            base.Dispose();
        }
        #endregion Dispose

        #region Properties

        /// <summary>
        /// Hides Page.Request behind an IHttpRequest wrapper built from this.Context.Request on
        /// first access; code in this class that reads Request goes through the wrapper, while
        /// PageRequest and base.Request reach the framework object.
        /// </summary>
        public IHttpRequest Request
        {
            get
            {
                if (m_HttpRequest == null)
                {
                    m_HttpRequest = new CHttpRequest(this.Context.Request);
                }
                return m_HttpRequest;
            }
        }

        /// <summary>
        /// Reads the static HttpContext.Current rather than the page's Context, so it is null on a
        /// thread with no request bound to it.
        /// </summary>
        public HttpContext CurrentHttpContext
        {
            get
            {
                return System.Web.HttpContext.Current;
            }
        }

        /// <summary>
        /// Same lazy wrapping as Request, for the response; RespWrite bypasses this wrapper and
        /// writes to base.Response.
        /// </summary>
        public IHttpResponse Response
        {
            get
            {
                if (m_HttpResponse == null)
                {
                    m_HttpResponse = new CHttpResponse(this.Context.Response);
                }
                return m_HttpResponse;
            }
        }

        /// <summary>
        /// Same lazy wrapping as Request, for the server utility used by URLEncoded and
        /// sPathUpLoad.
        /// </summary>
        public IHttpServerUtility Server
        {
            get
            {
                if (m_HttpServerUtility == null)
                {
                    m_HttpServerUtility = new CHttpServerUtility(this.Context.Server);
                }
                return m_HttpServerUtility;
            }
        }

        /// <summary>
        /// Page.Request throws an HttpException when the request is not available to the page; in
        /// that case the catch falls back to the request of the page's Context.
        /// </summary>
        public HttpRequest PageRequest
        {
            get
            {
                HttpRequest Value;
                try
                {
                    Value = base.Request;
                }
                catch
                {
                    Value = this.Context.Request;
                }
                return Value;
            }
        }

        /// <summary>
        /// Same fallback as PageRequest, for the response.
        /// </summary>
        public HttpResponse PageResponse
        {
            get
            {
                HttpResponse Value;
                try
                {
                    Value = base.Response;
                }
                catch
                {
                    Value = this.Context.Response;
                }
                return Value;
            }
        }

        /// <summary>
        /// Unlike PageRequest and PageResponse there is no fallback here, so any exception from
        /// Page.Server reaches the caller.
        /// </summary>
        public HttpServerUtility PageServer
        {
            get
            {
                return base.Server;
            }
        }



        /// <summary>
        /// Returns a CHTML object with helper methods for HTML.
        /// </summary>
        /// <value>See <see cref="PrireNor.UI.Util.CHTML">CHTML</see></value>
        public virtual CHTML H
        {
            get
            {
                // Builds the HTML helper bound to this page on first access; Dispose clears it, so
                // an access after disposal builds a new one.
                if (this.m_H == null)
                {
                    this.m_H = new CHTML(this);
                }
                return this.m_H;
            }
        }
        /// <summary>
        /// Returns a CASP object with helper methods for ASP.NET.
        /// </summary>
        /// <value>See <see cref="PrireNor.UI.Util.CASP">CASP</see></value>
        public virtual CASP A
        {
            get
            {
                // The CASP helper is what the ReadQF wrappers, ReturnURL, OnInit's x2xls check,
                // the authorization mapping and Render's idTask lookup all read request values
                // through.
                if (this.m_A == null)
                {
                    this.m_A = new CASP(this);
                }
                return this.m_A;
            }
        }
        /// <summary>
        /// Query string / form readers of the pages (CLogin, CGetFile, ...): the CASP helper's, through A.
        /// </summary>
        protected string ReadQFString(string sKey) { return A.ReadQFString(sKey); }
        protected string ReadQFString(string sKey, string sDefault) { return A.ReadQFString(sKey, sDefault); }
        protected int ReadQFInt(string sKey) { return A.ReadQFInt(sKey); }
        protected int ReadQFInt(string sKey, int vDefault, string sAltKey) { return A.ReadQFInt(sKey, vDefault, sAltKey); }
        protected long ReadQFLong(string sKey) { return A.ReadQFLong(sKey); }
        public virtual CGrid GD
        {
            get
            {
                // Plain grid with no event handlers attached, unlike GDI.
                if (this.m_GD == null)
                {
                    this.m_GD = new CGrid(this);
                }
                return this.m_GD;
            }
        }
        public virtual CGrid GDI
        {
            get
            {
                if (this.m_GDI == null)
                {
                    // Handlers are attached only when the grid is created, so repeated GDI
                    // accesses never subscribe them twice.
                    this.m_GDI = new CGrid(this);
                    // FieldRenderCase and ExportToExcel are empty virtual methods here, so a
                    // subclass overrides them to customise field rendering or Excel export for
                    // this grid.
                    this.m_GDI.EFieldRenderHook += new CGrid.FieldRenderHook(this.FieldRenderCase);
                    this.m_GDI._excelExportWriter._excelReport.evtExportToExcel += new PrireNor.Render.Util.ExportToExcelEvent(this.ExportToExcel);
                }
                return this.m_GDI;
            }
        }

        /// <summary>
        /// Returns the current user or null if the user is not authenticated or the user does not exist.
        /// </summary>
        /// <value>See <see cref="PrireNor.BL.User.CUser">CUser</see></value>
        public virtual PrireNor.BL.User.CUser oUser
        {
            get
            {
                // The cached user is reused only when it has a positive idUser; a cached user
                // whose idUser is 0 or less is rebuilt and reloaded on every access.
                if (this.m_oUser != null && this.m_oUser.idUser > 0)
                    return this.m_oUser;

                // No credential for the current context means an unauthenticated request and the
                // property returns null; LogUserAccess tests for that, while oBLGlobalization,
                // sSAMAccountName and the authorization check in ValidateRefererSecurity
                // dereference oUser directly.
                CCredential objCredential = this.AuthenticationService.GetCurrentCredential(HttpContext.Current) as CCredential;

                if (objCredential == null)
                    return null;

                CBLFactoryBase oItem = CBLFactoryBase.getItemFactory();

                // The user object is created with the ADO.NET form of sODBC, so loading it depends
                // on the DSNDB setting read in the constructor.
                this.m_oUser = oItem.CreateUser(EWFType.WEBONLY, sADONET);

                // An empty credential domain falls back to the domain entry of the credential's
                // user properties; a credential with an empty Domain and UserProperties["domain"]
                // equal to D1 therefore loads the user from D1.
                string domain = objCredential.Domain.Length == 0 ? objCredential.UserProperties["domain"].ToString() : objCredential.Domain;

                this.m_oUser.LoadUser(domain, objCredential.UserName);

                return this.m_oUser;
            }
        }

        /// <summary>
        /// Returns sDots, so it is empty until OnInit has run CalculateDots.
        /// </summary>
        public string PathToBaseDirectory
        {
            get
            {
                return this.sDots;
            }
        }

        public object GetUserObject()
        {
            // Returns oUser as object, triggering the same lazy credential lookup and load.
            return this.oUser;
        }

        /// <summary>
        /// Gets an instance of IAuthenticationService
        /// </summary>
        public virtual IAuthenticationService AuthenticationService
        {
            get
            {
                // Resolved from the service locator on first access; the session redirect,
                // credential, culture and SAM account lookups in this class all go through this
                // one instance.
                if (this.m_authenticationService == null)
                {
                    this.m_authenticationService = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
                }
                return m_authenticationService;
            }
        }

        /// <summary>
        /// Returns an instance of CBLConfiguration object.
        /// </summary>
        /// <value>See <see cref="CBLConfiguration">CBLConfiguration</see></value>
        public virtual PrireNor.Defs.IBLConfiguration oBLConfiguration
        {
            get
            {
                if (this.m_oBLConfiguration == null)
                {
                    m_oBLConfiguration = new CBLConfiguration();
                }
                return m_oBLConfiguration;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLWFES object
        /// </summary>
        /// <value>See <see cref="CBLWFES">CBLWFES</see></value>
        public virtual PrireNor.Defs.IBLWFES oBLWFES
        {
            get
            {
                // Like the other business-layer getters, builds the facade on first use and caches
                // it; OnUnload disposes it and resets the field, so an access after unload would
                // create a new one.
                if (this.m_oBLWFES == null)
                {
                    m_oBLWFES = new CBLWFES();
                }
                return m_oBLWFES;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLLog object
        /// </summary>
        /// <value>See <see cref="CBLLog">CBLLog</see></value>
        public virtual PrireNor.Defs.IBLLog oBLLog
        {
            get
            {
                if (this.m_oBLLog == null)
                {
                    m_oBLLog = new CBLLog();
                }
                return m_oBLLog;
            }
        }

        public IDataLogFacade GetLogData()
        {
            // Not cached: each call asks the service locator again.
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IDataLogFacade>.Service;
        }

        /// <summary>
        /// Returns an instance of the CBLAlarm object.
        /// </summary>
        /// <value>See <see cref="CBLAlarm">CBLAlarm</see></value>
        public virtual PrireNor.Defs.IBLAlarm oBLAlarm
        {
            get
            {
                if (this.m_oBLAlarm == null)
                {
                    // The alarm facade is the only one here built with a dependency, the job
                    // manager factory taken from the service locator.
                    var jobManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service;
                    m_oBLAlarm = new CBLAlarm(jobManager);
                }
                return m_oBLAlarm;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLEntity object
        /// </summary>
        /// <value>See <see cref="CBLEntity">CBLEntity</see></value>
        public virtual PrireNor.Defs.IBLEntity oBLEntity
        {
            get
            {
                if (this.m_oBLEntity == null)
                {
                    m_oBLEntity = new CBLEntity();
                }
                return m_oBLEntity;
            }
        }

        /// <summary>
        /// Returns an instance of the CUserManager object
        /// </summary>
        /// <value>See <see cref="CUserManager">CUserManager</see></value>
        public virtual Organization.IUserManager oUserManager
        {
            get
            {
                if (this.m_oUserManager == null)
                {
                    // Created through a factory from the service locator rather than constructed
                    // directly; OnUnload disposes it.
                    m_oUserManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Organization.IUserManagerFactory>.Service.CreateUserManager();
                }

                return m_oUserManager;
            }
        }

        /// <summary>
        /// Returns an instance of the IBasicUserManager object
        /// </summary>
        /// <value>See <see cref="IBasicUserManager">IBasicUserManager</see></value>
        public virtual PrireNor.Defs.Organization.IBasicUserManager oBasicUserManager
        {
            get
            {
                // Returns the same cached object as oUserManager, so both views share one instance
                // and one disposal.
                return oUserManager;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLWorkPortal object
        /// </summary>
        /// <value>See <see cref="CBLWorkPortal">CBLWorkPortal</see></value>
        public virtual PrireNor.Defs.IBLWorkPortal oBLWorkPortal
        {
            get
            {
                if (this.m_oBLWorkPortal == null)
                {
                    m_oBLWorkPortal = new CBLWorkPortal();
                }
                return m_oBLWorkPortal;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLApplication object
        /// </summary>
        /// <value>See <see cref="CBLApplication">CBLApplication</see></value>
        public virtual PrireNor.Defs.IBLApplication oBLApplication
        {
            get
            {
                if (this.m_oBLApplication == null)
                {
                    m_oBLApplication = new CBLApplication();
                }
                return m_oBLApplication;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLAuthorization object
        /// </summary>
        /// <value>See <see cref="CBLAuthorization">CBLAuthorization</see></value>
        public virtual PrireNor.Defs.IBLAuthorization oBLAuthorization
        {
            get
            {
                if (this.m_oBLAuthorization == null)
                {
                    m_oBLAuthorization = new CBLAuthorization();
                }
                return m_oBLAuthorization;
            }

        }

        /// <summary>
        /// Returns an instance of the IBLBusinessPolicy object
        /// </summary>
        /// <value>See <see cref="IBLBusinessPolicy">IBLBusinessPolicy</see></value>
        public virtual PrireNor.Defs.IBLBusinessPolicy oBLBusinessPolicy
        {
            get
            {
                if (this.m_oBLBusinessPolicy == null)
                {
                    m_oBLBusinessPolicy = new CBLBusinessPolicy();
                }
                return m_oBLBusinessPolicy;
            }

        }

        /// <summary>
        /// Returns an instance of CBLContentManager object.
        /// </summary>
        /// <value>See <see cref="CBLContentManager">CHTML</see></value>
        public virtual PrireNor.Defs.IBLContentManager oBLContentManager
        {
            get
            {
                if (this.m_oBLContentManager == null)
                {
                    m_oBLContentManager = new CBLContentManager();
                }
                return m_oBLContentManager;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLGlobalization object
        /// </summary>
        /// <value>See <see cref="CBLGlobalization">CBLGlobalization</see></value>
        public virtual PrireNor.Defs.IBLGlobalization oBLGlobalization
        {
            get
            {
                if (this.m_oBLGlobalization == null)
                {
                    // Needs an authenticated user: the facade is built from the time zone of
                    // oUser's credential, so when oUser is null this getter throws a
                    // NullReferenceException.
                    m_oBLGlobalization = new CBLGlobalization(oUser.Credential.TimeZoneName, "");
                }
                return m_oBLGlobalization;
            }
        }

        /// <summary>
        /// Returns an instance of the COrganizationManager object
        /// </summary>
        /// <value>See <see cref="COrganizationManager">COrganizationManager</see></value>
        public virtual PrireNor.Organization.IOrganizationManager oOrganizationManager
        {
            get
            {
                if (this.m_oOrganizationManager == null)
                {
                    // Obtained from COrganizationManager.GetInstance instead of being constructed
                    // here.
                    this.m_oOrganizationManager = PrireNor.Organization.COrganizationManager.GetInstance();
                }
                return m_oOrganizationManager;
            }
        }

        /// <summary>
        /// Returns an instance of the CBLRule object
        /// </summary>
        /// <value>See <see cref="CBLRule">CBLRule</see></value>
        public virtual PrireNor.Defs.IBLRule oBLRule
        {
            get
            {
                if (this.m_oBLRule == null)
                {
                    this.m_oBLRule = new CBLRule();
                }
                return m_oBLRule;
            }
        }

        public virtual IUserPropertiesFacade oBLUserProperties
        {
            get
            {
                if (this.m_oBLUserProperties == null)
                {
                    this.m_oBLUserProperties = new CUserPropertiesFacade();
                }
                return m_oBLUserProperties;
            }
        }

        public PrireNor.Defs.BL.IBLApplicationSettings ApplicationSettingsFacade
        {
            get
            {
                if (this._applicationSettingsFacade == null)
                {
                    // Backs both ReadAppSettings overloads; because the constructor reads
                    // settings, this facade exists from the start of every page.
                    this._applicationSettingsFacade = new PrireNor.BL.CBLApplicationSettings();
                }
                return this._applicationSettingsFacade;
            }
        }

        public virtual string sSAMAccount
        {
            get
            {
                // Taken from the authentication service on each access, independently of the oUser
                // cache.
                string sSAMUserName = this.AuthenticationService.GetCurrentDomainAndUsername(HttpContext.Current);

                return sSAMUserName;
            }
        }

        public string sSAMAccountName
        {
            get
            {
                // Goes through oUser, so it throws when there is no authenticated user; the same
                // holds for sPositionName, TimeZoneName and sArea.
                return this.oUser.sSAMAccountName;
            }
        }

        public string sPositionName
        {
            get
            {
                return oUser.sPositionName;
            }
        }

        public string sPositionDisplayName
        {
            get
            {
                // Only the first position of the credential is used; a user with no positions
                // yields an empty string without touching the resource catalog.
                Organization.CPosition position = (oUser.Credential.Positions.Count > 0) ? (Organization.CPosition)oUser.Credential.Positions[0] : null;

                if (position != null)
                {
                    // The position's SGuid must parse as a Guid or the Guid constructor throws a
                    // FormatException; the name is looked up under the DisplayName key with
                    // oUser.sPositionDisplayName passed as the third argument.
                    return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(position.SGuid), "DisplayName", oUser.sPositionDisplayName);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string TimeZoneName
        {
            get
            {
                return oUser.TimeZoneName;
            }
        }

        /// <summary>
        /// Gets the Organization's Area
        /// </summary>
        public string sArea
        {
            get
            {
                return this.oUser.sArea;
            }
        }

        /// <summary>
        /// Contains the ADO.NET connection string that is used by the datalayer
        /// </summary>
        /// <value></value>
        public string sADONET
        {
            get
            {
                try
                {
                    // Strips the OLE DB provider prefix so the same DSNDB setting serves ADO.NET:
                    // Provider=SQLOLEDB.1;Data Source=S;Initial Catalog=D becomes Data
                    // Source=S;Initial Catalog=D. The cut always removes as many leading
                    // characters as the prefix is long, which equals the prefix when it starts the
                    // string.
                    if (this.sODBC.IndexOf("Provider=SQLOLEDB.1;") != -1)
                    {
                        return this.sODBC.Substring(Convert.ToString("Provider=SQLOLEDB.1;").Length, this.sODBC.Length - Convert.ToString("Provider=SQLOLEDB.1;").Length);
                    }
                    else
                    {
                        return this.sODBC;
                    }

                }
                catch
                {
                    // Any failure, such as a null sODBC, yields an empty connection string instead
                    // of an exception.
                    return "";
                }
            }
        }


        /// <summary>
        /// Gets an instance of the CItem object
        /// </summary>
        public CItem oItem
        {
            get
            {
                if (this.m_oItem == null)
                {
                    // Created on first use through the item factory with the ADO.NET connection
                    // string; both OnUnload and Dispose dispose and clear it.
                    CBLFactoryBase oItem = CBLFactoryBase.getItemFactory();
                    this.m_oItem = oItem.CreateItem(EWFType.WEBONLY, sADONET);
                }
                return this.m_oItem;
            }
        }

        public object GetItemObject()
        {
            return this.oItem;
        }

        /// <summary>
        /// Returns the empty URL to index page of the current application
        /// </summary>
        public string URLPath
        {
            get
            {
                int i = URL.LastIndexOf('/');
                return URL.Substring(0, i);
            }
        }

        /// <summary>
        /// Returns the query string as URL
        /// </summary>
        public string URL
        {
            get
            {
                // The absolute URL with scheme, host and query string, in the form Uri.ToString
                // renders, which unescapes some characters.
                return this.Context.Request.Url.ToString();
            }
        }

        /// <summary>
        /// Returns the query string as URL encoded
        /// </summary>
        public string URLEncoded
        {
            get
            {
                // Encodes the whole URL, including its question mark and ampersands, through the
                // IHttpServerUtility wrapper.
                return Server.UrlEncode(URL);
            }
        }

        /// <summary>
        /// Returns the query string as URL encoded by BA mode
        /// </summary>
        public string BAURLEncoded
        {
            get
            {
                // Encodes the current URL one nesting level deeper than any encoding it already
                // carries, as described at BuildBAURLEncoded.
                return BuildBAURLEncoded(URL);
            }
        }



        public CultureInfo CurrentUICulture
        {
            get
            {
                // Recomputed from the current credential on each access, not cached; OnInit copies
                // it to the thread's CurrentUICulture, and WriteHead, ShortDate and LongDate read
                // it repeatedly.
                ICredential credential = this.AuthenticationService.GetCurrentCredential(HttpContext.Current);

                return this.AuthenticationService.GetCurrentUICulture(credential, HttpContext.Current);
            }
        }

        public CFormatUtil formatUtil
        {
            get
            {
                // Takes CurrencyCulture and CurrentUICulture once; later accesses reuse the same
                // formatter.
                if (_formatUtil == null)
                    _formatUtil = new CFormatUtil(this.CurrencyCulture, this.CurrentUICulture);
                return _formatUtil;
            }
        }

        public int InboxRowsPerPage
        {
            get
            {
                // Defaults to 10 and a non-empty Inbox_RowsPerPage setting replaces it: 25 yields
                // 25, an empty setting keeps 10, and a non-numeric value makes Convert.ToInt32
                // throw a FormatException.
                int rowsPerPage = 10;
                string rowsPerPageDefinedInTheWebConfig;
                rowsPerPageDefinedInTheWebConfig = this.ReadAppSettings("Inbox_RowsPerPage", "") as string;
                if (rowsPerPageDefinedInTheWebConfig != null && rowsPerPageDefinedInTheWebConfig != "")
                {
                    rowsPerPage = Convert.ToInt32(rowsPerPageDefinedInTheWebConfig);
                }

                return rowsPerPage;

            }
        }

        public CultureInfo CurrencyCulture
        {
            get
            {
                ICredential credential = this.AuthenticationService.GetCurrentCredential(HttpContext.Current);

                // Resolved per access like CurrentUICulture; WriteHead uses its NumberFormat for
                // the separators and digits sent to the client.
                return this.AuthenticationService.GetCurrencyCulture(credential, HttpContext.Current);
            }
        }

        public virtual string ButtonsAlignment
        {
            get
            {
                // left is passed to the settings facade as the default value.
                return this.ReadAppSettings("ButtonsAlignment", "left");
            }
        }

        protected virtual string ReturnURL
        {
            get
            {
                // Reads ReturnURL from the query string or form, with the hidden-field name as the
                // alternative key, and undoes one level of the nested encoding through GetBAURL;
                // when that is empty the Referer header is used instead, or an empty string when
                // there is no header.
                string returnURL = this.GetBAURL(this.A.ReadQFString("ReturnURL", "", MagicFormDefs.pfxHidden + "ReturnURL"));
                //Could be null is this is called from QM.
                if (returnURL.Length == 0)
                {
                    returnURL = Request.ServerVariables["HTTP_REFERER"] ?? "";
                    returnURL = returnURL.Replace("\xDA", "\x10000");
                }

                return returnURL;
            }
        }

        // Get path of the upload folder from app settings
        public string sPathUpLoad
        {
            get
            {
                // A value containing a forward slash is treated as a virtual path and mapped to a
                // physical one; any other value is taken as a physical path. Either way a trailing
                // backslash is ensured, so D:\Up becomes D:\Up\ and callers can append file names
                // directly.
                string upload = this.ReadAppSettings("UploadPath");

                if (upload.IndexOf('/') > -1)
                {
                    upload = this.Server.MapPath(upload);
                }

                if (!upload.EndsWith("\\"))
                {
                    upload = upload + @"\";
                }

                return upload;
            }
        }

        public String UserPreferencesPage
        {
            get
            {
                // An empty setting or -1 means no preferences form and returns an empty string;
                // any other value becomes idForm, so 12 gives
                // App/Admin/CurrentUserByForm.aspx?idForm=12&referer=userPreferences, a path
                // without a leading slash.
                string userPreferencesFormID = Prirenor.Settings.CSettingsFactory.Settings[@"UserPreferencesForm"];

                if (!string.IsNullOrEmpty(userPreferencesFormID))
                {
                    if (!userPreferencesFormID.Equals(@"-1", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return @"App/Admin/CurrentUserByForm.aspx?idForm=" + userPreferencesFormID + @"&referer=userPreferences";
                    }
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }
        #endregion Properties

        #region Public Methods

        #region Error Renderers

        /// <summary>
        /// Render a message for the AjaxServices handler cause for Authentication Error
        /// </summary>
        /// <param name="Context"></param>
        public void RenderAuthenticationError(HttpContext Context)
        {
            // Discards anything already buffered and writes a fixed JSON body with status, code
            // AUTH_ERROR and message; only the body signals the failure, as no status code is set
            // here.
            Context.Response.Clear();
            Context.Response.ContentType = "application/json";

            // Response Object
            Prirenor.UtilCommon.JSON.JSONObject jsonResponse = new Prirenor.UtilCommon.JSON.JSONObject();
            jsonResponse.put("status", "error");
            jsonResponse.put("code", "AUTH_ERROR");
            jsonResponse.put("message", "the user is not authenticated");

            Context.Response.Write(jsonResponse.ToString());
        }

        /// <summary>
        /// Render a message for the AjaxServices handler cause for Authorization Error
        /// </summary>
        /// <param name="Context"></param>
        public void RenderAuthorizationError(HttpContext Context)
        {
            // Same shape as the authentication error, with code AUTHORIZATION_ERROR and its own
            // message.
            Context.Response.Clear();
            Context.Response.ContentType = "application/json";

            // Response Object
            Prirenor.UtilCommon.JSON.JSONObject jsonResponse = new Prirenor.UtilCommon.JSON.JSONObject();
            jsonResponse.put("status", "error");
            jsonResponse.put("code", "AUTHORIZATION_ERROR");
            jsonResponse.put("message", "the user is not authorized");

            Context.Response.Write(jsonResponse.ToString());
        }

        /// <summary>
        /// Render a message for the AjaxServices handler cause for Generic exceptions
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ex"></param>
        protected virtual void RenderException(HttpContext context, Exception ex)
        {
            // Uses the exception's own message; the three-argument overload lets a caller or
            // subclass supply different text for the same exception.
            string message = ex.Message;
            RenderException(context, ex, message);
        }

        /// <summary>
        /// Render a message for the AjaxServices handler cause for Generic exceptions
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ex"></param>
        protected virtual void RenderException(HttpContext context, Exception ex, string message)
        {
            //this cleans the text string
            message = Regex.Replace(message, @"\r\n?|\n", " ");

            // Response Object
            Prirenor.UtilCommon.JSON.JSONObject jsonResponse = new Prirenor.UtilCommon.JSON.JSONObject();
            // Produces an object with type error, the message and the exception's short type name,
            // e.g. errorType InvalidOperationException; the message already has each CRLF, lone CR
            // or LF replaced by one space, so a then CRLF then b becomes a b.
            jsonResponse.put("type", "error");
            jsonResponse.put("message", message);
            jsonResponse.put("errorType", ex.GetType().Name);

            WriteErrorResponseResult(context, ex, jsonResponse);
        }


        #endregion

        /// <summary>
        /// Writes the error case in Response according the status type.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="status"></param>
        protected static void writeStatusCodeError(HttpContext context, int status)
        {
            // Prepares an error response with the given HTTP status but writes no body: it clears
            // buffered output, picks text/plain when the browser is reported as IE and
            // application/json otherwise, and disables caching.
            try
            {
                context.Response.Clear();

                if (context.Request.Browser.Browser == "IE")
                {
                    context.Response.ContentType = "text/plain";
                }
                else
                {
                    context.Response.ContentType = "application/json";
                }
                context.Response.Expires = -1; //To force IE FS to check for new versions.		    
                context.Response.AddHeader("Cache-Control", "no-cache");
                context.Response.StatusCode = status;
            }
            catch (IOException ex)
            {
                // An IOException while clearing or setting headers is rethrown wrapped in
                // BaseException.
                throw new Render.JQuery.ExceptionManagement.BaseException(ex);
            }
        }

        /// <summary>
        /// Write the error response.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ex"></param>
        /// <param name="errorResponse"></param>
        private static void WriteErrorResponseResult(HttpContext context, Exception ex, Prirenor.UtilCommon.JSON.JSONObject errorResponse)
        {
            // Shares the header logic of writeStatusCodeError but leaves the status code untouched
            // and writes the JSON object through Response.Write(object), which writes its ToString
            // text.
            try
            {
                context.Response.Clear();

                if (context.Request.Browser.Browser == "IE")
                {
                    context.Response.ContentType = "text/plain";
                }
                else
                {
                    context.Response.ContentType = "application/json";
                }

                context.Response.Expires = -1; //To force IE FS to check for new versions.		    
                context.Response.AddHeader("Cache-Control", "no-cache");

                context.Response.Write(errorResponse);
            }
            catch (IOException)
            {
                // The wrapper carries the exception being reported, not the IOException that
                // interrupted the write.
                throw new PrireNor.Render.JQuery.ExceptionManagement.BaseException(ex);
            }
        }

        /// <summary>
        /// Replaces the endline characters (\r \n) from a JSON string.
        /// Can be used as a temporary workaround to replace the exception and xml
        /// when returning a (return JSONObject.quote) or (return JSONObject.ToString)
        /// string.
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns>a json string cleaned from the \n and \r</returns>
        public String RemoveNewLineCharacter(String jsonString)
        {
            // Also replaces tabs, unlike RenderException: a then CRLF then b then tab then c
            // becomes a b c, with each CRLF, lone CR, LF or tab counting as one space.
            return Regex.Replace(jsonString, @"\r\n?|\n|\t", " ");
        }



        #endregion Public Methods

        #region Protected and Private Methods

        /// <summary>
        /// Every check below runs before base.OnInit, so controls initialise only after the user,
        /// referer and authorization have been dealt with. A startup exception stored in
        /// Application state aborts every request with a fatal UIBaseException that carries it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Check if the application failed to start 
            if (this.Context.Application != null && this.Context.Application["Application_StartErrorException"] != null)
            {
                Exception ex = this.Context.Application["Application_StartErrorException"] as Exception;
                throw new UIBaseException(BaseApplicationException.ENumberError.FatalSystemErr, "Application start failed. You may need to update the project. ", ex);
            }

            // Lets the authentication service write a redirect for an invalid session before any
            // user lookup happens below.
            this.AuthenticationService.WriteRedirectIfUserSessionIsInvalid(CurrentHttpContext);

            try
            {
                // Reading Request.Params triggers ASP.NET request validation, which is why this
                // read sits in a try; a referrer value of workportal turns off the referer
                // restrictions in ValidateRefererSecurity.
                if (this.Context.Request.Params["referrer"] != null && this.Context.Request.Params["referrer"].Equals("workportal"))
                {
                    this.m_bIgnoreReferer = true;
                }
            }
            catch (HttpRequestValidationException ex)
            {
                // When validation fails, IsValidSecurityException decides whether the request may
                // continue, using the cached wrapper if Request was already touched and a
                // temporary one otherwise. Approved requests read referrer through Unvalidated,
                // which skips validation; any other request rethrows the validation exception.
                if (m_HttpRequest != null ? m_HttpRequest.IsValidSecurityException(this.Context.Request) : new CHttpRequest(this.Context.Request).IsValidSecurityException(this.Context.Request))
                {
                    if (this.Context.Request.Unvalidated["referrer"] != null && this.Context.Request.Unvalidated["referrer"].Equals("workportal"))
                    {
                        this.m_bIgnoreReferer = true;
                    }
                }
                else
                {
                    throw ex;
                }
            }
            // Order matters: the referer and authorization checks and the access log run before
            // sDots is computed, so none of them can rely on PathToBaseDirectory.
            this.ValidateRefererSecurity();
            this.LogUserAccess();
            this.sDots = this.CalculateDots();
            // The thread UI culture is set from the credential before base.OnInit, so controls
            // initialise with it already in place.
            Thread.CurrentThread.CurrentUICulture = this.CurrentUICulture;
            base.OnInit(e);
            // Responses are marked already expired and non-cacheable unless x2xls is true;
            // Convert.ToBoolean accepts only true or false in any letter case, so any other x2xls
            // value throws a FormatException.
            if (!Convert.ToBoolean(A.ReadQFString("x2xls", "false")))
            {
                this.Context.Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
                this.Context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            }
            // Registers the timing counters and starts the BA counter; Render stops it,
            // LogChronoCounters reports it and Unregister ends the registration, so these two
            // places must stay paired.
            Prirenor.DA.CChrono.RegisterInit();
            Prirenor.DA.CChrono.Start("BA");
        }

        /// <summary>
        /// Counts how many folders the executing page sits below the application root and returns
        /// one ../ per folder. For application path /app and page /app/App/Admin/Entity.aspx,
        /// GetDirectoryName gives \app\App\Admin, stripping /app leaves \App\Admin, splitting on
        /// backslash gives three parts, and the result is ../../; a page directly in /app gives an
        /// empty string.
        /// </summary>
        private string CalculateDots()
        {
            //Define sDots to relativize directory path to root using "../"
            string currentExecutionDir = System.IO.Path.GetDirectoryName(this.Context.Request.CurrentExecutionFilePath);
            string fixedPath = currentExecutionDir;
            // An application path of length 1 is the site root /, which has nothing to strip.
            if (this.Context.Request.ApplicationPath.Length > 1)
            {
                fixedPath = currentExecutionDir.Substring(this.Context.Request.ApplicationPath.Length);
            }

            // The leading backslash produces an empty first element, which is why one is
            // subtracted from the part count.
            int nestedPackageLevel = fixedPath.Split('\\').Length - 1;
            string pathToBaseDirectory = "";
            for (int index = 0; index < nestedPackageLevel; index++)
            {
                pathToBaseDirectory += "../";
            }

            return pathToBaseDirectory;
        }

        /// <summary>
        /// Releases the per-request business objects that were actually created, setting each field
        /// to null so a later getter call would build a new one; base.OnUnload runs last.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            // Cleaned up the instance elements
            this.m_oUser = null;
            if (this.m_oItem != null)
            {
                this.m_oItem.Dispose();
            }
            this.m_oItem = null;
            if (this.m_oBLWFES != null)
            {
                this.m_oBLWFES.Dispose();
                this.m_oBLWFES = null;
            }
            if (this.m_oBLLog != null)
            {
                this.m_oBLLog.Dispose();
                this.m_oBLLog = null;
            }
            if (this.m_oBLEntity != null)
            {
                this.m_oBLEntity.Dispose();
                this.m_oBLEntity = null;
            }
            if (this.m_oUserManager != null)
            {
                this.m_oUserManager.Dispose();
                this.m_oUserManager = null;
            }
            if (this.m_oBLWorkPortal != null)
            {
                this.m_oBLWorkPortal.Dispose();
                this.m_oBLWorkPortal = null;
            }
            if (this.m_oBLAuthorization != null)
            {
                this.m_oBLAuthorization.Dispose();
                this.m_oBLAuthorization = null;
            }
            if (this.m_oBLApplication != null)
            {
                this.m_oBLApplication.Dispose();
                this.m_oBLApplication = null;
            }
            if (this.m_oBLUserProperties != null)
            {
                this.m_oBLUserProperties.Dispose();
                this.m_oBLUserProperties = null;
            }
            if (this.m_oBLGlobalization != null)
            {
                this.m_oBLGlobalization.Dispose();
                this.m_oBLGlobalization = null;
            }
            base.OnUnload(e);
        }




        protected void LogUserAccess()
        {
            // Logs only when EnableUserAccessLog is exactly 1 and a user is authenticated,
            // recording the user id and the requested URL; anonymous requests are not logged.
            if (this.ReadAppSettings("EnableUserAccessLog", "") == "1")
            {
                if (this.oUser != null)
                {
                    // The logger returned for USERACCESS_LOG must be a CUserAccessLog, otherwise
                    // the cast throws an InvalidCastException.
                    PrireNor.Log.CUserAccessLog log = (PrireNor.Log.CUserAccessLog)PrireNor.Log.CLogManager.getInstance().getLogger(PrireNor.Defs.LogType.USERACCESS_LOG);
                    log.idUser = this.oUser.idUser;
                    log.accessedPage = Request.ServerVariables["URL"];
                    log.commit();
                }
            }
        }

        /// <summary>
        /// Works from the Referer header and the lower-cased request URL, both compared with paths
        /// prefixed by the application's virtual path. It first settles the referer value, then may
        /// clear the admin flag for some admin pages reached from known pages, and finally maps the
        /// current page to a required authorization and checks it with oBLAuthorization.
        /// </summary>
        protected void ValidateRefererSecurity()
        {
            // The referer restrictions are skipped for workportal requests, but page authorization always applies.
            {
                //define what is the referer
                string sReferer = Request.ServerVariables["HTTP_REFERER"];

                // The root path / becomes empty so that concatenations such as vpath plus
                // /index.html do not produce a double slash.
                string vpath = Request.ApplicationPath;
                if (vpath == @"/")
                    vpath = string.Empty;

                // Lower-cased once here; the String.Compare calls below also ignore case.
                string sCurrentPage = Request.ServerVariables["URL"];
                sCurrentPage = sCurrentPage.ToLower();

                // With no Referer header, a referer is rebuilt from the scheme, server name and
                // REQUEST_URI of the request itself, so the later checks see the page as its own
                // referer.
                if (sReferer == null)
                {
                    // for IE .NET, this way works.
                    string useragent = Request.ServerVariables["HTTP_USER_AGENT"];
                    sReferer = string.Format(@"{0}://{1}{2}",
                                     (Request.ServerVariables["HTTPS"] == "on") ? "https" : "http",
                                     Request.ServerVariables["SERVER_NAME"],
                                     Request.ServerVariables["REQUEST_URI"]);

                    // for firefox ajax.
                    if (useragent != null && useragent.StartsWith("Mozilla") && String.Compare(sCurrentPage, vpath + @"/App/AJAX/AjaxGateway.aspx", true) == 0)
                    {
                        // A user agent starting with Mozilla that requests
                        // App/AJAX/AjaxGateway.aspx gets an empty referer instead of the rebuilt
                        // one.
                        sReferer = "";
                    }
                }

                //the error is transformed
                if (sReferer == null)
                {
                    int bIsNew = 0;

                    #region Prirenor: fix for the direct link to the cases for the external users
                    if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(A.ReadQFString("idCase")) && ((PrireNor.Cache.CCacheManager.GlobalCache.GetData("TST", A.ReadQFString("idCase"))) != null))
                    {
                        bIsNew = 1;
                    }
                    #endregion

                    if (String.Compare(sCurrentPage, vpath + @"/App/Inicio/inicio.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Inicio/Login.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Inicio/quicklogin.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/Admin/Login.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/Default.aspx", true) == 0 && Request.QueryString["FrameURL"] != null)
                    {
                        if (Request.QueryString["FrameURL"].ToLower().StartsWith("app/listadetalle/detalle.aspx?idcase=") || Request.QueryString["FrameURL"].ToLower().StartsWith("app/listadetalle/detalle.aspx?caseguid="))
                        {
                            sReferer = "";
                        }
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/menu.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/defaultipad.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/jquery/webparts/desktop/portal/pages/webpart.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/jquery/webparts/desktop/portal/pages/webpart.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/defaultipad.html", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/defaultsmartphone.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/mobile.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/defaultDebug.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/defaultRelease.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/defaultPrirenor.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Cockpit/SemDetails.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/verticalmenu.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/listadetalle/detalle.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/cartas/editarcarta.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Upload/GetFile.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Upload/FrmUploadECM.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/BusinessPolicies/BusinessPolicyDocumentation.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Upload/formaupload.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Forum/ShowForumFrame.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Upload/SendAttachedDocs.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/GetBoss.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/GetDelegate.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/listadetalle/PrintVersion.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/ErrorMessage.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Log/GraphicQueryFrame.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Cockpit/GraphicQuery.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Cockpit/ExcelExport.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/UserPendingRequests.aspx", true) == 0)
                    {
                        //referer is this admin page itself
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/AuthLogQuery.aspx", true) == 0)
                    {
                        //referer is this admin page itself
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/CasesMonitorDetail.aspx", true) == 0)
                    {
                        //referer is this admin monitor details page itself
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/searchintree.aspx", true) == 0)
                    {
                        //referer is this admin page itself
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Log/graphicquery.aspx", true) == 0)
                    {
                        //referer is this admin page itself
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/SendPasswordToUser.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/WorkPortal/FolderProcessFilter.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/WorkPortal/FolderBusinessFilter.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/ListaDetalle/GetUsersAndGroups.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/GraphicAnalysis/GraphicAnalysis.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/app/admin/entity.aspx", true) == 0)
                    {
                        if (bIsNew == 1)
                        {
                            sReferer = "";
                        }
                        else
                        {
                            string sAction = A.ReadQFString("action");
                            if (sAction != null && sAction.Equals("RollBack"))
                            {
                                sReferer = "";
                            }
                        }
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/app/render/letterhandler.ashx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/defaultHTML.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/app/log/log.aspx", true) == 0)
                    {
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/default.aspx", true) == 0)
                    {
                        //this is workportal bridge
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/index.html", true) == 0)
                    {
                        //this is workportal bridge
                        sReferer = "";
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/index.html", true) == 0
                        && Request.QueryString["FrameURL"] != null
                        && (Request.QueryString["FrameURL"].ToLower().StartsWith("app/listadetalle/detalle.aspx?idcase=")
                            || Request.QueryString["FrameURL"].ToLower().StartsWith("app/listadetalle/detalle.aspx?caseguid=")))
                    {
                        //this is workportal live case. It does not need referer
                        sReferer = "";
                    }

                }
                else
                {
                    // Lower-cased so the IndexOf checks below, which lower-case their own paths,
                    // match regardless of case.
                    sReferer = sReferer.ToLower();

                    //case for admin pages
                    if (this.m_bIsAdminPage && !this.m_bIgnoreReferer)
                    {
                        // For an admin page whose referer check is not suppressed, entity.aspx and
                        // listusers.aspx stop being treated as admin pages when the referer
                        // contains one of the listed paths, such as radicar.aspx, detalle.aspx or
                        // index.html; IndexOf matches the path anywhere in the referer, query
                        // string included.
                        if (String.Compare(sCurrentPage, vpath + @"/app/admin/entity.aspx", true) == 0 ||
                            String.Compare(sCurrentPage, vpath + @"/app/admin/listusers.aspx", true) == 0)
                        {
                            //checking if it comes from radicar
                            if (sReferer.IndexOf((vpath + @"/App/Radicar/radicar.aspx").ToLower()) >= 0)
                            {
                                this.m_bIsAdminPage = false;
                            }
                            else if (sReferer.IndexOf((vpath + @"/App/ListaDetalle/detalle.aspx").ToLower()) >= 0)
                            {
                                this.m_bIsAdminPage = false;
                            }
                            else if (sReferer.IndexOf((vpath + @"/default.aspx").ToLower()) >= 0)
                            {
                                this.m_bIsAdminPage = false;
                            }
                            else if (sReferer.IndexOf((vpath + @"/App/admin/listusers.aspx").ToLower()) >= 0)
                            {
                                this.m_bIsAdminPage = false;
                            }
                            else if (sReferer.IndexOf((vpath + @"/workportal/wpmainpanel.htm").ToLower()) >= 0)
                            {
                                this.m_bIsAdminPage = false;
                            }
                            else if (sReferer.IndexOf((vpath + @"/index.html").ToLower()) >= 0)
                            {
                                this.m_bIsAdminPage = false;
                            }
                        }
                    }
                }

                // Maps the current page to the authorization it requires; pages not listed keep
                // whatever m_eAuthorizationNeeded already holds.
                if (sReferer != null || String.Compare(sCurrentPage, vpath + @"/App/ListaDetalle/PrintVersion.aspx", true) == 0)
                {
                    //user authorization needed
                    if (String.Compare(sCurrentPage, vpath + @"/App/Cockpit/MenuAnalyzer.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.ProcessAnalyzer;
                    }
                    //new pages
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Cockpit/MenuCockPit.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.CockPit;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/ListUsers.aspx", true) == 0)
                    {
                        // ListUsers.aspx needs no page authorization when a non-empty
                        // WorkItemAdmin value is supplied, and USERLISTED otherwise.
                        if (this.A.ReadQFString("WorkItemAdmin", string.Empty) != string.Empty)
                        {
                            m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.None;
                        }
                        else
                        {
                            m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.USERLISTED;
                        }

                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/GetUser.aspx", true) == 0)
                    {
                        // GetUser.aspx requires UserAdmin unless UserAdminAction is 2 or 3, in
                        // which case the field is left as it was.
                        string userAdminAction = this.A.ReadQFString("UserAdminAction", string.Empty);
                        if (userAdminAction != "2" && userAdminAction != "3")
                            m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.UserAdmin;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/CaseSearch.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.USERLISTED;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/AlarmsAdmin.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.AlarmAdmin;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/CurrentUser.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.CurrentUserAdministration;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/BusinessPoliciesAdmin.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.BusinessPolicies;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/Encrypt.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.EncryptionAdmin;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Log/Log.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.StateLog;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/ListaDetalle/PrintVersion.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.PrintableVersion;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/UserPendingRequests.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.UserPendingRequests;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/AuthLogQuery.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.AuthenticationLogQuery;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/CasesMonitor.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.CasesMonitor;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/AsynchDisabledWorkitems.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.AsynchronousWorkitemRetries;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/UserPendingRequests.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.UserPendingRequests;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/Admin/AuthLogQuery.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.AuthenticationLogQuery;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/default.aspx", true) == 0
                        && sReferer.EndsWith(vpath + @"/themebuilder/", StringComparison.OrdinalIgnoreCase))
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.ThemeBuilder;
                    }
                    else if (String.Compare(sCurrentPage, vpath + "/index.html", true) == 0
                                && sReferer.EndsWith(vpath + @"/themebuilder/", StringComparison.OrdinalIgnoreCase))
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.ThemeBuilder;
                    }
                    else if (String.Compare(sCurrentPage, vpath + @"/App/MobileUpdates/default.aspx", true) == 0)
                    {
                        m_eAuthorizationNeeded = Prirenor.MD.BusinessEntities.Security.AuthorizationPages.MobileUpdatesAdmin;
                    }
                    // Any value other than None is checked against the current user's credential;
                    // this dereferences oUser, so it needs an authenticated user, and a denied
                    // user is redirected to ErrorMessage.aspx with idError=1001.
                    if (this.m_eAuthorizationNeeded != Prirenor.MD.BusinessEntities.Security.AuthorizationPages.None)
                    {
                        //validate if the user has access to the page
                        if (!this.oBLAuthorization.HasAccessToPage(this.oUser.Credential, m_eAuthorizationNeeded))
                        {
                            //Redirecting to an error page
                            Response.Redirect(vpath + @"/ErrorMessage.aspx?idError=1001");
                        }
                    }

                }
                if (sReferer == null && !this.m_bIgnoreReferer)
                {
                    Response.Redirect(vpath + "/index.html");
                }
            }
        }

        /// <summary>
        /// Turns the total BA time into the time spent outside the other counters and reports every
        /// counter. Each other counter is subtracted while it is smaller than the remainder,
        /// otherwise the remainder drops to 0: BA 500 with DB 120 and X 80 leaves 300, while BA 500
        /// with DB 600 leaves 0.
        /// </summary>
        protected virtual void LogChronoCounters()
        {
            if (Prirenor.DA.CChrono.Counters != null)
            {
                int ba_time = Convert.ToInt32(Prirenor.DA.CChrono.Counters["BA"]);
                foreach (string key in Prirenor.DA.CChrono.Counters.Keys)
                {
                    if (key != "BA")
                    {
                        if (Prirenor.DA.CChrono.Counters[key] < ba_time)
                        {
                            ba_time -= Convert.ToInt32(Prirenor.DA.CChrono.Counters[key]);
                        }
                        else
                        {
                            ba_time = 0;
                        }
                    }
                }
                Prirenor.DA.CChrono.Counters["BA"] = ba_time;

                // Counter pairs are appended to the query part of the server log entry; when the
                // request already has query keys the first pair is also preceded by an ampersand,
                // giving for example &TimeBA=300&TimeDB=120.
                int count = Request.QueryString.HasKeys() ? 1 : 0;
                foreach (string key in Prirenor.DA.CChrono.Counters.Keys)
                {
                    if (count++ > 0)
                    {
                        this.Context.Response.AppendToLog("&");
                    }
                    this.Context.Response.AppendToLog("Time" + key + "=" + Prirenor.DA.CChrono.Counters[key]);
                }
                // The adjusted BA time, and the DB counter when present, are also sent as TimeBA
                // and TimeDB response headers.
                this.Context.Response.Headers.Add("TimeBA", ba_time.ToString());
                if (Prirenor.DA.CChrono.Counters.ContainsKey("DB"))
                {
                    this.Context.Response.Headers.Add("TimeDB", Convert.ToInt32(Prirenor.DA.CChrono.Counters["DB"]).ToString());
                }
            }
        }

        /// <summary>
        /// Maps user-not-found and user-not-enabled failures raised while rendering to
        /// UIAuthenticationException with AUTHENTICATION_ERROR; the finally block runs on success
        /// and failure alike.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                base.Render(writer);
                return;
            }
            catch (UserNotFoundException)
            {
                throw new UIAuthenticationException("AUTHENTICATION_ERROR");
            }
            catch (UserNotEnabledException)
            {

                throw new UIAuthenticationException("AUTHENTICATION_ERROR");
            }
            finally
            {
                // Stops the BA counter started in OnInit before LogChronoCounters reads it, and
                // the registration is ended only after the counters have been logged.
                Prirenor.DA.CChrono.Stop("BA");
                // The task id comes from idTask when that is positive, otherwise from the
                // hidden-field name with -1 as default; only a positive id is appended to the log
                // entry.
                int idTask = A.ReadQFInt("idTask") > 0 ? A.ReadQFInt("idTask", -1) : A.ReadQFInt((MagicFormDefs.pfxHidden + "idTask"), -1);
                if (idTask > 0)
                {
                    base.Response.AppendToLog("&idTask=" + idTask);
                }
                LogChronoCounters();
                Prirenor.DA.CChrono.Unregister();
            }
        }

        /// <summary>
        /// Reads the application settings. 
        /// </summary>
        /// <param name="key">Key used to read the application settings as a string</param>
        /// <returns>Returns a string containing the value associated with the specified key.</returns>
        public string ReadAppSettings(string key)
        {
            // Reads through ApplicationSettingsFacade; what comes back for a missing key is
            // decided by that facade.
            return this.ApplicationSettingsFacade.GetAppSetting(key);
        }

        /// <summary>
        /// Reads the application settings. 
        /// </summary>
        /// <param name="key">Key used to read the application settings as a string</param>
        /// <returns>Returns a string containing the value associated with the specified key.</returns>
        public string ReadAppSettings(string key, string defaultValue)
        {
            // The default value is handed to the facade; ButtonsAlignment, InboxRowsPerPage and
            // LogUserAccess use this overload.
            return this.ApplicationSettingsFacade.GetAppSetting(key, defaultValue);
        }

        /// <summary>
        /// Writes the output to the Response asociated to the page
        /// </summary>
        /// <param name="ch">Char to be written</param>
        public virtual void RespWrite(char ch)
        {
            // Writes through base.Response, the framework HttpResponse, not the IHttpResponse
            // wrapper exposed by Response; all RespWrite overloads do the same.
            base.Response.Write(ch);
        }

        /// <summary>
        /// Writes the output to the Response asociated to the page
        /// </summary>
        /// <param name="obj">Object to be written</param>
        public virtual void RespWrite(object obj)
        {
            base.Response.Write(obj);
        }

        /// <summary>
        /// Writes the output to the Response asociated to the page
        /// </summary>
        /// <param name="s">String to be written</param>
        public virtual void RespWrite(string s)
        {
            base.Response.Write(s);
        }

        /// <summary>
        /// Writes the output to the Response asociated to the page
        /// </summary>
        /// <param name="buffer">character array</param>
        /// <param name="index">Starting position in buffer</param>
        /// <param name="count">Number of characters to write</param>
        public virtual void RespWrite(char[] buffer, int index, int count)
        {
            base.Response.Write(buffer, index, count);
        }

        /// <summary>
        /// Splits on a multi-character separator in two passes: the first counts separators to size
        /// the array, the second copies the pieces. For a,b,c and a comma the count is 2, the array
        /// has 3 slots holding a, b and c, and a,,b keeps the empty middle piece. The loops
        /// continue only while the found index is positive, so a string that starts with the
        /// separator comes back whole.
        /// </summary>
        public string[] MySplit(string sStr, string sSeparator)
        {
            int iCont = 0;
            int i = sStr.IndexOf(sSeparator, 0);
            while (i > 0)
            {
                i = sStr.IndexOf(sSeparator, i + sSeparator.Length);
                iCont++;
            }

            //Iterate substrings creating the array to return
            string[] vector = new string[iCont + 1];
            //Exits when separator not found
            if (iCont == 0)
            {
                // No separator found, or the first one at index 0: the input is returned unsplit
                // in a one-element array.
                vector[0] = sStr;
                return vector;
            }
            iCont = 0;
            i = sStr.IndexOf(sSeparator, 0);
            int j = sStr.IndexOf(sSeparator, i + sSeparator.Length);
            vector[iCont++] = sStr.Substring(0, i);
            while (j > 0)
            {
                vector[iCont++] = sStr.Substring(i + sSeparator.Length, j - i - sSeparator.Length);
                i = j;
                j = sStr.IndexOf(sSeparator, i + sSeparator.Length);
            }
            //Fill the last vector's position.
            vector[iCont] = sStr.Substring(i + sSeparator.Length, sStr.Length - i - sSeparator.Length);
            return vector;
        }

        /// <summary>
        /// Undoes one nesting level: it finds the highest level N and turns bp0N3fb back into a
        /// question mark and bp0N2fb into an ampersand, leaving lower levels encoded. For
        /// x.aspx?r=y.aspxbp013fba=1bp012fbb=2 the level is 1 and the result is
        /// x.aspx?r=y.aspx?a=1&amp;b=2.
        /// </summary>
        public string GetBAURL(string sURL)
        {
            int iLevel = this.GetNestedURLLevel(sURL);
            string sLevel = "0" + iLevel;
            // The plus sign to %1f substitution made by BuildBAURLEncoded is not reversed here.
            return sURL.Replace("bp" + sLevel + "3fb", "?").Replace("bp" + sLevel + "2fb", "&");
        }

        /// <summary>
        /// Encodes a URL so it can travel as a parameter of another URL: the level is one above the
        /// deepest already present, and question mark, ampersand and plus become bp0N3fb, bp0N2fb
        /// and %1f. y.aspx?a=1&amp;b=2 gives level 1 and y.aspxbp013fba=1bp012fbb=2; encoding a URL
        /// that carries that value again uses level 2 and leaves the level-1 markers intact.
        /// </summary>
        public string BuildBAURLEncoded(string sURL)
        {
            //esto genera el objeto del return url pero no tiene en cuenta si existe una URL previa. Si se define encnclosing ver clase CURLUtil
            int iLevel = this.GetNestedURLLevel(sURL) + 1;
            // The level is written as 0 followed by the number, giving the two-digit form
            // GetNestedURLLevel reads for levels 1 through 9.
            string sLevel = "0" + iLevel;
            return sURL.Replace("?", "bp" + sLevel + "3fb").Replace("&", "bp" + sLevel + "2fb").Replace("+", "%1f");
        }

        protected int GetNestedURLLevel(string sURL)
        {
            // Splits on bp and, for each piece of at least five characters with fb at positions 3
            // and 4, reads the first two characters as the level and keeps the maximum. A piece
            // 013fba=1 gives 1 and a URL with no markers gives 0; a piece with fb in that place
            // but non-digits in front makes Convert.ToInt32 throw a FormatException.
            int iLevel = 0;
            string[] URLArray = this.MySplit(sURL, "bp");
            foreach (string element in URLArray)
            {
                if (element.Length >= 5)
                {
                    if (element.Substring(3, 2) == "fb")
                    {
                        if (iLevel < Convert.ToInt32(element.Substring(0, 2)))
                        {
                            iLevel = Convert.ToInt32(element.Substring(0, 2));
                        }
                    }
                }
            }
            return iLevel;
        }

        /// <summary>
        /// Disable all the delegators of an user
        /// </summary>
        /// <param name="iIdUser">the user Id</param>
        protected void DisableDelegation(int iIdUser)
        {
            // Loads the user and, when GetUsersDelegatedByUser returns anyone, writes the user
            // back through modifyUser with the fields copied from the loaded record, the first
            // delegated user as delegate and -1 for a missing area or location; with no delegated
            // users nothing is written.
            Organization.CUser oUser = this.oUserManager.getUser(iIdUser);

            //Se comprueba que el usuario tenga delegados
            var delegatedUsers = _userDelegationManager.GetUsersDelegatedByUser(iIdUser, 0);
            if (delegatedUsers.Count > 0)
            {
                //Se actualiza la info del usuario eliminando su delegado
                this.oUserManager.modifyUser(
                oUser.Id,
                oUser.FullName,
                oUser.UserName,
                oUser.Domain,
                oUser.Email,
                0,    //Se le pasa un cero porque es el check de deshabilitar el delegado.
                (oUser.Area != null) ? oUser.Area.Id : -1,
                (oUser.Location != null) ? oUser.Location.Id : -1,
                oUser.Enabled,
                oUser.BossId,
                oUser.UserPreferences.ContactEmail,
                delegatedUsers[0],
                oUser.EnabledForAssignation, false);
            }
        }

        /// <summary>
        /// Only validation affects callers: an exception is raised when the user is not valid, and
        /// the value returned is empty.
        /// </summary>
        public string GetHeader()
        {
            string sRet = "";
            try
            {
                if (!this.ValidateUser())
                {
                    throw new UIAuthenticationException("AUTHENTICATION_ERROR");
                }
            }
            catch (UserNotFoundException)
            {
                // A missing user becomes UIAuthenticationException with AUTHENTICATION_ERROR.
                throw new UIAuthenticationException("AUTHENTICATION_ERROR");
            }
            catch (Exception ex)
            {

                // Any other failure, including one raised inside the try, is matched on its
                // message text: a message ending in is not enabled. becomes an authentication
                // error, anything else is rethrown as a plain Exception that keeps the message and
                // wraps the original.
                if (ex.Message.EndsWith("is not enabled."))
                {
                    throw new UIAuthenticationException("AUTHENTICATION_ERROR");
                }
                else
                {
                    throw new Exception(ex.Message, ex);
                }
            }
            sRet = "<script language='javascript'>\n";
            sRet = sRet + " UpdateToolBar('" + DateTime.Now.ToString("D", this.CurrentUICulture) + "','" + DateTime.Now.ToString("t", this.CurrentUICulture) + "')";
            sRet = sRet + "</SCRIPT>";
            sRet = "";
            return sRet;
        }

        public void Header()
        {
            // Writes GetHeader's result, so a page that calls Header fails early when ValidateUser
            // rejects the user.
            RespWrite(GetHeader());
        }

        /// <summary>
        /// Verifies if the value is a database or xml DBNull.	
        /// </summary>
        /// <param name="value">Value to be evaluated</param>		
        public static bool IsNull(object value)
        {
            return PrireNor.Util.CHelper.IsDataNull(value);
        }

        /// <summary>
        /// Verifies if the value is a database or xml DBNull or empty string.	
        /// </summary>
        /// <param name="value">Value to be evaluated</param>		
        public static bool IsEmpty(object value)
        {
            return Prirenor.DA.CDAUtil.IsEmptyDB(value);
        }

        public string WizzardOnBody()
        {
            return "onload=\"BAonload()\"";
        }

        public virtual void ReleaseDB(ref Prirenor.DA.IDataProvider oDB)
        {
            // Disposes the provider and, through ref, clears the caller's own variable; a null
            // argument throws a NullReferenceException.
            oDB.Dispose();
            oDB = null;
        }

        public virtual string GetItemSeparator(string sTagContent, string sCaption)
        {
            // Returns the markup of a collapsible section header: sTagContent is built into the
            // element ids (its value plus Tab, Tab1, Tab2, Tab3) and passed to the setBorder and
            // showHideContent script calls, and sCaption is placed in bold as given. Image paths
            // start with sDots, so it must run after OnInit.
            string sRet = "";
            // Crea un separador expandible.
            sRet = "<TABLE class=HPFrameTab onmouseover=\"setBorder('" + sTagContent + "',true);\" style=\"CURSOR: hand\" onmouseout=\"setBorder('" + sTagContent + "',false);\" cellSpacing=0 cellPadding=0 width=\"100%\" border=0><TR id=" + sTagContent + "Tab vAlign=center bgColor=Navy><TD align=right><IMG id=" + sTagContent + "Tab1 alt=\"\" src=\"" + sDots + "img/separador/curve.gif\" border=0></TD><TD align=left width=\"100%\" height=20><FONT id=" + sTagContent + "Tab2 face=Tahoma, Helvetica; color=#FFFFFF ><B>" + sCaption + "</B> </FONT></TD><TD align=left><IMG id=" + sTagContent + "Tab3 style=\"CURSOR: hand\" onclick=\"showHideContent('" + sTagContent + "');\" alt=\"\" src=\"" + sDots + "img/separador/collapse.gif\" border=0></TD></TR></TABLE>";
            return sRet;
        }

        public virtual object InitMagicForm(string sPagUp, string sMode, object idWFClass, object idCase, string sHelpText, string sSQL)
        {
            // GetMagicFormInstance is supplied by the subclass and must return a CMagicForm,
            // otherwise the cast throws an InvalidCastException.
            CMagicForm obj = (CMagicForm)GetMagicFormInstance();

            obj.sPagUp = sPagUp;
            // idWFClass and idCase arrive as objects and go through Convert.ToInt32, so a string 7
            // or a long 7 both work; the case metadata below is requested with their ToString
            // forms and needs oItem and oUser.
            obj.idWFClass = Convert.ToInt32(idWFClass);
            obj.idCase = Convert.ToInt32(idCase);
            obj.sHelpText = sHelpText;
            // Initiate the metadata of the case
            obj.dsCase = this.oItem.GetCase(this.oUser, idWFClass.ToString(), idCase.ToString(), 0, false, 0);

            return obj;
        }

        public abstract object GetMagicFormInstance();

        public virtual void Ballon(string sHelpTitle, string sHelpText)
        {
            // Default overload: merlin1.gif image and help type 1.
            this.Ballon(sHelpTitle, sHelpText, "merlin1.gif", 1);
        }

        public virtual void Ballon(string sHelpTitle, string sHelpText, string sImage, int iHelpType)
        {
            // Emits an inline script that stores the title, text and type on document, draws the
            // wizard image with printWizardMagic and then calls setHelp with the stored values;
            // the strings are placed between double quotes as given.
            RespWrite("\r<script language=\"JavaScript\">\r");
            RespWrite("document.sDefHelpTitle=\"" + sHelpTitle + "\";");
            RespWrite("document.sDefHelpText=\"" + sHelpText + "\";");
            RespWrite("document.iDefHelpType=" + iHelpType.ToString() + ";\r");
            RespWrite("printWizardMagic(\"" + sImage + "\");\r");
            RespWrite("setHelp(document.sDefHelpTitle, document.sDefHelpText, document.iDefHelpType);\r");
            RespWrite("</script>\r");
        }

        /// <summary>
        /// Empty hook that GDI subscribes to the Excel export event; override in a subclass to act
        /// on it.
        /// </summary>
        public virtual void ExportToExcel(object sender, EventArgs e)
        {
            // do nothing. Usamos el de Sweb
        }

        /// <summary>
        /// Empty hook that GDI subscribes to its field-render event; override in a subclass to
        /// change how fields are rendered.
        /// </summary>
        public virtual void FieldRenderCase(object sender, CFieldRenderHookArgs e)
        {
            // do nothing. Usamos el de Sweb
        }

        public string ShortDate(object oDate, bool bHour)
        {
            // Builds the mask from the UI culture's short date pattern, plus a space and the short
            // time pattern when bHour is set, e.g. M/d/yyyy h:mm tt for en-US. Convert.ToDateTime
            // gives DateTime.MinValue for null and throws for DBNull or an unparsable string.
            string Mask = this.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            //If bHour then
            if (bHour)
            {
                Mask = Mask + " " + this.CurrentUICulture.DateTimeFormat.ShortTimePattern;
            }
            return Convert.ToDateTime(oDate).ToString(Mask, this.CurrentUICulture);
        }

        public string LongDate(object oDate, bool bHour)
        {
            // Same as ShortDate with the long date pattern; the appended time still uses the short
            // time pattern.
            string Mask = this.CurrentUICulture.DateTimeFormat.LongDatePattern;
            if (bHour)
            {
                Mask = Mask + " " + this.CurrentUICulture.DateTimeFormat.ShortTimePattern;
            }
            return Convert.ToDateTime(oDate).ToString(Mask, this.CurrentUICulture);
        }

        // Writes basic elements in the HEAD
        public void WriteHead()
        {
            //Disables the back history js
            if (Prirenor.Settings.CSettingsFactory.Settings[@"DisableBrowserHistoryJS"] != "1")
            {
                //Writting the JS to disable the back browser
                Response.Write("<script language=\"JavaScript\">\n\tif (history.length>0)\n\t\thistory.go(+1);\n</script>\r");
            }

            //Write localization resource js
            this.WriteLocalizationJS();

            // All stylesheet and script paths start with sDots, so WriteHead needs OnInit to have
            // run; the history and localization scripts written just above come before these
            // includes.
            Response.Write("<LINK href=\"" + sDots + "css/WorkPortal/WPCustomStyles.css\" type=\"text/css\" rel=\"stylesheet\">\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/WPSettings.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/scripts.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/WMask.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/pupdate1.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/wizard.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/Hashtable.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/Cache.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/ContentManager/ContentManager.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\" src=\"" + sDots + "js/PrireNorAJAX.js\"></script>\r");
            Response.Write("<script language=\"JavaScript\">\r");
            // define the masks as instance variables in JS
            Response.Write("\tvar BA_DATE_FORMAT_MASK = \"" + CurrentUICulture.DateTimeFormat.ShortDatePattern + "\";\r");
            // Culture-dependent values reach the client as global variables: the UI culture's date
            // and time masks, the currency culture's decimal digits and separators, only the first
            // of its group sizes, both culture names and the base path; for en-US these include
            // M/d/yyyy, h:mm tt, 2, a dot, a comma and 3.
            Response.Write("\tvar BA_TIME_FORMAT_MASK = \"" + CurrentUICulture.DateTimeFormat.ShortTimePattern + "\";\r");

            Response.Write("\tvar BA_DIGITS_AFTER_DECIMAL = \"" + this.CurrencyCulture.NumberFormat.CurrencyDecimalDigits + "\";\r");
            Response.Write("\tvar BA_DECIMAL_SEPARATOR = \"" + this.CurrencyCulture.NumberFormat.CurrencyDecimalSeparator + "\";\r");
            Response.Write("\tvar BA_GROUP_SEPARATOR = \"" + this.CurrencyCulture.NumberFormat.CurrencyGroupSeparator + "\";\r");
            Response.Write("\tvar BA_GROUP_SIZE = \"" + this.CurrencyCulture.NumberFormat.CurrencyGroupSizes[0] + "\";\r");

            Response.Write("\tvar BA_CULTURE = \"" + CurrentUICulture.Name + "\";\r");
            Response.Write("\tvar BA_CURRENCY_CULTURE = \"" + CurrencyCulture.Name + "\";\r");
            Response.Write("\tvar BA_PATH_TO_BASE = \"" + PathToBaseDirectory + "\";\r");
            Response.Write("\tvar bOnSubmit = false;\r");
            Response.Write("</script>\r");
        }

        /// <summary>
        /// Picks the localization script for the UI culture: it maps PATH_INFO to an upper-cased
        /// physical path, keeps everything up to the last APP folder (or the last WORKPORTAL folder
        /// when there is none), and looks there for Localization/Localization plus the culture
        /// name, then plus the two-letter language. For C:\SITE\APP\ADMIN\X.ASPX and es-CO it tries
        /// C:/SITE/Localization/LocalizationES-CO.js, then LocalizationES.js.
        /// </summary>
        protected void WriteLocalizationJS()
        {
            //Get locale settings
            string strJSPath = "";
            string AppPath = "";
            string sLocalizationJS;
            int iLastIndex;
            string sDefaultLocalizationPath;

            //Define default localization path
            sDefaultLocalizationPath = sDots + "Localization/LocalizationEN.js";

            try
            {

                AppPath = MapPath(Request.ServerVariables["PATH_INFO"]).ToUpper();

                string separator = System.IO.Path.DirectorySeparatorChar.ToString();
                // The +1 keeps the separator in front of APP, so the cut below leaves a trailing
                // slash; a miss gives -1 + 1 = 0, which is how the WORKPORTAL fallback and the
                // check below detect it.
                iLastIndex = AppPath.LastIndexOf(separator + "APP" + separator) + 1;

                if (iLastIndex == 0)
                    iLastIndex = AppPath.LastIndexOf(separator + "WORKPORTAL" + separator) + 1;

                if (iLastIndex > 0)
                {
                    //Remove the trailing
                    AppPath = AppPath.Substring(0, iLastIndex);
                    AppPath = AppPath.Replace("\\", "/");

                    sLocalizationJS = "Localization/Localization" + this.CurrentUICulture.Name.ToUpper() + ".js";

                    // The file is checked on disk under the folder found, but the script tag
                    // refers to it through sDots plus the same relative name.
                    if (new System.IO.FileInfo(AppPath + sLocalizationJS).Exists)
                        strJSPath = sDots + sLocalizationJS;
                    else
                    {
                        sLocalizationJS = "Localization/Localization" + this.CurrentUICulture.TwoLetterISOLanguageName.ToUpper() + ".js";
                        if (new System.IO.FileInfo(AppPath + sLocalizationJS).Exists)
                            strJSPath = sDots + sLocalizationJS;
                    }
                }

                // When neither file exists, or the path had no APP or WORKPORTAL folder, the
                // English default is used; any exception along the way leads to the same default
                // in the catch.
                if (System.String.Compare(strJSPath, "", true) == 0)
                    strJSPath = sDefaultLocalizationPath;

                //Writting the localization js
                Response.Write("<script language=\"JavaScript\" src=\"" + strJSPath + "\"></script>\r");


            }
            catch
            {
                //Writting default localization js
                strJSPath = sDefaultLocalizationPath;
                Response.Write("<script language=\"JavaScript\" src=\"" + strJSPath + "\"></script>\r");
            }
        }

        #region ISite Members
        string ISite.MapPath(string input)
        {
            // Explicit ISite implementation that forwards to Page.MapPath for callers holding only
            // the interface.
            return this.MapPath(input);
        }
        #endregion



        #endregion Protected and Private Methods

    }
}
