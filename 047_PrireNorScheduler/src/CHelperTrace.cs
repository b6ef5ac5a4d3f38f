/*
 * Sends scheduler messages to the scheduler tracer, writing info and error messages and opening
 * trace blocks only when that level is enabled on the tracer.
 */
using Prirenor.Trace;

namespace PrireNor.Scheduler
{
  public static class CHelperTrace
  {
    /// <summary>
    /// Looked up through TraceManager on every access rather than held in a field.
    /// </summary>
    private static Tracer oTraceSheduler => TraceManager.GetTrace(PrireNorTraces.Scheduler);

    public static void LogSchedulerInfo(string sLog)
    {
      if (oTraceSheduler.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
      {
        oTraceSheduler.TraceInformation(sLog);
      }
    }

    public static void LogSchedulerError(string sLog)
    {
      if (oTraceSheduler.IsLevelEnabled(System.Diagnostics.TraceLevel.Error))
      {
        oTraceSheduler.TraceError(sLog);
      }
    }

    #region RuleMethods

    public static void setBegin(string sMessage)
    {
      if (oTraceSheduler.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
      {
        oTraceSheduler.Begin(sMessage);
      }
    }

    public static void setBegin(string sMessage, int indentLevel)
    {
      if (oTraceSheduler.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
      {
        oTraceSheduler.Begin(sMessage, indentLevel);
      }
    }

    /// <summary>
    /// Calls End whatever the trace level, whereas both setBegin overloads only begin a block when
    /// Info is enabled.
    /// </summary>
    public static void setEnd()
    {
      oTraceSheduler.End();
    }
    
    #endregion
  }
}
