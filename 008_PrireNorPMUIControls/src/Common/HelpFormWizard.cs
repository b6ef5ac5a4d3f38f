/*
 * Builds a wizard dialog on top of HelpForm by docking a CtrlWizard beneath a collapsible "more
 * info" panel. It exposes the wizard's button and layout flags as designer properties and forwards
 * the wizard's Back, Next, ValidateFinish, Finish and PageChanged events to empty virtual hooks
 * for subclasses. On each page change, the more-info panel is shown only if the wizard's
 * PanelMoreInfo has controls or text. Escape triggers a hidden 1x1 cancel button that asks for
 * confirmation; a flag shared with FormClosing blocks the close unless the user answers Yes.
 */
using System;
using System.Windows.Forms;
using System.Text;
using PrireNor.PM.UI.Controls.Common.Wizard;
using PrireNor.PM.UI.Controls.Common;
using DevComponents.DotNetBar;
using System.Drawing;
using Vision.Forms.Controls;

namespace PrireNor.PM.UI.Controls.Common
{
    public class HelpFormWizard : HelpForm
    {
        protected CtrlWizard ctrlWizard;
        protected CtrlDialogPanel pnlDialogMoreInfo;
        protected Button btnFormCancel;
        protected PictureBox pboxHelp;
        /// <summary>
        /// Set to true while the cancel confirmation is pending and still true if the user
        /// declines, so that FormClosing cancels the close that the CancelButton's DialogResult
        /// starts on a modal form. FormClosing then resets it.
        /// </summary>
        bool bESCPressed = false;
        [System.ComponentModel.Category("Wizard")]
        [System.ComponentModel.Browsable(false)]
        public CtrlWizard PagesContainer
        {
            get
            {
                return ctrlWizard;
            }
        }

        [System.ComponentModel.Category("Wizard")]
        [System.ComponentModel.Browsable(false)]
        public CtrlDialogPanel MoreInfo
        {
            get { return pnlDialogMoreInfo; }
        }

