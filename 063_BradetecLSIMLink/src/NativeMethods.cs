/*
 * Routes every call into the native bridge to either NativeMethods32 or NativeMethods64, choosing
 * per call by whether the process uses 4-byte pointers. Handles pass through as opaque IntPtr
 * values. CreateJVM yields the VM handle that CreateModel and ExperimentManager_Create take. The
 * model, logger and experiment manager handles those calls yield are then passed to the later
 * calls for that object. Methods that register callbacks hand a managed delegate to the bridge,
 * and their paired unsubscribe or remove calls take only the handle. No method checks its handles
 * or arguments, so any failure surfaces as whatever the selected bitness class throws.
 */
using System;
using System.Runtime.InteropServices;

namespace Bradetec.LSIM.Link
{
    /// <summary>
    /// Contains static access to methods from the native bridge.
    /// </summary>
    internal sealed class NativeMethods
    {
        #region Loader methods
        /// <summary>
        /// IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, so any size other than 4
        /// selects NativeMethods64. The property is re-read on every call, but its value cannot
        /// change while the process runs.
        /// </summary>
        private static bool IsX86
        {
            get
            {
                return IntPtr.Size == 4;
            }
        }
        #endregion

        #region Simulation Manager methods
        //LSIM_CALL void LSIM_CreateJVM(LPCWSTR, LSIM_JAVA_VM *);
        internal static void CreateJVM(string classPath, out IntPtr ppVm)
        {
            // classPath goes to the bridge unchanged. On return, ppVm holds the VM handle that
            // SimulationManager keeps and later passes to CreateModel and
            // ExperimentManager_Create.
            if (IsX86)
                NativeMethods32.CreateJVM(classPath, out ppVm);
            else
                NativeMethods64.CreateJVM(classPath, out ppVm);
        }

        //LSIM_CALL void LSIM_TerminateJVM(LSIM_JAVA_VM);
        internal static void TerminateJVM(IntPtr pVm)
        {
            // pVm is the handle that CreateJVM produced.
            if (IsX86)
                NativeMethods32.TerminateJVM(pVm);
            else
                NativeMethods64.TerminateJVM(pVm);
        }

        //LSIM_CALL void LSIM_CreateModel(LSIM_JAVA_VM, LSIM_MODEL *);
        internal static void CreateModel(IntPtr pVm, out IntPtr ppModel)
        {
            // Yields a new model handle. SimulationManager.Load follows this with LoadModel on the
            // same handle, while SimulationManager.CreateModel wraps the handle without loading
            // anything.
            if (IsX86)
                NativeMethods32.CreateModel(pVm, out ppModel);
            else
                NativeMethods64.CreateModel(pVm, out ppModel);
        }

        //LSIM_CALL void LSIM_DeleteModel(LSIM_MODEL model);
        internal static void DeleteModel(IntPtr pModel)
        {
            // Takes a model handle obtained from CreateModel or ExperimentManager_CreateModel.
            if (IsX86)
                NativeMethods32.DeleteModel(pModel);
            else
                NativeMethods64.DeleteModel(pModel);
        }

        //LSIM_CALL void LSIM_LoadModel(LSIM_MODEL, LPCWSTR);
        internal static void LoadModel(IntPtr pModel, string filename)
        {
            // The model handle must already exist, so CreateModel has to run before this on the
            // same handle.
            if (IsX86)
                NativeMethods32.LoadModel(pModel, filename);
            else
                NativeMethods64.LoadModel(pModel, filename);
        }

        //LSIM_CALL void LSIM_SaveModel(LSIM_MODEL, LPCWSTR);
        internal static void SaveModel(IntPtr pModel, string filename)
        {
            // SimulationManager.Save passes Model.Handle and the target file name straight through
            // to here.
            if (IsX86)
                NativeMethods32.SaveModel(pModel, filename);
            else
                NativeMethods64.SaveModel(pModel, filename);
        }
        #endregion

        #region Model methods
        //LSIM_CALL void LSIM_Model_Stop(LSIM_MODEL);
        internal static void Model_Stop(IntPtr pModel)
        {
            // Takes only the model handle and returns nothing, so the caller gets no status back
            // from the stop request.
            if (IsX86)
                NativeMethods32.Model_Stop(pModel);
            else
                NativeMethods64.Model_Stop(pModel);
        }

