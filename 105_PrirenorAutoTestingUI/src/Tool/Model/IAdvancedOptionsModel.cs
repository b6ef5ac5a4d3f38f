namespace Prirenor.AutoTesting.UI.Tool.Model
{
    #region Usings

    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Defines the advance options model
    /// </summary>
    internal interface IAdvancedOptionsModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets Iterations
        /// </summary>
        int Iterations { get; set; }

        /// <summary>
        /// Gets or sets Threads
        /// </summary>
        int Threads { get; set; }

        /// <summary>
        /// Gets or sets whether is sequential
        /// </summary>
        bool IsSequential { get; set; }

        /// <summary>
        /// Gets or sets whether is time based
        /// </summary>
        bool IsTimeBased { get; set; }

        /// <summary>
        /// Gets or sets whether continue to error
        /// </summary>
        bool ContinueOnError { get; set; }

        /// <summary>
        /// Gets or sets the timeout
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// Gets or sets Host
        /// </summary>
        string Host { get; set; }

        /// <summary>
        /// Gets or sets connection string
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets provider
        /// </summary>
        string Provider { get; set; }

        /// <summary>
        /// Gets or sets folder for execution log
        /// </summary>
        string FolderForExecutionLog { get; set; }

        /// <summary>
        /// Gets or sets folder for recording log
        /// </summary>
        string FolderForRecordingLog { get; set; }
    }
}
