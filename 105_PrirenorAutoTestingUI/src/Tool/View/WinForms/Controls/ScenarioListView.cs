using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Prirenor.AutoTesting.UI.Tool;
using Prirenor.AutoTesting.UI.Tool.AutoTestingEventArgs;

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public partial class ScenarioListView : UserControl, IScenarioListView
    {
        #region Default constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ScenarioListView()
        {
            InitializeComponent();
        }

        #endregion

        #region IScenariosView

        /// <summary>
        /// Gets or sets the scenarios to show in the ListBox
        /// </summary>
        public List<String> Scenarios
        {
            get
            {
                // Returns null while nothing is bound. Throws InvalidCastException if DataSource
                // was given anything other than a List<string>.
                return (List<string>)ScenarioListBox.DataSource;
            }
            set
            {
                // Reference comparison: assigning the same list instance again keeps the current
                // selection and does not rebind.
                if (ScenarioListBox.DataSource == value) return;

                // Cleared before binding so a name from the old list is not kept. Binding a
                // non-empty list can select an item, which sets the value again through
                // ScenarioChanged.
                SelectedScenario = null;
                ScenarioListBox.DataSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected scenario name
        /// </summary>
        /// <value>
        /// The selected scenario.
        /// </value>
        public string SelectedScenario { get; set; }

        /// <summary>
        /// Using when the scenario was changed
        /// </summary>
        public event EventHandler<EventArgs> SelectedScenarioChanged;

        /// <summary>
        /// Using when the scenario list was changed
        /// </summary>
        public event EventHandler<ScenariosListChangedEventArgs> ScenariosListChanged;

        #endregion

        #region Events

        /// <summary>
        /// Fires the when a new item of list box was selected 
        /// </summary>
        private void ScenarioChanged(object sender, EventArgs e)
        {
            // With no item selected, such as after binding an empty list, the previous
            // SelectedScenario is kept and no change event is raised.
            if (ScenarioListBox.SelectedItem == null) return;

            SelectedScenario = (string)ScenarioListBox.SelectedItem;

            // Fire change event
            if (SelectedScenarioChanged != null) SelectedScenarioChanged(this, e);
        }

        #endregion
    }
}
