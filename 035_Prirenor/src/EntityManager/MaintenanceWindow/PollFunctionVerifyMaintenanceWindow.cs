/*
 * Polls at a fixed interval to track the maintenance window state, keeping the last state seen in
 * a static string shared by the poller, the helper and the operations class. Each tick runs
 * VerifyMaintenanceWindowWrapper, which asks the helper to compare the database state with the
 * saved one. A change from "start" to "finish" saves the new state and, for the design or
 * release-all-users modes, clears the cache and runs the reload callback. Any other difference
 * only updates the saved state. The reload callback is set by the constructor, so ReloadSettings
 * needs a poller to have been created first.
 */
using System;
using Prirenor.Injection;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Settings;
using Prirenor.Metadata.Configuration.PrirenorInfo.Util;
using PrireNor.EntityManager.Util;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.MaintenanceWindow
{
    public class MaintenanceWindowOperationsHelper
    {
        /// <summary>
        /// Defaults to the concrete operations; the internal setter lets another implementation be
        /// put in its place before VerifyMaintenanceWindow runs.
        /// </summary>
        private IMaintenanceWindowOperations _operations = new MaintenanceWindowOperations();

        internal IMaintenanceWindowOperations SetMaintenanceWindowsOperation
        {
            set
            {
                _operations = value;
            }
        }

        public void VerifyMaintenanceWindow()
        {
            // Mode and database state are read once per call, while the saved state is read again
            // from the static property at each use below.
            var maintenanceWindowMode = _operations.GetMaintenanceWindowMode();
            var currentMaintenanceWindowState = _operations.GetMaintenanceWindowState();
            System.Diagnostics.Trace.TraceInformation("[Maintenance Window][State][Memory] --> " + _operations.GetSavedMaintenanceWindowState());
            System.Diagnostics.Trace.TraceInformation("[Maintenance Window][State][Database] --> " + currentMaintenanceWindowState);
            System.Diagnostics.Trace.TraceInformation(string.Format("[Maintenance Window][Mode][Memory] --> {0}", maintenanceWindowMode));
            System.Diagnostics.Trace.TraceInformation(string.Format("[Maintenance Window][Mode][DataBase] --> {0}", maintenanceWindowMode));

            // Only the start-to-finish transition starts the window. The saved state becomes
            // "finish" before StartMaintenanceWindow runs, so IsMaintenanceWindowInProgress
            // already reports false during the cache clean and reload unless
            // NeedForceMaintenanceWindow is set.
            if ("finish".Equals(currentMaintenanceWindowState) && "start".Equals(_operations.GetSavedMaintenanceWindowState()))
            {
                System.Diagnostics.Trace.TraceInformation("[Maintenance Window] --> Changed state.");                
                _operations.SaveMaintenanceWindowState("finish");
                _operations.StartMaintenanceWindow(maintenanceWindowMode);
            }
            else if  (string.IsNullOrEmpty(_operations.GetSavedMaintenanceWindowState()) && !string.IsNullOrEmpty(currentMaintenanceWindowState) || _operations.GetSavedMaintenanceWindowState() != currentMaintenanceWindowState)
            {
                System.Diagnostics.Trace.TraceInformation("[Maintenance Window] --> Changed new value.");
                _operations.SaveMaintenanceWindowState(currentMaintenanceWindowState);
            }
        }
    }
    public class MaintenanceWindowOperations : IMaintenanceWindowOperations
    {
        public string GetSavedMaintenanceWindowState()
        {
            return PollFunctionVerifyMaintenanceWindow.SavedMaintenanceWindowState;
        }

        public void SaveMaintenanceWindowState(string currentMaintenanceWindowState) 
        {
            PollFunctionVerifyMaintenanceWindow.SavedMaintenanceWindowState = currentMaintenanceWindowState;
        }

        public void StartMaintenanceWindow(ModeMaintenanceWindow maintenanceWindowMode)
        {
            // Modes other than these two only have their state saved, with no cache clean or
            // reload.
            switch (maintenanceWindowMode)
            {
                case ModeMaintenanceWindow.mwmDesign:
                case ModeMaintenanceWindow.mwmReleaseAllUsers:
                    PollFunctionVerifyMaintenanceWindow.CleanCache();
                    PollFunctionVerifyMaintenanceWindow.ReloadSettings();
                    break;
            }
        }

        public ModeMaintenanceWindow GetMaintenanceWindowMode()
        {
            return PrirenorInfoUtil.GetMaintenanceWindowMode(true);
        }

        public string GetMaintenanceWindowState()
        {
            return PrirenorInfoUtil.GetMaintenanceWindowState(true);
        }
    }
    public partial class PollFunctionVerifyMaintenanceWindow : PollFunctionInterval
    {
        private const string APP_SETTING_NAME_INTERVAL_VERIFY_MAINTENANCE_WINDOW = "SecondsIntervalVerifyMaintenanceWindow";
        /// <summary>
        /// Must be initialised before _secondsInterval, since static initialisers in one file run
        /// in textual order. It is 1 second in development environments and 30 otherwise.
        /// </summary>
        private static readonly int DEFAULT_SECONDS_INTERVAL_VERIFY_MAINTENANCE_WINDOW = GetDefaultConfigurationInterval();
        private static readonly int _secondsInterval = CSettingsFactory.GetValue<int>(APP_SETTING_NAME_INTERVAL_VERIFY_MAINTENANCE_WINDOW, DEFAULT_SECONDS_INTERVAL_VERIFY_MAINTENANCE_WINDOW);
        /// <summary>
        /// Empty until the first poll sees a different database state, then it holds the last state
        /// string stored.
        /// </summary>
        public static string SavedMaintenanceWindowState { get; set; } = string.Empty;
        /// <summary>
        /// Static, so it can be passed to the base constructor call, which cannot use instance
        /// members.
        /// </summary>
        private static readonly Action _setMaintenanceWindow = VerifyMaintenanceWindowWrapper;
        private static readonly MaintenanceWindowOperationsHelper _maintenanceWindowOperations = new MaintenanceWindowOperationsHelper();
        private static Action _functionsToReload;
        /// <summary>
        /// When true, IsMaintenanceWindowInProgress returns true whatever the saved state is.
        /// </summary>
        public static bool NeedForceMaintenanceWindow = false;

        public PollFunctionVerifyMaintenanceWindow(Action functionsToReload) : base(_secondsInterval, _setMaintenanceWindow)
        {
            // The callback is static, so each new poller replaces it and adds one more handler to
            // the refresh event.
            _functionsToReload = functionsToReload;
            CRemoteCache.ApplicationRefreshEvent += ReloadApplication;
        }

        public static void VerifyMaintenanceWindowWrapper()
        {
            _maintenanceWindowOperations.VerifyMaintenanceWindow(); 
        }

        public static bool IsMaintenanceWindowInProgress()
        {
            // Ordinal comparison: a saved "finish", "" or null gives false unless forcing is on.
            return NeedForceMaintenanceWindow || "start".Equals(SavedMaintenanceWindowState);
        }

        public static void ReloadSettings()
        {
            _functionsToReload();
        }

        private static void ReloadApplication(string command, string prefix, string key)
        {
            #region Reload Application
            // Only an Authentication refresh with the wildcard key clears the cache and reloads;
            // every other refresh command is ignored.
            if (prefix == "Authentication" && key == "*")
            {
                CleanCache();
                ReloadSettings();
            }
            #endregion

        }

        private static int GetDefaultConfigurationInterval()
        {
            var service = ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service;
            return service.GetCurrentEnvironment().EnvType == EnvironmentType.DEVELOPMENT ? 1 : 30;
        }
    }
}
