/*
 * Console version of the summary view, chosen for ApplicationType.Console by SummaryViewFactory.
 * It stores the host, database, request count and scenario name, type and version as plain strings
 * and prints none of them.
 */
using System.ComponentModel;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.ConsoleView
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class ConsoleSummaryView : ISummaryView
    {
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Implementation of INotifyPropertyChanged

        public string Host { get; set; }
        public string Database { get; set; }
        public string RequestCount { get; set; }
        public string ScenarioName { get; set; }
        public string ScenarioType { get; set; }
        public string ScenarioVersion { get; set; }
    }
}
