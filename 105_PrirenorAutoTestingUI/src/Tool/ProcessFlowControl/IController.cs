namespace Prirenor.AutoTesting.UI.Tool.ProcessFlowControl
{
    #region Using

    using System;
    using System.Collections.Generic;
    using AutoTestingEventArgs;

    #endregion

    /// <summary>
    ///     Defines a contract for main application controller (process flow)
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// Gets testing options
        /// </summary>
        AutoTestingOptions Options { get; }

        /// <summary>
        ///     Launches the selected scenario
        /// </summary>
        void RunSelected();

        /// <summary>
        ///     Run selected scenarios
        /// </summary>
        void RunScenarios();

        /// <summary>
        ///     Exposes the OnError event
        /// </summary>
        event EventHandler<ControllerErrorEventArgs> OnError;

        /// <summary>
        ///     Exposes TestStarted events
        /// </summary>
        event EventHandler TestStarted;

        /// <summary>
        ///     Exposes TestCompleted events
        /// </summary>
        event EventHandler TestCompleted;

        /// <summary>
        ///     Actions performed when lists of scenarios is changed.
        /// </summary>
        /// <param name="scenarios">
        ///     Scenarios
        /// </param>
        void OnScenariosListChanged(
            Dictionary<string, string> scenarios);

        /// <summary>
        /// Starts the recorder for capturing a new scenario.
        /// </summary>
        void LaunchRecorder();

        /// <summary>
        /// Saves the current scenario.
        /// </summary>
        void SaveScenario();

        /// <summary>
        /// Builds every scenario in the list rather than only the selected one.
        /// </summary>
        void BuildAllScenarios();

        /// <summary>
        /// Runs every scenario in the list, unlike RunSelected, which launches only the selected
        /// scenario.
        /// </summary>
        void RunAllScenarios();
    }
}
