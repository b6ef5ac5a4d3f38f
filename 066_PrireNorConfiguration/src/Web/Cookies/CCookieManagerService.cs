/*
 * Adjusts response cookies. Cookies named in the authentication service's list get the application
 * path as their Path, and the session state cookie gets Secure set from whether the request used a
 * secure connection. The name list is fetched once, in the constructor.
 */
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace PrireNor.Configuration.Web.Cookies
{
    /// <summary>
    /// This class contains the methods for managing cookies
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CCookieManagerService : ICookieManagerService
    {
        #region Constants

        private const string SESSION_STATE_COOKIE = "ASP.NET_SessionId";

        #endregion Constants

        #region Constructors

        public CCookieManagerService(Authentication.Service.IAuthenticationService authenticationService)
        {
            _prirenorCookieNames = authenticationService.GetAllPrirenorCookieNames();
        }

        #endregion Constructors

        #region Attributes

        private readonly IEnumerable<string> _prirenorCookieNames;

        #endregion Attributes

        #region Public methods

        public void AssignPathAndSecureCookies(HttpCookieCollection cookies, HttpRequest request)
        {
            // Enumerating an HttpCookieCollection yields its keys. The name check uses each
            // cookie's Name, while the session check compares the key.
            foreach (string key in cookies)
            {
                if (_prirenorCookieNames.Contains(cookies[key].Name))
                {
                    // For example, an application at /app gets Path=/app, which limits the cookie
                    // to that application's URLs.
                    cookies[key].Path = GetRequestApplicationPath(request);
                }
                if (key.Equals(SESSION_STATE_COOKIE))
                {
                    cookies[key].Secure = GetRequesIsSecureConnection(request);
                }
            }
        }

        #endregion Public methods

        #region Protected Methods

        /// <summary>
        /// Reads HttpContext.Current rather than the argument, so it needs a live request context.
        /// Because it is virtual, a subclass can return a fixed value.
        /// </summary>
        public virtual string GetRequestApplicationPath(HttpRequest request)
        {
            return HttpContext.Current.Request.ApplicationPath;
        }

        public virtual bool GetRequesIsSecureConnection(HttpRequest request)
        {
            return HttpContext.Current.Request.IsSecureConnection;
        }

        #endregion Protected Methods
    }
}
