/*
 * Carries the advanced run settings that AdvancedOptionsPresenter passes on to its subscribers.
 * The presenter either builds these from its model or forwards them as the view raised them.
 */
using System;

namespace Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs
{
    public class AdvancedOptionsEventArgs : EventArgs
    {
        public int Iterations { get; set; }

        public int Threads { get; set; }

        public bool IsSequential { get; set; }

        public bool IsTimeBased { get; set; }

        public bool ContinueOnError { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// When SetAdvancedOptions builds these args, this is the view's timeout times 1000, so 30
        /// in the view arrives as 30000.
        /// </summary>
        public int Timeout { get; set; }

        public string Provider { get; set; }

        public string ConnectionString { get; set; }

        public bool DatabaseInfoChanged { get; set; }

        public string FolderForExecutionLog { get; set; }

        public string FolderForRecordingLog { get; set; }
    }
}
