/*
 * Clears all traces only when key is "*" and prefix is "*" or "TRACEOPT"; any other pair does
 * nothing.
 */
using Prirenor.Trace;

namespace PrireNor.Cache
{
    public static class CacheTraceUtil
    {
        public static void CleanTraces(string command, string prefix, string key)
        {
            if (prefix=="*" || prefix=="TRACEOPT")
			{
				if (key == "*")
				{     
					TraceManager.CleanTraces();
				}
			}		   		
        }
    }
}
