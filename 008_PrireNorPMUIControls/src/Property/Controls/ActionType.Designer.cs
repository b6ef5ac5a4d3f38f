namespace PrireNor.PM.UI.Controls.Property.Controls
{
	partial class ActionType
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionType));
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			this.uteContent = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.btnOpen = new DevComponents.DotNetBar.ButtonX();
			this.openFile = new System.Windows.Forms.OpenFileDialog();
			this.ckbContent = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.ckbExtendedAttribute = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.ulNew = new Infragistics.Win.Misc.UltraLabel();
			this.ulExtAttribute = new Infragistics.Win.Misc.UltraLabel();
			this.btnExtendedAttribute = new DevComponents.DotNetBar.ButtonX();
			this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
			this.ulDescription = new Infragistics.Win.Misc.UltraLabel();
			this.ckbDescription = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.uteExtendedAttribute = new Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor();
			this.ulDescriptionText = new Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor();
			((System.ComponentModel.ISupportInitialize)(this.uteContent)).BeginInit();
			this.SuspendLayout();
			// 
			// uteContent
			// 
			resources.ApplyResources(this.uteContent, "uteContent");
			this.uteContent.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.uteContent.Name = "uteContent";
			this.uteContent.ReadOnly = true;
			this.uteContent.MouseCaptureChanged += new System.EventHandler(this.uteContent_MouseCaptureChanged);
			// 
			// btnOpen
			// 
			this.btnOpen.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.btnOpen, "btnOpen");
			this.btnOpen.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// openFile
			// 
			this.openFile.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
			// 
			// ckbContent
			// 
			this.ckbContent.BackgroundStyle.Class = "";
			this.ckbContent.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ckbContent.CheckBoxPosition = DevComponents.DotNetBar.eCheckBoxPosition.Top;
			this.ckbContent.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			this.ckbContent.Checked = true;
			this.ckbContent.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckbContent.CheckValue = "Y";
			resources.ApplyResources(this.ckbContent, "ckbContent");
			this.ckbContent.Name = "ckbContent";
			this.ckbContent.TextColor = System.Drawing.Color.Black;
			this.ckbContent.CheckedChanged += new System.EventHandler(this.ckbContent_CheckedChanged);
			// 
			// ckbExtendedAttribute
			// 
			this.ckbExtendedAttribute.BackgroundStyle.Class = "";
			this.ckbExtendedAttribute.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ckbExtendedAttribute.CheckBoxPosition = DevComponents.DotNetBar.eCheckBoxPosition.Top;
			this.ckbExtendedAttribute.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			resources.ApplyResources(this.ckbExtendedAttribute, "ckbExtendedAttribute");
			this.ckbExtendedAttribute.Name = "ckbExtendedAttribute";
			this.ckbExtendedAttribute.TextColor = System.Drawing.Color.Black;
			this.ckbExtendedAttribute.CheckedChanged += new System.EventHandler(this.ckbExtendedAttribute_CheckedChanged);
			// 
			// ulNew
			// 
			resources.ApplyResources(appearance2, "appearance2");
			this.ulNew.Appearance = appearance2;
			resources.ApplyResources(this.ulNew, "ulNew");
			this.ulNew.Name = "ulNew";
			// 
			// ulExtAttribute
			// 
			resources.ApplyResources(appearance1, "appearance1");
			this.ulExtAttribute.Appearance = appearance1;
			resources.ApplyResources(this.ulExtAttribute, "ulExtAttribute");
			this.ulExtAttribute.Name = "ulExtAttribute";
			// 
			// btnExtendedAttribute
			// 
			this.btnExtendedAttribute.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			resources.ApplyResources(this.btnExtendedAttribute, "btnExtendedAttribute");
			this.btnExtendedAttribute.AutoExpandOnClick = true;
			this.btnExtendedAttribute.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnExtendedAttribute.Image = ((System.Drawing.Image)(resources.GetObject("btnExtendedAttribute.Image")));
			this.btnExtendedAttribute.Name = "btnExtendedAttribute";
			this.btnExtendedAttribute.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
			this.buttonItem1});
			// 
			// buttonItem1
			// 
			this.buttonItem1.Name = "buttonItem1";
			resources.ApplyResources(this.buttonItem1, "buttonItem1");
			// 
			// ulDescription
			// 
			resources.ApplyResources(appearance4, "appearance4");
			this.ulDescription.Appearance = appearance4;
			resources.ApplyResources(this.ulDescription, "ulDescription");
			this.ulDescription.Name = "ulDescription";
			// 
			// ckbDescription
			// 
			this.ckbDescription.BackgroundStyle.Class = "";
			this.ckbDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ckbDescription.CheckBoxPosition = DevComponents.DotNetBar.eCheckBoxPosition.Top;
			this.ckbDescription.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			resources.ApplyResources(this.ckbDescription, "ckbDescription");
			this.ckbDescription.Name = "ckbDescription";
			this.ckbDescription.CheckedChanged += new System.EventHandler(this.ckbDescription_CheckedChanged);
			// 
			// uteExtendedAttribute
			// 
			resources.ApplyResources(this.uteExtendedAttribute, "uteExtendedAttribute");
			this.uteExtendedAttribute.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.uteExtendedAttribute.Name = "uteExtendedAttribute";
			this.uteExtendedAttribute.ReadOnly = true;
			this.uteExtendedAttribute.ScrollBarDisplayStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarDisplayStyle.Never;
			// 
			// ulDescriptionText
			// 
			resources.ApplyResources(this.ulDescriptionText, "ulDescriptionText");
			this.ulDescriptionText.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.ulDescriptionText.Name = "ulDescriptionText";
			this.ulDescriptionText.ReadOnly = true;
			// 
			// ActionType
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ulDescriptionText);
			this.Controls.Add(this.uteExtendedAttribute);
			this.Controls.Add(this.ckbDescription);
			this.Controls.Add(this.ulDescription);
			this.Controls.Add(this.ulExtAttribute);
			this.Controls.Add(this.ulNew);
			this.Controls.Add(this.ckbExtendedAttribute);
			this.Controls.Add(this.ckbContent);
			this.Controls.Add(this.btnExtendedAttribute);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.uteContent);
			this.Name = "ActionType";
			((System.ComponentModel.ISupportInitialize)(this.uteContent)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Infragistics.Win.UltraWinEditors.UltraTextEditor uteContent;
		private DevComponents.DotNetBar.ButtonX btnOpen;
		private DevComponents.DotNetBar.ButtonX btnExtendedAttribute;
		private System.Windows.Forms.OpenFileDialog openFile;
		private DevComponents.DotNetBar.Controls.CheckBoxX ckbContent;
		private DevComponents.DotNetBar.Controls.CheckBoxX ckbExtendedAttribute;
		private Infragistics.Win.Misc.UltraLabel ulNew;
		private Infragistics.Win.Misc.UltraLabel ulExtAttribute;
		private DevComponents.DotNetBar.ButtonItem buttonItem1;
		private Infragistics.Win.Misc.UltraLabel ulDescription;
		private DevComponents.DotNetBar.Controls.CheckBoxX ckbDescription;
		private Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor uteExtendedAttribute;
		private Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor ulDescriptionText;
	}
}
