/*
 * Produces a self-submitting HTML page for the HTTP-POST binding. Set Action, the matching Request
 * or Response and, optionally, RelayState before calling CreatePage. CreatePage reads those
 * together with the endpoint URL given to the constructor.
 */
using System;
using System.Text;
using System.Web;
using PrireNor.Saml2.Configuration;

namespace PrireNor.Saml2.Bindings
{
    /// <summary>
    /// Builds the page of the HTTP-POST binding: a form to the endpoint, holding the base64
    /// message and the RelayState, that the browser posts on load.
    /// </summary>
    public class HttpPostBindingBuilder
    {
        private readonly IDPEndPointElement _endpoint;

        public HttpPostBindingBuilder(IDPEndPointElement endpoint)
        {
            _endpoint = endpoint;
            // Action defaults to sending Request.
            Action = SAMLAction.SAMLRequest;
        }

        /// <summary>
        /// SAMLRequest sends Request, SAMLResponse sends Response.
        /// </summary>
        public SAMLAction Action { get; set; }

        public string Request { get; set; }

        public string Response { get; set; }

        public string RelayState { get; set; }

        public string CreatePage()
        {
            // Only the message matching Action is sent. A null message makes GetBytes throw
            // ArgumentNullException.
            string message = Action == SAMLAction.SAMLResponse ? Response : Request;

            StringBuilder page = new StringBuilder();
            page.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>SAML 2.0</title></head>");
            page.Append("<body onload=\"document.forms[0].submit()\">");
            page.Append("<form method=\"post\" action=\"").Append(HttpUtility.HtmlAttributeEncode(_endpoint.Url)).Append("\">");
            // The field name is Action's member name. The base64 alphabet needs no HTML escaping,
            // while the URL and RelayState are attribute-encoded.
            page.Append("<input type=\"hidden\" name=\"").Append(Action).Append("\" value=\"").Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(message))).Append("\" />");
            // An empty RelayState adds no field at all.
            if (!string.IsNullOrEmpty(RelayState))
            {
                page.Append("<input type=\"hidden\" name=\"RelayState\" value=\"").Append(HttpUtility.HtmlAttributeEncode(RelayState)).Append("\" />");
            }
            // This lets a browser without script submit the form by hand.
            page.Append("<noscript><input type=\"submit\" value=\"Continue\" /></noscript>");
            page.Append("</form></body></html>");
            return page.ToString();
        }
    }
}
