/*
 * Carries the scenario name given at construction, which code outside the class can only read.
 */
using System;

namespace Bradetec.LSIM.Link
{
    public class ScenarioEventArgs : EventArgs
    {
        public string ScenarioName { get; private set; }

        internal ScenarioEventArgs(string scenarioName)
        {
            this.ScenarioName = scenarioName;
        }
    }
}
