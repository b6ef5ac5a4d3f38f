/*
 * Sends HTTP requests for the catalog client and turns every outcome into a ResponseObject instead
 * of an exception. ExecuteRequest runs Execute once. On a 401 for a request that carries an
 * Authorization header, it asks an unauthorized-exception handler whether to retry; the handler is
 * chosen by the settings manager's client type. The handler gets the request parameters by ref and
 * may change them before the single retry. Execute builds an HttpWebRequest with JSON defaults,
 * writes any body as UTF-8, and maps failures to status codes. GetRequestResponse reads each body
 * as text. WebRequestUtilServiceLocator derives from
 * GlobalLazyComponentForLegacyCode<IWebRequestUtil> and adds no members.
 */
namespace Prirenor.Catalog.Client.CatalogQL
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;

    using Prirenor.Catalog.Entities;
    using Prirenor.Catalog.Exceptions;
    using Prirenor.Catalog.Interfaces;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Define a request util
    /// </summary>

    public class WebRequestUtilServiceLocator : GlobalLazyComponentForLegacyCode<IWebRequestUtil>
    {
    }


    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class WebRequestUtil : IWebRequestUtil
    {
        private readonly ICatalogQLSettingsManager _catalogQLSettingsManager;

        public WebRequestUtil(ICatalogQLSettingsManager catalogQLSettingsManager)
        {
            this._catalogQLSettingsManager = catalogQLSettingsManager;
        }

        /// <summary>
        /// Executes a web request method
        /// </summary>
        public ResponseObject ExecuteRequest(RequestParameters requestParameters)
        {
            ResponseObject response = this.Execute(requestParameters);

            // Headers must be non-null here. Requests without an Authorization header return their
            // 401 as is, with no handler involved.
            if (response.StatusCode == HttpStatusCode.Unauthorized && requestParameters.Headers.ContainsKey("Authorization"))
            {
                bool retry = false;
                if (_catalogQLSettingsManager.CatalogClientType == CatalogClientType.Studio)
                {
                    // Studio clients use the wrapper service, every other client type the handler
                    // service. Both resolve through GlobalLazyComponentForLegacyCode at call time.
                    retry = GlobalLazyComponentForLegacyCode<ICatalogQLRestProxyExceptionWrapper>.Service.HandleUnauthorizedException(ref requestParameters);
                }
                else
                {
                    retry = GlobalLazyComponentForLegacyCode<ICatalogQLRestProxyExceptionHandler>.Service.HandleUnauthorizedException(ref requestParameters);
                }

                if (retry)
                {
                    // There is exactly one retry, and its response is returned even if it is
                    // another 401.
                    return this.Execute(requestParameters);
                }
            }

            return response;
        }

        private ResponseObject Execute(RequestParameters requestParameters)
        {
            ResponseObject response = null;

            try
            {
                WebRequest webCon = WebRequest.Create(requestParameters.URL);
                webCon.Method = requestParameters.RequestMethod.ToString();

                // An empty body still declares zero length. The body step below overwrites this
                // with the UTF-8 byte count when there is request data.
                if (requestParameters.RequestMethod == RequestMethod.GET ||
                    requestParameters.RequestMethod == RequestMethod.POST ||
                    requestParameters.RequestMethod == RequestMethod.PUT)
                {
                    webCon.ContentLength = 0;
                }

                var httpWebConnection = webCon as HttpWebRequest;
                httpWebConnection.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                if (httpWebConnection != null)
                {
                    httpWebConnection.KeepAlive = false;
                    // Accept and ContentType both fall back to application/json when the caller
                    // leaves them null or empty.
                    httpWebConnection.Accept = String.IsNullOrEmpty(requestParameters.Accept) ? "application/json" : requestParameters.Accept;
                    httpWebConnection.ContentType = String.IsNullOrEmpty(requestParameters.ContentType) ? "application/json" : requestParameters.ContentType;

                    if (requestParameters.Headers.Count > 0)
                    {
                        if (httpWebConnection.Headers == null)
                        {
                            httpWebConnection.Headers = new WebHeaderCollection();
                        }

                        // Add appends, so a header name given again produces a combined value
                        // rather than replacing the earlier one.
                        foreach (var header in requestParameters.Headers)
                        {
                            httpWebConnection.Headers.Add(header.Key, header.Value);
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(requestParameters.RequestData))
                    {
                        // Add Details To Be Sent To The Api
                        byte[] postBytes = Encoding.UTF8.GetBytes(requestParameters.RequestData);
                        // Length is counted in UTF-8 bytes, not characters: "é" is one character
                        // but two bytes, so ContentLength is 2.
                        httpWebConnection.ContentLength = postBytes.Length;

                        using (Stream reqStream = httpWebConnection.GetRequestStream())
                        {
                            reqStream.Write(postBytes, 0, postBytes.Length);
                            reqStream.Close();
                        }
                    }

                    // Any non-2xx status makes GetResponse throw WebException, so this block only
                    // sees successful responses.
                    using (WebResponse webResponse = httpWebConnection.GetResponse())
                    {
                        var httpResponse = webResponse as HttpWebResponse;
                        if (httpResponse != null)
                        {
                            response = new ResponseObject();
                            response.StatusCode = httpResponse.StatusCode;
                            response.Response = GetRequestResponse(httpResponse);
                        }
                    }
                }
            }
            catch (WebException exc)
            {
                // Protocol errors carry the server's real status code and body, so callers see,
                // for example, the 401 that ExecuteRequest checks for.
                if (exc.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse httpWebResponse = exc.Response as HttpWebResponse;
                    string responseErrorText = new StreamReader(exc.Response.GetResponseStream()).ReadToEnd();
                    if (httpWebResponse != null)
                    {
                        response = new ResponseObject();
                        response.StatusCode = httpWebResponse.StatusCode;
                        response.ErrorDescription = exc.Message;
                        response.Response = responseErrorText;
                    }
                }
                else if (exc.Status == WebExceptionStatus.ConnectFailure)
                {
                    // A failed connection is reported as NotFound, with the exception message as
                    // the description.
                    response = new ResponseObject();
                    response.StatusCode = HttpStatusCode.NotFound;
                    response.ErrorDescription = exc.Message;
                }
                else
                {
                    // Timeouts, name resolution failures and other transport errors are reported
                    // as BadRequest.
                    response = new ResponseObject();
                    response.StatusCode = HttpStatusCode.BadRequest;
                    response.ErrorDescription = exc.Message;
                }
            }
            catch (Exception exc)
            {
                // Any non-web exception, such as a malformed URL rejected by WebRequest.Create, is
                // also reported as BadRequest.
                response = new ResponseObject();
                response.StatusCode = HttpStatusCode.BadRequest;
                response.ErrorDescription = exc.Message;
            }

            return response;
        }

        /// <summary>
        /// Reads the whole body with StreamReader's default encoding handling. A null stream yields
        /// an empty string.
        /// </summary>
        private string GetRequestResponse(WebResponse httpResponse)
        {
            string responseText = string.Empty;

            using (Stream webStream = httpResponse.GetResponseStream())
            {
                if (webStream != null)
                {
                    using (StreamReader streamReader = new StreamReader(webStream))
                    {
                        responseText = streamReader.ReadToEnd();
                        webStream.Close();
                        streamReader.Close();
                    }
                }
            }

            return responseText;
        }
    }
}
