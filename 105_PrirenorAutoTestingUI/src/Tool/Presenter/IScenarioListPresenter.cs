namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    #region Using

    using System;
    using System.Collections.Generic;
    using AutoTestingEventArgs;

    #endregion

    /// <summary>
    ///     Scenario list presenter
    /// </summary>
    public interface IScenarioListPresenter
    {
        /// <summary>
        /// Action performed when scenario list changed
        /// </summary>
        /// <param name="scenarios">scenarios available</param>
        void OnScenariosChanged(Dictionary<string, string> scenarios);
        
        /// <summary>
        ///     Triggers when scenarios list changed
        /// </summary>
        event EventHandler<ScenariosListChangedEventArgs>
            ScenariosListChanged;

        /// <summary>
        ///     Triggers when scenario changed
        /// </summary>
        event EventHandler<ScenarioChangedEventArgs> ScenarioChanged;
    }
}
