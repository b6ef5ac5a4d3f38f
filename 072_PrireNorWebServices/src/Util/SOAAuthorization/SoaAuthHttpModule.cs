namespace PrireNor.Web.Services.Util.SOAAuthorization
{
    using Prirenor.Injection.ServiceLocator;
    using Prirenor.Settings;
    using Prirenor.UtilCommon.Logger.EventLogCore;

    using PrireNor.Defs;

    using System;
    using System.Text;
    using System.Web;
    using System.Xml;

    /// <summary>
    /// Http module to handle the SOA Services authorization 
    /// </summary>
    internal class SoaAuthHttpModule : IHttpModule
    {
        
        private const string error_message = "Please see the log for more details";


        #region IHttpModule Members

        /// <summary>
        /// Disposes the HttpApplication instance
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Initialize the modules and registers for application events
        /// </summary>
        /// <param name="context">The HttpApplication instance</param>
        public void Init(HttpApplication context)
        {
            context.BeginRequest += new EventHandler(Application_BeginRequest);
            context.EndRequest += new EventHandler(Application_EndRequest);
        }

        /// <summary>
        /// Even handler called on every Begin request
        /// </summary>
        /// <param name="source">HttpApplication instance</param>
        /// <param name="e">Event parameters</param>
        private void Application_BeginRequest(Object source, EventArgs e)
        {
            HttpContext context = ((HttpApplication)source).Context;
            // Only .asmx calls are checked, and only when legacy services are enabled and the
            // request is neither a WSDL request (a POST runs its method whatever ?wsdl says, so it is
            // checked) nor a bare documentation page.
            if (context.Request.CurrentExecutionFilePathExtension.Contains(".asmx") && IsLegacyServiceEnabled() && IsValidateUrl(context))
            {
                VerifyIfUserIsAuthorized(context);
            }

        }


        /// <summary>
        /// Check if the user is authorized to use the given service
        /// </summary>
        /// <param name="context">The HttpContext</param>
        private void VerifyIfUserIsAuthorized(HttpContext context)
        {
            try
            {
                string action = GetAction(context);
                string nameService = GetNameService(context);

                //if the service is not present in the database, then it is not configured for authorization, so we don't need to validate the user
                if (GlobalLazyComponentForLegacyCode<ISoaAuthorizationManager>.Service.ConfigurationExists(nameService, action))
                {
                    string userCredentials = GetCredentialAuthentication(context);

                    ICredential credential = GlobalLazyComponentForLegacyCode<ISoaAuthenticationManager>.Service.GetUserCredentialsFromHeader(userCredentials);

                    if (credential != null)
                    {
                        GlobalLazyComponentForLegacyCode<ISoaAuthorizationManager>.Service.ValidateServiceAuthorization(credential, nameService, action);
                    }
                    else
                    {
                        throw new AuthorizationException(401, "Can't authenticate the user");
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is caught here and turned into an XML error response, so the
                // service itself never runs.
                SetExceptionMessageOnResponse(context, ex);
            }
        }

        /// <summary>
        /// Sets the error message wrapped by xml tags and sets the http response code based on the exception
        /// </summary>
        /// <param name="context">the http context</param>
        /// <param name="ex">the http exception</param>
        private void SetExceptionMessageOnResponse(HttpContext context, Exception ex)
        {
            SetStatusCodeOnResponse(context, ex);
            context.Response.ContentType = "text/xml";
            context.Response.Write(ReturnExceptionOnXmlResponse(ex).OuterXml);
            // Response.End stops the pipeline, which keeps an unauthorized request from reaching
            // the web method.
            context.Response.End();
        }

        /// <summary>
        /// Sets the http response code based on the exception
        /// 401/403 = the code the AuthorizationException carries (no credentials / Forbidden Request)
        /// 501 = Not Found
        /// 401 = User not found or insufficient credentials
        /// </summary>
        /// <param name="context">The http content</param>
        /// <param name="ex">The exception</param>
        private void SetStatusCodeOnResponse(HttpContext context, Exception ex)
        {
            // Any exception that matches none of these types leaves the current status code in
            // place.
            if (ex is FormatException)
            {
                context.Response.StatusCode = 501; //NOT FOUND
            }
            else if (ex is UserNotFoundException)
            {
                context.Response.StatusCode = 401;
            }
            else if (ex is AuthorizationException)
            {
                context.Response.StatusCode = ((AuthorizationException)ex).GetHttpCode();
            }           
        }

        /// <summary>
        /// Encapsulates the Exception error message on a XML Element
        /// </summary>
        /// <param name="ex">The exception</param>
        /// <returns>The Xml Element containing the errormessage</returns>
        private XmlDocument ReturnExceptionOnXmlResponse(Exception ex)
        {
            XmlDocument xdoc = new XmlDocument();

            XmlElement errorMessage = xdoc.CreateElement("ErrorMessage");
            
            // The full message goes only to the event log; the client sees only the generic text.
            GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(ex.Message);
            
            errorMessage.InnerText = error_message;

            XmlElement prirenorWSResponse = xdoc.CreateElement("PrireNorWSResponse");
            prirenorWSResponse.AppendChild(errorMessage);

            xdoc.AppendChild(prirenorWSResponse);
            return xdoc;
        }

        /// <summary>
        /// Get the decoded content of the base64 soa authorization header
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private string GetCredentialAuthentication(HttpContext context)
        {
            try
            {
                // A missing header makes FromBase64String throw, and that is reported as a 401
                // like malformed Base64.
                return Encoding.UTF8.GetString(Convert.FromBase64String(context.Request.Headers["SOA-Authentication"]));
            }
            catch (Exception)
            {
                throw new AuthorizationException(401, "Can't authenticate the user");
            }
        }

        /// <summary>
        /// Return the SOAP action from the request.
        /// This method is used because of some .NET quirks
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private string GetActionFromContext(HttpContext context)
        {
            try
            {
                string action = context.Request.Headers["SOAPAction"];
                if (action == null)
                {
                    // When the SOAPAction header is missing, the action is taken from the action=
                    // parameter of the Content-Type header.
                    int index = context.Request.Headers["Content-Type"]?.IndexOf("action=") ?? -1;

                    if (index > -1)
                    {
                        action = context.Request.Headers["Content-Type"].Substring(index + 7);
                    }
                }

                // The action is the fourth '/' segment, with its quotes removed, so a value with
                // fewer segments throws and becomes a FormatException.
                return action?.Split('/')[3].ToString().Replace("\"", "").Replace("/", "");
            }
            catch (Exception)
            {
                throw new FormatException();
            }
        }

        /// <summary>
        /// returns the request type for a http soap call ex: ../service/fetchphases.asmx -> returns fetchphases          
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private string GetAction(HttpContext context)
        {
            string rawUrl = context.Request.RawUrl.ToLower();

            string action;
            // The action comes from the ?op= query value first (not on a POST, which runs the method
            // its path or SOAP headers name, whatever op says), then from the path after "asmx/"
            // on POST requests, and finally from the SOAP headers.
            if (rawUrl.Contains("?op=") && context.Request.HttpMethod != "POST")
            {
                action = rawUrl.Substring(rawUrl.LastIndexOf("?op=") + 4);
            }
            else if (rawUrl.Contains("asmx/") && context.Request.HttpMethod == "POST")
            {
                action = rawUrl.Substring(rawUrl.LastIndexOf("asmx/") + 5);
            }
            else
            {
                action = GetActionFromContext(context);
            }

            return action;
        }

        /// <summary>
        /// returns the service name for a http soap call ex: ../service/fetchphases.asmx -> returns fetchphases          
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private string GetNameService(HttpContext context)
        {
            string url = context.Request.RawUrl.ToLower();
            try
            {
                // Takes the last path segment before ".asmx"; for example
                // "/ws/fetchphases.asmx/run" gives "fetchphases".
                int index = url.LastIndexOf(".asmx");
                url = url.Substring(0, index);
                index = url.LastIndexOf("/");
                string fileName = url.Substring(index + 1);

                return fileName;
            }
            catch (Exception)
            {
                throw new FormatException();
            }
        }

        /// <summary>
        /// Checks if the legacy soap serveces are enabled by the key in web.config 
        /// </summary>
        /// <returns></returns>
        private bool IsLegacyServiceEnabled()
        {
            string legacyWsEnabled = CSettingsFactory.Settings["wsLegacyEnabled"];
            if (legacyWsEnabled != null)
            {
                // Only "1" or "true" in any letter case turns the check on; a missing key or any
                // other value leaves it off.
                if (legacyWsEnabled == "1" || legacyWsEnabled.ToLower() == "true")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the request is valid and should be processed by this http module.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private bool IsValidateUrl(HttpContext context)
        {            
            return !(context.Request.RawUrl.ToLower().Contains("?wsdl") && context.Request.HttpMethod != "POST") && !IsNotFoundAction(context);
        }

        /// <summary>
        /// Aux function to check if he user wants to see the legacy method doc.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private bool IsNotFoundAction(HttpContext context)
        {
            string url = context.Request.RawUrl.ToLower();
            int indexNotFoundAction = url.LastIndexOf("asmx") + 4;

            string action = null;
            try
            {
                action = GetActionFromContext(context);
            }
            catch (Exception)
            {
                //do nothing
            }

            // A request is a documentation page only when the URL ends exactly at "asmx" and no
            // SOAP action can be read.
            return indexNotFoundAction == url.Length && action == null;
        }

        /// <summary>
        /// Unused method at the moment
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_EndRequest(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
