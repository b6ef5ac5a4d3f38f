using System;

namespace Vision.Trace.DA
{
    /// <summary>
    /// Implementations are chosen by application context: a file source for desktop contexts and a
    /// database source for Web and Scheduler. TraceManager only calls CreateTrace, GetTrace(),
    /// GetTraceRowType and ModifyTrace.
    /// </summary>
    internal interface ITraceSourceManager : IDisposable
    {
        /// <summary>
        /// Create TraceSource Object
        /// </summary>
        /// <param name="oTrace"></param>
        /// <returns></returns>
        TraceVO CreateTrace(TraceVO oTrace);

        /// <summary>
        /// Verify exists Trace Source
        /// </summary>
        /// <returns></returns>
        bool ExistsTrace();

        /// <summary>
        /// Return a trace by identifier
        /// </summary>
        /// <param name="iTraceId"></param>
        /// <returns></returns>
        TraceVO GetTrace(int iTraceId);

        /// <summary>
        /// Return a complete Trace Source
        /// </summary>
        /// <returns></returns>
        TraceVO GetTrace();

        /// <summary>
        /// Return a sigle Trace Source
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        TraceSettingsObject GetTraceRowType(string sName);
        
        /// <summary>
        /// Actualizar la configuración de la traza
        /// </summary>
        /// <param name="iIdTrace"></param>
        /// <param name="oTrace"></param>
        /// <returns></returns>
        TraceVO ModifyTrace(int iIdTrace, TraceVO oTrace);

        /// <summary>
        /// Remove a Trace Source
        /// </summary>
        /// <param name="iTraceId"></param>
        void RemoveTrace(int iTraceId);
    }
}
