using System;
using System.ComponentModel;
using System.Windows.Forms;
using Prirenor.Injection.Attributes;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.AutoTesting.UI.Tool;

namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public partial class SummaryView : UserControl, ISummaryView, INotifyPropertyChanged
    {
        #region Default constructud

        /// <summary>
        /// Default constructud
        /// </summary>
        public SummaryView()
        {
            InitializeComponent();

            // Replaces the designer placeholder texts such as "[WebServer]" so no placeholder
            // shows before a scenario is chosen. A WinForms Text set to null reads back as an
            // empty string, so these getters return "" rather than null.
            Host = null;
            Database = null;
            RequestCount = null;
            ScenarioName = null;
            ScenarioType = null;
            ScenarioVersion = null;
        }

        #endregion

        #region ISummaryView

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the host of the web app to execute the test based on this scenario
        /// </summary>
        public string Host
        {
            get
            {
                return this.lblWebServerContent.Text;
            }

            set
            {
                // Skips the assignment when the text is unchanged, avoiding a needless repaint.
                // Since Text never holds null, passing null again after a reset still assigns.
                if (this.lblWebServerContent.Text == value) return;

                this.lblWebServerContent.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the Database to connect to to execute this scenario
        /// </summary>
        public string Database
        {
            get
            {
                return this.lblDatabaseContent.Text;
            }

            set
            {
                if (this.lblDatabaseContent.Text == value) return;

                this.lblDatabaseContent.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of request this scenario contains
        /// </summary>
        public string RequestCount
        {
            get
            {
                return this.lblrequestCountContent.Text;
            }

            set
            {
                if (this.lblrequestCountContent.Text == value) return;

                this.lblrequestCountContent.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the Scenario
        /// </summary>
        public string ScenarioName
        {
            get
            {
                // The name is shown in a read-only, borderless TextBox rather than a Label so it
                // can be selected and copied. Its width is fixed at 194, so long names are
                // clipped.
                return this.txtScenarioName.Text;
            }

            set
            {
                if (this.txtScenarioName.Text == value) return;

                this.txtScenarioName.Text = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the Type of this Scenario
        /// </summary>
        public string ScenarioType
        {
            get
            {
                return this.lblScenarioTypeContent.Text;
            }

            set
            {
                if (this.lblScenarioTypeContent.Text == value) return;

                this.lblScenarioTypeContent.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the version of the scenario
        /// </summary>
        public string ScenarioVersion
        {
            get
            {
                return this.lblVersionContent.Text;
            }

            set
            {
                if (this.lblVersionContent.Text == value) return;

                this.lblVersionContent.Text = value;
            }
        }

        #endregion
    }
}
