/*
 * Keeps the named scenarios in the shared model and reports which one the user picks.
 * OnScenariosChanged stores a name-to-content dictionary and gives the view its keys. When the
 * view's selection changes, the selected name is looked up and its content is raised in
 * ScenarioChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScenarioListPresenter : IScenarioListPresenter
    {
        private readonly IScenarioListModel _model;
        private readonly IScenarioListView _view;
        public event EventHandler<ScenariosListChangedEventArgs> ScenariosListChanged;
        public event EventHandler<ScenarioChangedEventArgs> ScenarioChanged;

        public ScenarioListPresenter(IScenarioListViewFactory viewFactory, IScenarioListModel model)
        {
            _model = model;
            _view = viewFactory.GetInstance(Launcher.ApplicationType);

            _view.SelectedScenarioChanged += OnSelectedScenarioChanged;
        }

        private void OnSelectedScenarioChanged(object sender, EventArgs eventArgs)
        {
            // The selected name must be a key of the model's dictionary, otherwise the indexer
            // throws KeyNotFoundException.
            var scenario = _model.Scenarios[_view.SelectedScenario];
            if(ScenarioChanged != null)
            {
                ScenarioChanged(this, new ScenarioChangedEventArgs(scenario));
            }
        }

        /// <summary>
        /// Keys each scenario by its JSON name property. When two scenarios share a name, only the
        /// later one's content is kept.
        /// </summary>
        private void LoadScenariosContentsToModel(IEnumerable<string> scenarios)
        {
            var scenariosList = new Dictionary<string, string>();
            foreach (var scenario in scenarios)
            {
                var scenarioName = GetScenarioName(scenario);
                scenariosList[scenarioName] = scenario;
            }

            _model.Scenarios = scenariosList;    
        }

        private string GetScenarioName(string scenarioData)
        {
            try
            {
                var scenario = JObject.Parse(scenarioData);
                var scenarioName = scenario["name"].ToString();
                return scenarioName;
            }
            catch(Exception e)
            {
                // Any parse failure, or a missing name property that makes the ToString call
                // throw, is rewrapped as an ArgumentException naming scenarioData.
                throw new ArgumentException("Invalid scenario data", "scenarioData", e);
            }
        }

        public void OnScenariosChanged(Dictionary<string, string> scenarios)
        {
            _model.Scenarios = scenarios;
            // The view receives a new list of names copied from the keys, in the dictionary's
            // enumeration order.
            _view.Scenarios = _model.Scenarios.Keys.ToList();
        }
    }
}
