/*
 * Adapts ASP.NET's HttpRequest and HttpResponse to the IHttpRequest and IHttpResponse interfaces,
 * with most members forwarding straight to the wrapped object. Each wrapper keeps the object
 * passed to its constructor in a public field and holds no other state. Two members add behaviour.
 * The request indexer falls back to unvalidated values for a fixed list of pages when ASP.NET
 * request validation rejects input. Redirect refuses targets that UrlUtil rejects, logging the
 * event and throwing instead of redirecting.
 */
using System;
using System.Web;
using System.Collections.Specialized;
using System.Web.UI;
using System.Security.Principal;
using System.Web.Caching;
using System.IO;
using PrireNor.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Security;
using Prirenor.UtilCommon.Logger.EventLogCore;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PrireNor.UI
{
    public class CHttpRequest : IHttpRequest
    {
        /// <summary>
        /// Public, so callers can reach the underlying request directly; every property below reads
        /// from it at call time.
        /// </summary>
        public System.Web.HttpRequest m_Request;

        public CHttpRequest(System.Web.HttpRequest Request)
        {
            this.m_Request = Request;
        }
        public object this[string sKey] 
		{
            get {
                // Reads the combined request collections. If ASP.NET request validation throws on
                // a dangerous-looking value, the unvalidated value is returned only for
                // whitelisted pages, and the exception propagates for every other page.
                try
                {
                    // Gets the real request value
                    return this.m_Request[sKey];
                }
                catch (HttpRequestValidationException e)
                {
                    // Checks if the request is over the white listed resources
                     if (IsValidSecurityException(m_Request))
                     {
                            return this.m_Request.Unvalidated[sKey];
                     }

                    // Rethrow the exception
                    throw e;
                }
            }
		}
        /// <summary>
        /// Store all the required files/pages to avoid secuirty request validation
        /// </summary>
        private static readonly List<string> WhiteListRequest = new List<string>() { "BusinessPolicyRule.aspx", "BusinessDecisionTable.aspx", "BusinessPoliciesSelector.aspx", "BusinessPolicyDocumentation.aspx", "BusinessPolicyPrecondition.aspx", "BusinessPolicyRuleTable.aspx" };
        /// <summary>
        /// Checks if the resource is over an exception list, or not
        /// </summary>
        /// <param name="request">current http request</param>
        /// <returns>if the resource is in the exception/white list or not</returns>
        public bool IsValidSecurityException(System.Web.HttpRequest request){
            return WhiteListRequest.Any(o => request.FilePath.EndsWith(o));
        }
        public string ApplicationPath
        {
            get { return this.m_Request.ApplicationPath; }
        }
        public NameValueCollection QueryString
        {
            get { return this.m_Request.QueryString; }
        }
        public NameValueCollection Form
        {
            get { return this.m_Request.Form; }
        }
        public NameValueCollection ServerVariables
        {
            get { return this.m_Request.ServerVariables; }
        }
        public HttpCookieCollection Cookies
        {
            get { return this.m_Request.Cookies; }
        }
        public int Count
        {
            // Counts only query-string entries, not form fields, cookies or server variables.
            get { return this.m_Request.QueryString.Count; }
        }
        public Uri Url
        {
            get { return this.m_Request.Url; }
        }
        public Uri UrlReferrer
        {
            get { return this.m_Request.UrlReferrer; }
        }
        public string Path
        {
            get { return m_Request.Path; }
        }

        /// <summary>
        /// Returns HTTP client IP address
        /// </summary>
        public string UserHostAddress
        {
            get
            {
                // If reading the address throws for any reason, the loopback string is returned,
                // so callers never see an exception from this property.
                try
                {
                    return m_Request.UserHostAddress;
                }
                catch
                {
                    return "127.0.0.1";
                }
            }
        }


        /// <summary>
        /// Returns the languages preferred by the client
        /// </summary>
        public string[] UserLanguages { get { return m_Request.UserLanguages; } }

        public void ValidateInput()
        {
        }
    }

    public class CHttpResponse : IHttpResponse
    {
        public System.Web.HttpResponse m_Response;

        public CHttpResponse(System.Web.HttpResponse Response)
        {
            this.m_Response = Response;
        }

		public void Write(string _string)
		{
			this.m_Response.Write(_string);
		}
        public void Write(char _char)
        {
            this.m_Response.Write(_char);
        }
		public void Write(object _object)
		{
			// A null argument throws NullReferenceException from ToString before anything is
			// written.
			this.m_Response.Write(_object.ToString());
		}

		public void Clear()
		{
			this.m_Response.Clear();
		}
		public void ClearHeaders()
		{
			this.m_Response.ClearHeaders();
		}

		public int Expires
		{
			get { return this.m_Response.Expires; }
			set { this.m_Response.Expires = value; }
		}
		public HttpCookieCollection Cookies
		{
			get { return this.m_Response.Cookies; }
		}

		public string Charset
		{
			get { return this.m_Response.Charset; }
			set { this.m_Response.Charset = value; }
		}
		public System.Text.Encoding ContentEncoding
		{
            get { return this.m_Response.ContentEncoding; }
            set { this.m_Response.ContentEncoding = value; }
		}
		public string ContentType
		{
			get { return this.m_Response.ContentType; }
			set { this.m_Response.ContentType = value; }
		}

		public void End()
		{
			this.m_Response.End();
		}
		public void Redirect(string url)
		{
			// Defaults endResponse to true, so ASP.NET stops processing the current page after a
			// permitted redirect.
			this.Redirect(url, true);
        }
		public void Redirect(string url, bool endResponse)
		{
            // Host and port come from HttpContext.Current rather than from the wrapped response,
            // so this needs an active HTTP context, and the target URL is judged against that
            // request's host and port.
            var request = HttpContext.Current.Request;

			if (UrlUtil.IsValidUrl(request.Url.Host, request.Url.Port, url))
			{
				this.m_Response.Redirect(url, endResponse);
			}
			else
			{
                var ErrorMessage = "URL Redirection to Untrusted Site " + url;

                IEventLogService EventLog = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
                EventLog.WriteErrorInEventLog(ErrorMessage);

                // On rejection no redirect happens: the error is written to the event log first
                // and then surfaces to the caller as a plain Exception carrying the same message.
                throw new Exception(ErrorMessage);
            }
		}

		public void BinaryWrite(byte[] buffer)
		{
			this.m_Response.BinaryWrite(buffer);
		}

		public void AddHeader(string sHeader, string sValue)
		{
			this.m_Response.AddHeader(sHeader, sValue);
		}

        public void SetStatusCode(int statusCode)
        {
            this.m_Response.StatusCode = statusCode;
        }

        public int GetStatusCode()
        {
            return this.m_Response.StatusCode;
        }
    }
}
