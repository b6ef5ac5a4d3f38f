namespace PrireNor.Scheduler.Migrators
{
    /// <summary>
    /// Progress message passed to the update callback; each report sends a new instance.
    /// </summary>
    public class MigrationProgressUpdate
    {
        /// <summary>
        /// Gets or sets the name of the current task. 
        /// </summary>
        /// <value>
        /// The name of the current task.
        /// </value>
        public string CurrentTask { get; set; }

        /// <summary>
        /// Gets or sets the current task details.
        /// </summary>
        /// <value>
        /// The details of the current task.
        /// </value>
        public string CurrentTaskDetails { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether the task completed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if task completed; otherwise, <c>false</c>.
        /// </value>
        public bool TaskCompleted { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether error encountered.
        /// </summary>
        /// <value>
        /// <c>true</c> if error was encountered; otherwise, <c>false</c>.
        /// </value>
        public bool ErrorEncountered { get; set; }
    }

    /// <summary>
    /// Totals used to size progress for a node.
    /// </summary>
    public class MigrationWorkEstimate
    {
        /// <summary>
        /// Gets or sets the amount of tasks to perform in the node
        /// </summary>
        /// <value>
        /// The amount of tasks to perform in the node
        /// </value>
        public int AmountOfTasksToPerform { get; set; }

        /// <summary>
        /// Gets or sets the amount of sub tasks total in the node
        /// </summary>
        /// <value>
        /// The amount of sub tasks total in the node
        /// </value>
        public int AmountOfSubTasksTotal { get; set; }
    }
}
