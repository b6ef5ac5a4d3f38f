using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using PrireNor.Cache;

namespace PrireNor.WFES.Util
{
    /// <summary>
    /// This class is a Singleton per WS operation we use the operation cache to store it
    /// </summary>
    public class WFESTracer
    {

        private const string WFESTRACERCACHEKEY = "WFESErrorTracer";

        private String m_caseInfo;

        /// <summary>
        /// Retrives a string with Process, case, and subprocess information
        /// </summary>
        public String CaseInfo
        {
            get { return m_caseInfo; }
            set { m_caseInfo = value; }
        }

        private bool IsSOA()
        {
            return EntityManager.CSOALogger.getSOALogger().FlagSOA == 1;
        }

        public void Add(string message)
        {
            m_messages.Add(message);
        }

        public void WriteToTrace()
        {
            var oTracer = Defs.StandAloneTraceManager.Instance.GetStandAloneTrace(WFESTRACERCACHEKEY);
            oTracer.Begin("ERROR LOG WFES TRACER");
            oTracer.WriteLine("CaseInfo:" + m_caseInfo);
            foreach (String m_message in m_messages)
            {
                oTracer.WriteLine(m_message);
            }
            oTracer.End();
        }

        /// <summary>
        /// Messages only accumulate; nothing here clears them, so WriteToTrace writes everything
        /// added since the instance was created.
        /// </summary>
        private List<String> m_messages = new List<string>();

        /// <summary>
        /// Gets the current tracer instance
        /// </summary>
        /// <returns>Tracer instance</returns>
        public static WFESTracer getCurrentTracer()
        {
            return getCurrentTracer(null);
        }

        public static WFESTracer getCurrentTracer(String caseInfo)
        {
            // Lookup and add are not atomic; two callers in the same operation could each create
            // an instance, and the last Add is the one kept.
            var cacheInstance = CCacheManager.OperationCache;
            var _tracer = (WFESTracer)cacheInstance.GetData("SLOG", WFESTRACERCACHEKEY);
            if (_tracer == null)
            {
                WFESTracer wfesTracer = new WFESTracer();
                cacheInstance.Add("SLOG", WFESTRACERCACHEKEY, wfesTracer);
                _tracer = wfesTracer;
            }
            //Update case info information from the case where the exception was thrown
            if (caseInfo != null)
                _tracer.CaseInfo = caseInfo;
            return _tracer;
        }

        public static void replaceCurrentTracer(WFESTracer tracer)
        {
            // Overwrites the cached instance for this operation; later getCurrentTracer calls
            // return the given tracer.
            CCacheManager.OperationCache.Add("SLOG", WFESTRACERCACHEKEY, tracer);
        }
    }
}
