namespace Prirenor.AutoTesting.UI.Tool.Model
{
    #region Using

    using System;
    using System.ComponentModel;

    #endregion

    /// <summary>
    ///     Defines a summary model
    /// </summary>
    public interface ISummaryModel : INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets a the scenario name
        /// </summary>
        string ScenarioName { get; set; }

        /// <summary>
        ///     Gets or sets a the scenario version
        /// </summary>
        Version ScenarioVersion { get; set; }

        /// <summary>
        ///     Gets or sets a the scenario request count
        /// </summary>
        int ScenarioRequestCount { get; set; }

        /// <summary>
        ///     Gets or sets the host
        /// </summary>
        string Host { get; set; }

        /// <summary>
        ///     Gets or sets the database
        /// </summary>
        string Database { get; set; }

        /// <summary>
        /// Gets or Sets the type of a scenario
        /// </summary>
        string ScenarioType { get; set; }
    }
}
