namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;

    #endregion

    /// <summary>
    /// Defines a list scenario component view
    /// </summary>
    public interface IScenarioListView
    {
        /// <summary>
        /// Gets or Sets a list of scenarios
        /// </summary>
        List<string> Scenarios { get; set; }

        /// <summary>
        /// Gets or sets the selected scenario further data
        /// </summary>
        string SelectedScenario { get; set; }

        /// <summary>
        /// Occurs when the scenarios list has changed
        /// </summary>
        event EventHandler<ScenariosListChangedEventArgs> ScenariosListChanged;

        /// <summary>
        /// Triggers whenever a scenario is seleted
        /// </summary>
        event EventHandler<EventArgs> SelectedScenarioChanged;
    }
}
