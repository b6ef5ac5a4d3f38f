/*
 * Request model for the generic REST handler. It stores the locale and HTTP context. It does not
 * keep the credential it is given: every read reloads the credential through an authentication
 * service. That service is fetched from the global service locator on first use and cached, unless
 * a caller assigns one first.
 */
using System.Web;
using System.Globalization;
using PrireNor.Defs;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Models;
using PrireNor.Authentication.Service;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.Base
{
    /// <summary>
    /// Base request that contains the most common request parameters and represents the basic 
    /// request to get a instance of task
    /// </summary>
    public class BasicRequestInfo : ICustomHttpRequestModel
    {
        private IAuthenticationService _authenticationService;
        private ICredential _credential;

        /// <summary>
        /// Each read calls LoadCredential with FullHttpContext, so FullHttpContext must be set
        /// before Credential is read. The value passed to the setter goes into _credential, which
        /// the getter does not consult.
        /// </summary>
        public ICredential Credential
        {
            get
            {
                return AuthenticationService.LoadCredential(FullHttpContext);
            }
            set
            {
                _credential = value;
            }
        }
        public CultureInfo I18nLocale { get; set; }
        public HttpContext FullHttpContext { get; set; }
        public IAuthenticationService AuthenticationService
        {
            get
            {
                // The ??= pattern resolves the locator service only while the field is null. After
                // that the cached instance is reused, and a value assigned through the setter
                // takes priority over the locator.
                return _authenticationService ?? (_authenticationService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service);
            }

            set
            {
                _authenticationService = value;
            }
        }

        /// <summary>
        /// Leaves the locale, context and service null; the service is resolved later on first
        /// access.
        /// </summary>
        public BasicRequestInfo() { }

        public BasicRequestInfo(CultureInfo i18nLocale)
        {
            I18nLocale = i18nLocale;
        }
    }
}
