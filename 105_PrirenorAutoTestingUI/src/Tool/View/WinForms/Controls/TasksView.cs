using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    /// <summary>
    /// Lists the human tasks of the selected scenario; the user and domain of each task can be
    /// edited, and the tasks list presenter reads them back when it builds the requests.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public partial class TasksView : UserControl, ITasksView
    {
        private List<ITaskModel> _tasks;

        public TasksView()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the tasks shown in the grid. The grid edits the same task objects.
        /// </summary>
        public List<ITaskModel> Tasks
        {
            get { return _tasks; }
            set
            {
                if (_tasks == value) return;

                _tasks = value;
                TasksGrid.DataSource = value == null ? null : new BindingList<ITaskModel>(value);
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Tasks"));
            }
        }
    }
}
