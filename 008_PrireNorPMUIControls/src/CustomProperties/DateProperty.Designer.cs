namespace PrireNor.PM.UI.Controls.CustomProperties
{
	partial class DateProperty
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
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateProperty));
			this.uccDate = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
			((System.ComponentModel.ISupportInitialize)(this.uccDate)).BeginInit();
			this.SuspendLayout();
			// 
			// uccDate
			// 
			this.uccDate.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton;
			this.uccDate.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.uccDate.FormatProvider = new System.Globalization.CultureInfo("en-US");
			resources.ApplyResources(this.uccDate, "uccDate");
			this.uccDate.MaskInput = "{date}";
			this.uccDate.Name = "uccDate";
			this.uccDate.Value = null;
			// 
			// DateProperty
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.uccDate);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.MinimumSize = new System.Drawing.Size(0, 21);
			this.Name = "DateProperty";
			((System.ComponentModel.ISupportInitialize)(this.uccDate)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor uccDate;
	}
}
