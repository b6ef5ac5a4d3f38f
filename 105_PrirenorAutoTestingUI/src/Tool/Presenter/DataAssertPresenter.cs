/*
 * Builds the list of data assertions for a scenario and turns the user's Ignore choices back into
 * an exclusions array. OnScenarioChanged parses the scenario JSON into the shared model, then
 * pushes that list to the view. GetDataAssertExclusions first pulls the view's list into the
 * model, so the edits made in the view are what count.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DataAssertPresenter : IDataAssertPresenter
    {
        private const string ExclusionsToken = "exclusions";
        private const string RequestsToken = "requests";
        private readonly DataAssertModel _model;
        private readonly IDataAssertView _view;

        public DataAssertPresenter(IDataAssertViewFactory viewFactory, DataAssertModel model)
        {
            _model = model;
            _view = viewFactory.GetInstance(Launcher.ApplicationType);
        }

        public void OnScenarioChanged(string scenarioContent)
        {
            LoadDataAssertsIntoModel(scenarioContent);
            UpdateViewWithModel();
        }

        private void UpdateViewWithModel()
        {
            _view.DataAsserts = _model.DataAsserts;
        }

        public JArray GetDataAssertExclusions()
        {
            // Reading the view first captures the Ignore flags the user changed. The returned
            // JArray holds only ignored expressions, for example ["a.b"] when only a.b is marked
            // Ignore.
            _model.DataAsserts = _view.DataAsserts;
            var exclusions = new JArray();
            foreach (var ex in _model.DataAsserts.Where(dataAssert => dataAssert.Ignore))
            {
                exclusions.Add(ex.Expression);
            }
            return exclusions;
        }

        private void LoadDataAssertsIntoModel(string scenarioContent)
        {
            // Null content leaves the previous model list in place.
            if(scenarioContent != null)
            {
                var definition = JToken.Parse(scenarioContent);

                var dataAsserts = new List<DataAssert>();

                // Every listed exclusion starts as an ignored entry. When the token is present it
                // must be a JSON array, otherwise the cast throws.
                var exclusionsData = (JArray)definition.SelectToken(ExclusionsToken);
                if (exclusionsData != null)
                {
                    dataAsserts = exclusionsData
                        .Select(exclusion => new DataAssert
                            {
                                Expression = exclusion.ToString(),
                                Ignore = true
                            })
                        .ToList();
                }

                // The scenario needs a requests token. Requests without an assert token are
                // skipped.
                foreach (var request in definition.SelectToken(RequestsToken))
                {
                    if (request.SelectToken("assert") == null)
                    {
                        continue;
                    }

                    foreach (var assert in request.SelectToken("assert").Where(assert => (string)assert["type"] == "data")
                        )
                    {
                        // Only elements[0] is read, and its equals value must be a JSON object.
                        var dataToAssert = (JObject)assert["elements"][0]["equals"];
                        foreach (var prop in dataToAssert.Properties())
                        {
                            // Names already listed, whether from exclusions or from earlier
                            // requests, are skipped, so each expression appears once and stays
                            // ignored if it was excluded. Example: exclusions ["a"] and equals
                            // {"a":1,"b":2} give a (ignored) and b (not ignored).
                            var dataAssert = dataAsserts.FirstOrDefault(x => x.Expression == prop.Name);
                            if (dataAssert == null)
                            {
                                dataAsserts.Add(new DataAssert
                                {
                                    Expression = prop.Name,
                                    Ignore = false
                                });
                            }
                        }
                    }
                }
            
                // A fresh list replaces the model's, so entries from the previous scenario do not
                // carry over.
                _model.DataAsserts = new List<IDataAssert>();
                _model.DataAsserts.AddRange(dataAsserts);
            }
        }
    }
}
