/*
 * Declares the P/Invoke entry points through which managed code drives a native bridge library
 * that starts a JVM, builds, loads and runs models, attaches loggers and runs experiments. Handles
 * flow in a chain: CreateJVM yields the VM handle that CreateModel and ExperimentManager_Create
 * take, and those calls plus Model_CreateLogger and ExperimentManager_CreateModel yield the
 * handles the other Model_, Logger_ and ExperimentManager_ entries take. Each kind of handle has
 * its own delete or terminate entry. Most entries set PreserveSig to false, so the native function
 * returns an HRESULT and a failing code surfaces as a managed exception rather than a return
 * value.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Bradetec.LSIM.Link
{
    /// <summary>
    /// Every member here is an extern binding with no managed body, so the signature, the calling
    /// convention and the CharSet are the whole contract with the native exports and must match
    /// them exactly.
    /// </summary>
    internal static class NativeMethods32
	{
        #region DLL

        /// <summary>
        /// CharSet.Unicode passes classPath as a UTF-16 wide string. Because PreserveSig is false,
        /// the native export returns an HRESULT and the VM handle comes back only through ppVm.
        /// </summary>
        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "CreateJVM", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void CreateJVM(string classPath, out nint ppVm);

        /// <summary>
        /// pVm is the handle CreateJVM produced; models and experiment managers built from it take
        /// that handle as their root.
        /// </summary>
        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "TerminateJVM", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void TerminateJVM(nint pVm);
		
		/// <summary>
		/// The model handle written to ppModel is the first argument of every Model_ call, of
		/// LoadModel, SaveModel, RunModel and the trace and subscription entries, and of
		/// DeleteModel.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "CreateModel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void CreateModel(nint pVm, out nint ppModel);
		
		/// <summary>
		/// Releases the native model behind pModel, so any later call with that handle has no model
		/// to act on.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "DeleteModel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void DeleteModel(nint pModel);
		
		/// <summary>
		/// LoadModel and SaveModel take the file name as a UTF-16 string because of
		/// CharSet.Unicode.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "LoadModel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void LoadModel(nint pModel, string filename);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "SaveModel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void SaveModel(nint pModel, string filename);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_Stop", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void Model_Stop(nint pModel);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_Resume", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void Model_Resume(nint pModel);
		
		/// <summary>
		/// A managed bool is marshalled by default as a 4-byte Win32 BOOL, so isModellingUnits
		/// arrives as zero or nonzero.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "RunModel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void RunModel(nint pModel, double time, bool isModellingUnits);
		
		/// <summary>
		/// The time is written through the out double, since under PreserveSig false the native
		/// return value is the HRESULT.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "GetCurrentModelTime", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void GetCurrentModelTime(nint pModel, out double time);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "SaveResults", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void SaveResults(nint pModel, string filename);
		
		/// <summary>
		/// PreserveSig is left at its default of true here, so the native return value is the
		/// 4-byte BOOL itself and no HRESULT check or exception takes place.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "IsTraceEnabled", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		internal static extern bool IsTraceEnabled(nint handle);
		
		/// <summary>
		/// Same handle as the model entries; value is marshalled as a 4-byte BOOL.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "SetTraceEnabled", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void SetTraceEnabled(nint handle, bool value);
		
		/// <summary>
		/// The delegate is turned into a native function pointer that the bridge keeps after this
		/// call returns; that pointer stays valid only while the managed delegate is reachable, so
		/// callers keep a reference until UnsubscribeTokenMovement.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "SubscribeTokenMovement", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void SubscribeTokenMovement(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] TokenMovementEventHandler callback);
		
		/// <summary>
		/// Takes only the handle and names no callback, so it clears the subscription tied to this
		/// model handle.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "UnsubscribeTokenMovement", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void UnsubscribeTokenMovement(nint handle);
		
		/// <summary>
		/// The logger handle written here is the first argument of the Logger_ entries and is
		/// released with Logger_Delete.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_CreateLogger", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Model_CreateLogger(nint handle, out nint loggerHandle);
		
		/// <summary>
		/// As with token movement, the delegate must stay reachable from managed code until
		/// Model_UnsubscribeStatisticsChanged, since native code holds its function pointer.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_SubscribeStatisticsChanged", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Model_SubscribeStatisticsChanged(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] StatisticsChangedEventHandler callback);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_UnsubscribeStatisticsChanged", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Model_UnsubscribeStatisticsChanged(nint handle);
		
		/// <summary>
		/// The time-changed callback is also held natively as a function pointer and released by
		/// Model_UnsubscribeTimeChanged.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_SubscribeTimeChanged", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Model_SubscribeTimeChanged(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] TimeChangedEventHandler callback);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_UnsubscribeTimeChanged", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Model_UnsubscribeTimeChanged(nint handle);
		
		/// <summary>
		/// The interval is passed as a double to the bridge together with the time-changed
		/// subscription on the same model handle.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_SetTimeChangedInterval", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Model_SetTimeChangedInterval(nint handle, double interval);
		
		/// <summary>
		/// Strings go as UTF-16; the outcome comes back through the out bool, marshalled as a
		/// 4-byte BOOL, while a native error code is rethrown as an exception.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_RunReplication1", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void Model_RunReplication1(nint handle, string filename, string scenarioName, int replicationNumber, out bool result);
		
		/// <summary>
		/// Variant that takes only a file name; it reports its outcome through the same out bool.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_RunReplication2", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void Model_RunReplication2(nint handle, string filename, out bool result);
		
		/// <summary>
		/// Frees the logger created by Model_CreateLogger; the handle is not usable afterwards.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Logger_Delete", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Logger_Delete(nint handle);
		
		/// <summary>
		/// For an out string marked LPWStr the marshaler copies the native UTF-16 text and frees
		/// the native buffer with CoTaskMemFree, so the bridge has to allocate it with
		/// CoTaskMemAlloc.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Logger_GetTraceLevel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void Logger_GetTraceLevel(nint handle, [MarshalAs(UnmanagedType.LPWStr)] out string value);
		
		/// <summary>
		/// The trace level is passed in as a UTF-16 string.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Logger_SetTraceLevel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void Logger_SetTraceLevel(nint handle, string value);
		
		/// <summary>
		/// The appender delegate is stored natively as a function pointer and must stay reachable
		/// until Logger_RemoveAppender.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Logger_AddAppender", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Logger_AddAppender(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] LoggerAppenderProc callback);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Logger_RemoveAppender", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Logger_RemoveAppender(nint handle);
		
		/// <summary>
		/// Takes the VM handle from CreateJVM; the manager handle written here feeds every
		/// ExperimentManager_ entry and is released with ExperimentManager_Delete.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_Create", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void ExperimentManager_Create(nint pVm, out nint ppExperimentManager);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_Delete", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void ExperimentManager_Delete(nint pExperimentManager);
		
		/// <summary>
		/// Run1, Run2 and Run3 take the same file name and add, in turn, a scenario name and then a
		/// replication number; all strings are UTF-16.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_Run1", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void ExperimentManager_Run1(nint handle, string fileName);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_Run2", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void ExperimentManager_Run2(nint handle, string fileName, string scenarioName);
		
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_Run3", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void ExperimentManager_Run3(nint handle, string fileName, string scenarioName, int replicationNumber);

        /// <summary>
        /// Each of the four AddListener entries hands the bridge a function pointer built from the
        /// delegate, which has to stay reachable until the matching RemoveListener entry runs.
        /// </summary>
        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_AddListenerScenarioStarted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_AddListenerScenarioStarted(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerScenarioStartedProc callback);

        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_AddListenerScenarioCompleted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_AddListenerScenarioCompleted(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerScenarioCompletedProc callback);

        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_AddListenerReplicationStarted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_AddListenerReplicationStarted(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerReplicationStartedProc callback);

        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_AddListenerReplicationCompleted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_AddListenerReplicationCompleted(nint handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerReplicationCompletedProc callback);

        /// <summary>
        /// The RemoveListener entries take only the manager handle, so each clears one event slot
        /// rather than a given callback.
        /// </summary>
        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_RemoveListenerScenarioStarted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_RemoveListenerScenarioStarted(nint handle);

        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_RemoveListenerScenarioCompleted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_RemoveListenerScenarioCompleted(nint handle);

        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_RemoveListenerReplicationStarted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_RemoveListenerReplicationStarted(nint handle);

        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_RemoveListenerReplicationCompleted", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void ExperimentManager_RemoveListenerReplicationCompleted(nint handle);
      
		/// <summary>
		/// Returns a model handle through modelHandle built for the given scenario and replication;
		/// it takes the same Model_ and model-level calls as one from CreateModel.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "ExperimentManager_CreateModel", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal static extern void ExperimentManager_CreateModel(nint handle, string scenarioName, int replicationNumber, out nint modelHandle);

        /// <summary>
        /// Takes no handle and keeps the default PreserveSig, so its 4-byte BOOL return is read
        /// directly with no HRESULT check.
        /// </summary>
        [DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "HasPrivateRuntime", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool HasPrivateRuntime();
		
		/// <summary>
		/// The returned LPWStr is copied into a managed string and the native buffer freed with
		/// CoTaskMemFree, so the export must allocate it that way.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "CommonAppDataRuntimeFolder", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.LPWStr)]
		internal static extern string CommonAppDataRuntimeFolder();
		
		/// <summary>
		/// Like the other Model_ entries, a failing HRESULT from this call is raised as an
		/// exception.
		/// </summary>
		[DllImport("Bradetec.LSIM.Bridge.dll", EntryPoint = "Model_RefreshStatistics", ExactSpelling = true, PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
		internal static extern void Model_RefreshStatistics(nint handle);
        #endregion
    }
}