        /// <summary>
        /// These flags read and write straight through to ctrlWizard, so they are only valid after
        /// InitializeComponent has created it.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Wizard")]
        public bool EnabledBack
        {
            get { return ctrlWizard.EnabledBack; }
            set { ctrlWizard.EnabledBack = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Wizard")]
        public bool EnabledCancel
        {
            get { return ctrlWizard.EnabledCancel; }
            set { ctrlWizard.EnabledCancel = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Wizard")]
        public bool EnabledFinish
        {
            get { return ctrlWizard.EnabledFinish; }
            set { ctrlWizard.EnabledFinish = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Wizard")]
        public bool EnabledNext
        {
            get { return ctrlWizard.EnabledNext; }
            set { ctrlWizard.EnabledNext = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Wizard")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool ShowSteps
        {
            get { return ctrlWizard.ShowSteps; }
            set { ctrlWizard.ShowSteps = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("Wizard")]
        public bool ShowLeftPanel
        {
            get { return ctrlWizard.ShowLeftPanel; }
            set { ctrlWizard.ShowLeftPanel = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Wizard")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool ShowButtons
        {
            get { return ctrlWizard.ShowButtons; }
            set { ctrlWizard.ShowButtons = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Wizard")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool ShowPanelButtons
        {
            get { return ctrlWizard.ShowPanelButtons; }
            set { ctrlWizard.ShowPanelButtons = value; }
            
        }

        public HelpFormWizard()
        {
            InitializeComponent();
            //Action in control wizard
            pnlDialogMoreInfo.Expanded += new EventHandler(pnlDialogMoreInfo_Expanded);
            pnlDialogMoreInfo.Collapsed += new EventHandler(pnlDialogMoreInfo_Collapsed);
            ctrlWizard.Back += new EventHandler(ctrlWizard_Back);
            ctrlWizard.Finish += new EventHandler(ctrlWizard_Finish);
            ctrlWizard.ValidateFinish += new System.ComponentModel.CancelEventHandler(ctrlWizard_ValidateFinish);
            ctrlWizard.Next += new EventHandler(ctrlWizard_Next);
            ctrlWizard.PageChanged += new EventHandler<PageChangeEventArgs>(ctrlWizard_PageChanged);
            SetStyle(ControlStyles.UserPaint, true);

        }

        /// <summary>
        /// Runs after HelpForm's own private InitializeComponent has already run in the base
        /// constructor. pnlDialogMoreInfo is added after ctrlWizard, so docking gives it the top
        /// strip first and ctrlWizard fills what remains.
        /// </summary>
        protected void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpFormWizard));
            this.ctrlWizard = new PrireNor.PM.UI.Controls.Common.Wizard.CtrlWizard();
            this.btnFormCancel = new System.Windows.Forms.Button();
            this.pnlDialogMoreInfo = new Vision.Forms.Controls.CtrlDialogPanel();
            this.pboxHelp = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // ctrlWizard
            // 
            this.ctrlWizard.AutoScroll = true;
            this.ctrlWizard.BackColor = System.Drawing.Color.Transparent;
            this.ctrlWizard.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ctrlWizard.BackgroundImageWizard = null;
            this.ctrlWizard.CurrentPage = null;
            this.ctrlWizard.CurrentPageIndex = -1;
            this.ctrlWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlWizard.EnabledBack = true;
            this.ctrlWizard.EnabledCancel = true;
            this.ctrlWizard.EnabledFinish = true;
            this.ctrlWizard.EnabledNext = true;
            this.ctrlWizard.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.ctrlWizard.Location = new System.Drawing.Point(0, 10);
            this.ctrlWizard.Name = "ctrlWizard";
            this.ctrlWizard.ShowButtons = true;
            this.ctrlWizard.ShowPanelButtons = true;
            this.ctrlWizard.ShowSteps = false;
            this.ctrlWizard.Size = new System.Drawing.Size(692, 437);
            this.ctrlWizard.TabIndex = 7;
            // 
            // btnFormCancel
            // 
            this.btnFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFormCancel.Location = new System.Drawing.Point(0, 0);
            this.btnFormCancel.Name = "btnFormCancel";
            this.btnFormCancel.Size = new System.Drawing.Size(1, 1);
            this.btnFormCancel.TabIndex = 8;
            this.btnFormCancel.Text = "CancelButton";
            this.btnFormCancel.UseVisualStyleBackColor = true;
            this.btnFormCancel.Click += new System.EventHandler(this.btnFormCancel_Click);
            // 
            // pnlDialogMoreInfo
            // 
            this.pnlDialogMoreInfo.BackColor = System.Drawing.Color.Transparent;
            this.pnlDialogMoreInfo.Caption = resources.GetString("pnlDialogMoreInfo.Caption");
            this.pnlDialogMoreInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDialogMoreInfo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlDialogMoreInfo.Location = new System.Drawing.Point(0, 0);
            this.pnlDialogMoreInfo.Name = "pnlDialogMoreInfo";
            this.pnlDialogMoreInfo.Size = new System.Drawing.Size(692, 10);
            this.pnlDialogMoreInfo.TabIndex = 9;
            this.pnlDialogMoreInfo.Title = "Dialog Title";
            // 
            // pboxHelp
            // 
            this.pboxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pboxHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pboxHelp.Image = ((System.Drawing.Image)(resources.GetObject("pboxHelp.Image")));
            this.pboxHelp.Location = new System.Drawing.Point(2, 421);
            this.pboxHelp.Name = "pboxHelp";
            this.pboxHelp.Size = new System.Drawing.Size(23, 22);
            this.pboxHelp.TabIndex = 17;
            this.pboxHelp.TabStop = false;
            this.pboxHelp.Visible = false;
            // 
            // HelpFormWizard
            // 
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.btnFormCancel;
            this.ClientSize = new System.Drawing.Size(692, 447);
            this.Controls.Add(this.pboxHelp);
            this.Controls.Add(this.ctrlWizard);
            this.Controls.Add(this.pnlDialogMoreInfo);
            this.Controls.Add(this.btnFormCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpFormWizard";
            this.Load += new System.EventHandler(this.HelpFormWizard_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HelpFormWizard_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).EndInit();
            this.ResumeLayout(false);

        }

        private void HelpFormWizard_Load(object sender, EventArgs e)
        {
            pnlDialogMoreInfo.AdjustToParent();
            // Places the help icon 30 pixels above the bottom edge. For example, if Height is 480,
            // Y is 480 - (22 + 30) = 428.
            pboxHelp.Location = new Point(5, this.Height - (pboxHelp.Height  + 30));
            pboxHelp.BringToFront();
        }

        private void btnFormCancel_Click(object sender, EventArgs e)
        {
            // The flag is raised before the question is shown, so answering No leaves it set and
            // the pending close is cancelled in FormClosing.
            bESCPressed = true;
            FrmMessageBox fmMessage = new FrmMessageBox(this,
                    "Are you sure? All the input data will be lost",
                    "Do you want to exit from this wizard?",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            if (DialogResult.Yes == fmMessage.ShowDialog())
            {
                bESCPressed = false;
                // Only a confirmed Yes clears the flag and passes the click on to the wizard's own
                // cancel logic.
                ctrlWizard.BtnCancel_Click(sender, e);
            }
        }

        #region Events Controls
        private void pnlDialogMoreInfo_Expanded(object sender, EventArgs e)
        {
            if (ctrlWizard != null && ctrlWizard.PanelMoreInfo != null)
            {
                // Adding PanelMoreInfo to ContentsPanel moves it from its current parent. Clearing
                // first ensures that only the current page's panel is shown. A panel without child
                // controls contributes just its Text as the caption.
                if (ctrlWizard.PanelMoreInfo.Controls.Count > 0)
                {
                    pnlDialogMoreInfo.ContentsPanel.Controls.Clear();
                    pnlDialogMoreInfo.ContentsPanel.Controls.Add(ctrlWizard.PanelMoreInfo);
                }
                else
                {
                    pnlDialogMoreInfo.ContentsPanel.Controls.Clear();
                    pnlDialogMoreInfo.Caption = ctrlWizard.PanelMoreInfo.Text;
                }
            }
        }

        private void pnlDialogMoreInfo_Collapsed(object sender, EventArgs e)
        {

        }

        private void ctrlWizard_Back(object sender, EventArgs e)
        {
            OnBack();
        }

        private void ctrlWizard_ValidateFinish(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnValidateFinish();
        }

        private void ctrlWizard_Finish(object sender, EventArgs e)
        {
            OnFinish();
        }

        private void ctrlWizard_Next(object sender, EventArgs e)
        {
            OnNext();
        }

        private void ctrlWizard_PageChanged(object sender, PageChangeEventArgs e)
        {
            // Visibility is updated before OnPageChanged, so overrides see the panel state for the
            // new page.
            this.ShowHidePanel();
            OnPageChanged(e);
        }
        #endregion


        private void ShowHidePanel()
        {
            // This placeholder text is blanked so it does not count as content when visibility is
            // decided below.
            if (ctrlWizard.PanelMoreInfo.Text == "Add to this panel 'More Info' for the page")
            {
                ctrlWizard.PanelMoreInfo.Text = string.Empty;
            }
            if (ctrlWizard != null && ctrlWizard.PanelMoreInfo != null)
            {
                // The panel is visible if PanelMoreInfo holds any control or any non-empty text.
                MoreInfo.Visible = (ctrlWizard.PanelMoreInfo.Controls.Count > 0 ||
                                      ctrlWizard.PanelMoreInfo.Text != string.Empty);
            }
        }

        private void HelpFormWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close is blocked only once per pending confirmation, because the flag is cleared
            // immediately after it is read.
            e.Cancel = bESCPressed;
            bESCPressed = false;
        }

        #region Virtual Methods
        /// <summary>
        /// Empty hooks that subclasses override; each runs when the matching CtrlWizard event is
        /// raised.
        /// </summary>
        protected virtual void OnBack()
        {

        }

        /// <summary>
        /// The CancelEventArgs from ValidateFinish is not passed on to this hook.
        /// </summary>
        protected virtual void OnValidateFinish()
        {

        }

        protected virtual void OnFinish()
        {

        }

        protected virtual void OnNext()
        {

        }

        protected virtual void OnPageChanged(PageChangeEventArgs e)
        {

        }
        #endregion
    }
}
