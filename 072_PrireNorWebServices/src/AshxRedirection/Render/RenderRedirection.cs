/*
 * Serves the "Render" ASHX path. RenderRedirection creates a new RenderAshxHandler for every
 * request, and that handler runs four checks in order: the session, access to the case when
 * h_idCase is given, the POST method and the h_action value. It then parses the action into an
 * Actions value and lets the controller from ControllerFactory build and write the JSON result.
 * Errors are written as responses instead of being thrown, and Failed records that this happened.
 */
using System;
using System.Web;
using System.Web.UI;
using PrireNor.Authentication;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.BL;
using System.Web.SessionState;
using PrireNor.Render.JQuery;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;
using PrireNor.UI.WFBase;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using Prirenor.Injection;
using PrireNor.Render.JQuery.Trace;
using PrireNor.UI.WFBiz;
using PrireNor.Util;
using PrireNor.Web.Services.Rest.ExceptionManagement;
using System.Net;
using Prirenor.BusinessEntities.Systems;
using PrireNor.Defs;
using PrireNor.OAuth2.CustomAttributes;
using PrireNor.Cache;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Authentication.Service;


namespace PrireNor.Web.Services.AshxRedirection.Render
{
    public class RenderAshxHandler : PrireNor.UI.WFBiz.CSite, IHttpHandler, IRequiresSessionState
    {
        #region Properties

        /// <summary>
        /// Set only after a successful ADDCASE whose render context has a current page cache;
        /// otherwise it stays null.
        /// </summary>
        public string GuidPageCache { get; set; }

        /// <summary>Set when the request ended with an error response.</summary>
        public bool Failed { get; private set; }

        #endregion

        /// <summary>
        /// When the session is invalid, it writes the authentication error and skips the base
        /// initialization.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Validate Session (if authentication type is Integrated or CredentialsNT)
            if (!AuthenticationService.ValidateSession(CurrentHttpContext))
            {
                // Write unauthorized Result
                RenderAuthenticationError(Context);
                return;
            }

            m_bIgnoreReferer = true;
            base.OnInit(e);
        }

        public override void ProcessRequest(HttpContext context)
        {
            // Every failure below is caught and written through RenderException, including a
            // non-numeric h_idCase and an unknown action.
            try
            {
                // Validate Session (if authentication type is Integrated or CredentialsNT)
                bool isIntegratedOrCredentialsNT = AuthenticationService.ValidateSession(CurrentHttpContext);

                // Get current credential
                CCredential credential = oUser.Credential;
                PrireNorRenderContext renderContext = new PrireNorRenderContext(context, credential);

                if (!isIntegratedOrCredentialsNT)
                {
                    Failed = true;
                    RenderAuthenticationError(context);
                    return;
                }

                // Only requests that carry h_idCase are checked for access to that case.
                var idCase = GetIdCaseParam(renderContext);
                if (idCase != null && !ValidateAccess(idCase.Value, credential))
                {
                    Failed = true;
                    RenderAuthorizationError(context);
                    return;

                }

                m_bIgnoreReferer = true;
                // OnInit validates the session again before running the base initialization with
                // the referer check turned off.
                OnInit(EventArgs.Empty);

                context.Response.ContentType = "application/json";
                CBLClassGenerator.GetAssembly();
                string action = SecurityUtils.sanitizeData((string)Request["h_action"]);

                // only POST requests is supported
                if (!isPOSTMethod(context))
                {
                    Failed = true;
                    PrireNor.UI.WFBase.CSite.writeStatusCodeError(context, (int)HttpStatusCode.MethodNotAllowed);
                    return;
                }

                //Throw exception if action is not support.
                if (action.Equals("ADDFILE", StringComparison.OrdinalIgnoreCase) ||
               action.Equals("savefile", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ServiceArgumentException("Action is not Supported");
                }

                // This comparison is case-sensitive, and the request ends with nothing written
                // except the content type.
                if (action.Equals("LOADTASK1")) return;

                // For example, h_action=addcase parses to Actions.ADDCASE because case is ignored.
                // A name that is not an Actions member makes Enum.Parse throw, and the request
                // ends in RenderException.
                Actions actions = (Actions)Enum.Parse(typeof(Actions), action, true);

                BaseController controller = ControllerFactory.GetController(credential, actions);

                AbstractModel model = controller.ProcessRequest(renderContext);
                if (model != null)
                {
                    controller.RenderResult(renderContext, model);

                }
                // Finally, if action was ADDCASE, save new case to cache
                if (actions == Actions.ADDCASE && renderContext?.CurrentPageCache != null)
                {
                    GuidPageCache = PageCacheFactory.GetCurrentManager()
                        .PersistCacheId(renderContext);
                }
            }
            catch (Exception ex)
            {
                Failed = true;
                log.LogError(ex.Message);
                RenderException(context, ex);
            }
        }

        private static bool isPOSTMethod(HttpContext context)
        {
            return context.Request.HttpMethod.Equals(HttpMethod.POST.ToString());
        }

        private int? GetIdCaseParam(PrireNorRenderContext renderContext)
        {
            string idCaseParam = renderContext.RequestParams["h_idCase"];
            int? idCase = null;
            if (idCaseParam != null)
            {
                // Convert.ToInt32 turns "42" into 42 and throws on non-numeric text, which the
                // caller's catch turns into an error response.
                idCase = Convert.ToInt32(idCaseParam);
            }
            return idCase;
        }

        private bool ValidateAccess(int idCase, ICredential credential)
        {
            // RenderRedirection creates this handler with new, so the case facade comes from the
            // global service locator.
            var facade = ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseHandlerFacade>.Service;
            return facade.HasAccessToCase(credential, idCase); ;
        }

        #region IHttpHandler Members
        /// <summary>
        /// Each request gets its own instance, so Failed and GuidPageCache describe only that
        /// request.
        /// </summary>
        public bool IsReusable => false;
        #endregion

        #region Fields

        static readonly RenderTrace log = new RenderTrace(typeof(RenderAshxHandler));
        #endregion
    }

    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("Render")]
    public class RenderRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            new RenderAshxHandler().ProcessRequest(context);
        }
    }
}
