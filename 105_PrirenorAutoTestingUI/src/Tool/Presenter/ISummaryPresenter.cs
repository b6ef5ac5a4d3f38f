namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    #region Using

    using System;
    using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;

    #endregion

    /// <summary>
    ///     Defines a summary presenter
    /// </summary>
    public interface ISummaryPresenter
    {
        /// <summary>
        /// Action performed when selected scenario changed
        /// </summary>
        /// <param name="scenarioContent">scenario content</param>
        void OnScenarioChanged(string scenarioContent);

        /// <summary>
        /// Updates the host shown in the summary with the given value.
        /// </summary>
        void UpdateHost(string host);

        /// <summary>
        /// Triggers when there is a invalid scenario selected
        /// </summary>
        event EventHandler<InvalidScenarioVersionEventArgs> InvalidScenarioVersionSelected;

        /// <summary>
        /// Triggers when there is a invalid scenario selected
        /// </summary>
        event EventHandler<InvalidScenarioEventArgs> InvalidScenarioSelected;

        /// <summary>
        /// Carries the new host value as a string after an update.
        /// </summary>
        event EventHandler<StringEventArgs> HostUpdated;
    }
}
