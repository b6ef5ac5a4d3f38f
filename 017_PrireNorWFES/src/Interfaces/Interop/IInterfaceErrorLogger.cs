using System;

namespace PrireNor.Web.Interfaces.Interop.Interfaces
{
    /// <summary>
    /// Records the failures of an interface call: InitTrace opens the record of one call (case or
    /// request id, task name, url, method), TraceError adds the error and EndTrace closes it.
    /// </summary>
    public interface IInterfaceErrorLogger
    {
        void InitTrace(int idCase, string taskName, string url, string method);

        void TraceError(Exception ex);

        void TraceError(string url, Exception ex);

        void EndTrace();
    }
}
