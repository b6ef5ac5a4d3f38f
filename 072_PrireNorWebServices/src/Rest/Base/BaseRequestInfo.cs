/*
 * Carries the HTTP context, the caller's credential and the locale for one REST request. The
 * constructor fills all three. Each property can be reassigned later, and nothing keeps them tied
 * to the live request.
 */
using PrireNor.Authentication;
using System.Globalization;
using System.Web;

namespace PrireNor.Web.Services.Rest.Base
{
    public abstract class BaseRequestInfo
    {
        private HttpContext _context;
        private CCredential _credential;
        private CultureInfo _i18nLocale;

        public HttpContext Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public CCredential Credential
        {
            get { return _credential; }
            set { _credential = value; }
        }

        public CultureInfo I18nLocale
        {
            get { return _i18nLocale; }
            set { _i18nLocale = value; }
        }

        /// <summary>
        /// Stores the arguments as given, with no null checks, so any of the three can start out
        /// null.
        /// </summary>
        public BaseRequestInfo(HttpContext context, CCredential credential, CultureInfo i18nLocale)
        {
            _context = context;
            _credential = credential;
            _i18nLocale = i18nLocale;
        }
    }
}