        //LSIM_CALL void LSIM_Model_Resume(LSIM_MODEL);
        internal static void Model_Resume(IntPtr pModel)
        {
            // Mirrors Model_Stop: it takes only the model handle and reports nothing back.
            if (IsX86)
                NativeMethods32.Model_Resume(pModel);
            else
                NativeMethods64.Model_Resume(pModel);
        }

        //LSIM_CALL void LSIM_Model_RunModel(LSIM_MODEL, DOUBLE, BOOL useModelUnits, );
        internal static void RunModel(IntPtr pModel, double time, bool isModellingUnits)
        {
            // isModellingUnits is forwarded into the argument slot that the prototype names
            // useModelUnits, together with the time value.
            if (IsX86)
                NativeMethods32.RunModel(pModel, time, isModellingUnits);
            else
                NativeMethods64.RunModel(pModel, time, isModellingUnits);
        }

        //LSIM_CALL void LSIM_Model_GetCurrentModelTime(LSIM_MODEL, DOUBLE *);
        internal static void GetCurrentModelTime(IntPtr pModel, out double time)
        {
            // The current time comes back through the out parameter, not as a return value.
            if (IsX86)
                NativeMethods32.GetCurrentModelTime(pModel, out time);
            else
                NativeMethods64.GetCurrentModelTime(pModel, out time);
        }

        //LSIM_CALL(void) LSIM_Model_SaveResults
		//				(LSIM_MODEL pModel, LPCWSTR filename);
        internal static void SaveResults(IntPtr pModel, string filename)
        {
            // SimulationManager.SaveResults reaches this only after rejecting a null model.
            if (IsX86)
                NativeMethods32.SaveResults(pModel, filename);
            else
                NativeMethods64.SaveResults(pModel, filename);
        }
        #endregion

        #region TokenMovement EventArg methods
        //LSIM_CALL BOOL LSIM_TokenMovementEventArgs_IsTraceEnabled
        //             (LSIM_EVENT_ARGS, BOOL *);
        //LSIM_CALL BOOL LSIM_TokenMovementEventArgs_SetTraceEnabled
        //             (LSIM_EVENT_ARGS, BOOL);
        //LSIM_CALL BOOL LSIM_TokenMovementEventArgs_GetCurrent
        //             (LSIM_EVENT_ARGS, LSIM_ELEMENT *);
        //LSIM_CALL BOOL LSIM_TokenMovementEventArgs_GetPrevious
        //             (LSIM_EVENT_ARGS, LSIM_ELEMENT *);
        //LSIM_CALL BOOL LSIM_TokenMovementEventArgs_GetTime
        //             (LSIM_EVENT_ARGS, DOUBLE *);
        //LSIM_CALL BOOL LSIM_TokenMovementEventArgs_GetTokenId
        //             (LSIM_EVENT_ARGS, LONG *);
        //LSIM_CALL BOOL LSIM_Element_IsTraceEnabled
        //             (LSIM_ELEMENT, BOOL *);
        //LSIM_CALL BOOL LSIM_Element_SetTraceEnabled
        //             (LSIM_ELEMENT, BOOL);


        internal static bool IsTraceEnabled(IntPtr handle)
        {
            // Returns the bridge's bool directly, whereas the prototypes above report their answer
            // through a BOOL pointer.
            if (IsX86)
                return NativeMethods32.IsTraceEnabled(handle);
            else
                return NativeMethods64.IsTraceEnabled(handle);
        }

        /// <summary>
        /// Counterpart of IsTraceEnabled: it takes the same handle together with the new flag
        /// value.
        /// </summary>
        internal static void SetTraceEnabled(IntPtr handle, bool value)
        {
            if (IsX86)
                NativeMethods32.SetTraceEnabled(handle, value);
            else
                NativeMethods64.SetTraceEnabled(handle, value);
        }

