/*
 * Holds summary values: scenario name, type, version and request count, plus host and database.
 * Each setter hands its backing field and its property name as a literal to ModelBase.SetField, so
 * a renamed property needs its string changed too. The string fields and the version start as
 * null, and the request count starts at zero until set.
 */
using System.ComponentModel;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SummaryModel : ModelBase, ISummaryModel, INotifyPropertyChanged
    {
        private string _database;
        private string _host;
        private string _scenarioName;
        private string _scenarioType;
        private int _scenarioRequestCount;
        /// <summary>
        /// Fully qualified as System.Version; it stays null until a version is assigned.
        /// </summary>
        private System.Version _scenarioVersion;

        public string ScenarioName
        {
            get
            {
                return _scenarioName;
            }

            set
            {
                SetField(ref _scenarioName, value, "ScenarioName");
            }
        }

        public string ScenarioType
        {
            get
            {
                return _scenarioType;
            }

            set
            {
                SetField(ref _scenarioType, value, "ScenarioType");
            }
        }

        public System.Version ScenarioVersion
        {
            get { return _scenarioVersion; }
            set { SetField(ref _scenarioVersion, value, "ScenarioVersion"); }
        }

        public int ScenarioRequestCount
        {
            get { return _scenarioRequestCount; }
            set { SetField(ref _scenarioRequestCount, value, "ScenarioRequestCount"); }
        }

        public string Host
        {
            get { return _host; }
            set { SetField(ref _host, value, "Host"); }
        }

        public string Database
        {
            get { return _database; }
            set { SetField(ref _database, value, "Database"); }
        }
    }
}
