/*
 * Declares the P/Invoke entry points of one native bridge library, grouped by the handle they act
 * on. CreateJVM yields a VM handle, and CreateModel and ExperimentManager_Create take that handle
 * to yield model and experiment-manager handles. Model_CreateLogger and
 * ExperimentManager_CreateModel derive further handles from those, so calls must follow that
 * chain. Most entries use PreserveSig = false: the native function returns an HRESULT, and the
 * marshaler throws an exception when it reports failure. The three entries without it return their
 * value directly, so failures are not reported that way. Callback registrations pass managed
 * delegates as raw function pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace Bradetec.LSIM.Link
{
    static class NativeMethods64
    {
        /// <summary>
        /// The library is resolved by the usual unmanaged search on the first call to any member,
        /// so a missing or wrong-bitness DLL surfaces there as DllNotFoundException or
        /// BadImageFormatException rather than at startup.
        /// </summary>
        const String DLL_FILE = "Bradetec.LSIM.Bridge64.dll";

        #region Model

        /// <summary>
        /// ExactSpelling means the entry name must match exactly, with no A/W suffix probing.
        /// classPath goes out as UTF-16, and if the HRESULT reports failure an exception is thrown,
        /// so ppVm is only meaningful on a normal return.
        /// </summary>
        [DllImport(DLL_FILE, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
        internal extern static void CreateJVM(String classPath, out IntPtr ppVm);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void TerminateJVM(IntPtr pVm);

        /// <summary>
        /// Needs the VM handle from CreateJVM; the handle written to ppModel is the pModel argument
        /// for the model functions that follow and is released with DeleteModel.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void CreateModel(IntPtr pVm, out IntPtr ppModel);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void DeleteModel(IntPtr pModel);

        /// <summary>
        /// CharSet.Unicode marshals filename as a UTF-16 string; the same holds for SaveModel and
        /// SaveResults.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void LoadModel(IntPtr pModel, string filename);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void SaveModel(IntPtr pModel, string filename);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void Model_Stop(IntPtr pModel);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void Model_Resume(IntPtr pModel);

        /// <summary>
        /// Boolean marshals by default as a 4-byte Win32 BOOL, so the native parameter must be 32
        /// bits wide, not a 1-byte bool.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void RunModel(IntPtr pModel, double time, Boolean isModellingUnits);

        /// <summary>
        /// The native function writes the time through the pointer and returns an HRESULT; the
        /// marshaler hides that HRESULT and throws on failure.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void GetCurrentModelTime(IntPtr pModel, out double time);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void SaveResults(IntPtr pModel, string filename);

        /// <summary>
        /// Without PreserveSig = false, the native return value itself becomes the Boolean (read as
        /// a 4-byte BOOL), and a native failure is not turned into an exception.
        /// </summary>
        [DllImport(DLL_FILE, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static Boolean IsTraceEnabled(IntPtr handle);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void SetTraceEnabled(IntPtr handle, Boolean value);

        /// <summary>
        /// The marshaler builds a native thunk for the delegate that stays valid only while the
        /// delegate object is reachable. The caller must keep a reference until
        /// UnsubscribeTokenMovement, or native code may call into a collected delegate.
        /// UnsubscribeTokenMovement takes only the handle.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void SubscribeTokenMovement(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] TokenMovementEventHandler callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void UnsubscribeTokenMovement(IntPtr handle);

        /// <summary>
        /// The logger handle written here is the handle argument for the Logger_ functions and is
        /// released with Logger_Delete.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Model_CreateLogger(IntPtr handle, out IntPtr loggerHandle);

        /// <summary>
        /// Same delegate-lifetime rule as SubscribeTokenMovement, held until
        /// Model_UnsubscribeStatisticsChanged.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Model_SubscribeStatisticsChanged(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] StatisticsChangedEventHandler callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Model_UnsubscribeStatisticsChanged(IntPtr handle);

        /// <summary>
        /// Same delegate-lifetime rule, held until Model_UnsubscribeTimeChanged.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Model_SubscribeTimeChanged(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] TimeChangedEventHandler callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Model_UnsubscribeTimeChanged(IntPtr handle);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Model_SetTimeChangedInterval(IntPtr handle, double interval);

        /// <summary>
        /// Because the return type is void, result stays an ordinary out parameter written by the
        /// native side. A failing HRESULT throws, while a false result comes back without an
        /// exception.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void Model_RunReplication1(IntPtr handle, string filename, string scenarioName, Int32 replicationNumber, out Boolean result);

        /// <summary>
        /// Same as Model_RunReplication1 but passes only the file name, without a scenario or
        /// replication number.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void Model_RunReplication2(IntPtr handle, string filename, out Boolean result);

        #endregion


        #region Logger

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Logger_Delete(IntPtr handle);

        /// <summary>
        /// The marshaler copies the returned UTF-16 string into a managed String and frees the
        /// native buffer with CoTaskMemFree, so the native side must allocate it with
        /// CoTaskMemAlloc.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void Logger_GetTraceLevel(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] out String value);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void Logger_SetTraceLevel(IntPtr handle, String value);

        /// <summary>
        /// The appender delegate must stay reachable until Logger_RemoveAppender, which takes only
        /// the handle.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Logger_AddAppender(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] LoggerAppenderProc callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void Logger_RemoveAppender(IntPtr handle);

        #endregion

        #region ExperimentManager

        /// <summary>
        /// Takes the VM handle from CreateJVM, like CreateModel; the handle written out is released
        /// with ExperimentManager_Delete.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void ExperimentManager_Create(IntPtr pVm, out IntPtr ppExperimentManager);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal extern static void ExperimentManager_Delete(IntPtr pExperimentManager);

        /// <summary>
        /// Run1, Run2 and Run3 differ only in arguments: the file alone, the file plus a scenario
        /// name, and those plus a replication number.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_Run1(IntPtr handle, String fileName);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_Run2(IntPtr handle, String fileName, String scenarioName);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_Run3(IntPtr handle, String fileName, String scenarioName, int replicationNumber);

        /// <summary>
        /// Each listener delegate here must stay reachable until the matching
        /// ExperimentManager_RemoveListener call, because native code holds only the thunk pointer.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_AddListenerScenarioStarted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerScenarioStartedProc callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_AddListenerScenarioCompleted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerScenarioCompletedProc callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_AddListenerReplicationStarted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerReplicationStartedProc callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_AddListenerReplicationCompleted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerReplicationCompletedProc callback);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_RemoveListenerScenarioStarted(IntPtr handle);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_RemoveListenerScenarioCompleted(IntPtr handle);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_RemoveListenerReplicationStarted(IntPtr handle);

        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_RemoveListenerReplicationCompleted(IntPtr handle);

        /// <summary>
        /// Writes a new handle to modelHandle for the given scenario name and replication number,
        /// using the experiment-manager handle rather than the VM handle.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void ExperimentManager_CreateModel(IntPtr handle, string scenarioName, Int32 replicationNumber, out IntPtr modelHandle);

        #endregion

        /// <summary>
        /// Returns its Boolean directly as a 4-byte BOOL, with no HRESULT check.
        /// </summary>
        [DllImport(DLL_FILE, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static Boolean HasPrivateRuntime();

        /// <summary>
        /// The returned UTF-16 string is copied and then freed with CoTaskMemFree, so the native
        /// side must allocate it with CoTaskMemAlloc. No HRESULT is checked here.
        /// </summary>
        [DllImport(DLL_FILE, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return : MarshalAs(UnmanagedType.LPWStr)]
        internal extern static String CommonAppDataRuntimeFolder();

        /// <summary>
        /// Takes a model handle and reports failure through the HRESULT like the other Model_
        /// functions.
        /// </summary>
        [DllImport(DLL_FILE, PreserveSig = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal extern static void Model_RefreshStatistics(IntPtr handle);

    }
}
