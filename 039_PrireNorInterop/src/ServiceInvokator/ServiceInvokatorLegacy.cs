/*
 * Runs a web service call through the older CWebService.invokeWS2 path. It passes the context's
 * URL, credentials, headers and timeouts, and copies the output headers back to the context. It
 * times the call under MethodName, whereas ServiceInvokator uses RestMethod.
 */
using System.Collections.Generic;
using System.Web;
using Prirenor.Diagnostics.Collector;
using Prirenor.Settings;

namespace PrireNor.Interop.ServiceInvokator
{
    public class ServiceInvokatorLegacy : IServiceInvokator
    {
        public List<object> Invoke(ServiceInvokatorContext context)
        {
            using (var dc = new ExternalTime("Service").Define("ServiceMethodName", context.MethodName))
            {
                var outputHeaderValues = context.OutputHeaderValues;
                List<object> result = CWebService.invokeWS2(
                        context.Url,
                        context.MethodName,
                        context.RequestValues,
                        context.UserName,
                        context.Password,
                        context.Domain,
                        context.RequestHeaderValues,
                        context.TimeOut,
                        context.ThresholdTime,
                        out outputHeaderValues,
                        context.EndpointUrl);

                context.OutputHeaderValues = outputHeaderValues;
                return result;
            }
        }
    }
}