        //LSIM_CALL BOOL LSIM_Element_Subscribe
        //             (LSIM_ELEMENT, LSIM_MODEL_CALLBACK_FUNCTION);
        //LSIM_CALL BOOL LSIM_Element_Unsubscribe
        //             (LSIM_ELEMENT);
        internal static void SubscribeTokenMovement(IntPtr handle,
                                                    [MarshalAs(UnmanagedType.FunctionPtr)]
                                                    TokenMovementEventHandler callback)
        {
            // The delegate is handed over as a function pointer. A marshalled pointer does not
            // keep the delegate alive, so managed code must hold its own reference to the delegate
            // until UnsubscribeTokenMovement runs for the same handle.
            if (IsX86)
                NativeMethods32.SubscribeTokenMovement(handle, callback);
            else
                NativeMethods64.SubscribeTokenMovement(handle, callback);
        }

        /// <summary>
        /// Takes no callback argument, so the detach is identified by the handle alone.
        /// </summary>
        internal static void UnsubscribeTokenMovement(IntPtr handle)
        {
            if (IsX86)
                NativeMethods32.UnsubscribeTokenMovement(handle);
            else
                NativeMethods64.UnsubscribeTokenMovement(handle);
        }
        #endregion

        #region Model member methods
        //LSIM_CALL void LSIM_Model_CreateLogger(LSIM_MODEL, LSIM_LOGGER *);
        internal static void Model_CreateLogger(IntPtr handle, out IntPtr loggerHandle)
        {
            // On return, loggerHandle holds the handle that the Logger_ methods below expect.
            if (IsX86)
                NativeMethods32.Model_CreateLogger(handle, out loggerHandle);
            else
                NativeMethods64.Model_CreateLogger(handle, out loggerHandle);
        }

        //LSIM_MODEL: LSIM_CALL BOOL LSIM_Model_Subscribe
        //                             (LSIM_MODEL, LSIM_MODEL_CALLBACK_FUNCTION);
        //LSIM_MODEL: LSIM_CALL BOOL LSIM_Model_Unsubscribe
        //                             (LSIM_MODEL);
        internal static void Model_SubscribeStatisticsChanged(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] StatisticsChangedEventHandler callback)
        {
            // The same lifetime rule as SubscribeTokenMovement applies: the delegate must stay
            // referenced for as long as the bridge may call it.
            if (IsX86)
                NativeMethods32.Model_SubscribeStatisticsChanged(handle, callback);
            else
                NativeMethods64.Model_SubscribeStatisticsChanged(handle, callback);
        }

        /// <summary>
        /// Pairs with Model_SubscribeStatisticsChanged and takes only the model handle.
        /// </summary>
        internal static void Model_UnsubscribeStatisticsChanged(IntPtr handle)
        {
            if (IsX86)
                NativeMethods32.Model_UnsubscribeStatisticsChanged(handle);
            else
                NativeMethods64.Model_UnsubscribeStatisticsChanged(handle);
        }

