using Prirenor.BusinessEntities.Systems;
using PrireNor.Interop;
using PrireNor.Interop.ServiceInvokator;

namespace PrireNor.WFES.Interfaces.DataServices
{
    /// <summary>
    /// The REST call 017 makes through the service invokator: 039's CRestService (the REST
    /// service the callers build as their RestServiceVO) does the call.
    /// </summary>
    public static class IntegrationServiceInvokatorExtensions
    {
        public static string InvokeRest(this IIntegrationServiceInvokator invokator, CRestService service, HttpMethod method, string content, int timeout, int thresholdTime, HttpResult httpResult)
        {
            return service.InvokeWS(method, content, timeout, thresholdTime, httpResult);
        }
    }
}
