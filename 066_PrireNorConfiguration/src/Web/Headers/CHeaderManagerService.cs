/*
 * Applies per-request response header rules for a web application: required and blocked headers,
 * cache control outside static paths, CORS, X-Frame-Options, HSTS, OPTIONS preflight replies, a
 * UTF-8 charset and SameSite attributes on Set-Cookie values. The blocked and cache header lists
 * and the old-browser flag are taken from IConfigurationManager and settings once, in the
 * constructor. Most request and response access runs through the public virtual accessors, so a
 * subclass can replace it without a live context. Cookie edits rewrite the raw Set-Cookie strings:
 * all values are read, the header is removed, and each value is re-added after a text replacement.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Settings;
using Prirenor.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace PrireNor.Configuration.Web.Headers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CHeaderManagerService : IHeaderManagerService
    {
        #region Constants

        private const string CACHE_NO_STORE = "no-store";
        private const string SET_COOKIE_HEADER = "Set-Cookie";
        private const string SESSION_STATE_COOKIE = "ASP.NET_SessionId";
        private const string SAME_SITE_PROPERTY = "SameSite";
        /// <summary>
        /// User-agent fragments that IsSameSiteOldBrowser looks for. A match marks an old browser,
        /// and SameSite=None is stripped for it.
        /// </summary>
        private const string AGENT_IPHONE_OS_12 = "iPhone OS 12_";
        private const string AGENT_IPHONE_CPU_OS_12 = "iPad; CPU OS 12_";
        private const string XFRAME_OPTIONS_HEADER = "X-Frame-Options";
        private const string SAME_ORIGIN_VALUE = "SAMEORIGIN";
        public const string ORIGIN_HEADER = "Origin";
        public const string CORS_HEADER = "Access-Control-Allow-Origin";
        public const string HTTP_OPTIONS = "OPTIONS";
        private const string HTTPS_PROTOCOL = "https";
        /// <summary>
        /// Sent as seconds in max-age, for example max-age=31536000;includeSubDomains, when
        /// MaxAgeHSTSHeader is missing or negative.
        /// </summary>
        private const int DEFAULT_HSTS_MAX_AGE_VALUE = 31536000;
        private const string STRICT_TRANSPORT_HEADER = "Strict-Transport-Security";
        private const string MAX_AGE_VALUE_HEADER = "max-age={0};includeSubDomains";

        #endregion Constants

        #region Fields

        /// <summary>
        /// App-relative prefixes treated as static content; IsRequestStaticFile prepends "~" to
        /// each.
        /// </summary>
        private readonly List<string> CACHE_CONTROL_WHITE_LIST_PATHS = new List<string>
        {
            "/jquery",
            "/css",
            "/img"
        };
        /// <summary>
        /// Joined with "|" into the regex that AddCORSHeader uses to strip these from the Origin
        /// value. The first two are verbatim strings, so the pattern holds the regex escapes \r and
        /// \n, which remove real carriage returns and line feeds. The percent forms match as
        /// literal text, with the case listed both ways.
        /// </summary>
        private readonly List<string> CARRIAGE_RETURN_CHARACTERS = new List<string>
        {
            @"\r",
            @"\n",
            "%0d",
            "%0D",
            "%0a",
            "%0A",
            "%82"
        };
        /// <summary>
        /// Added to OPTIONS requests just before the response is ended.
        /// </summary>
        private readonly Dictionary<string, string> HTTP_OPTIONS_HEADERS = new Dictionary<string, string>
        {
            { "Access-Control-Allow-Methods", "GET, POST" },
            { "Access-Control-Allow-Headers", "Content-Type, Accept, Authorization" },
            { "Access-Control-Allow-Credentials", "true" },
            { "Access-Control-Max-Age", "1728000" }
        };
        private readonly IConfigurationManager _configurationManager;
        private readonly IReadOnlyList<string> _bloquedHeaders;
        private readonly ISettingsValueService _settingValue;
        /// <summary>
        /// Filled through an out parameter in the constructor. Its keys are removed, and its pairs
        /// re-added, on every non-static response.
        /// </summary>
        private readonly Dictionary<string, string> _cacheControlHeaders;
        /// <summary>
        /// True when sameSiteOldBrowserSupport is missing; only RemoveSameSiteHeaders consults it.
        /// </summary>
        private readonly bool _shouldBeSupportedOldBrowsers;

        #endregion Fields


        /// <summary>
        /// The blocked headers, cache headers and old-browser flag are read once here and kept for
        /// the singleton's life. Required headers are fetched per response instead.
        /// </summary>
        public CHeaderManagerService(IConfigurationManager configurationManager, ISettingsValueService settingValue)
        {
            _configurationManager = configurationManager;
            _settingValue = settingValue;
            _bloquedHeaders = configurationManager.GetBlockedHeaders();
            configurationManager.IncludeCacheControlHeaders(out _cacheControlHeaders);
            _shouldBeSupportedOldBrowsers = settingValue.GetValidValue("sameSiteOldBrowserSupport", true);

        }

        public void AddRequiredHeaders(HttpResponse response)
        {
            // Unlike the lists cached in the constructor, required headers are fetched on every
            // call with the current CSettingsFactory.Settings.
            AddHeadersResponse(response, _configurationManager.GetRequiredHeaders(CSettingsFactory.Settings));
        }

        public void RemoveRequiredHeaders(HttpResponse response)
        {
            RemoveHeadersResponse(response, _bloquedHeaders);
        }

        public void IncludeCacheControlHeaders(HttpRequest request, HttpResponse response)
        {
            // Existing cache headers are removed first so the configured values replace them
            // rather than add a second copy.
            if (!IsRequestStaticFile(request))
            {
                RemoveCacheControlHeaders(response);
                AddCacheControlHeaders(response);
                AddCachePolicyHeaders(response);
            }
        }

        public bool IsRequestStaticFile(HttpRequest request)
        {
            string appRelativeCurrentExecutionFilePath = GetAppRelativeFromRequest(request);
            // For example, ~/CSS/site.css matches ~/css because case is ignored. Since this is a
            // prefix test, ~/cssx/page.aspx matches too.
            return CACHE_CONTROL_WHITE_LIST_PATHS.Exists(c => appRelativeCurrentExecutionFilePath.StartsWith("~" + c, StringComparison.OrdinalIgnoreCase));
        }

        public void AddCacheControlHeaders(HttpResponse response)
        {
            AddHeadersResponse(response, _cacheControlHeaders);
        }

        public void RemoveCacheControlHeaders(HttpResponse response)
        {
            RemoveHeadersResponse(response, _cacheControlHeaders.Keys);
        }

        public void AddCachePolicyHeaders(HttpResponse response)
        {
            // Together these make Cache-Control carry no-cache plus the no-store extension.
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            response.Cache.AppendCacheExtension(CACHE_NO_STORE);
        }

        public void AddSameSiteHeaders(HttpRequest request, HttpResponse response)
        {
            // The check uses the response cookie collection, but the edit works on the raw
            // Set-Cookie strings.
            if (response.Cookies.AllKeys.Contains(SESSION_STATE_COOKIE))
            {
                EditSetCookieValues(response, (cookieToEdit) =>
                {
                    // Contains matches anywhere in the string, so any Set-Cookie line mentioning
                    // the session cookie name is rewritten.
                    if (cookieToEdit.Contains(SESSION_STATE_COOKIE))
                    {
                        // For example, "ASP.NET_SessionId=a; path=/; SameSite=Lax" becomes "...;
                        // SameSite=None". For an old browser it then becomes "ASP.NET_SessionId=a;
                        // path=/".
                        cookieToEdit = RaplaceSameSiteWithNone(cookieToEdit);
                        if (IsSameSiteOldBrowser(request))
                        {
                            cookieToEdit = RemoveSameSiteNoneProperty(cookieToEdit);
                        }
                    }
                    return cookieToEdit;
                });
            }
        }

        public void RemoveSameSiteHeaders(HttpRequest request, HttpResponse response)
        {
            bool isSameSiteOldBrowser = IsSameSiteOldBrowser(request);
            // Unlike AddSameSiteHeaders, this strips SameSite=None from every Set-Cookie value,
            // not only the session cookie, and only when sameSiteOldBrowserSupport allows it.
            if (_shouldBeSupportedOldBrowsers && isSameSiteOldBrowser)
            {
                EditSetCookieValues(response, (cookieToEdit) =>
                {
                    cookieToEdit = RemoveSameSiteNoneProperty(cookieToEdit);
                    return cookieToEdit;
                });
            }
        }

        public bool IsSameSiteOldBrowser(HttpRequest request)
        {
            string agent = GeUserAgentFromRequest(request);
            // Case-sensitive substring test; a null or empty agent is never treated as old.
            return !string.IsNullOrEmpty(agent) && (agent.Contains(AGENT_IPHONE_OS_12) || agent.Contains(AGENT_IPHONE_CPU_OS_12));
        }

        public void AddXFrameHeader(HttpRequest request, HttpResponse response)
        {
            // With no referrer the header is always added; otherwise IncludeXFrameHeader decides
            // from the referrer's host.
            string referrer = request.UrlReferrer != null ? request.UrlReferrer.Host : string.Empty;
            bool xframeHeader = string.IsNullOrEmpty(referrer) || _configurationManager.IncludeXFrameHeader(referrer, CSettingsFactory.Settings);
            if (xframeHeader)
            {
                AddHeaderFromResponse(response, XFRAME_OPTIONS_HEADER, SAME_ORIGIN_VALUE);
            }

        }

        public void AddCORSHeader(HttpRequest request, HttpResponse response)
        {
            string fullAppPath = GetFullApplicationUrl(request);
            string originHeader = GetHeaderFromRequest(request, ORIGIN_HEADER);
            // Any existing value is removed first, so at most one Access-Control-Allow-Origin
            // header is sent.
            if (!string.IsNullOrEmpty(GetHeaderFromResponse(response, CORS_HEADER)))
            {
                RemoveHeadersResponse(response, new List<string> { CORS_HEADER });
            }
            // originHeader is never null here because the getter returns empty for a missing
            // header. For example, abc%0d%0adef becomes abcdef before GetCORSHeaders sees it.
            originHeader = Regex.Replace(originHeader, string.Join("|", CARRIAGE_RETURN_CHARACTERS), string.Empty);
            string corsHeader = _configurationManager.GetCORSHeaders(originHeader, fullAppPath);
            // A "*" answer adds nothing, which leaves the response without the header.
            if (!corsHeader.Equals("*"))
            {
                AddHeaderFromResponse(response, CORS_HEADER, corsHeader);
            }

        }

        public void AddHttpOptionsHeaders(HttpRequest request, HttpResponse response)
        {
            // The method comparison ignores case, so "options" also qualifies.
            if (GetHttpMethodFromRequest(request).Equals(HTTP_OPTIONS, StringComparison.OrdinalIgnoreCase))
            {
                AddHeadersResponse(response, HTTP_OPTIONS_HEADERS);
                // response.End stops the request's processing (in ASP.NET by aborting the thread),
                // so preflights skip the rest of the pipeline.
                EndResponse(response);
            }
        }

        public void AddHSTSHeader(HttpRequest request, HttpResponse response)
        {
            var url = request.Url;
            // Only add HSTS header for HTTPS connections
            if (url.Scheme.Equals(HTTPS_PROTOCOL, StringComparison.OrdinalIgnoreCase))
            {
                // A negative setting falls back to the default; zero is kept and sent as
                // max-age=0.
                var maxAge = _settingValue.GetValidValue<int>("MaxAgeHSTSHeader", DEFAULT_HSTS_MAX_AGE_VALUE);
                if (maxAge < 0)
                {
                    maxAge = DEFAULT_HSTS_MAX_AGE_VALUE;
                }
                AddHeaderFromResponse(response, STRICT_TRANSPORT_HEADER, string.Format(MAX_AGE_VALUE_HEADER, maxAge));
            }
        }

        public string GetFullApplicationUrl(HttpRequest request)
        {
            StringBuilder fullApplicationUrl = new StringBuilder();
            fullApplicationUrl.Append(request.Url.Scheme).Append("://").Append(request.Url.Host);
            if ((request.Url.Port != 80) && (request.Url.Port != 443))
            {
                fullApplicationUrl.Append(":").Append(request.Url.Port);
            }
            fullApplicationUrl.Append(request.ApplicationPath);
            return fullApplicationUrl.ToString();
        }

        public void AddCharsetUft8ToStaticContent(HttpResponse response)
        {
            if (response.ContentType != null)
            {
                // Only a content type that already names charset and utf-8, in that casing, is
                // left alone. "text/css; charset=UTF-8" fails the case-sensitive test and is
                // rewritten with charset=utf-8.
                bool isHtmlContentType = response.ContentType.Contains("charset") && response.ContentType.Contains(Encoding.UTF8.WebName);
                if (!isHtmlContentType)
                {
                    if (MediaTypeHeaderValue.TryParse(response.ContentType, out var mediaTypeHeaderValue))
                    {
                        mediaTypeHeaderValue.CharSet = Encoding.UTF8.WebName;
                    }
                    // If parsing fails, the variable is null and the original content type is
                    // kept.
                    response.ContentType = mediaTypeHeaderValue?.ToString() ?? response.ContentType;
                }
            }
        }

        #region Protected Methods

        /// <summary>
        /// Use «virtual methods» from «GetAppRelativeFromRequest» through «EndResponse»
        /// because you can't mockup or stub a static property or method from an non-complete part class
        /// https://msdn.microsoft.com/en-us/library/dd721355(v=vs.110).aspx#hidingwithnew
        /// whatch out: if you change any signature call on constructor, it will be really complicated to debug
        /// </summary>
        public virtual string GetAppRelativeFromRequest(HttpRequest request)
        {
            return request.AppRelativeCurrentExecutionFilePath;
        }

        public virtual string GeUserAgentFromRequest(HttpRequest request)
        {
            return request.UserAgent;
        }

        /// <summary>
        /// Returns empty rather than null for a missing header or a null request.
        /// </summary>
        public virtual string GetHeaderFromRequest(HttpRequest request, string key)
        {
            if (request == null || request.Headers == null || !request.Headers.AllKeys.Contains(key))
            {
                return string.Empty;
            }
            return request.Headers[key];
        }

        public virtual void AddHeaderFromRequest(HttpRequest request, string key, string value)
        {
            request.Headers.Add(key, value);
        }

        public virtual void RemoveHeaderFromRequest(HttpRequest request, string key)
        {
            request.Headers.Remove(key);
        }

        /// <summary>
        /// Same empty-for-missing rule as the request getter; AddCORSHeader uses it to decide
        /// whether to remove the header.
        /// </summary>
        public virtual string GetHeaderFromResponse(HttpResponse response, string key)
        {
            if (response == null || response.Headers == null || !response.Headers.AllKeys.Contains(key))
            {
                return string.Empty;
            }
            return response.Headers[key];
        }

        public virtual string[] GetValuesHeaderFromResponse(HttpResponse response, string key)
        {
            // Returns null when no Set-Cookie header exists, which EditSetCookieValues checks for.
            return response.Headers.GetValues(key);
        }

        public virtual void AddHeaderFromResponse(HttpResponse response, string key, string value)
        {
            // HttpResponse.AddHeader appends, so a repeated key gives repeated headers.
            response.AddHeader(key, value);
        }

        public virtual void RemoveHeaderFromResponse(HttpResponse response, string key)
        {
            response.Headers.Remove(key);
        }

        public virtual string GetHttpMethodFromRequest(HttpRequest request)
        {
            return request.HttpMethod;
        }

        public virtual void EndResponse(HttpResponse response)
        {
            response.End();
        }
        #endregion Protected Methods

        #region Private Methods
        public virtual void AddSameSiteStrictHeader(HttpResponse response, HttpRequest request)
        {
            // Read through the global locator rather than the injected _settingValue. It defaults
            // to false, so Strict is forced unless the setting is true.
            var disableSameSiteStrictSetting = GlobalLazyComponentForLegacyCode<ISettingsValueService>.Service.GetSettingValue<bool>("disableSameSiteStrictForAuthenticationCookies", false);
            if (!disableSameSiteStrictSetting)
            {
                // Each call reads and rewrites all Set-Cookie values again, once for each listed
                // cookie present in response.Cookies.
                ForceSameSiteValue(Authentication.Util.PrirenorCookies.BIZOAUTH2SSO, SameSite.Strict, response, request);
                ForceSameSiteValue(Authentication.Util.PrirenorCookies.BZAUTH, SameSite.Strict, response, request);
                ForceSameSiteValue(Authentication.Util.PrirenorCookies.PASSWORD, SameSite.Strict, response, request);
                ForceSameSiteValue(Authentication.Util.PrirenorCookies.LOGIN_OPTIONS, SameSite.Strict, response, request);
                ForceSameSiteValue(Authentication.Util.PrirenorCookies.BZOAUTH2, SameSite.Strict, response, request);
                ForceSameSiteValue(Authentication.Util.PrirenorCookies.BZAUTHVER, SameSite.Strict, response, request);
            }
        }
        private void AddHeadersResponse(HttpResponse response, IReadOnlyDictionary<string, string> headers)
        {
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    AddHeaderFromResponse(response, header.Key, header.Value);
                }
            }
        }

        /// <summary>
        /// A null list is skipped; each name is removed through the virtual remover.
        /// </summary>
        private void RemoveHeadersResponse(HttpResponse response, IEnumerable<string> headers)
        {
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    RemoveHeaderFromResponse(response, header);
                }
            }
        }

        /// <summary>
        /// All values are read before the header is removed, then each edited value is re-added in
        /// its original order. With no Set-Cookie header, nothing changes.
        /// </summary>
        private void EditSetCookieValues(HttpResponse response, Func<string, string> editAction)
        {
            string[] setValues = GetValuesHeaderFromResponse(response, SET_COOKIE_HEADER);
            if (setValues != null)
            {
                RemoveHeaderFromResponse(response, SET_COOKIE_HEADER);
                for (int i = 0; i < setValues.Length; i++)
                {
                    string cookie = setValues[i];
                    cookie = editAction.Invoke(cookie);
                    AddHeaderFromResponse(response, SET_COOKIE_HEADER, cookie);
                }
            }
        }

        private string RemoveSameSiteNoneProperty(string setCookieHeader)
        {
            // Matches only the exact text "; SameSite=None", including the leading space and the
            // casing.
            return setCookieHeader.Replace($"; {SAME_SITE_PROPERTY}={Defs.ESameSite.None}", string.Empty);
        }

        private string RaplaceSameSiteWithNone(string setCookieHeader)
        {
            // A value without SameSite is returned unchanged; None is never added here.
            if (setCookieHeader.Contains(SAME_SITE_PROPERTY))
            {
                // Lax and Strict become None; an existing None stays as it is.
                setCookieHeader = RaplaceSameSiteWithNone(setCookieHeader, Defs.ESameSite.Lax);
                setCookieHeader = RaplaceSameSiteWithNone(setCookieHeader, Defs.ESameSite.Strict);
            }
            return setCookieHeader;
        }

        private string RaplaceSameSiteWithNone(string setCookieHeader, Defs.ESameSite sameSite)
        {
            return setCookieHeader.Replace($"{SAME_SITE_PROPERTY}={sameSite}", $"{SAME_SITE_PROPERTY}={Defs.ESameSite.None}");
        }

        /// <summary>
        /// Contains matches the name anywhere in a line, so a cookie whose name contains cookieName
        /// is rewritten as well.
        /// </summary>
        private void ForceSameSiteValue(string cookieName, SameSite newSameSite, HttpResponse response, HttpRequest request)
        {
            if (response.Cookies.AllKeys.Contains(cookieName))
            {
                EditSetCookieValues(response, (cookieToEdit) =>
                {
                    if (cookieToEdit.Contains(cookieName))
                    {
                        cookieToEdit = RaplaceSameSiteValues(cookieToEdit, newSameSite);
                        if (IsSameSiteOldBrowser(request))
                        {
                            cookieToEdit = RemoveSameSiteNoneProperty(cookieToEdit);
                        }
                    }
                    return cookieToEdit;
                });
            }
        }
        private string RaplaceSameSiteValues(string setCookieHeader, SameSite newSameSite)
        {
            // For example, with Strict as the new value, "SameSite=Lax" becomes "SameSite=Strict",
            // and "c=1; path=/" has no property, so it becomes "c=1; path=/;SameSite=Strict".
            if (setCookieHeader.Contains(SAME_SITE_PROPERTY))
            {
                setCookieHeader = RaplaceSameSiteValue(setCookieHeader, SameSite.Lax, newSameSite);
                setCookieHeader = RaplaceSameSiteValue(setCookieHeader, SameSite.Strict, newSameSite);
                setCookieHeader = RaplaceSameSiteValue(setCookieHeader, SameSite.None, newSameSite);
            }
            else
            {
                setCookieHeader += $";{SAME_SITE_PROPERTY}={newSameSite}";
            }
            return setCookieHeader;
        }

        private string RaplaceSameSiteValue(string setCookieHeader, SameSite currentSameSite, SameSite newSameSite)
        {
            return setCookieHeader.Replace($"{SAME_SITE_PROPERTY}={currentSameSite}", $"{SAME_SITE_PROPERTY}={newSameSite}");
        }

        private void EditSetCookieValues(Func<string, string> editAction, HttpResponse response)
        {
            var setValues = response.Headers.GetValues(SET_COOKIE_HEADER);
            if (setValues != null)
            {
                RemoveCurrentSetCookies(response);
                for (int i = 0; i < setValues.Length; i++)
                {
                    var cookie = setValues[i];
                    cookie = editAction.Invoke(cookie);
                    AddSetCookieToResponse(cookie, response);
                }
            }
        }

        private void RemoveCurrentSetCookies(HttpResponse response)
        {
            response.Headers.Remove(SET_COOKIE_HEADER);
        }

        private void AddSetCookieToResponse(string cookie, HttpResponse response)
        {
            response.Headers.Add(SET_COOKIE_HEADER, cookie);
        }

        /// <summary>
        /// Member names become the header text through interpolation, so Strict gives
        /// SameSite=Strict; renaming a member changes what is sent.
        /// </summary>
        private enum SameSite
        {
            None,
            Lax,
            Strict
        }
        #endregion Private Methods
    }
}
