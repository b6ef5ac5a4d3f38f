/*
 * Modal prompt that shows the installed and newest version strings and a list of new features, and
 * records which action the user chose. The constructor builds the controls and then loads the
 * feature list at once from the XML document named by ModelerInfoFile. Each button stores an
 * UpgradeResult and sets DialogResult, which closes a modal dialog; the caller reads Result
 * afterwards. EnableAutoUpgrade and EnableDownload let the caller show or hide the two action
 * buttons.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI.Controls;
using WinForms = System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Upgrade
{
    public class FrmAskUpgrade : DevComponents.DotNetBar.Office2007Form
    {
        private System.ComponentModel.IContainer components;

        private Label lblCurrentVersion;
        private Label lblMostRecentVersion;
        private Label lblWhatsNew;
        private Label lblWhatsNew1;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnUpgrade;
        private DevComponents.DotNetBar.ButtonX btnDownload;
        private LinkLabel lnkDownload;
        /// <summary>
        /// Mirror the visibility of the upgrade and download buttons.
        /// </summary>
        private bool enableAutoUpgrade;
        private bool enableDownload;
        /// <summary>
        /// Keeps the default enum value until a button click or a user close assigns one.
        /// </summary>
        private UpgradeResult result;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAskUpgrade));
            this.lblCurrentVersion = new System.Windows.Forms.Label();
            this.lblMostRecentVersion = new System.Windows.Forms.Label();
            this.lblWhatsNew = new System.Windows.Forms.Label();
            this.lblWhatsNew1 = new System.Windows.Forms.Label();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnUpgrade = new DevComponents.DotNetBar.ButtonX();
            this.btnDownload = new DevComponents.DotNetBar.ButtonX();
            this.lnkDownload = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lblCurrentVersion
            // 
            resources.ApplyResources(this.lblCurrentVersion, "lblCurrentVersion");
            this.lblCurrentVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblCurrentVersion.Name = "lblCurrentVersion";
            // 
            // lblMostRecentVersion
            // 
            resources.ApplyResources(this.lblMostRecentVersion, "lblMostRecentVersion");
            this.lblMostRecentVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblMostRecentVersion.Name = "lblMostRecentVersion";
            // 
            // lblWhatsNew
            // 
            resources.ApplyResources(this.lblWhatsNew, "lblWhatsNew");
            this.lblWhatsNew.BackColor = System.Drawing.Color.Transparent;
            this.lblWhatsNew.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblWhatsNew.Name = "lblWhatsNew";
            // 
            // lblWhatsNew1
            // 
            resources.ApplyResources(this.lblWhatsNew1, "lblWhatsNew1");
            this.lblWhatsNew1.BackColor = System.Drawing.Color.Transparent;
            this.lblWhatsNew1.ForeColor = System.Drawing.Color.SlateGray;
            this.lblWhatsNew1.Name = "lblWhatsNew1";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnUpgrade
            // 
            this.btnUpgrade.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnUpgrade.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnUpgrade, "btnUpgrade");
            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.Click += new System.EventHandler(this.btnUpgrade_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnDownload, "btnDownload");
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // lnkDownload
            // 
            this.lnkDownload.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            this.lnkDownload.BackColor = System.Drawing.Color.Transparent;
            this.lnkDownload.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.lnkDownload.DisabledLinkColor = System.Drawing.Color.DodgerBlue;
            resources.ApplyResources(this.lnkDownload, "lnkDownload");
            this.lnkDownload.LinkColor = System.Drawing.Color.DodgerBlue;
            this.lnkDownload.Name = "lnkDownload";
            this.lnkDownload.TabStop = true;
            this.lnkDownload.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.lnkDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDownload_LinkClicked);
            // 
            // $this
            // 

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkDownload);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.lblWhatsNew);
            this.Controls.Add(this.lblWhatsNew1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnUpgrade);
            this.Controls.Add(this.lblCurrentVersion);
            this.Controls.Add(this.lblMostRecentVersion);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAskUpgrade";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAskUpgrade_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Constructors

        #region FrmAskUpgrade
        public FrmAskUpgrade()
        {
            // The labels must exist before GetWhatsNewContent writes to them; the load is
            // synchronous, so construction waits for the document to be fetched.
            InitializeComponent();

            // Init background image
            this.BackgroundImage = Resources.UI.Controls.UpgradeImages.UpdateImage;
            GetWhatsNewContent();
        }
        #endregion

        #endregion

        #region Properties

        #region ModelerInfoFile
        /// <summary>
        /// Gets the modeler info file.
        /// </summary>
        public string ModelerInfoFile
        {
            get
            {
                // A configured AppSettings value wins, and an empty or missing key falls back to
                // the built-in default address.
                if (String.IsNullOrEmpty(ConfigurationManager.AppSettings["ModelerInfoFile"]))
                {
                    return "http://updates.example/modelerupdate/modelerinfo.xml";
                }
                else
                {
                    return ConfigurationManager.AppSettings["ModelerInfoFile"];
                }
            }
        }
        #endregion

        #region CurrentVersion
        /// <summary>
        /// Current builder version
        /// </summary>
        public string CurrentVersion
        {
            get
            {
                return lblCurrentVersion.Text;
            }
            set
            {
                lblCurrentVersion.Text = value;
            }
        }
        #endregion

        #region NewVersion
        /// <summary>
        /// New builder version
        /// </summary>
        public string NewVersion
        {
            get
            {
                return lblMostRecentVersion.Text;
            }
            set
            {
                lblMostRecentVersion.Text = value;
            }
        }
        #endregion

        #region WhatsNewTitle
        /// <summary>
        /// Whats the new title
        /// </summary>
        public string WhatsNewTitle
        {
            get
            {
                return lblWhatsNew.Text;
            }
            set
            {
                lblWhatsNew.Text = value;
            }
        }
        #endregion

        #region WhatsNewText
        /// <summary>
        /// Whats the new Text
        /// </summary>
        public string WhatsNewText
        {
            get
            {
                return lblWhatsNew1.Text;
            }
            set
            {
                lblWhatsNew1.Text = value;
            }
        }
        #endregion

        #region Result
        /// <summary>
        /// returns the result of upgrade process
        /// </summary>
        public UpgradeResult Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        #endregion

        #region EnableAutoUpgrade
        public bool EnableAutoUpgrade
        {
            get
            {
                return enableAutoUpgrade;
            }
            set
            {
                enableAutoUpgrade = value;
                // Setting false hides the upgrade button, so the user cannot choose AutoUpgrade.
                btnUpgrade.Visible = enableAutoUpgrade;
            }
        }
        #endregion

        #region EnableDownload
        public bool EnableDownload
        {
            get
            {
                return enableDownload;
            }
            set
            {
                enableDownload = value;
                // Setting false hides the download button; the download link label is not
                // affected.
                btnDownload.Visible = enableDownload;
            }
        }
        #endregion
        #endregion

        #region Methods

        #region GetContent
        /// <summary>
        /// Retrieves the what's new content from the modeler info file
        /// </summary> 
        public void GetWhatsNewContent()
        {

            try
            {
                // Resets both labels first, so a repeated call does not append to earlier text.
                lblWhatsNew.Text = Messages.WhatIsNew;
                lblWhatsNew1.Text = string.Empty;

                XmlDocument document = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external resources such as DTDs
                // while loading.
                document.XmlResolver = null;
                document.Load(ModelerInfoFile);
                // The language setting is lowercased to form the element name; for example, a
                // setting of "ES" looks up modelerInfo/newFeatures/es.
                string language = Persistence.Properties.Settings.Default.Language.ToLower();
                XmlNode node = document.SelectSingleNode(String.Format("modelerInfo/newFeatures/{0}", language));
                if (node == null)
                {
                    // Falls back to the English list when there is no node for the current
                    // language; if that is also absent, the text stays empty.
                    node = document.SelectSingleNode("modelerInfo/newFeatures/en");
                }
                if (node != null)
                {
                    foreach (XmlNode item in node.ChildNodes)
                    {
                        // Each child element becomes one line, so the text ends with a trailing
                        // newline.
                        lblWhatsNew1.Text += item.InnerText + Environment.NewLine;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as an unreachable file, bad XML or a missing language setting,
                // hides the whole what's-new section instead of surfacing an error.
                lblWhatsNew.Visible = false;
                lblWhatsNew1.Visible = false;
            }
        }
        #endregion

        #region Events
        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            result = UpgradeResult.AutoUpgrade;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            result = UpgradeResult.Download;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void lnkDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the release notes link with a fixed token appended as a query parameter; the
            // dialog stays open and Result is unchanged.
            OS.OpenUrl(string.Format("{0}&token={1}", Resources.UI.Links.ReleaseNotesUrl, "2.5.1.1"));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            result = UpgradeResult.Cancel;
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        private void FrmAskUpgrade_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only a close started by the user, such as the title bar close button, forces Cancel;
            // closes with any other reason keep the result a button already set.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                result = UpgradeResult.Cancel;
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }

        }
        #endregion

        #endregion
    }
}
