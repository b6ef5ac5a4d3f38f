namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class ElementParameterTypeSelector
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._ulvTypes = new Infragistics.Win.UltraWinListView.UltraListView();
            ((System.ComponentModel.ISupportInitialize)(this._ulvTypes)).BeginInit();
            this.SuspendLayout();
            // 
            // _ulvTypes
            // 
            this._ulvTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ulvTypes.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this._ulvTypes.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this._ulvTypes.Location = new System.Drawing.Point(0, 0);
            this._ulvTypes.Name = "_ulvTypes";
            this._ulvTypes.Size = new System.Drawing.Size(250, 180);
            this._ulvTypes.TabIndex = 2;
            this._ulvTypes.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Icons;
            this._ulvTypes.ViewSettingsIcons.ImageSize = new System.Drawing.Size(0, 0);
            this._ulvTypes.ViewSettingsList.ImageSize = new System.Drawing.Size(0, 0);
            this._ulvTypes.ViewSettingsList.MultiColumn = false;
            // 
            // ElementParameterTypeSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ulvTypes);
            this.Name = "ElementParameterTypeSelector";
            this.Size = new System.Drawing.Size(250, 180);
            ((System.ComponentModel.ISupportInitialize)(this._ulvTypes)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.UltraWinListView.UltraListView _ulvTypes;
    }
}
