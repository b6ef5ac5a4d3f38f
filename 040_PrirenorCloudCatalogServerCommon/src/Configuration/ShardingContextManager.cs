using System;
using System.Web;
using System.Threading;

namespace Prirenor.Cloud.Catalog.Server.Common.Configuration
{
    public class ShardingContextManager
    {
        public void SetShardLetKey(Guid workspaceId)
        {
            // Throws if called outside an HTTP request, because HttpContext.Current is then null.
            // Background threads rely on the named thread data slot read below.
            HttpContext.Current.Items["ShardLetKey"] = workspaceId;
        }

        /// <summary>
        /// The request context is checked before the thread slot, so inside a request a key stored
        /// there is always the one returned.
        /// </summary>
        public Guid GetShardLetKey()
        {
            //If an Http Request is being executed the shardletkeys are kept on the http context
            if (HttpContext.Current != null && HttpContext.Current.Items.Contains("ShardLetKey"))
            {
                return (Guid)HttpContext.Current.Items["ShardLetKey"];
            }
            //If a background process is being executed the shardletkeys are kept on the thread context
			if (Thread.GetData(Thread.GetNamedDataSlot("ShardLetKey")) != null)
			{
				// The slot is read a second time here, so the value returned is the one read now,
				// not the one checked above.
				return (Guid)Thread.GetData(Thread.GetNamedDataSlot("ShardLetKey"));
			}
            //If no shardletkey was found an exception is thrown
            throw new Exception("No shardlet key found neither in the http context nor in the thread context");
        }
    }
}