        //LSIM_MODEL: LSIM_CALL void LSIM_Model_SubscribeTimeChanged
        //                            (LSIM_MODEL, LSIM_MODEL_CALLBACK_FUNCTION);
        //LSIM_MODEL: LSIM_CALL void LSIM_Model_UnsubscribeTimeChanged
        //                            (LSIM_MODEL);
        internal static void Model_SubscribeTimeChanged(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] TimeChangedEventHandler callback)
        {
            // The delegate must stay referenced until Model_UnsubscribeTimeChanged runs for this
            // handle.
            if (IsX86)
                NativeMethods32.Model_SubscribeTimeChanged(handle, callback);
            else
                NativeMethods64.Model_SubscribeTimeChanged(handle, callback);
        }

        /// <summary>
        /// Pairs with Model_SubscribeTimeChanged and, like the other unsubscribe calls, takes only
        /// the model handle.
        /// </summary>
        internal static void Model_UnsubscribeTimeChanged(IntPtr handle)
        {
            if (IsX86)
                NativeMethods32.Model_UnsubscribeTimeChanged(handle);
            else
                NativeMethods64.Model_UnsubscribeTimeChanged(handle);
        }

        //LSIM_MODEL: LSIM_CALL BOOL LSIM_Model_SetTimeChangedInterval
        //                             (LSIM_MODEL, DOUBLE);
        //LSIM_MODEL: LSIM_CALL void LSIM_Model_RunReplication
        // USING REPLN NAME, SenarioName, Repln #
        //                                      (LSIM_MODEL, LPCWSTR filePath);
        // USING EXPERIMENT FROM MODEL
        //                                      (LSIM_MODEL, LPCWSTR filePath);
        internal static void Model_SetTimeChangedInterval(IntPtr handle, double interval)
        {
            // The interval is passed through with no range check here, so zero or negative values
            // reach the bridge exactly as given.
            if (IsX86)
                NativeMethods32.Model_SetTimeChangedInterval(handle, interval);
            else
                NativeMethods64.Model_SetTimeChangedInterval(handle, interval);
        }

        /// <summary>
        /// This variant takes a scenario name and a replication number alongside the file name. Its
        /// outcome is reported through result.
        /// </summary>
        internal static void Model_RunReplication1(IntPtr handle,
                                                  string filename,
                                                  string scenarioName,
                                                  int replicationNumber,
                                                  out bool result)
        {
            if (IsX86)
                NativeMethods32.Model_RunReplication1(handle, filename, scenarioName, replicationNumber, out result);
            else
                NativeMethods64.Model_RunReplication1(handle, filename, scenarioName, replicationNumber, out result);
        }

        /// <summary>
        /// Shorter variant that takes only the file name; its outcome is also reported through
        /// result.
        /// </summary>
        internal static void Model_RunReplication2(IntPtr handle, string filename, out bool result)
        {
            if (IsX86)
                NativeMethods32.Model_RunReplication2(handle, filename, out result);
            else
                NativeMethods64.Model_RunReplication2(handle, filename, out result);
        }

        #endregion

        #region Logger methods

        //LSIM_LOGGER: LSIM_CALL void LSIM_Logger_Delete
        //                            (LSIM_LOGGER);
        internal static void Logger_Delete(IntPtr handle)
        {
            // Takes the handle produced by Model_CreateLogger.
            if (IsX86)
                NativeMethods32.Logger_Delete(handle);
            else
                NativeMethods64.Logger_Delete(handle);
        }

        // LSIM_LOGGER: LSIM_CALL BOOL LSIM_Logger_GetTraceLevel
        //                             (LSIM_LOGGER, LPCWSTR *);
        internal static void Logger_GetTraceLevel(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)]out string value)
        {
            // The trace level comes back as a string through the out parameter; turning it into a
            // LoggerTraceLevel is left to the caller.
            if (IsX86)
                NativeMethods32.Logger_GetTraceLevel(handle, out value);
            else
                NativeMethods64.Logger_GetTraceLevel(handle, out value);
        }

        //LSIM_LOGGER: LSIM_CALL BOOL LSIM_Logger_SetTraceLevel
        //                             (LSIM_LOGGER, LPCWSTR);
        internal static void Logger_SetTraceLevel(IntPtr handle, string value)
        {
            // The level is passed as a string, not as a LoggerTraceLevel value.
            if (IsX86)
                NativeMethods32.Logger_SetTraceLevel(handle, value);
            else
                NativeMethods64.Logger_SetTraceLevel(handle, value);
        }

        //LSIM_LOGGER: LSIM_CALL BOOL LSIM_Logger_AddAppender
        //                             (LSIM_LOGGER, LSIM_LOGGER_APPENDER);
        internal static void Logger_AddAppender(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] LoggerAppenderProc callback)
        {
            // Each logged message reaches the callback as seven values: a message id, five strings
            // and a time. The delegate must stay referenced until Logger_RemoveAppender runs.
            if (IsX86)
                NativeMethods32.Logger_AddAppender(handle, callback);
            else
                NativeMethods64.Logger_AddAppender(handle, callback);
        }

        //LSIM_LOGGER: LSIM_CALL BOOL LSIM_Logger_RemoveAppender
        //                             (void);
        internal static void Logger_RemoveAppender(IntPtr handle)
        {
            // Removes by logger handle alone; no particular appender is named.
            if (IsX86)
                NativeMethods32.Logger_RemoveAppender(handle);
            else
                NativeMethods64.Logger_RemoveAppender(handle);
        }

        #endregion

        #region ExperimentManager methods
        //LSIM_CALL void LSIM_ExperimentManager_Create
        //                                (LSIM_JAVA_VM, LSIM_EXPERIMENTMANAGER *);
        internal static void ExperimentManager_Create(IntPtr pVm, out IntPtr ppExperimentManager)
        {
            // pVm is the VM handle from CreateJVM. SimulationManager.CreateExperimentManager wraps
            // the handle returned here in an ExperimentManager.
            if (IsX86)
                NativeMethods32.ExperimentManager_Create(pVm, out ppExperimentManager);
            else
                NativeMethods64.ExperimentManager_Create(pVm, out ppExperimentManager);
        }

        internal static void ExperimentManager_Delete(IntPtr pExperimentManager)
        {
            // Takes the handle produced by ExperimentManager_Create.
            if (IsX86)
                NativeMethods32.ExperimentManager_Delete(pExperimentManager);
            else
                NativeMethods64.ExperimentManager_Delete(pExperimentManager);
        }

        //LSIM_CALL void LSIM_ExperimentManager_Run
        //                              (LSIM_EXPERIMENTMANAGER *, LPCWSTR);
        internal static void ExperimentManager_Run1(IntPtr handle, string fileName)
        {
            // Widest of the three Run calls: only the file is given.
            if (IsX86)
                NativeMethods32.ExperimentManager_Run1(handle, fileName);
            else
                NativeMethods64.ExperimentManager_Run1(handle, fileName);
        }

        // LSIM_CALL void LSIM_ExperimentManager_Run
        //       (LSIM_EXPERIMENTMANAGER *, LPCWSTR, LPCWSTR);
        internal static void ExperimentManager_Run2(IntPtr handle, string fileName, string scenarioName)
        {
            // Narrows the run by adding a scenario name to the file.
            if (IsX86)
                NativeMethods32.ExperimentManager_Run2(handle, fileName, scenarioName);
            else
                NativeMethods64.ExperimentManager_Run2(handle, fileName, scenarioName);
        }

        // LSIM_CALL void LSIM_ExperimentManager_Run
        //       (LSIM_EXPERIMENTMANAGER *, LPCWSTR, LPCWSTR, INT);
        internal static void ExperimentManager_Run3(IntPtr handle, string fileName, string scenarioName, int replicationNumber)
        {
            // Narrowest run: file, scenario name and replication number. The three Run prototypes
            // share one native name and differ only in their argument count.
            if (IsX86)
                NativeMethods32.ExperimentManager_Run3(handle, fileName, scenarioName, replicationNumber);
            else
                NativeMethods64.ExperimentManager_Run3(handle, fileName, scenarioName, replicationNumber);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_AddListener_ScenarioStarted
        //               (LSIM_ExperimentManagerListener_ScenarioStarted
        //                 callback);
        internal static void ExperimentManager_AddListenerScenarioStarted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerScenarioStartedProc callback)
        {
            // The callback receives the scenario name. The delegate must stay referenced until
            // ExperimentManager_RemoveListenerScenarioStarted runs.
            if (IsX86)
                NativeMethods32.ExperimentManager_AddListenerScenarioStarted(handle, callback);
            else
                NativeMethods64.ExperimentManager_AddListenerScenarioStarted(handle, callback);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_AddListener_ScenarioCompleted
        //               (LSIM_ExperimentManagerListener_ScenarioCompleted
        //                callback);
        internal static void ExperimentManager_AddListenerScenarioCompleted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerScenarioCompletedProc callback)
        {
            // The callback receives the scenario name. The delegate must stay referenced until the
            // matching remove call runs.
            if (IsX86)
                NativeMethods32.ExperimentManager_AddListenerScenarioCompleted(handle, callback);
            else
                NativeMethods64.ExperimentManager_AddListenerScenarioCompleted(handle, callback);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_AddListener_ReplicationStarted
        //               (LSIM_ExperimentManagerListener_ReplicationStarted
        //                callback);
        internal static void ExperimentManager_AddListenerReplicationStarted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)] ExperimentManagerReplicationStartedProc callback)
        {
            // The callback receives both the scenario name and the replication number. The
            // delegate must stay referenced while it is registered.
            if (IsX86)
                NativeMethods32.ExperimentManager_AddListenerReplicationStarted(handle, callback);
            else
                NativeMethods64.ExperimentManager_AddListenerReplicationStarted(handle, callback);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_AddListener_ReplicationCompleted
        //                    (LSIM_ExperimentManagerListener_ReplicationCompleted
        //                     callback);
        internal static void ExperimentManager_AddListenerReplicationCompleted(IntPtr handle, [MarshalAs(UnmanagedType.FunctionPtr)]ExperimentManagerReplicationCompletedProc callback)
        {
            // Same signature as the replication-started callback, and the same rule on keeping the
            // delegate referenced applies.
            if (IsX86)
                NativeMethods32.ExperimentManager_AddListenerReplicationCompleted(handle, callback);
            else
                NativeMethods64.ExperimentManager_AddListenerReplicationCompleted(handle, callback);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_RemoveListener_ScenarioStarted
        //               (void);
        internal static void ExperimentManager_RemoveListenerScenarioStarted(IntPtr handle)
        {
            // The remove calls take only the experiment manager handle.
            if (IsX86)
                NativeMethods32.ExperimentManager_RemoveListenerScenarioStarted(handle);
            else
                NativeMethods64.ExperimentManager_RemoveListenerScenarioStarted(handle);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_RemoveListener_ScenarioCompleted
        //           (void);
        internal static void ExperimentManager_RemoveListenerScenarioCompleted(IntPtr handle)
        {
            // Detaches the scenario-completed listener, identified by the handle alone.
            if (IsX86)
                NativeMethods32.ExperimentManager_RemoveListenerScenarioCompleted(handle);
            else
                NativeMethods64.ExperimentManager_RemoveListenerScenarioCompleted(handle);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_RemoveListener_ReplicationStarted
        //               (void);
        internal static void ExperimentManager_RemoveListenerReplicationStarted(IntPtr handle)
        {
            // Detaches the replication-started listener, identified by the handle alone.
            if (IsX86)
                NativeMethods32.ExperimentManager_RemoveListenerReplicationStarted(handle);
            else
                NativeMethods64.ExperimentManager_RemoveListenerReplicationStarted(handle);
        }

        //LSIM_CALL BOOL LSIM_ExperimentManager_RemoveListener_ReplicationCompleted
        //               (void);
        internal static void ExperimentManager_RemoveListenerReplicationCompleted(IntPtr handle)
        {
            // Detaches the replication-completed listener, identified by the handle alone.
            if (IsX86)
                NativeMethods32.ExperimentManager_RemoveListenerReplicationCompleted(handle);
            else
                NativeMethods64.ExperimentManager_RemoveListenerReplicationCompleted(handle);
        }

        //LSIM_CALL void LSIM_ExperimentManager_Model_CreateReplication
        //                (LSIM_EXPERIMENTMANAGER *, LPCWSTR, INT32, LSIM_MODEL *);
        internal static void ExperimentManager_CreateModel(IntPtr handle, string scenarioName, int replicationNumber, out IntPtr modelHandle)
        {
            // Yields a model handle for the given scenario and replication. These are the same
            // three values that Replication's constructor takes.
            if (IsX86)
                NativeMethods32.ExperimentManager_CreateModel(handle, scenarioName, replicationNumber, out modelHandle);
            else
                NativeMethods64.ExperimentManager_CreateModel(handle, scenarioName, replicationNumber, out modelHandle);
        }

        #endregion

        #region Static Properties

        // LSIM_CALL BOOL LSIM_HasPrivateRuntime(void);
        internal static bool HasPrivateRuntime()
        {
            // Needs no handle, so SimulationManager can expose it as a static property without
            // creating an instance.
            if (IsX86)
                return NativeMethods32.HasPrivateRuntime();
            else
                return NativeMethods64.HasPrivateRuntime();
        }
        // LSIM_CALL void LSIM_GetCommonAppDataRuntimeFolder(LPCWSTR *folder);
        internal static string CommonAppDataRuntimeFolder()
        {
            // The folder path comes back as the return value, not through the out pointer shown in
            // the prototype.
            if (IsX86)
                return NativeMethods32.CommonAppDataRuntimeFolder();
            else
                return NativeMethods64.CommonAppDataRuntimeFolder();
        }
        #endregion

        #region Refresh Statistics method
        /// <summary>
        /// Its name drops the Model_ prefix, but it forwards to Model_RefreshStatistics in
        /// whichever bitness class is selected.
        /// </summary>
        internal static void RefreshStatistics(IntPtr handle)
        {
            if (IsX86)
                NativeMethods32.Model_RefreshStatistics(handle);
            else
                NativeMethods64.Model_RefreshStatistics(handle);
        }
        #endregion
    }
}
