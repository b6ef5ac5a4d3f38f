/*
 * Console version of the tasks view, chosen for ApplicationType.Console by TasksViewFactory. It
 * holds the task list as a plain property, which starts null, and displays nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.ConsoleView
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class ConsoleTasksView : ITasksView
    {
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Implementation of INotifyPropertyChanged

        public List<ITaskModel> Tasks { get; set; }
    }
}
