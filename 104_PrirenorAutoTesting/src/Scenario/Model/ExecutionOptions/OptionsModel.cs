namespace Prirenor.AutoTesting.Scenario.Model.ExecutionOptions
{
    /// <summary>
    /// Represents a model that contains the options for execute scenario.
    /// </summary>
    public class OptionsModel
    {
        /// <summary>
        /// Gets or sets the iterations model.
        /// </summary>
        /// <value>
        /// The iterations model.
        /// </value>
        public IterationModel IterationModel { get; set; }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>
        /// The host.
        /// </value>
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the path to the folder where the execution log file will be generated.
        /// </summary>
        /// <value>
        /// The path to the folder where the execution log file will be generated.
        /// </value>
        public string FolderForExecutionLog { get; set; }

        /// <summary>
        /// Gets or sets the path to the folder where the recording log file will be generated.
        /// </summary>
        /// <value>
        /// The path to the folder where the recording log file will be generated.
        /// </value>
        public string FolderForRecordingLog { get; set; }
    }
}
