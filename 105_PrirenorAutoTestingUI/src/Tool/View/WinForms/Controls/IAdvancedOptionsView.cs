namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    #region Usings

    using System;

    #endregion

    /// <summary>
    /// Defines the advance options view
    /// </summary>
    public interface IAdvancedOptionsView
    {
        /// <summary>
        /// Gets or Sets Iterations
        /// </summary>
        int Iterations { get; set; }

        /// <summary>
        /// Gets or Sets Threads
        /// </summary>
        int Threads { get; set; }

        /// <summary>
        /// Gets or Sets whether threads are enabled
        /// </summary>
        bool ThreadsEnabled { get; set; }

         /// <summary>
        /// Gets or Sets whether is sequential
        /// </summary>
        bool IsSequential { get; set; }

        /// <summary>
        /// Gets or Sets whether is time based or not
        /// </summary>
        bool IsTimeBased { get; set; }

        /// <summary>
        /// Gets or Sets whether continue after error
        /// </summary>
        bool ContinueOnError { get; set; }

        /// <summary>
        /// Gets or Sets Host
        /// </summary>
        string Host { get; set; }

        /// <summary>
        /// Gets or Sets connection string
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Gets or Sets provider
        /// </summary>
        string Provider { get; set; }

        /// <summary>
        /// Gets or Sets timeout
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// Gets or Sets folder for execution log
        /// </summary>
        string FolderForExecutionLog { get; set; }

        /// <summary>
        /// Gets or Sets folder for recording log
        /// </summary>
        string FolderForRecordingLog { get; set; }

        /// <summary>
        /// Triggers when advance options changed
        /// </summary>
        event EventHandler<AutoTestingEventArgs.AdvancedOptionsEventArgs>
            AdvancedOptionsChanged;
    }
}
