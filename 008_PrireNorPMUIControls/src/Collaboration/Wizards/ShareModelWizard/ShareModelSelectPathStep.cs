using PrireNor.PM.Resources.UI;
using System;
using System.Windows.Forms;
using Vision.Forms.Wizard.View;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Collaboration.Wizards.ShareModelWizard
{
    public partial class ShareModelSelectPathStep : ShareModelStepAdapter, IWizardStepView<ShareModelWizardModel, ShareModelWizardFacade>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShareModelSelectPathStep"/> class.
        /// </summary>
        public ShareModelSelectPathStep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShareModelSelectPathStep"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="businessFacade">The business facade.</param>
        public ShareModelSelectPathStep(ShareModelWizardModel model, ShareModelWizardFacade businessFacade)
            :base(model, businessFacade)
        {
            InitializeComponent();
            // The text box is read-only, so this value stays unless the user accepts the dialog.
            // SetResponseToModel then writes the same path back.
            txbModelPath.Text = _model.Path;
        }

        /// <summary>
        /// Void method that runs after load the step
        /// </summary>
        public void OnLoadPage()
        {
        }

        /// <summary>
        /// Seting the responses in the model
        /// </summary>
        public void SetResponseToModel()
        {
            // Because the box is read-only, it holds either the initial model path or the last
            // file name accepted in the dialog.
            _model.Path = txbModelPath.Text;
        }

        /// <summary>
        /// Opens the select path dialog
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnSelectPath_Click(object sender, EventArgs e)
        {
            SaveFileDialog SaveProjectDialog = new SaveFileDialog();
            try
            {
                SaveProjectDialog.Title = string.Format(Messages.SaveProjectAsCaption, Messages.PrireNor_Project);
                SaveProjectDialog.Filter = string.Format(Messages.PrireNorCollaborationModelDialogFilter, Messages.PrireNor_Project);
                // Opens the dialog on the current path, in that path's folder.
                SaveProjectDialog.FileName = txbModelPath.Text;
                SaveProjectDialog.InitialDirectory = System.IO.Path.GetDirectoryName(txbModelPath.Text);

                // On Cancel, the text box and therefore the model path keep their previous value.
                if (SaveProjectDialog.ShowDialog(this) == DialogResult.OK)
                {
                    txbModelPath.Text = SaveProjectDialog.FileName;
                }
            }
            finally
            {
                if (SaveProjectDialog != null)
                {
                    SaveProjectDialog.Dispose();
                }
            }
        }
    }
}
