using System;
using System.Runtime.InteropServices;

namespace Bradetec.LSIM.Link
{
    #region Callback delegates

    // The token movement, statistics changed and time changed callbacks are declared in
    // Delegates.cs, in the form Model's handlers take.

    // typedef void (LSIM_CALL *LSIM_LOGGER_APPENDER)(INT32 messageId,
    //                                        LPCWSTR level,
    //                                        LPCWSTR message,
    //                                        LPCWSTR elementName,
    //                                        LPCWSTR elementFriendlyName,
    //                                        LPCWSTR elementType,
    //                                        DOUBLE time);
    [UnmanagedFunctionPointer(CallingConvention.StdCall,
                              CharSet = CharSet.Unicode)]
    internal delegate void LoggerAppenderProc(Int32 messageId,
                                              [MarshalAs(UnmanagedType.LPWStr)] string level,
                                              [MarshalAs(UnmanagedType.LPWStr)] string message,
                                              [MarshalAs(UnmanagedType.LPWStr)] string elementName,
                                              [MarshalAs(UnmanagedType.LPWStr)] string friendlyName,
                                              [MarshalAs(UnmanagedType.LPWStr)] string elementType,
                                              double time);

    /// <summary>
    /// Delegate method for the logger delete callback
    /// </summary>
    /// 
    /// <param name="sender">The object raising the event.</param>
    /// <param name="ea">Contains the Logger instance being deleted.</param>
    internal delegate void LoggerDeleteHandler(object sender,
                                                    LoggerDeleteEventArgs ea);

    // typedef void (LSIM_CALL *LSIM_ExperimentManagerListener_ScenarioStarted)
    //             (LPCWSTR scenarioName);
    [UnmanagedFunctionPointer(CallingConvention.StdCall,
                              CharSet = CharSet.Unicode)]
    internal delegate void ExperimentManagerScenarioStartedProc(
                   [MarshalAs(UnmanagedType.LPWStr)] string scenarioName);

    // typedef void (LSIM_CALL *LSIM_ExperimentManagerListener_ScenarioCompleted)
    //             (LPCWSTR scenarioName);
    [UnmanagedFunctionPointer(CallingConvention.StdCall,
                              CharSet = CharSet.Unicode)]
    internal delegate void ExperimentManagerScenarioCompletedProc(
                   [MarshalAs(UnmanagedType.LPWStr)] string scenarioName);

    // typedef void (LSIM_CALL *LSIM_ExperimentManagerListener_ReplicationStarted)
    //             (LPCWSTR scenarioName, INT32 replicationNumber);
    [UnmanagedFunctionPointer(CallingConvention.StdCall,
                              CharSet = CharSet.Unicode)]
    internal delegate void ExperimentManagerReplicationStartedProc(
                   [MarshalAs(UnmanagedType.LPWStr)] string scenarioName,
                   Int32 replicationNumber);

    // typedef void (LSIM_CALL *LSIM_ExperimentManagerListener_ReplicationCompleted)
    //             (LPCWSTR scenarioName, INT32 replicationNumber);
    [UnmanagedFunctionPointer(CallingConvention.StdCall,
                              CharSet = CharSet.Unicode)]
    internal delegate void ExperimentManagerReplicationCompletedProc(
                   [MarshalAs(UnmanagedType.LPWStr)] string scenarioName,
                   Int32 replicationNumber);
    #endregion
}
