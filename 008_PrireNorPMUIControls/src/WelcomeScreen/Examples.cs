/*
 * Fills a welcome-screen panel with links to example project files found under the product's
 * install folder. CreateExamples reads the install path from the registry, scans one subfolder
 * and, for up to five files with the wanted extension, adds an icon and a link label to the panel,
 * which the designer's flow layout manager arranges. Each new link is sized by the panel's
 * ControlAdded handler. Clicking a link raises OpenExample with the file's full path passed as the
 * sender.
 */
using System;
using System.IO;
using System.Windows.Forms;

using PrireNor.PM.Resources.UI.Controls;

using Infragistics.Win;
using Microsoft.Win32;

namespace PrireNor.PM.UI.Controls.WelcomeScreen
{
    public partial class Examples : UserControl
    {
        public event EventHandler OpenExample;

        public Examples()
        {
            this.InitializeComponent();

            // Runs after InitializeComponent so the panel already has its size from the resources;
            // the label is kept 3 pixels narrower than the panel.
            this.lOpenExamples.Width = this.panelExamples.Width - 3;
        }

        /// <summary>
        /// Add Linklabel with the name of the project
        /// </summary>
        public void CreateExamples(string pathExamples, string extension)
        {
            // When the registry value is absent the install path is empty, so the searched path
            // begins with a backslash.
            string str = this.getInstallPath() + "\\" + pathExamples;

            if (Directory.Exists(str))
            {
                int count = 0;
                //Get Files
                string[] files = Directory.GetFiles(@str);
                foreach (string file in files)
                {
                    var fileInfo = new FileInfo(file);
                    // FileInfo.Extension includes the leading dot and the comparison is
                    // case-sensitive, so callers must pass the extension in that exact form.
                    if ((fileInfo.Exists) && (fileInfo.Extension == extension))
                    {
                        // The icon is added before its link so each pair keeps that order in the
                        // flow layout.
                        this.panelExamples.Controls.Add(this.GetPicture(Images.PrireNorProcessModeler_File_16x16));
                        this.panelExamples.Controls.Add(this.GetLink(file));
                        count++;

                        // Only matching files are counted, so at most five icon and link pairs are
                        // added.
                        if (count == 5)
                        {
                            break;
                        }
                    }
                }
            }
        }

        private string getInstallPath()
        {
            string keyName = "SOFTWARE\\PrireNor\\PrireNor Modeler";
            string path = "";
            // Opened read-only; a missing key or Path value leaves the result as an empty string.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, false);
            if (key != null && key.GetValue("Path") != null)
            {
                path = key.GetValue("Path").ToString();
            }

            return path;
        }

        private LinkLabel GetLink(string str)
        {
            var linkLabel = new LinkLabel();
            linkLabel.Tag = str;
            linkLabel.LinkColor = System.Drawing.Color.Black;
            linkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            // The file name without folder or extension becomes the link text.
            linkLabel.Text = this.getString(Path.GetFileNameWithoutExtension(str));
            linkLabel.Click += this.linkLabel_Click;
            linkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            linkLabel.DisabledLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            linkLabel.LinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            linkLabel.VisitedLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);

            return linkLabel;
        }

        private PictureBox GetPicture(System.Drawing.Image image)
        {
            var pictureBox1 = new PictureBox();
            pictureBox1.Image = image;
            pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Sizes the box to the image, so the image must not be null.
            pictureBox1.Size = pictureBox1.Image.Size;

            return pictureBox1;
        }

        /// <summary>
        /// Doubles each ampersand so labels show it literally instead of as a mnemonic prefix, e.g.
        /// "R&amp;D" becomes "R&amp;&amp;D".
        /// </summary>
        private string getString(string str)
        {
            string strSend = "";
            foreach (char charSeparated in str.ToCharArray())
            {
                strSend += charSeparated;

                if (charSeparated == '&')
                {
                    strSend += charSeparated;
                }
            }

            return strSend;
        }

        #region Events Definition

        protected virtual void OnOpenExample(object sender, EventArgs e)
        {
            if (this.OpenExample != null)
            {
                this.OpenExample(sender, e);
            }
        }

        #endregion

        #region Events Handlers

        private void linkLabel_Click(object sender, EventArgs e)
        {
            var linkLabel = (LinkLabel)sender;
            // Passes the file path stored in Tag as the sender, so subscribers read the path from
            // sender rather than from the control.
            this.OnOpenExample(linkLabel.Tag, e);
        }

        private void panelExamples_ControlAdded(object sender, ControlEventArgs e)
        {
            if (e.Control is LinkLabel)
            {
                e.Control.Width = this.panelExamples.Width - 30;
            }
        }
        #endregion
    }
}
