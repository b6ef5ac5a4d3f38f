using Infragistics.Win;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Represents a list of options which can be selected using a radio button
    /// </summary>
    public class SelectionRadioList : System.Windows.Forms.UserControl, IValidable
    {
        #region Constructors

        /// <summary>
        /// Initializing all the components
        /// </summary>
        public SelectionRadioList()
        {
            // labMessage is added after uosOptions, so it is docked first and takes the top strip,
            // and the option set fills the rest.
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the selected index of the option set
        /// </summary>
        public int CheckedIndex
        {
            get { return this.uosOptions.CheckedIndex; }
            set { this.uosOptions.CheckedIndex = value; }
        }

        /// <summary>
        /// Gets/sets the selected element of the option set
        /// </summary>
        public Infragistics.Win.ValueListItem CheckedItem
        {
            get { return this.uosOptions.CheckedItem; }
            set { this.uosOptions.CheckedItem = value; }
        }

        /// <summary>
        /// Gets/sets whether one item should be selected or not
        /// </summary>
        public bool CheckSelected
        {
            get { return this.checkSelected; }
            set { this.checkSelected = value; }
        }

        /// <summary>
        /// Gets/sets the display member of the list
        /// </summary>
        public string DisplayMember
        {
            get { return this.uosOptions.DisplayMember; }
            set { this.uosOptions.DisplayMember = value; }
        }

        /// <summary>
        /// Gets/sets the data source of the control
        /// </summary>
        public object DataSource
        {
            get { return this.uosOptions.DataSource; }
            set { this.uosOptions.DataSource = value; }
        }

        /// <summary>
        /// Gets the items collection
        /// </summary>
        public Infragistics.Win.ValueListItemsCollection Items
        {
            get { return this.uosOptions.Items; }
        }

        /// <summary>
        /// Gets/sets the message above the list
        /// </summary>
        public string Message
        {
            // The label auto-sizes, so a longer message takes height from the option list below.
            get { return this.labMessage.Text; }
            set { this.labMessage.Text = value; }
        }

        /// <summary>
        /// Gets/sets the value member of the list
        /// </summary>
        public string ValueMember
        {
            get { return this.uosOptions.ValueMember; }
            set { this.uosOptions.ValueMember = value; }
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Validates the information whether it is ok to proceed or not
        /// </summary>
        /// <returns></returns>
        bool IValidable.Validate()
        {
            // Validate is reached only through an IValidable reference. The check applies only
            // when CheckSelected is true, and checkSelected defaults to false, so by default any
            // state passes, including no option checked.
            if (this.checkSelected && this.uosOptions.CheckedItem == null)
            {
                // The user is warned here, so callers only need to act on the false result to stop
                // moving on.
                MessageBoxPrireNor.Show(
                    PrireNor.PM.Resources.UI.Controls.Messages.SelectionRadioList_SelectAnOption,
                    PrireNor.PM.Resources.UI.Controls.Messages.Warning,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns whether the form should allow cancel process. It should be always true
        /// </summary>
        /// <returns></returns>
        public bool CanCancel()
        {
            // Cancelling is never blocked, even when CheckSelected is set and nothing is checked.
            return true;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Overrides the form dispose method to free some resources on it
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it can be null here; the check
            // keeps Dispose from throwing.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            // Runs even when disposing is false, so the base control still releases its own
            // resources.
            base.Dispose(disposing);
        }

        #region Windows Forms Designer Generated Code

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panMain;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet uosOptions;
        private bool checkSelected;
        private DevComponents.DotNetBar.LabelX labMessage;

        /// <summary>
        /// Initializes the components of the control
        /// </summary>
        private void InitializeComponent()
        {
            this.panMain = new DevComponents.DotNetBar.PanelEx();
            this.uosOptions = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.labMessage = new DevComponents.DotNetBar.LabelX();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uosOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panMain.Controls.Add(this.uosOptions);
            this.panMain.Controls.Add(this.labMessage);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Location = new System.Drawing.Point(0, 0);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(411, 86);
            this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panMain.Style.GradientAngle = 90;
            this.panMain.TabIndex = 0;
            // 
            // uosOptions
            // 
            this.uosOptions.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.uosOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uosOptions.ItemOrigin = new System.Drawing.Point(5, 3);
            this.uosOptions.ItemSpacingVertical = 3;
            this.uosOptions.Location = new System.Drawing.Point(0, 17);
            this.uosOptions.Name = "uosOptions";
            this.uosOptions.Size = new System.Drawing.Size(411, 69);
            this.uosOptions.TabIndex = 1;
            // 
            // labMessage
            // 
            this.labMessage.AutoSize = true;
            this.labMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.labMessage.Location = new System.Drawing.Point(0, 0);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(228, 17);
            this.labMessage.TabIndex = 0;
            this.labMessage.Text = "Here goes the information message for the list";
            // 
            // SelectionRadioList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panMain);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SelectionRadioList";
            this.Size = new System.Drawing.Size(411, 86);
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uosOptions)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
