/*
 * Holds the settings for one run, with defaults. The constructor starts with one sequential
 * iteration on one thread, then loads the provider, connection string, host URL, request timeout
 * and both log folders from configuration. ArgsParser then overrides these one flag at a time.
 */
using System;

namespace Prirenor.AutoTesting.UI
{
    public class AutoTestingOptions
    {
        public AutoTestingOptions()
        {
            IsSequential = true;
            Iterations = 1;
            ThreadsLimit = 1;
            Provider = Utils.ReadConfigurationSetting("ProviderType");
            ConnectionString = Utils.ReadConfigurationSetting("DSNDB");
            HostUrl = Utils.ReadConfigurationSetting("UrlBase");
            // The second argument is the fallback, so Timeout is 0 when the setting is absent.
            Timeout = Utils.ReadConfigurationSetting("RequestTimeout", 0);
            FolderForExecutionLog = Utils.ReadConfigurationSetting("AutoTesting.Log.FolderForExecution");
            FolderForRecordingLog = Utils.ReadConfigurationSetting("AutoTesting.Log.FolderForRecording");
        }

        /// <summary>
        /// Mode and Action are not set by the constructor, so they start at NotSet, the zero
        /// member.
        /// </summary>
        public StartMode Mode { get; set; }

        public StartAction Action { get; set; }

        public string Path { get; set; }

        public bool IsTimeBased { get; set; }
        public bool IsSequential { get; set; }
        /// <summary>
        /// Counts loops in sequential mode; after /R it holds the running time instead.
        /// </summary>
        public int Iterations { get; set; }
        public int Timeout { get; set; }
        public bool ContinueOnError { get; set; }

        public bool ThreadsEnabled { get; set; }
        public int ThreadsLimit { get; set; }

        public string HostUrl { get; set; }
        public string ConnectionString { get; set; }
        public string Provider { get; set; }

        public string FolderForExecutionLog { get; set; }
        public string FolderForRecordingLog { get; set; }

        public enum StartAction
        {
            NotSet = 0,
            RunAll,
            BuildAll,
            RunSelected,
            BuildSelected
        }

        public enum StartMode
        {
            NotSet = 0,
            Console,
            Win,
            Recorder,
            Exit,
            ShowTopic,
            TestRunAutoTestingTask
        }
    }
}
