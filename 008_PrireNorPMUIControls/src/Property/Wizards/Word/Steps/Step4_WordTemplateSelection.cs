using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Vision.Forms.Wizard.SequentialWizard;

namespace PrireNor.PM.UI.Controls.Property.Wizards.Word.Steps
{
    /// <summary>
    /// Word export page: lists the Word templates (*.dot) of the Templates folder beside this
    /// assembly, as the options screen does, and gives the chosen file name and its full path.
    /// </summary>
    public class Step4_WordTemplateSelection : CtrlSequentialWizardPage
    {
        /// <summary>
        /// Templates are looked up in a Templates folder beside this assembly.
        /// </summary>
        private string templateDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Templates";

        private ListBox lstTemplates;

        public Step4_WordTemplateSelection()
        {
            InitializeComponent();
            InitializeWordTemplateList();
        }

        /// <summary>
        /// File name of the selected template, or an empty string when nothing is selected; a
        /// name that is not in the list keeps the current selection.
        /// </summary>
        public string SelectedWordTemplate
        {
            get { return lstTemplates.SelectedItem == null ? string.Empty : lstTemplates.SelectedItem.ToString(); }
            set
            {
                int index = lstTemplates.FindStringExact(value);
                if (index > -1)
                {
                    lstTemplates.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Full path of the selected template in the Templates folder.
        /// </summary>
        public string WordTemplatePath
        {
            get { return templateDirectory + "\\" + SelectedWordTemplate; }
        }

        private void InitializeWordTemplateList()
        {
            DirectoryInfo directory = new DirectoryInfo(templateDirectory);
            if (directory.Exists)
            {
                foreach (FileInfo file in directory.GetFiles("*.dot"))
                {
                    // Hidden files are left out. Only the file name, not the path, is listed.
                    if ((file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        lstTemplates.Items.Add(file.Name);
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            this.lstTemplates = new System.Windows.Forms.ListBox();
            this.pnlPageContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstTemplates
            // 
            this.lstTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstTemplates.Name = "lstTemplates";
            this.lstTemplates.TabIndex = 0;
            // 
            // pnlPageContents
            // 
            this.pnlPageContents.Controls.Add(this.lstTemplates);
            // 
            // Step4_WordTemplateSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledCancel = true;
            this.EnabledNext = true;
            this.Name = "Step4_WordTemplateSelection";
            this.Title = "Please select a Word template";
            this.pnlPageContents.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
