namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Prirenor.AutoTesting.UI.Tool.Model;

    /// <summary>
    /// View side of the task list; it shares the ITaskModel items and raises change notifications.
    /// </summary>
    public interface ITasksView : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or Sets the tasks available on a given scenario
        /// </summary>
        List<ITaskModel> Tasks { get; set; }
    }
}
