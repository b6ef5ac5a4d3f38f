/*
 * Refreshes the offline forms metadata cache when there is no real web request.
 * OfflineFormsManager gets the credential from LoadAdmonCredential and builds an HttpContext in
 * memory. That context carries the credential as its user and has an in-process session. The
 * manager then passes it to the injected facade's UpdateFormsOffline.
 * RenderFormHandlerServiceLocator gives callers lazy global access to the same facade interface.
 */
using PrireNor.Web.Interfaces.Forms;
using PrireNor.Web.Interfaces.Forms.OfflineForms;
using Prirenor.Injection.Attributes;
using Prirenor.BlobStorage;

namespace PrireNor.Web.Services.Rest.RenderFormHandler.Facade
{
    using System;
    using System.IO;
    using System.Security.Principal;
    using System.Web;
    using System.Web.SessionState;

    using PrireNor.Authentication;
    using PrireNor.BL;
    using PrireNor.Commons;
    using PrireNor.Defs;
    using Prirenor.BusinessEntities.Forms;

    using Newtonsoft.Json;

    /// <summary>
    /// Resolves IRenderFormHandlerFacade lazily through the global locator, for callers that do not
    /// receive it by constructor injection.
    /// </summary>
    internal class RenderFormHandlerServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IRenderFormHandlerFacade>
    {
    }

    /// <summary>
    /// Registered as the default singleton for IOfflineFormsManager, so every caller shares one
    /// instance and its one facade reference.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class OfflineFormsManager : IOfflineFormsManager
    {
        private IRenderFormHandlerFacade _renderFormHandlerFacade;
        public OfflineFormsManager(IRenderFormHandlerFacade renderFormHandlerFacade)
        {
            _renderFormHandlerFacade = renderFormHandlerFacade;
        }

        public void UpdateOfflineFormsMetadataCache()
        {
            // The credential is fetched through the global locator on each call, not injected, so
            // each update uses whatever LoadAdmonCredential returns at that moment.
            ICredential credentials
                = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Authentication.Service.IAuthenticationService>.Service.LoadAdmonCredential();

            HttpContext context = null;
            context = FakeHttpContext("http://localhost", credentials);
            _renderFormHandlerFacade.UpdateFormsOffline(context);
        }

        /// <summary>
        /// Builds a complete HttpContext without IIS. It has a request for url, a response that
        /// writes into a StringWriter, the credential as a principal named Domain\UserName, and a
        /// writable in-process session. It is static, so it needs no manager instance.
        /// </summary>
        public static System.Web.HttpContext FakeHttpContext(string url, ICredential credential)
        {
            var uri = new System.Uri(url);
            // HttpRequest takes the query string without its leading '?'. For a URL ending in
            // ?a=1&b=2 the request gets a=1&b=2. The file name argument is empty.
            var request = new System.Web.HttpRequest(string.Empty, uri.ToString(), uri.Query.TrimStart(new char[] { '?' }));
            var response = new System.Web.HttpResponse(new StringWriter());
            var httpContext = new System.Web.HttpContext(request, response);
            // Session id "id", empty item and static-object collections, a 10-minute timeout,
            // marked as new and not read-only, so downstream code can both read and write Session.
            var sessionContainer = new HttpSessionStateContainer(

                "id",
                new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(),
                10,
                true,
                HttpCookieMode.AutoDetect,
                SessionStateMode.InProc,
                false);

            // Roles are null, so IsInRole returns false for every role. The identity name is the
            // domain and user name joined by one backslash.
            IPrincipal user = new GenericPrincipal(new GenericIdentity(credential.Domain + "\\" + credential.UserName), null);
            httpContext.User = user;

            // Attaches the session container to the context, so code that reads
            // httpContext.Session gets this container.
            SessionStateUtility.AddHttpSessionStateToContext(httpContext, sessionContainer);

            return httpContext;
        }


    }
}
