/*
 * Loads a scenario's JSON into a summary model, pushes the model to a view, and raises events when
 * the scenario can't be read or its version isn't in the supported list. OnScenarioChanged parses
 * first, then refreshes the view, then checks the version, so the check sees the version just
 * parsed. UpdateHost notifies listeners, then stores the host and refreshes the view. The model is
 * the shared state: fields set before a parse failure stay set, and fields the parse never reaches
 * keep the previous scenario's values.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.UI.Resources;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.UI.Tool.Presenter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SummaryPresenter : ISummaryPresenter
    {
        private readonly ISummaryModel _model;
        private readonly ISummaryView _view;

        public SummaryPresenter(ISummaryViewFactory viewFactory, ISummaryModel model)
        {
            _model = model;
            _view = viewFactory.GetInstance(Launcher.ApplicationType);
        }

        public void OnScenarioChanged(string scenarioContent)
        {
            // A null content leaves the model untouched, so the refresh and version check that
            // follow run on the previous scenario's data.
            GetScenarioInfo(scenarioContent);
            UpdateViewWithModel();
            CheckVersion();
        }

        public void UpdateHost(string host)
        {
            // Listeners are notified before the model changes, so during the event the model still
            // holds the old host.
            OnHostUpdated(host);
            _model.Host = host;
            UpdateViewWithModel();
        }

        private void OnHostUpdated(string host)
        {
            if (HostUpdated != null)
                HostUpdated(this, new StringEventArgs(host));
        }

        #region ISummaryPresenter Members

        public event EventHandler<InvalidScenarioVersionEventArgs> InvalidScenarioVersionSelected;
        public event EventHandler<InvalidScenarioEventArgs> InvalidScenarioSelected;
        public event EventHandler<StringEventArgs> HostUpdated;

        #endregion

        private void CheckVersion()
        {
            if (_model.ScenarioVersion == null)
            {
                OnInvalidScenarioVersionSelected();
                return;
            }

            string[] suiteSupportedVersions = Resources.Resources.SupportedVersions.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // Version equality compares every component, so a scenario version 2.1.0 doesn't match
            // a listed 2.1 (build 0 versus -1). If the list yields no entries, All is true and the
            // event is raised.
            if (suiteSupportedVersions.All(v => _model.ScenarioVersion != Version.Parse(v)))
            {
                OnInvalidScenarioVersionSelected();
            }
        }

        private void OnInvalidScenarioVersionSelected()
        {
            if (InvalidScenarioVersionSelected != null)
            {
                var invalidArgs = new InvalidScenarioVersionEventArgs(_model.ScenarioName, _model.ScenarioVersion, Resources.Resources.SupportedVersions);
                InvalidScenarioVersionSelected(this, invalidArgs);
            }
        }

        private void OnInvalidScenarioSelected()
        {
            if (InvalidScenarioSelected != null)
            {
                // Reports the first missing piece in this order: empty name, then zero requests,
                // then missing version. It reports "Undefined" when all three are set, for example
                // when only the type failed to parse.
                string type = "Undefined";
                if (string.IsNullOrEmpty(_model.ScenarioName))
                    type = "scenarioName";
                else if (_model.ScenarioRequestCount == 0)
                    type = "requests";
                else if (_model.ScenarioVersion == null)
                    type = "version";

                var invalidArgs = new InvalidScenarioEventArgs(type);
                InvalidScenarioSelected(this, invalidArgs);
            }
        }

        private void UpdateViewWithModel()
        {
            _view.Host = _model.Host;
            _view.Database = _model.Database;
            _view.ScenarioName = _model.ScenarioName;
            _view.ScenarioType = _model.ScenarioType;
            _view.RequestCount = _model.ScenarioRequestCount.ToString(CultureInfo.InvariantCulture);
            // A missing version shows as an empty field.
            _view.ScenarioVersion = _model.ScenarioVersion != null ? _model.ScenarioVersion.ToString() : string.Empty;
        }

        private void GetScenarioInfo(string scenarioContent)
        {
            if (scenarioContent == null)
                return;

            try
            {
                JToken parsedContent = JToken.Parse(scenarioContent);
                _model.ScenarioName = parsedContent["name"].ToString();
                // A missing type defaults to Process. Parsing ignores case and ToString returns
                // the enum member's own spelling, so "process" and "PROCESS" display the same.
                _model.ScenarioType = Enum.Parse(typeof(ScenarioType), parsedContent.Value<string>("type") ?? "Process", true).ToString();
                // A missing or non-array requests entry throws here, and the catch turns that into
                // an invalid-scenario event.
                var requests = (JArray)parsedContent["requests"];
                _model.ScenarioRequestCount = requests.Count;
                _model.ScenarioVersion = Version.Parse(parsedContent["version"].ToString());
                _model.Database = GetDatabaseInfo();
            }
            catch (Exception)
            {
                // Any failure lands here: bad JSON, a missing key, an unknown type or an
                // unparseable version. The caller's version check still runs afterwards.
                OnInvalidScenarioSelected();
            }
        }

        private string GetDatabaseInfo()
        {
            string database = null;
            string connectionString = Utils.ReadConfigurationSetting("DSNDB");
            var builder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            object validValue;
            // DbConnectionStringBuilder looks keys up without regard to case. The server name is
            // upper-cased.
            if (builder.TryGetValue("Data Source", out validValue))
            {
                database = validValue.ToString().ToUpperInvariant();
            }

            // Initial Catalog takes precedence and Database is the fallback. A failed TryGetValue
            // sets validValue to null, so the check below sees no catalog.
            if (!builder.TryGetValue("Initial Catalog", out validValue))
            {
                builder.TryGetValue("Database", out validValue);
            }

            if (validValue != null)
            {
                // For example, "Data Source=srv01;Initial Catalog=Tests" gives "SRV01.Tests". With
                // only a catalog the result is ".Tests", and with neither it is null.
                database = string.Format("{0}.{1}", database, validValue);
            }

            return database;
        }
    }
}
