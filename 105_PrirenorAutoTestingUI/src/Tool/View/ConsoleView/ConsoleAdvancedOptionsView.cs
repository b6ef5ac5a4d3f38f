/*
 * Holds the console tool's run options as plain properties and shows nothing. The constructor sets
 * one sequential iteration on one thread, with threading off, time-based mode off and
 * ContinueOnError off. ConsoleMainView then overwrites these values from command-line switches or
 * from an AutoTestingOptions object. Timeout, ConnectionString, Provider and both log folders keep
 * their type defaults (0 or null).
 */
using System;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.ConsoleView
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class ConsoleAdvancedOptionsView : IAdvancedOptionsView
    {
        public ConsoleAdvancedOptionsView()
        {
            Iterations = 1;
            Threads = 1;
            ThreadsEnabled = false;
            IsSequential = true;
            IsTimeBased = false;
            ContinueOnError = false;
            // Read once, at construction. LoadParameters in ConsoleMainView replaces it with
            // HostUrl, but the switch parser leaves it unchanged.
            Host = Utils.ReadConfigurationSetting("UrlBase");
        }

        public int Iterations { get; set; }
        public int Threads { get; set; }
        public bool ThreadsEnabled { get; set; }
        public bool IsSequential { get; set; }
        public bool IsTimeBased { get; set; }
        public bool ContinueOnError { get; set; }
        public string Host { get; set; }

        public int Timeout { get; set; }
        public string ConnectionString { get; set; }
        public string Provider { get; set; }
        public string FolderForExecutionLog { get; set; }
        public string FolderForRecordingLog { get; set; }
        public event EventHandler<AdvancedOptionsEventArgs> AdvancedOptionsChanged;
    }
}
