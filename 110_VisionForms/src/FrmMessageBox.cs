/*
 * Shows a custom message box that takes the same arguments as MessageBox. The constructor sets the
 * caption and text, and maps the button set onto three fixed buttons that fill from the right. It
 * then loads the icon bitmap from a resource set, picks the focused default button and shows the
 * help picture when a help path is given. When the form loads, long lines are broken near 100
 * characters at spaces, and the form is sized from the icon panel, label and button panel, capped
 * in height, and centered on screen. Each visible button carries the DialogResult it stands for,
 * and the optional checkbox state is read afterwards through DonotShowMessageAgain.
 */
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System;

namespace Vision.Forms
{
    using Vision.Util.String;
    using Prirenor.UtilCommon;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinEditors;
    using Vision.Forms.Controls;
    using System.Drawing;

    internal class FrmMessageBox : HelpForm
    {
        /// <summary>
        /// Number of characters FixText lets a line run before it looks for the next space to break
        /// at.
        /// </summary>
        private const int m_iMaxTextLength = 100;
        /// <summary>
        /// Height PaintSize gives the form whenever its computed height passes 450.
        /// </summary>
        private const int m_iMaxHeight = 580;

        /// <summary>
        /// Captions come from resources and fall back to the DialogResult name prefixed with an
        /// ampersand, which WinForms treats as an access-key marker, so "&amp;Abort" underlines the
        /// A.
        /// </summary>
        string m_sAbort = CResources.GetResourceString("Abort", "&" + DialogResult.Abort.ToString());
        string m_sCancel = CResources.GetResourceString("Cancel", "&" + DialogResult.Cancel.ToString());
        string m_sIgnore = CResources.GetResourceString("Ignore", "&" + DialogResult.Ignore.ToString());
        string m_sNo = CResources.GetResourceString("No", "&" + DialogResult.No.ToString());
        string m_sOK = CResources.GetResourceString("OK", "&" + DialogResult.OK.ToString());
        string m_sRetry = CResources.GetResourceString("Retry", "&" + DialogResult.Retry.ToString());
        string m_sYes = CResources.GetResourceString("Yes", "&" + DialogResult.Yes.ToString());

        /// <summary>
        /// A lone line feed, used by FixText both to split and to rejoin the text; with "\r\n"
        /// input, each part keeps its trailing carriage return, and that return counts toward the
        /// length limit.
        /// </summary>
        private const string NewLine = "\n";

        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.PictureBox PictureIcon;
        private Vision.Forms.Controls.CTransparentPanel PnlBottom;
        private Vision.Forms.Controls.CTransparentPanel PnlLeft;
        private Vision.Forms.Controls.CTransparentPanel PnlFill;
        private Vision.Forms.Controls.CTransparentPanel PnlButtons;
        private DevComponents.DotNetBar.ButtonX buttonX3;
        private DevComponents.DotNetBar.ButtonX buttonX2;
        private DevComponents.DotNetBar.ButtonX buttonX1;
        private Infragistics.Win.Misc.UltraLabel LblText;
        private IWin32Window m_oOwner;
        private CTransparentPanel pnlImageHelp;
        private UltraCheckEditor chkDonotShowMessageAgain;
        /// <summary>
        /// Stays false unless the checkbox is toggled or the property is set; the CheckedChanged
        /// handler is what keeps it in step with the checkbox.
        /// </summary>
        private bool _donotShowMessageAgain;
        
        /// <summary>
        /// InitializeComponent must run first because every later step touches controls it creates.
        /// PaintButtons must come before PaintDefaultButton, which needs the button count it
        /// returns. Sizing is left to the Load handler.
        /// </summary>
        public FrmMessageBox(IWin32Window oOwner, string sText, string sCaption, 
                             MessageBoxButtons eButtons, MessageBoxIcon eIcon, 
                             MessageBoxDefaultButton _eDefault, MessageBoxOptions _eOption, 
                             string sPathHelp, bool checkDonotShowMessageAgainVisible)
        {
            InitializeComponent();

            this.IsHelpIconVisible = false;
            this.m_oOwner = oOwner;
            this.Text = sCaption;
            this.LblText.Text = sText;
            int iBtn = PaintButtons(eButtons);
            PaintIcon(eIcon);
            PaintDefaultButton(_eDefault, iBtn);
            ShowIconHelp(sPathHelp);
            chkDonotShowMessageAgain.Visible = checkDonotShowMessageAgainVisible;
            this.chkDonotShowMessageAgain.DrawFilter = new NoFocusRect();
            // Replaces the designer's fixed English caption with the resource string, falling back
            // to the same English text.
            this.chkDonotShowMessageAgain.Text = CResources.GetResourceString("DonotShowMessageAgain", "Don't show this message again");
        }

