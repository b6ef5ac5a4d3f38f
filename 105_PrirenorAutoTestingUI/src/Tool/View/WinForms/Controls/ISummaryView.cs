namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    using System.ComponentModel;

    /// <summary>
    /// Defines an interface for a Summary view
    /// </summary>
    public interface ISummaryView : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or Sets the scenario name
        /// </summary>
        string ScenarioName { get; set; }

        /// <summary>
        /// Gets or Sets the scenario version
        /// </summary>
        string ScenarioVersion { get; set; }

        /// <summary>
        /// Gets or Sets the scenario request count
        /// </summary>
        string RequestCount { get; set; }

        /// <summary>
        /// Gets or Sets the scenario type
        /// </summary>
        string ScenarioType { get; set; }

        /// <summary>
        /// Gets or Sets the Host
        /// </summary>
        string Host { get; set; }

        /// <summary>
        /// Gets or Sets the Database
        /// </summary>
        string Database { get; set; }
    }
}
