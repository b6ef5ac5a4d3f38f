/*
 * Shows a styled message box that takes the same settings as MessageBox. The constructor sets the
 * caption and text, then PaintButtons maps the button set onto three buttons laid out from the
 * right. PaintIcon picks an image or hides the icon column, and PaintDefaultButton focuses a
 * button using the count that PaintButtons returned. Sizing waits for the Load event: PaintSize
 * wraps long lines through FixText, fits the window to the label, icon and button panel, and then
 * the form is centred. Clicking the text passes a help link resource to OS.OpenUrl when the text
 * contains it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using PrireNor.PM.BusinessLogic.Util;
using DevComponents.DotNetBar;
using PrireNor.PM.Resources.UI;

namespace PrireNor.PM.UI.Controls.Common
{
	/// <summary>
	/// Styled message box with localized buttons and icons.
	/// </summary>
	public class FrmMessageBox : DevComponents.DotNetBar.Office2007Form
	{
       
		/// <summary>
		/// Button captions come from resource strings and are read when each instance is created.
		/// </summary>
		readonly private string m_sOK = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_Ok;
        readonly private string m_sCancel = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_Cancel;
        readonly private string m_sYes = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_Yes;
        readonly private string m_sNo = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_No;
        readonly private string m_sAbort = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_Abort;
        readonly private string m_sRetry = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_Retry;
        readonly private string m_sIgnore = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_Ignore;


		/// <summary>
		/// Line length in characters beyond which FixText inserts breaks.
		/// </summary>
		const int m_iMaxTextLength = 100;
		const int m_iMaxHeight = 580;
        /// <summary>
        /// Used to split, break and rejoin the text; only '\n' is treated as a line separator.
        /// </summary>
        const string NewLine = "\n";

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.PictureBox PictureIcon;
		private System.Windows.Forms.Panel PnlBottom;
		private System.Windows.Forms.Panel PnlLeft;
		private System.Windows.Forms.Panel PnlFill;
		private System.Windows.Forms.Panel PnlButtons;
		private DevComponents.DotNetBar.ButtonX buttonX3;
		private DevComponents.DotNetBar.ButtonX buttonX2;
		private DevComponents.DotNetBar.ButtonX buttonX1;
		private DevComponents.DotNetBar.LabelX LblText;
		private IWin32Window m_oOwner;
		private DevComponents.DotNetBar.PanelEx panelEx;

		/// <summary>
		/// Constructor.
		/// </summary>
		public FrmMessageBox(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon, MessageBoxDefaultButton _eDefault, MessageBoxOptions _eOption)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_oOwner = oOwner;

			this.Text = sCaption;
			this.LblText.Text = sText;

			// Buttons are set up first because PaintDefaultButton needs the number of visible
			// buttons that PaintButtons returns.
			Int32 iNumButtons = PaintButtons(eButtons);
			PaintIcon(eIcon);
			PaintDefaultButton(_eDefault, iNumButtons);
		}

		/// <summary>
		/// Releases the used resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMessageBox));
			this.PictureIcon = new System.Windows.Forms.PictureBox();
			this.PnlBottom = new System.Windows.Forms.Panel();
			this.PnlButtons = new System.Windows.Forms.Panel();
			this.buttonX3 = new DevComponents.DotNetBar.ButtonX();
			this.buttonX2 = new DevComponents.DotNetBar.ButtonX();
			this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
			this.PnlLeft = new System.Windows.Forms.Panel();
			this.PnlFill = new System.Windows.Forms.Panel();
			this.LblText = new DevComponents.DotNetBar.LabelX();
			this.panelEx = new DevComponents.DotNetBar.PanelEx();
			((System.ComponentModel.ISupportInitialize)(this.PictureIcon)).BeginInit();
			this.PnlBottom.SuspendLayout();
			this.PnlButtons.SuspendLayout();
			this.PnlLeft.SuspendLayout();
			this.PnlFill.SuspendLayout();
			this.panelEx.SuspendLayout();
			this.SuspendLayout();
			// 
			// PictureIcon
			// 
			this.PictureIcon.Location = new System.Drawing.Point(8, 16);
			this.PictureIcon.Name = "PictureIcon";
			this.PictureIcon.Size = new System.Drawing.Size(50, 50);
			this.PictureIcon.TabIndex = 0;
			this.PictureIcon.TabStop = false;
			// 
			// PnlBottom
			// 
			this.PnlBottom.BackColor = System.Drawing.Color.Transparent;
			this.PnlBottom.Controls.Add(this.PnlButtons);
			this.PnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PnlBottom.Location = new System.Drawing.Point(0, 143);
			this.PnlBottom.Name = "PnlBottom";
			this.PnlBottom.Size = new System.Drawing.Size(363, 40);
			this.PnlBottom.TabIndex = 5;
			// 
			// PnlButtons
			// 
			this.PnlButtons.BackColor = System.Drawing.Color.Transparent;
			this.PnlButtons.Controls.Add(this.buttonX3);
			this.PnlButtons.Controls.Add(this.buttonX2);
			this.PnlButtons.Controls.Add(this.buttonX1);
			this.PnlButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.PnlButtons.Location = new System.Drawing.Point(83, 0);
			this.PnlButtons.Name = "PnlButtons";
			this.PnlButtons.Size = new System.Drawing.Size(280, 40);
			this.PnlButtons.TabIndex = 8;
			// 
			// buttonX3
			// 
			this.buttonX3.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonX3.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
			this.buttonX3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonX3.Location = new System.Drawing.Point(192, 9);
			this.buttonX3.Name = "buttonX3";
			this.buttonX3.Size = new System.Drawing.Size(75, 23);
			this.buttonX3.TabIndex = 10;
			this.buttonX3.Visible = false;
			// 
			// buttonX2
			// 
			this.buttonX2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonX2.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
			this.buttonX2.Location = new System.Drawing.Point(104, 9);
			this.buttonX2.Name = "buttonX2";
			this.buttonX2.Size = new System.Drawing.Size(75, 23);
			this.buttonX2.TabIndex = 9;
			this.buttonX2.Visible = false;
			// 
			// buttonX1
			// 
			this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
			this.buttonX1.Location = new System.Drawing.Point(16, 9);
			this.buttonX1.Name = "buttonX1";
			this.buttonX1.Size = new System.Drawing.Size(75, 23);
			this.buttonX1.TabIndex = 8;
			this.buttonX1.Visible = false;
			// 
			// PnlLeft
			// 
			this.PnlLeft.BackColor = System.Drawing.Color.Transparent;
			this.PnlLeft.Controls.Add(this.PictureIcon);
			this.PnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.PnlLeft.Location = new System.Drawing.Point(0, 0);
			this.PnlLeft.Name = "PnlLeft";
			this.PnlLeft.Size = new System.Drawing.Size(64, 143);
			this.PnlLeft.TabIndex = 6;
			// 
			// PnlFill
			// 
			this.PnlFill.BackColor = System.Drawing.Color.Transparent;
			this.PnlFill.Controls.Add(this.LblText);
			this.PnlFill.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PnlFill.Location = new System.Drawing.Point(64, 0);
			this.PnlFill.Name = "PnlFill";
			this.PnlFill.Padding = new System.Windows.Forms.Padding(10);
			this.PnlFill.Size = new System.Drawing.Size(299, 143);
			this.PnlFill.TabIndex = 7;
			// 
			// LblText
			// 
			this.LblText.AutoSize = true;
			this.LblText.BackgroundStyle.Class = "";
			this.LblText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rectangular;
			this.LblText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LblText.Location = new System.Drawing.Point(10, 10);
			this.LblText.Name = "LblText";
			this.LblText.Size = new System.Drawing.Size(20, 15);
			this.LblText.TabIndex = 2;
			this.LblText.Text = "text";
			this.LblText.Click += new System.EventHandler(this.LblText_Click);
			// 
			// panelEx
			// 
			this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
			this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.panelEx.Controls.Add(this.PnlFill);
			this.panelEx.Controls.Add(this.PnlLeft);
			this.panelEx.Controls.Add(this.PnlBottom);
			this.panelEx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEx.Location = new System.Drawing.Point(0, 0);
			this.panelEx.Name = "panelEx";
			this.panelEx.Size = new System.Drawing.Size(363, 183);
			this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
			this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
			this.panelEx.Style.GradientAngle = 90;
			this.panelEx.TabIndex = 8;
			// 
			// FrmMessageBox
			// 
			this.AcceptButton = this.buttonX1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonX3;
			this.ClientSize = new System.Drawing.Size(363, 183);
			this.ControlBox = false;
			this.Controls.Add(this.panelEx);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmMessageBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.FrmMessageBox_Load);
			((System.ComponentModel.ISupportInitialize)(this.PictureIcon)).EndInit();
			this.PnlBottom.ResumeLayout(false);
			this.PnlButtons.ResumeLayout(false);
			this.PnlLeft.ResumeLayout(false);
			this.PnlFill.ResumeLayout(false);
			this.PnlFill.PerformLayout();
			this.panelEx.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Paints the visible buttons
		/// </summary>
		/// <param name="eButtons"></param>
		/// <returns></returns>
		private Int32 PaintButtons(System.Windows.Forms.MessageBoxButtons eButtons)
		{
			// Buttons fill from the right: a single button uses buttonX3, two use buttonX2 and
			// buttonX3, and three use all of them. Since the form's CancelButton is buttonX3,
			// Escape closes with whatever result it gets here, such as No for YesNo.
			Int32 iNumButtons = 1;
			switch (eButtons)
			{
				case MessageBoxButtons.OK:

					iNumButtons = 1;
					this.buttonX3.DialogResult = DialogResult.OK;
					this.buttonX3.Text = this.m_sOK;
					this.buttonX3.Visible = true;
					break;

				case MessageBoxButtons.OKCancel:

					iNumButtons = 2;
					this.buttonX2.DialogResult = DialogResult.OK;
					this.buttonX2.Text = this.m_sOK;
					this.buttonX3.DialogResult = DialogResult.Cancel;
					this.buttonX3.Text = this.m_sCancel;

                    this.buttonX2.Visible = this.buttonX3.Visible = true;
					break;

				case MessageBoxButtons.AbortRetryIgnore:

					iNumButtons = 3;
					this.buttonX1.DialogResult = DialogResult.Abort;
					this.buttonX1.Text = this.m_sAbort;
					this.buttonX2.DialogResult = DialogResult.Retry;
					this.buttonX2.Text = this.m_sRetry;
					this.buttonX3.DialogResult = DialogResult.Ignore;
					this.buttonX3.Text = this.m_sIgnore;

					this.buttonX1.Visible = this.buttonX2.Visible = this.buttonX3.Visible = true;
					break;

				case MessageBoxButtons.YesNoCancel:

					iNumButtons = 3;
					this.buttonX1.DialogResult = DialogResult.Yes;
					this.buttonX1.Text = this.m_sYes;
					this.buttonX2.DialogResult = DialogResult.No;
					this.buttonX2.Text = this.m_sNo;
					this.buttonX3.DialogResult = DialogResult.Cancel;
					this.buttonX3.Text = this.m_sCancel;

					this.buttonX1.Visible = this.buttonX2.Visible = this.buttonX3.Visible = true;
					break;

				case MessageBoxButtons.YesNo:

					iNumButtons = 2;
					this.buttonX2.DialogResult = DialogResult.Yes;
					this.buttonX2.Text = this.m_sYes;
					this.buttonX3.DialogResult = DialogResult.No;
					this.buttonX3.Text = this.m_sNo;

					this.buttonX2.Visible = this.buttonX3.Visible = true;
					break;

				case MessageBoxButtons.RetryCancel:

					iNumButtons = 2;
					this.buttonX2.DialogResult = DialogResult.Retry;
					this.buttonX2.Text = this.m_sRetry;
					this.buttonX3.DialogResult = DialogResult.Cancel;
					this.buttonX3.Text = this.m_sCancel;

					this.buttonX2.Visible = this.buttonX3.Visible = true;
					break;

				// Any value not matched above gets a single OK button, as in the OK case.
				default:

					iNumButtons = 1;
					this.buttonX3.DialogResult = DialogResult.OK;
					this.buttonX3.Text = this.m_sOK;
					this.buttonX3.Visible = true;
					break;
			}

			return iNumButtons;
		}

		/// <summary>
		/// Paints the Icon
		/// </summary>
		/// <param name="eIcon"></param>
		private void PaintIcon(MessageBoxIcon eIcon)
		{
			// Alias values such as Asterisk, Hand and Exclamation share values with Information,
			// Error and Warning, so they land in those cases.
			System.Drawing.Bitmap iconicon = null;
			iconicon = null;
			switch (eIcon)
			{
				case MessageBoxIcon.Question:
					iconicon = PrireNor.PM.Resources.UI.Controls.MessageBoxIcons.Question;
					break;

				case MessageBoxIcon.Error:
					iconicon = PrireNor.PM.Resources.UI.Controls.MessageBoxIcons.Error;
					break;

				case MessageBoxIcon.Warning:
					iconicon = PrireNor.PM.Resources.UI.Controls.MessageBoxIcons.Warning;
					break;

				case MessageBoxIcon.Information:
					iconicon = PrireNor.PM.Resources.UI.Controls.MessageBoxIcons.Information;
					break;

				default:
					iconicon = null;
					break;
			}

			if (iconicon != null)
			{
				this.PictureIcon.Image = iconicon;
				this.PnlLeft.Visible = true;
			}
			else
			{
				// With no image the icon column is hidden, so the Fill-docked text panel takes its
				// width and PaintSize leaves it out of the width.
				this.PnlLeft.Visible = false;
			}
		}

		/// <summary>
		/// Paints the form size depending on text length
		/// </summary>
		private void PaintSize()
		{
			// FixText runs first so that the auto-sized label already has its wrapped size when
			// width and height are measured.
			this.FixText();

			Int32 iWidth = 0;
			if (this.PnlLeft.Visible)
				iWidth = this.PnlLeft.Width;

			// Width is the icon column (when shown) plus the label, at least the button panel's
			// width, plus 20. Example: icon 64 and label 150 give 214, which is raised to 280, so
			// the form is 300 wide.
			iWidth += this.LblText.Width;
			if (iWidth < this.PnlButtons.Width)
				iWidth = this.PnlButtons.Width;

			this.Width = iWidth + 20;

			Int32 iHeight = 0;
			if (this.PnlLeft.Visible)
				iHeight = this.PictureIcon.Height;

			if (iHeight < this.LblText.Height)
				iHeight = this.LblText.Height;

			// Height is the button panel plus the taller of the icon (when shown) and the label,
			// plus 50. For a short message with an icon that is 40 + 50 + 50 = 140.
			this.Height = this.PnlButtons.Height + iHeight + 50;

			this.Height = this.Height <= 450 ? this.Height : m_iMaxHeight;

			// Replaces the border-less style set in InitializeComponent.
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
		}

		/// <summary>
		/// Paints the default active button
		/// </summary>
		/// <param name="eDefault"></param>
		/// <param name="iNumButtons"></param>
		private void PaintDefaultButton(MessageBoxDefaultButton eDefault, Int32 iNumButtons)
		{
			// The n-th default button counts the visible buttons from the left, so with two
			// buttons Button1 means buttonX2. Values matching no case leave ActiveControl
			// unchanged.
			if (iNumButtons == 1)
				this.ActiveControl = this.buttonX3;
			else if (iNumButtons == 2)
			{
				switch (eDefault)
				{
					case MessageBoxDefaultButton.Button1:
						this.ActiveControl = this.buttonX2;
						break;

					case MessageBoxDefaultButton.Button2:
						this.ActiveControl = this.buttonX3;
						break;

					case MessageBoxDefaultButton.Button3:
						this.ActiveControl = this.buttonX2;
						break;
				}
			}
			else if (iNumButtons == 3)
			{
				switch (eDefault)
				{
					case MessageBoxDefaultButton.Button1:
						this.ActiveControl = this.buttonX1;
						break;

					case MessageBoxDefaultButton.Button2:
						this.ActiveControl = this.buttonX2;
						break;

					case MessageBoxDefaultButton.Button3:
						this.ActiveControl = this.buttonX3;
						break;
				}
			}
		}

		/// <summary>
		/// Breaks text where it's necessary.
		/// </summary>
		private void FixText()
		{
			//breaks text
			String[] split = this.LblText.Text.Split(NewLine.ToCharArray());
			for (int iStr = 0; iStr < split.Length; iStr++)
			{
				String str = split[iStr];
				// Lines over 100 characters get breaks; the number of pieces is the length divided
				// by 100, rounded up. Example: 250 characters give 2.5, so 3 pieces and two breaks
				// near 100 and 200. Exactly 200 characters give 2 pieces and one break.
				if (str.Length > m_iMaxTextLength)
				{
					Double dTotLen = ((Double)str.Length) / m_iMaxTextLength;
					Int32 iNumStrs = (Int32)dTotLen;
					Double dReminder = dTotLen - iNumStrs;
					if (dReminder > 0)
					{
						iNumStrs++;
					}
					Int32 iTotChanges = 0;
					for (Int32 i = 1; i < iNumStrs; i++)
					{
						Int32 iMaxChars = i * m_iMaxTextLength;
						Int32 iNewIndex = str.Length;
						// Each break goes before the first space at or after the target position.
						// iTotChanges carries how far past the target the last break landed, so
						// the next search starts beyond it. If no space is found, the break goes
						// at the target itself.
						if (str.Length > (iMaxChars + iTotChanges))
							iNewIndex = str.IndexOf(" ", (iMaxChars + iTotChanges));
						if (iNewIndex == -1)
							iNewIndex = iMaxChars;
						else if (iNewIndex > iMaxChars)
						{
							iTotChanges += (iNewIndex - iMaxChars);
						}
						str = str.Insert(iNewIndex, NewLine);
					}
				}
				split[iStr] = str;
			}
            // Rejoining with '\n' restores the original line separators around the wrapped lines.
            this.LblText.Text = String.Join(NewLine, split);
        }

		#endregion
        private void LblText_Click(object sender, EventArgs e)
		{
			// Acts only when the text contains the help link resource, and passes that link to
			// OS.OpenUrl.
			if (LblText.Text.Contains(PrireNor.PM.Resources.UI.Links.SP_HelpLink))
				OS.OpenUrl(PrireNor.PM.Resources.UI.Links.SP_HelpLink);
		}

		private void FrmMessageBox_Load(object sender, EventArgs e)
		{
			// Sizing happens at Load, after the constructor has set the text, icon and buttons.
			// The window is recentred because its size just changed.
			this.PaintSize();
			this.CenterToScreen();
		}
	}
}