        public bool DonotShowMessageAgain
        {
            get { return _donotShowMessageAgain; }
            set { _donotShowMessageAgain = value; }
        }

        /// <summary>
        /// Only the designer components container is released here; the child controls are left to
        /// the base form's disposal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                GC.SuppressFinalize(this);
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the layout: a bottom strip with the help picture panel docked left and the button
        /// panel docked right, an icon panel docked left, and a fill panel holding the label and
        /// the checkbox. All three buttons start hidden for PaintButtons to reveal. The form starts
        /// without a border, which PaintSize changes later. Docking is applied in reverse order of
        /// addition, so PnlBottom, added last, takes the full width and the other panels share the
        /// space above it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager _oResources =
                new System.ComponentModel.ComponentResourceManager(typeof(FrmMessageBox));
            this.PictureIcon = new System.Windows.Forms.PictureBox();
            this.PnlBottom = new Vision.Forms.Controls.CTransparentPanel();
            this.pnlImageHelp = new Vision.Forms.Controls.CTransparentPanel();
            this.PnlButtons = new Vision.Forms.Controls.CTransparentPanel();
            this.buttonX3 = new DevComponents.DotNetBar.ButtonX();
            this.buttonX2 = new DevComponents.DotNetBar.ButtonX();
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.PnlLeft = new Vision.Forms.Controls.CTransparentPanel();
            this.PnlFill = new Vision.Forms.Controls.CTransparentPanel();
            this.chkDonotShowMessageAgain = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.LblText = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureIcon)).BeginInit();
            this.PnlBottom.SuspendLayout();
            this.pnlImageHelp.SuspendLayout();
            this.PnlButtons.SuspendLayout();
            this.PnlLeft.SuspendLayout();
            this.PnlFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // pboxHelp
            // 
            this.pboxHelp.Location = new System.Drawing.Point(5, 80);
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
            this.PnlBottom.Controls.Add(this.pnlImageHelp);
            this.PnlBottom.Controls.Add(this.PnlButtons);
            this.PnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PnlBottom.Location = new System.Drawing.Point(0, 136);
            this.PnlBottom.Name = "PnlBottom";
            this.PnlBottom.Size = new System.Drawing.Size(362, 40);
            this.PnlBottom.TabIndex = 5;
            // 
            // pnlImageHelp
            // 
            this.pnlImageHelp.Controls.Add(this.pboxHelp);
            this.pnlImageHelp.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlImageHelp.Location = new System.Drawing.Point(0, 0);
            this.pnlImageHelp.Name = "pnlImageHelp";
            this.pnlImageHelp.Size = new System.Drawing.Size(33, 40);
            this.pnlImageHelp.TabIndex = 3;
            // 
            // PnlButtons
            // 
            this.PnlButtons.Controls.Add(this.buttonX3);
            this.PnlButtons.Controls.Add(this.buttonX2);
            this.PnlButtons.Controls.Add(this.buttonX1);
            this.PnlButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.PnlButtons.Location = new System.Drawing.Point(82, 0);
            this.PnlButtons.Name = "PnlButtons";
            this.PnlButtons.Size = new System.Drawing.Size(280, 40);
            this.PnlButtons.TabIndex = 8;
            // 
            // buttonX3
            // 
            this.buttonX3.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX3.ColorTable = DevComponents.DotNetBar.eButtonColor.MagentaWithBackground;
            this.buttonX3.Location = new System.Drawing.Point(192, 9);
            this.buttonX3.Name = "buttonX3";
            this.buttonX3.Size = new System.Drawing.Size(75, 23);
            this.buttonX3.TabIndex = 10;
            this.buttonX3.Visible = false;
            // 
            // buttonX2
            // 
            this.buttonX2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX2.ColorTable = DevComponents.DotNetBar.eButtonColor.MagentaWithBackground;
            this.buttonX2.Location = new System.Drawing.Point(104, 9);
            this.buttonX2.Name = "buttonX2";
            this.buttonX2.Size = new System.Drawing.Size(75, 23);
            this.buttonX2.TabIndex = 9;
            this.buttonX2.Visible = false;
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.MagentaWithBackground;
            this.buttonX1.Location = new System.Drawing.Point(16, 9);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(75, 23);
            this.buttonX1.TabIndex = 8;
            this.buttonX1.Visible = false;
            // 
            // PnlLeft
            // 
            this.PnlLeft.Controls.Add(this.PictureIcon);
            this.PnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.PnlLeft.Location = new System.Drawing.Point(0, 0);
            this.PnlLeft.Name = "PnlLeft";
            this.PnlLeft.Size = new System.Drawing.Size(64, 136);
            this.PnlLeft.TabIndex = 6;
            // 
            // PnlFill
            // 
            this.PnlFill.Controls.Add(this.chkDonotShowMessageAgain);
            this.PnlFill.Controls.Add(this.LblText);
            this.PnlFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PnlFill.Location = new System.Drawing.Point(64, 0);
            this.PnlFill.Name = "PnlFill";
            this.PnlFill.Padding = new System.Windows.Forms.Padding(10);
            this.PnlFill.Size = new System.Drawing.Size(298, 136);
            this.PnlFill.TabIndex = 7;
            // 
            // chkDonotShowMessageAgain
            // 
            this.chkDonotShowMessageAgain.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.chkDonotShowMessageAgain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkDonotShowMessageAgain.Location = new System.Drawing.Point(10, 106);
            this.chkDonotShowMessageAgain.Name = "chkDonotShowMessageAgain";
            this.chkDonotShowMessageAgain.Size = new System.Drawing.Size(278, 20);
            this.chkDonotShowMessageAgain.TabIndex = 3;
            this.chkDonotShowMessageAgain.Text = "Don't show this message again";
            this.chkDonotShowMessageAgain.Visible = false;
            this.chkDonotShowMessageAgain.CheckedChanged += new System.EventHandler(this.chkDonotShowMessageAgain_CheckedChanged);
            // 
            // LblText
            // 
            this.LblText.AutoSize = true;
            this.LblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LblText.Location = new System.Drawing.Point(10, 10);
            this.LblText.Name = "LblText";
            this.LblText.Size = new System.Drawing.Size(32, 17);
            this.LblText.TabIndex = 2;
            this.LblText.Text = "[Text]";
            this.LblText.WrapText = false;
            // 
            // FrmMessageBox
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(362, 176);
            this.ControlBox = false;
            this.Controls.Add(this.PnlFill);
            this.Controls.Add(this.PnlLeft);
            this.Controls.Add(this.PnlBottom);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(_oResources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMessageBox";
            this.ShowInTaskbar = false;
            this.Text = "";
            this.Load += new System.EventHandler(this.FrmMessageBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureIcon)).EndInit();
            this.PnlBottom.ResumeLayout(false);
            this.pnlImageHelp.ResumeLayout(false);
            this.PnlButtons.ResumeLayout(false);
            this.PnlLeft.ResumeLayout(false);
            this.PnlFill.ResumeLayout(false);
            this.PnlFill.PerformLayout();
            this.ResumeLayout(false);

        }

        #region Auxiliary Methods.

        /// <summary>
        /// Fills the buttons from the right. buttonX3 always holds the last choice, two-button sets
        /// use buttonX2 and buttonX3, and only three-button sets use buttonX1. Returns 1, 2 or 3;
        /// any value not listed falls back to a single OK button.
        /// </summary>
        private int PaintButtons(MessageBoxButtons eButtons)
        {
            int iBtn = 1;
            switch (eButtons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    iBtn = 3;
                    this.buttonX1.DialogResult = DialogResult.Abort;
                    this.buttonX1.Text = m_sAbort;
                    this.buttonX2.DialogResult = DialogResult.Retry;
                    this.buttonX2.Text = m_sRetry;
                    this.buttonX3.DialogResult = DialogResult.Ignore;
                    this.buttonX3.Text = m_sIgnore;
                    this.buttonX1.Visible = this.buttonX2.Visible = this.buttonX3.Visible = true;
                    break;
                case MessageBoxButtons.OK:
                    iBtn = 1;
                    this.buttonX3.DialogResult = DialogResult.OK;
                    this.buttonX3.Text = m_sOK;
                    this.buttonX3.Visible = true;
                    break;
                case MessageBoxButtons.OKCancel:
                    iBtn = 2;
                    this.buttonX2.DialogResult = DialogResult.OK;
                    this.buttonX2.Text = m_sOK;
                    this.buttonX3.DialogResult = DialogResult.Cancel;
                    this.buttonX3.Text = m_sCancel;
                    this.buttonX2.Visible = this.buttonX3.Visible = true;
                    break;
                case MessageBoxButtons.RetryCancel:
                    iBtn = 2;
                    this.buttonX2.DialogResult = DialogResult.Retry;
                    this.buttonX2.Text = m_sRetry;
                    this.buttonX3.DialogResult = DialogResult.Cancel;
                    this.buttonX3.Text = m_sCancel;
                    this.buttonX2.Visible = this.buttonX3.Visible = true;
                    break;
                case MessageBoxButtons.YesNo:
                    iBtn = 2;
                    this.buttonX2.DialogResult = DialogResult.Yes;
                    this.buttonX2.Text = m_sYes;
                    this.buttonX3.DialogResult = DialogResult.No;
                    this.buttonX3.Text = m_sNo;
                    this.buttonX2.Visible = this.buttonX3.Visible = true;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    iBtn = 3;
                    this.buttonX1.DialogResult = DialogResult.Yes;
                    this.buttonX1.Text = m_sYes;
                    this.buttonX2.DialogResult = DialogResult.No;
                    this.buttonX2.Text = m_sNo;
                    this.buttonX3.DialogResult = DialogResult.Cancel;
                    this.buttonX3.Text = m_sCancel;
                    this.buttonX1.Visible = this.buttonX2.Visible = this.buttonX3.Visible = true;
                    break;
                default:
                    iBtn = 1;
                    this.buttonX3.DialogResult = DialogResult.OK;
                    this.buttonX3.Text = m_sOK;
                    this.buttonX3.Visible = true;
                    break;
            }
            return iBtn;
        }

        /// <summary>
        /// Information, Error, Stop and Warning share enum values with Asterisk, Hand and
        /// Exclamation, so those four cases cover them.
        /// </summary>
        private void PaintIcon(MessageBoxIcon eIcon)
        {
            System.Drawing.Bitmap oBmp = null;
            oBmp = null;
            ResourceManager _Manager = new ResourceManager("Vision.Forms.Resources.MessageBoxIcons", this.GetType().Assembly);
            switch (eIcon)
            {
                case MessageBoxIcon.Asterisk:
                    oBmp = (System.Drawing.Bitmap)_Manager.GetObject("Information");
                    break;
                case MessageBoxIcon.Hand:
                    oBmp = (System.Drawing.Bitmap)_Manager.GetObject("Error");
                    break;
                case MessageBoxIcon.Exclamation:
                    oBmp = (System.Drawing.Bitmap)_Manager.GetObject("Warning");
                    break;
                case MessageBoxIcon.None:
                    oBmp = null;
                    break;
                case MessageBoxIcon.Question:
                    oBmp = (System.Drawing.Bitmap)_Manager.GetObject("Question");
                    break;
                default:
                    oBmp = null;
                    break;
            }

            // A null bitmap, from MessageBoxIcon.None or a resource name the set lacks, hides the
            // icon panel so the fill panel takes its width and PaintSize leaves it out.
            if (oBmp != null)
            {
                PictureIcon.Image = oBmp;
                PnlLeft.Visible = true;
            }
            else
            {
                PnlLeft.Visible = false;
            }
        }

        /// <summary>
        /// Width is the icon panel (if visible) plus the label, at least the button panel, plus 20.
        /// For example, 64 + 300 = 364, which beats 280, giving 384. Height is the taller of the
        /// icon and the label, plus the button strip and 50: a 50 px icon with a 17 px label gives
        /// 50 + 40 + 50 = 140.
        /// </summary>
        private void PaintSize()
        {
            // Lines must be broken before the label's width is read, or an unbroken long line
            // would set the form width.
            FixText();

            // Ancho.
            int iTmp = 0;
            if (PnlLeft.Visible)
            {
                iTmp = PnlLeft.Width;
            }
            iTmp += LblText.Width;
            if (iTmp < PnlButtons.Width)
            {
                iTmp = PnlButtons.Width;
            }
            this.Width = iTmp + 20;

            int iHeight = 0;
            if (PnlLeft.Visible)
            {
                iHeight = PictureIcon.Height;
            }

            if (iHeight < LblText.Height)
            {
                iHeight = LblText.Height;
            }
            //Altura.
            this.Height = PnlButtons.Height + iHeight + 50;
            // Any height over 450 becomes 580: 500 turns into 580, while 450 stays 450.
            this.Height = this.Height > 450 ? m_iMaxHeight : this.Height;
            // Gives the form a border, replacing the None style set in the designer, once its size
            // is fixed.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        }

        /// <summary>
        /// Maps the Button1..Button3 positions onto the visible buttons. With one button, the focus
        /// always goes to buttonX3. With two, Button1 and Button3 both focus buttonX2 and Button2
        /// focuses buttonX3. Values not listed leave ActiveControl unchanged.
        /// </summary>
        private void PaintDefaultButton(System.Windows.Forms.MessageBoxDefaultButton eDefault, 
                                        int iNumButtons)
        {
            if (iNumButtons == 1)
            {
                this.ActiveControl = this.buttonX3;
            }
            else if (iNumButtons == 2)
            {
                switch (eDefault)
                {
                    case System.Windows.Forms.MessageBoxDefaultButton.Button1:
                        this.ActiveControl = this.buttonX2;
                        break;
                    case System.Windows.Forms.MessageBoxDefaultButton.Button2:
                        this.ActiveControl = this.buttonX3;
                        break;
                    case System.Windows.Forms.MessageBoxDefaultButton.Button3:
                        this.ActiveControl = this.buttonX2;
                        break;
                }
            }
            else if (iNumButtons == 3)
            {
                switch (eDefault)
                {
                    case System.Windows.Forms.MessageBoxDefaultButton.Button1:
                        this.ActiveControl = this.buttonX1;
                        break;
                    case System.Windows.Forms.MessageBoxDefaultButton.Button2:
                        this.ActiveControl = this.buttonX2;
                        break;
                    case System.Windows.Forms.MessageBoxDefaultButton.Button3:
                        this.ActiveControl = this.buttonX3;
                        break;
                }
            }
        }

        /// <summary>
        /// Breaks each line longer than 100 characters. For 250 characters, 2.5 rounds up to 3
        /// parts, so two breaks are tried, near 100 and near 200. Each break goes at the first
        /// space at or after the target plus the shift built up so far, so the space starts the
        /// next line. A space found at 104 adds 4 to the shift for the next search. With no space
        /// found, the break goes at the bare target position.
        /// </summary>
        private void FixText()
        {
            string[] asParts = LblText.Text.Split(NewLine.ToCharArray());
            for (int i = 0; i < asParts.Length; i++)
            {
                string sTmp = asParts[i];
                if (sTmp.Length > m_iMaxTextLength)
                {
                    // Inserta en cada division un retorno de carro.
                    double dbl = sTmp.Length / (double)m_iMaxTextLength;
                    int iParts = (int)dbl;
                    double dblMod = dbl - iParts;
                    if (dblMod > 0)
                    {
                        iParts += 1;
                    }
                    int iPlus = 0;
                    for (int j = 1; j < iParts; j++)
                    {
                        int iPos = j * m_iMaxTextLength;
                        int iEnd = sTmp.Length;
                        // If the line is no longer than the search start, iEnd stays at the length
                        // and the newline is appended at the end.
                        if (sTmp.Length > iPos + iPlus)
                        {
                            iEnd = sTmp.IndexOf(" ", iPos + iPlus);
                        }
                        if (iEnd == -1)
                        {
                            iEnd = iPos;
                        }
                        if (iEnd > iPos)
                        {
                            iPlus += (iEnd - iPos);
                        }
                        sTmp = sTmp.Insert(iEnd, NewLine);
                    }
                }

                asParts[i] = sTmp;
            }
            // Rejoins the parts with the same single line feed they were split on.
            LblText.Text = String.Join(NewLine, asParts);
        }

        private void ShowIconHelp(string sPathHelp)
        {
            // The help icon is shown only for a non-empty path. Tag keeps the path for the click
            // handler.
            this.pboxHelp.Visible = !String.IsNullOrEmpty(sPathHelp);
            // Keeps the help picture above any sibling control in its panel.
            this.pboxHelp.BringToFront();
            this.pboxHelp.Tag = sPathHelp;
        }

        #endregion

        #region Events

        /// <summary>
        /// Runs sizing once the controls exist, then centers the form on the screen.
        /// </summary>
        private void FrmMessageBox_Load(object sender, System.EventArgs e)
        {
            PaintSize();
            this.CenterToScreen();
        }

        private void pboxHelp_Click(object sender, System.EventArgs e)
        {
            // The path comes from the Tag set by ShowIconHelp.
            CDynamicHelp.ShowDynamicHelp(pboxHelp.Tag.ToString());
        }

        private void chkDonotShowMessageAgain_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the checkbox into the property the caller reads after the dialog closes.
            DonotShowMessageAgain = chkDonotShowMessageAgain.Checked;
        }
        #endregion
    }
}
