/*
 * Provides a DotNetBar Office 2007–styled base form that centers on its parent and, when loaded,
 * recolors every nested ButtonX it finds. Callers can show it modally on the parent form's UI
 * thread through Invoke, or register it with CFormContainerManager2 under a container key and show
 * it there. The ShowInContainer overloads all funnel into one overload that records the object id
 * before registering. SetBallonInfo walks a control tree and attaches balloon text and captions
 * taken from each control's accessibility strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Common
{
    public class HelpForm : Office2007Form
    {
        #region Inner classes
        private delegate DialogResult ShowDialogDelegate();
        #endregion

        private BalloonTip ballonInfo;
        private System.ComponentModel.IContainer components;

        [System.Runtime.InteropServices.DllImport("hhctrl.ocx", EntryPoint = "HtmlHelp")]
        private static extern bool HtmlHelp(IntPtr handle, string file, int command, int data);

        /// <summary>
        /// The color table is applied before InitializeComponent, so the designer settings made
        /// there, such as Font and Icon, are applied on top of it.
        /// </summary>
        public HelpForm()
        {
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            RibbonPredefinedColorSchemes.ApplyOffice2007ColorTable(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpForm));
            this.ballonInfo = new DevComponents.DotNetBar.BalloonTip();
            this.SuspendLayout();
            // 
            // ballonInfo
            // 
            this.ballonInfo.DefaultBalloonWidth = 250;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(252, 106);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "HelpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "HelpForm";
            this.Load += new System.EventHandler(this.HelpForm_Load);
            this.ResumeLayout(false);

        }

        public VisualStylesSupport VisualStyle
        {
            get
            {
                return VisualStylesSupport.DefaultStyle;
            }
        }

        /// <summary>
        /// Succeeds only when int.Parse accepts the whole string; any exception counts as false,
        /// including null input, overflow such as "99999999999", or text such as "12a".
        /// </summary>
        private bool IsNumeric(string s)
        {
            try
            {
                int.Parse(s);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns strNuevo as an id only when it parses to a positive number and otherwise keeps
        /// intActual: ("42", 7) gives 42, while ("0", 7), ("-3", 7) and ("abc", 7) all give 7.
        /// </summary>
        private int GetHelpId(int intActual, string strNuevo)
        {
            if (IsNumeric(strNuevo))
            {
                int id = Convert.ToInt32(strNuevo);
                if (id > 0)
                {
                    return id;
                }
            }
            return intActual;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);
        } 

        private void HelpForm_Load(object sender, EventArgs e)
        {
            this.KeyPreview = true;
            // This runs once at load, after the designer children of derived forms exist, so
            // buttons added later keep their own color table.
            ChangeButtonStyle(this);
        }

        /// <summary>
        /// Depth-first walk: a ButtonX gets the BlueOrb color table but its own children are not
        /// visited, while every other control is searched recursively.
        /// </summary>
        protected void ChangeButtonStyle(Control ctrlParam)
        {
            foreach (Control ctrlChild in ctrlParam.Controls)
            {
                if (ctrlChild is ButtonX)
                {
                    ((ButtonX)ctrlChild).ColorTable = eButtonColor.BlueOrb;
                }
                else
                {
                    ChangeButtonStyle(ctrlChild);
                }
            }
        }

        /// <summary>
        /// Invoke marshals ShowDialog to the thread that owns frmParenForm's handle and blocks
        /// until the dialog closes, then returns its DialogResult.
        /// </summary>
        public DialogResult ShowDialogInParentThread(Form frmParenForm)
        {
            return (DialogResult)frmParenForm.Invoke(new ShowDialogDelegate(this.ShowDialog));
        }

        /// <summary>
        /// Gets or sets the help form object id.
        /// </summary>
        /// <value>The help form object id.</value>
        internal string HelpFormObjectId
        {
            get { return m_oHelpFormObjectId; }
            set { m_oHelpFormObjectId = value; }
        }
        private string m_oHelpFormObjectId;

        /// <summary>
        /// Shows the specified form in container form
        /// </summary>
        public void ShowInContainer(string oId)
        {
            ShowInContainer(oId, null, null);
        }

        public void ShowInContainer(string sId, EventHandler dSave, EventHandler dClose)
        {
            ShowInContainer(string.Empty, sId, dSave, dClose);
        }

        public void ShowInContainer(string sContainerKey, string sId)
        {
            ShowInContainer(sContainerKey, sId, null, null);
        }

        /// <summary>
        /// The id is stored before registration, and AddForm and Show use the same key, so the form
        /// must be added before that container is shown. The shorter overloads pass an empty key or
        /// null save and close handlers.
        /// </summary>
        public void ShowInContainer(string sContainerKey, string sId, EventHandler dSave, EventHandler dClose)
        {
            HelpFormObjectId = sId;
            Common.Wizard.CFormContainerManager2.AddForm(sContainerKey, this, dSave, dClose);
            Common.Wizard.CFormContainerManager2.Show(sContainerKey);
        }

        private void HelpForm_Layout(object sender, LayoutEventArgs e)
        {
            foreach (Control item in this.Controls)
            {
                this.SetBallonInfo(item);
            }
        }

        /// <summary>
        /// Recurses through control and all its descendants. A non-empty AccessibleDescription
        /// becomes the balloon text and a non-empty AccessibleName becomes the caption.
        /// </summary>
        private void SetBallonInfo(Control control)
        {
            int ScreenTipMaxChar = 25;

            if (control.AccessibleDescription != null && control.AccessibleDescription.Length > 0)
            {
                ballonInfo.SetBalloonText(control, control.AccessibleDescription);
            }
            if (control.AccessibleName != null && control.AccessibleName.Length > 0)
            {
                if (control.AccessibleName.Length < ScreenTipMaxChar &&
                    control.AccessibleName.Length < ScreenTipMaxChar)
                {
                    // Names shorter than 25 characters are framed by dashes. For example, "Save"
                    // (4) gets 21 dashes on each side and becomes 50 characters long. Because any
                    // padded result is at least 30 characters, a later pass on the same control
                    // never pads it again.
                    int intDiffCountA = ScreenTipMaxChar - control.AccessibleName.Length;
                    string sAux = string.Empty;
                    for (int i = 0; i < intDiffCountA; i++)
                    {
                        sAux += "-";
                    }
                    control.AccessibleName = string.Format("{0}  {1}  {0}", sAux, control.AccessibleName);
                }
                ballonInfo.SetBalloonCaption(control, control.AccessibleName);
            }

            foreach (Control item in control.Controls)
            {
                SetBallonInfo(item);
            }
        }
    }
}
