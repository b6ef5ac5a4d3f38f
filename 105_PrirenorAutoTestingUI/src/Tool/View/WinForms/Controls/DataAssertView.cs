using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    /// <summary>
    /// Lists the data asserts of the selected scenario with a tick to exclude each one; the data
    /// assert presenter reads the ticks back as the scenario's exclusions.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public partial class DataAssertView : UserControl, IDataAssertView
    {
        private List<IDataAssert> _dataAsserts;

        public DataAssertView()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the data asserts shown in the grid. The grid edits the same assert objects.
        /// </summary>
        public List<IDataAssert> DataAsserts
        {
            get { return _dataAsserts; }
            set
            {
                if (_dataAsserts == value) return;

                _dataAsserts = value;
                DataAssertsGrid.DataSource = value == null ? null : new BindingList<IDataAssert>(value);
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DataAsserts"));
            }
        }
    }
}
