/*
 * After each request is received, reads the charset from the request's Content-Type through
 * SOAOperationUtils. When one is found, the encoding is stored in the global cache. Nothing is
 * done before the reply.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Text;
using PrireNor.Cache;
using PrireNor.Web.Services.Util;


namespace PrireNor.Web.Services.WCF.Interceptors
{
	public class OperationContextInterceptor : IDispatchMessageInspector
	{
        public object AfterReceiveRequest(
            ref Message request,
            IClientChannel channel,
            InstanceContext instanceContext)
        {
            Encoding enco = SOAOperationUtils.GetEncodingFromOperationContext(OperationContext.Current);
            
            if (enco != null)
            {
                // The key includes the managed thread id, for example "WSEncoding_12" for thread
                // 12.
                string cacheKey = "WSEncoding_" + Thread.CurrentThread.ManagedThreadId;
                CCacheManager.GlobalCache.Add("APPLICDATA", cacheKey, enco);
            }    
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }
	}
}
