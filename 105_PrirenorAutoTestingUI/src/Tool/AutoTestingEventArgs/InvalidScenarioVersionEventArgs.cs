/*
 * Describes a scenario whose version is not accepted: its name, its version and the supported
 * versions as one display string, all set by the constructor.
 */
using System;

namespace Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs
{
    public class InvalidScenarioVersionEventArgs : EventArgs
    {
        public Version ScenarioVersion { get; set; }
        public string ScenarioName { get; set; }
        public string SupportedVersions { get; set; }

        public InvalidScenarioVersionEventArgs(string scenarioName, Version scenarioVersion, string supportedVersions)
        {
            ScenarioName = scenarioName;
            ScenarioVersion = scenarioVersion;
            SupportedVersions = supportedVersions;
        }
    }
}
