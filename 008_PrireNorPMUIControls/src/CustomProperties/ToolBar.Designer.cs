namespace PrireNor.PM.UI.Controls.CustomProperties
{
	partial class ToolBar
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBar));
			this.btnEdit = new DevComponents.DotNetBar.ButtonX();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.ulName = new System.Windows.Forms.LinkLabel();
			this.panelExButtons = new DevComponents.DotNetBar.PanelEx();
			this.btnDown = new DevComponents.DotNetBar.ButtonX();
			this.btnUp = new DevComponents.DotNetBar.ButtonX();
			this.btnShare = new DevComponents.DotNetBar.ButtonX();
			this.btnDelete = new DevComponents.DotNetBar.ButtonX();
			this.btnAdd = new DevComponents.DotNetBar.ButtonX();
			this.tableLayoutPanel.SuspendLayout();
			this.panelExButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnEdit
			// 
			this.btnEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.btnEdit, "btnEdit");
			this.btnEdit.BackColor = System.Drawing.Color.Transparent;
			this.btnEdit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnEdit.Image")));
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.TabStop = false;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// tableLayoutPanel
			// 
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.ulName, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.panelExButtons, 1, 0);
			this.tableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			// 
			// ulName
			// 
			this.ulName.ActiveLinkColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.ulName, "ulName");
			this.ulName.ForeColor = System.Drawing.Color.Transparent;
			this.ulName.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.ulName.LinkColor = System.Drawing.Color.Black;
			this.ulName.Name = "ulName";
			this.ulName.VisitedLinkColor = System.Drawing.Color.Black;
			this.ulName.MouseHover += new System.EventHandler(this.ulName_MouseHover);
			// 
			// panelExButtons
			// 
			this.panelExButtons.CanvasColor = System.Drawing.Color.Transparent;
			this.panelExButtons.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.panelExButtons.Controls.Add(this.btnEdit);
			this.panelExButtons.Controls.Add(this.btnDown);
			this.panelExButtons.Controls.Add(this.btnUp);
			this.panelExButtons.Controls.Add(this.btnShare);
			this.panelExButtons.Controls.Add(this.btnDelete);
			this.panelExButtons.Controls.Add(this.btnAdd);
			resources.ApplyResources(this.panelExButtons, "panelExButtons");
			this.panelExButtons.Name = "panelExButtons";
			this.panelExButtons.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelExButtons.Style.BackColor1.Alpha = ((byte)(0));
			this.panelExButtons.Style.BackColor1.Color = System.Drawing.Color.Transparent;
			this.panelExButtons.Style.BackColor2.Alpha = ((byte)(0));
			this.panelExButtons.Style.BackColor2.Color = System.Drawing.Color.Transparent;
			this.panelExButtons.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panelExButtons.Style.BorderWidth = 0;
			this.panelExButtons.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelExButtons.Style.GradientAngle = 90;
			// 
			// btnDown
			// 
			this.btnDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.btnDown, "btnDown");
			this.btnDown.BackColor = System.Drawing.Color.Transparent;
			this.btnDown.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
			this.btnDown.Name = "btnDown";
			this.btnDown.TabStop = false;
			this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
			// 
			// btnUp
			// 
			this.btnUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.btnUp, "btnUp");
			this.btnUp.BackColor = System.Drawing.Color.Transparent;
			this.btnUp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
			this.btnUp.Name = "btnUp";
			this.btnUp.TabStop = false;
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			// 
			// btnShare
			// 
			this.btnShare.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.btnShare, "btnShare");
			this.btnShare.BackColor = System.Drawing.Color.Transparent;
			this.btnShare.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnShare.Image = ((System.Drawing.Image)(resources.GetObject("btnShare.Image")));
			this.btnShare.Name = "btnShare";
			this.btnShare.TabStop = false;
			this.btnShare.Click += new System.EventHandler(this.btnShare_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.btnDelete, "btnDelete");
			this.btnDelete.BackColor = System.Drawing.Color.Transparent;
			this.btnDelete.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnDelete.Cursor = System.Windows.Forms.Cursors.Default;
			this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.TabStop = false;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			resources.ApplyResources(this.btnAdd, "btnAdd");
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// ToolBar
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.tableLayoutPanel);
			this.MinimumSize = new System.Drawing.Size(0, 26);
			this.Name = "ToolBar";
			this.tableLayoutPanel.ResumeLayout(false);
			this.panelExButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.LinkLabel ulName;
		private DevComponents.DotNetBar.PanelEx panelExButtons;
		private DevComponents.DotNetBar.ButtonX btnShare;
		private DevComponents.DotNetBar.ButtonX btnDelete;
		private DevComponents.DotNetBar.ButtonX btnDown;
		private DevComponents.DotNetBar.ButtonX btnUp;
		private DevComponents.DotNetBar.ButtonX btnAdd;
		private DevComponents.DotNetBar.ButtonX btnEdit;
	}
}
