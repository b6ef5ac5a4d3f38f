/*
 * Carries a list of scenario strings for a scenarios-list change; the constructor stores the given
 * list reference rather than a copy.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs
{
    public class ScenariosListChangedEventArgs : EventArgs
    {
        public ScenariosListChangedEventArgs(List<string> scenarios)
        {
            Scenarios = scenarios;
        }

        public List<string> Scenarios { get; set; }
    }
}
