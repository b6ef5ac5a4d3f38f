/*
 * Declares the header operations for one System.Web request cycle, and every member takes the
 * HttpRequest, the HttpResponse or both. Most members return void and act on the objects passed
 * in. The query members return a string, a string array or a bool. The contract sets no order in
 * which callers must invoke its members.
 */
using System.Web;

namespace PrireNor.Configuration.Web.Headers
{
    public interface IHeaderManagerService
    {
        void AddRequiredHeaders(HttpResponse response);
        void RemoveRequiredHeaders(HttpResponse response);
        void IncludeCacheControlHeaders(HttpRequest request, HttpResponse response);
        void AddCacheControlHeaders(HttpResponse response);
        void RemoveCacheControlHeaders(HttpResponse response);
        bool IsRequestStaticFile(HttpRequest request);
        void AddCachePolicyHeaders(HttpResponse response);
        void AddSameSiteHeaders(HttpRequest request, HttpResponse response);
        void RemoveSameSiteHeaders(HttpRequest request, HttpResponse response);
        bool IsSameSiteOldBrowser(HttpRequest request);
        string GetAppRelativeFromRequest(HttpRequest request);
        void AddXFrameHeader(HttpRequest request, HttpResponse response);
        void AddCORSHeader(HttpRequest request, HttpResponse response);
        void AddHttpOptionsHeaders(HttpRequest request, HttpResponse response);
        void AddHSTSHeader(HttpRequest request, HttpResponse response);
        string GetFullApplicationUrl(HttpRequest request);
        string GeUserAgentFromRequest(HttpRequest request);
        string GetHeaderFromRequest(HttpRequest request, string key);
        void AddHeaderFromRequest(HttpRequest request, string key, string value);
        void RemoveHeaderFromRequest(HttpRequest request, string key);
        string GetHeaderFromResponse(HttpResponse response, string key);
        /// <summary>
        /// Unlike GetHeaderFromResponse, this returns a string array for the key, so callers must
        /// handle any number of elements.
        /// </summary>
        string[] GetValuesHeaderFromResponse(HttpResponse response, string key);
        void AddHeaderFromResponse(HttpResponse response, string key, string value);
        void RemoveHeaderFromResponse(HttpResponse response, string key);
        string GetHttpMethodFromRequest(HttpRequest request);
        void EndResponse(HttpResponse response);
        void AddCharsetUft8ToStaticContent(HttpResponse response);
        /// <summary>
        /// The response comes before the request here, which is the reverse of every other member
        /// that takes both, so callers must not swap them.
        /// </summary>
        void AddSameSiteStrictHeader(HttpResponse response, HttpRequest request);
    }
}
