/*
 * Console version of the scenario list view, chosen for ApplicationType.Console by
 * ScenarioListViewFactory. It keeps the scenario names and the selected scenario as plain
 * properties. It also declares the selection and list-change events that IScenarioListView
 * requires.
 */
using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.ConsoleView
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class ConsoleScenarioListView : IScenarioListView
    {
        #region Implementation of IScenarioListView

        public List<string> Scenarios { get; set; }
        public string SelectedScenario { get; set; }
        public event EventHandler<EventArgs> SelectedScenarioChanged;
        public event EventHandler<ScenariosListChangedEventArgs> ScenariosListChanged;

        #endregion Implementation of IScenarioListView
    }
}
