/*
 * Picks the web-service client for an interface. A single factory instance is created on the first
 * call to GetWebServiceFactory and reused afterwards. It returns a RESTService for REST and a
 * SOAPService for any other type, and both receive the same model, URL, method and credentials.
 */
using PrireNor.WFES.Interfaces.WebServicesTypes;
using Prirenor.BusinessEntities.Systems;
using System.Net;
using PrireNor.WFES.Interfaces.Model;

namespace PrireNor.WFES.Interfaces
{
    public class WebServiceFactory
    {
        private static WebServiceFactory reference = null;

        private WebServiceFactory()
        {

        }


        public static WebServiceFactory GetWebServiceFactory()
        {
            if (reference == null)
            {
                reference = new WebServiceFactory();
            }
            return reference;
        }

        public IWebService GetWebServiceInstance(WebServiceDataModel model, WebServiceType wsType,string url, string method, NetworkCredential credentials)
        {
            if (wsType == WebServiceType.REST)
            {
                return new RESTService(model, url, method, wsType, credentials);
            }
            else
            {
                return new SOAPService(model, url, method, wsType, credentials); ;
            }
        }
    }
}
