/*
 * Sends one HTTP request to a configured URL and returns the reply body as text. InvokeWS drives
 * the call: GetHttpRequest builds the request (verb, timeout, proxy, content type, credentials, an
 * optional Basic header and the body), InterfaceErrorLogger.SetStartTime and SetEndTime bracket
 * it, and ExtractResponse reads the reply. When a WebException that is not a timeout carries a
 * non-200 HTTP reply, IgnoreException returns that reply's body and stores its status on the
 * HttpResult instead of throwing. Timeouts become CValidationException, and other failures are
 * aborted, logged and rethrown. The static GetContentType maps a MIME string to the JSON or XML
 * enum value.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using PrireNor.Defs;
using PrireNor.Interop.ExceptionManagement;
using PrireNor.Interop.ServiceInvokator;
using PrireNor.Interop.Utils;
using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using LSM = Prirenor.BusinessEntities;

namespace PrireNor.Interop
{
    //!Class       : CRestService
    //!Description : Data and configuration access layer for Operations
    public class CRestService
    {
        //!<summary>
        //! URL
        //!</summary>
        private string _url;

        //!<summary>
        //! Message Contract
        //!</summary>
        private Prirenor.BusinessEntities.Systems.ContentType _contentType;

        //!<summary>
        //! User Content Type (optional)
        //!</summary>
        private string _userContentType;

        //!<summary>
        //! Credentails
        //!</summary>
        private NetworkCredential _credentials;
        /// <summary>
        /// Optional. When its Type is "BasicHttpAuthentication", GetHttpRequest adds a Basic
        /// Authorization header built from its UserName and Password; any other Type adds nothing.
        /// </summary>
        private MessageSecuritySettings _RESTMessageSecurity;

        //!<summary>
        //!  Number of connections to a resource
        //!</summary>
        private Lazy<int> HttpConnectionLimit = new Lazy<int>(() =>
        {
            // Runs once per instance, on the first read of Value in InvokeWS. It sets the
            // process-wide ServicePointManager.DefaultConnectionLimit to the configured number, or
            // to 20 when the setting is null or empty. A non-numeric setting makes Convert.ToInt32
            // throw, and Lazy caches that exception for later reads.
            var settirng = CSettingsFactory.Settings["HttpConnectionLimit"];
            if (!string.IsNullOrEmpty(settirng))
                ServicePointManager.DefaultConnectionLimit = Convert.ToInt32(settirng);
            else
                ServicePointManager.DefaultConnectionLimit = 20;
            // The value itself means nothing; InvokeWS reads it only to run the assignment above.
            return 1;
        });

        //!-------------------------------------------------------------------------------------
        //! <summary>
        //!     Default constructor
        //! </summary>
        //! <param name="url">URL</param>
        //! <param name="contentType">Content Type</param>
        //! <param name="userContentType">it will have priority over contentType</param>
        //! <param name="credentials">user credentials</param>
        //! <param name="RESTMessageSecurity">rest security settings</param>
        //!-------------------------------------------------------------------------------------
        public CRestService(string url, LSM.Systems.ContentType contentType, string userContentType,
            NetworkCredential credentials, MessageSecuritySettings RESTMessageSecurity = null)
        {
            // Only stores the arguments. A null or empty url is handled later: InvokeWS then
            // returns an empty string without sending anything.
            _url = url;
            _contentType = contentType;
            _userContentType = userContentType;
            _credentials = credentials;
            _RESTMessageSecurity = RESTMessageSecurity;
        }

        public static Prirenor.BusinessEntities.Systems.ContentType GetContentType(string contentType)
        {
            var result = Prirenor.BusinessEntities.Systems.ContentType.XML;

            // Matches the suffix without regard to case. "application/json" and "text/javascript"
            // give JSON, while "application/json; charset=utf-8" or any other value keeps the XML
            // default. A null argument throws at ToUpper.
            if (contentType.ToUpper().EndsWith("JSON") || contentType.ToUpper().EndsWith("JAVASCRIPT"))
                result = Prirenor.BusinessEntities.Systems.ContentType.JSON;


            return result;
        }

        /// <summary>
        /// timeout is in seconds, thresholdtime is passed on to InterfaceErrorLogger.SetEndTime,
        /// and httpResult receives the status code. A null httpResult is replaced by a local object
        /// that the caller never sees.
        /// </summary>
        public string InvokeWS(Prirenor.BusinessEntities.Systems.HttpMethod httpMethod, string content, int timeout, int thresholdtime, HttpResult httpResult)
        {
            // Forces the one-time connection-limit setup before any request is created.
            var aux = HttpConnectionLimit.Value;
            // The disposable scope encloses every path below, including early returns and
            // exceptions.
            using (((Prirenor.Diagnostics.Collector.ExternalTime)"Service")["RestURL", _url])
            {
                string response = string.Empty;
                
                if (!string.IsNullOrEmpty(_url))
                {
                    HttpWebRequest httpRequest = null;
                    try
                    {
                        if (httpResult == null)
                        {
                            httpResult = new HttpResult();
                        }
                        //converting to milliseconds
                        //the timeout parameter is in seconds
                        timeout = timeout * 1000;

                        // Timeout is now in milliseconds, so 30 becomes 30000. For PUT and POST
                        // the body is written inside this call, so a connection failure can
                        // surface here, before SetStartTime runs, and still reaches the catch
                        // block.
                        httpRequest = GetHttpRequest(httpMethod, content, timeout);
                        // The start time is taken after the request and its body are prepared, so
                        // the measured time covers GetResponse and reading the reply.
                        InterfaceErrorLogger.SetStartTime(_url, httpMethod.ToString());
                        using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                        {
                            response = ExtractResponse(httpResponse);
                        }
                        // Only the success path sets OK. On an ignored error, IgnoreException has
                        // already stored the real status.
                        httpResult.HttpStatusCode=HttpStatusCode.OK;
                    }
                    catch (Exception wsException)
                    {
                        WebException webException = wsException as WebException;

                        // Timeouts skip IgnoreException so that they always end in the timeout
                        // exception below, even when a response object is attached. For other web
                        // errors, a true result returns the error body as if the call had
                        // succeeded, and the finally block still runs.
                        if (webException != null && webException.Status != WebExceptionStatus.Timeout)
                        {
                            //if the ignorException return true the exception was ignored and the result is 
                            //return in the response parameter
                            if (IgnoreException(content, webException, httpResult, out response))
                                return response;
                        }
                        // httpRequest is null when GetHttpRequest itself failed; otherwise the
                        // pending request is aborted before logging.
                        if (httpRequest != null)
                            httpRequest.Abort();

                        // Logs the body that IgnoreException read, if it read one (for example a
                        // 200 reply carried by the exception); otherwise logs "ERROR: " followed
                        // by the URL.
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(response == string.Empty ? "ERROR: " + _url : response);

                        // A timeout is recognised either on the exception itself or on a
                        // WebException that is its direct InnerException. The exact type
                        // comparison means a subclass of WebException in the inner position does
                        // not count.
                        if (webException != null && webException.Status == WebExceptionStatus.Timeout
                            ||
                            (wsException.InnerException != null &&
                             wsException.InnerException.GetType() == typeof(WebException) &&
                             ((WebException)wsException.InnerException).Status == WebExceptionStatus.Timeout))
                        {
                            throw new CValidationException(BaseApplicationException.ENumberError.INTEROP_WS_TIMEOUT,
                                Prirenor.UtilCommon.CResources.GetResourceString("CWebService_WebServiceInvocationTimedOut", "The operation has timed out"), false);
                        }
                        // Every other failure, including failures while building the request or
                        // reading the reply, reaches the caller.
                        throw wsException;
                    }
                    finally
                    {
                        // Runs on every outcome, including the ignored-error return, so a call
                        // over the threshold is traced even when it failed.
                        InterfaceErrorLogger.SetEndTime(thresholdtime);
                    }
                }
                // Empty when the URL was null or empty.
                return response;
            }
        }


        /// <summary>
        /// Reads the whole body as text. StreamReader detects the encoding, using UTF-8 unless a
        /// byte order mark says otherwise. The stream is closed here, and InvokeWS's using block
        /// disposes the response on the success path.
        /// </summary>
        private string ExtractResponse(HttpWebResponse httpWebResponse)
        {
            Stream responseStream = httpWebResponse.GetResponseStream();

            StreamReader streamReader = new StreamReader(responseStream);

            string response = streamReader.ReadToEnd();

            responseStream.Close();

            streamReader.Close();

            return response;
        }

        /// <summary>
        /// if the request return a error status was evaluate if maybe the exception was raised because the destination
        /// systems can't receive the data
        /// </summary>
        /// <param name="content"></param>
        /// <param name="webException"></param>
        /// <returns></returns>
        private bool IgnoreException(string content, WebException webException, HttpResult httpResult, out string response)
        {
            // Starts empty so that, with no HTTP reply (for example a connection failure), the
            // caller's log message falls back to the URL.
            response = string.Empty;
            var httpWebresponse = webException.Response as HttpWebResponse;
            if (httpWebresponse != null)
            {
                response = ExtractResponse(httpWebresponse);
                // Any non-200 status, such as 404 or 500, is reported through httpResult and not
                // thrown. A WebException that carries a 200 reply returns false and is handled as
                // a failure.
                if (httpWebresponse.StatusCode != HttpStatusCode.OK)
                {
                    httpResult.HttpStatusCode = httpWebresponse.StatusCode;
                    // Appends ". " and the reply body to the original message, and keeps the
                    // original inner exception, status and response.
                    httpResult.WebException = new WebException(webException.Message + ". " +response, webException.InnerException, webException.Status, webException.Response);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every header and property is set before AddContentToRequestBody opens the request
        /// stream, because HttpWebRequest rejects header changes after that point.
        /// </summary>
        private HttpWebRequest GetHttpRequest(Prirenor.BusinessEntities.Systems.HttpMethod httpMethod, string content, int timeout)
        {
            var httpRequest = (HttpWebRequest)WebRequest.Create(_url);
            // The enum member's name becomes the HTTP verb, for example POST.
            httpRequest.Method = httpMethod.ToString();
            httpRequest.Timeout = timeout;
            httpRequest.Proxy = ServiceLocator.GlobalLazyComponentForLegacyCode<IProxyUtil>.Service.GetWebProxy();

            httpRequest.ContentType = GetContentType();

            if (_credentials != null)
            	httpRequest.Credentials = _credentials;

            if (_RESTMessageSecurity != null)
            {
                switch (_RESTMessageSecurity.Type)
                {
                    case "BasicHttpAuthentication":
                    {
                        //Basic authentication
                        string authInfo = string.Format("{0}:{1}", _RESTMessageSecurity.UserName, _RESTMessageSecurity.Password);
                        // Example: user "a" and password "b" give "a:b", which encodes to "YTpi"
                        // and is sent as "Basic YTpi".
                        string base64Auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
                        httpRequest.Headers.Add("Authorization", "Basic " + base64Auth);
                    }
                    break;
                }
            }
            // Each request closes its connection after the reply instead of keeping it for reuse.
            httpRequest.KeepAlive = false;

            // Only PUT and POST with non-null content send a body; other verbs never do.
            if ((httpMethod == Prirenor.BusinessEntities.Systems.HttpMethod.PUT || httpMethod == Prirenor.BusinessEntities.Systems.HttpMethod.POST) && content != null)
            {
                AddContentToRequestBody(content, httpRequest);
            }

            return httpRequest;
        }

        private void AddContentToRequestBody(string content, HttpWebRequest httpRequest)
        {
            // ContentLength is the UTF-8 byte count, not the character count: "é" is one character
            // but two bytes.
            var arrayContent = Encoding.UTF8.GetBytes(content);
            httpRequest.ContentLength = arrayContent.Length;

            // Opening the stream starts the connection, so network errors can arise here, inside
            // GetHttpRequest.
            Stream requestStream = httpRequest.GetRequestStream();

            requestStream.Write(arrayContent, 0, arrayContent.Length);
            requestStream.Close();

        }

        private string GetContentType()
        {
            //if it's defined the user content type it will be used
            if (!string.IsNullOrEmpty(_userContentType))
            {
                return _userContentType;
            }

            // Any ContentType other than JSON maps to text/xml.
            return _contentType == Prirenor.BusinessEntities.Systems.ContentType.JSON ? "application/json" : "text/xml";

        }
    }
}
