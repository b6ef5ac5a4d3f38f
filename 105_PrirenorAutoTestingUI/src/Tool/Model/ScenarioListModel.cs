/*
 * Maps each scenario's name to its full content string. ScenarioListPresenter replaces the whole
 * dictionary, shows its keys in the view, and looks up the selected name to get the content.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScenarioListModel : ModelBase, IScenarioListModel, INotifyPropertyChanged
    {
        private Dictionary<string, string> _scenarios;

        public Dictionary<string, string> Scenarios
        {
            get
            {
                return _scenarios;
            }
            set
            {
                SetField(ref _scenarios, value, "Scenarios");
            }
        }
    }
}
