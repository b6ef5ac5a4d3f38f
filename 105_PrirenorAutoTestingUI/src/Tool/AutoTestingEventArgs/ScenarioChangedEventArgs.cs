/*
 * Carries the raw content string of a scenario, as ScenarioListPresenter raises it when the user
 * picks a scenario.
 */
using System;

namespace Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs
{
    public class ScenarioChangedEventArgs : EventArgs
    {
        public ScenarioChangedEventArgs(string scenarioContent)
        {
            ScenarioContent = scenarioContent;
        }

        public string ScenarioContent { get; set; }
    }
}
