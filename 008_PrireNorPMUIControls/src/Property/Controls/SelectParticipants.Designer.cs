#pragma warning disable 1591

namespace PrireNor.PM.UI.Controls.Property.Controls
{
	partial class SelectParticipants
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectParticipants));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.ulMessage = new DevComponents.DotNetBar.LabelX();
            this.btnAdd = new DevComponents.DotNetBar.ButtonX();
            this.ulvList = new Infragistics.Win.UltraWinListView.UltraListView();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulvList)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.ulMessage);
            this.panelEx.Controls.Add(this.btnAdd);
            this.panelEx.Controls.Add(this.ulvList);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // ulMessage
            // 
            resources.ApplyResources(this.ulMessage, "ulMessage");
            // 
            // 
            // 
            this.ulMessage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulMessage.Name = "ulMessage";
            this.ulMessage.WordWrap = true;
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // ulvList
            // 
            resources.ApplyResources(this.ulvList, "ulvList");
            this.ulvList.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvList.Name = "ulvList";
            this.ulvList.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.List;
            this.ulvList.ViewSettingsIcons.ImageSize = new System.Drawing.Size(0, 0);
            this.ulvList.ViewSettingsList.ImageSize = new System.Drawing.Size(0, 0);
            this.ulvList.ViewSettingsList.MultiColumn = false;
            // 
            // SelectParticipants
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelEx);
            this.Name = "SelectParticipants";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulvList)).EndInit();
            this.ResumeLayout(false);

        }

		#endregion


        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinListView.UltraListView ulvList;
		private DevComponents.DotNetBar.ButtonX btnAdd;
		private DevComponents.DotNetBar.LabelX ulMessage;

    }
}


#pragma warning restore 1591
