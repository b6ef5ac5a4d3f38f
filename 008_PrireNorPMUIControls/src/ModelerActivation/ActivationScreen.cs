/*
 * When Activate is clicked, the entered key is trimmed, checked with the static
 * LicenseManager.IsKeyValid, then verified through VerifyKey, whose response type chooses between
 * an error box, a yes/no confirmation or direct activation. ActivateProduct then registers the
 * license on the server with the computer name and MAC address, and stores the returned activation
 * key on the local machine. Only when both steps succeed is the activated flag set and the parent
 * form given DialogResult.OK; any other outcome shows an error box. The two link labels open URLs
 * taken from the resources.
 */
using System;
using System.Windows.Forms;
using PrireNor.PM.BusinessLogic.Licensing;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.ModelerActivation
{
    /// <summary> 
    /// Control used to activate the modeler product
    /// </summary>
	public partial class ActivationScreen : UserControl
    {
        /// <summary>
        /// Set to true only by ActivateProduct after both the server and local steps succeed, and
        /// read by the hosting form through ModelerProduct_Activated.
        /// </summary>
        private bool _modelerProduct_Activated = false;
        #region Propreties

        /// <summary>
        /// Gets a value that indicates if the modeler product is activated
        /// </summary>
        public bool ModelerProduct_Activated 
        {
            get { return this._modelerProduct_Activated; }
        } 

        #endregion

        #region Methods

        #region Public

        /// <summary>
		/// Default constructor
		/// </summary>
		public ActivationScreen()
		{
			InitializeComponent();
		}

        #endregion

        #region Events

        /// <summary>
        /// Activate button click
        /// </summary>
        private void btnActivate_Click(object sender, EventArgs e)
        {
            // Any exception thrown by the licensing calls, including those inside ActivateProduct,
            // is caught here and shown as a failed activation instead of leaving the click
            // handler.
            try
            {
                //Check that a product key was entered
                if (!String.IsNullOrEmpty(this.txtProductKey.Text))
                {
                    // The emptiness check above tests the untrimmed text, so a key of only spaces
                    // gets past it; the trimmed text is what is validated here.
                    if (LicenseManager.IsKeyValid(this.txtProductKey.Text.Trim()))
                    {
                        // This instance is passed on to ActivateProduct, so activation uses the
                        // same LicenseManager that verified the key.
                        LicenseManager licenseManager = new LicenseManager();
                        CResponse validResponse = licenseManager.VerifyKey(this.txtProductKey.Text.Trim());

                        // A ResponseType other than the three cases below shows no message and
                        // leaves the product unactivated.
                        switch (validResponse.ResponseType)
                        {
                            //Error while validing key
                            case EResponseType.Error:
                                MessageBoxPrireNor.Show(Messages.Licensing_ActivationUnsuccesful + "\n\n -" + validResponse.Message, Messages.Licensing_ActivationUnsuccesfulTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;

                            //The key is activated on other product, confirm if wants to activate
                            case EResponseType.ActivateOtherObject:
                                // The server's message is the prompt; answering No ends the click
                                // with no further message.
                                DialogResult result = MessageBoxPrireNor.Show(validResponse.Message, Messages.Licensing_WarningTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                                if (result == DialogResult.Yes)
                                {
                                    this.ActivateProduct(licenseManager);
                                }

                                break;

                            //The key is valid, activate product
                            case EResponseType.OK:
                                this.ActivateProduct(licenseManager);
                                break;
                        }
                    }
                    else
                    {
                        MessageBoxPrireNor.Show(Messages.Licensing_KeyIsNotValid, Messages.Licensing_KeyIsNotValidTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBoxPrireNor.Show(Messages.Licensing_EmptyKey, Messages.Licensing_KeyIsNotValidTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            catch (Exception ex)
            {
                MessageBoxPrireNor.Show(Messages.Licensing_ActivationUnsuccesful + "\n\n - " + ex.Message, Messages.Licensing_ActivationUnsuccesfulTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Activate the product
        /// </summary>
        private void ActivateProduct(LicenseManager licenseManager)
        {
            // The two flags separate a server failure from a local failure, so the final error box
            // can say which step went wrong.
            bool addedLocal = false;
            bool serverResponseOk = false;

            //Try to add the license on server
            CResponse addLicenseResponse = licenseManager.ActivateLicense(this.txtProductKey.Text.Trim(), 
                                                SystemInformation.ComputerName, LicenseManager.GetMACAddress());


            //The license was added on server 
            if (addLicenseResponse.ResponseType == EResponseType.OK_LICENSE_ADDED)
            {
                serverResponseOk = true;
                //add license on local machine
                string message;
                //Trim trailing null characters from the activation key
                addedLocal = licenseManager.AddLicense(out message, addLicenseResponse.ActivationKey.TrimEnd(new char[32]));

                //if license add successful
                if (addedLocal)
                {
                   MessageBoxPrireNor.Show(Messages.Licensing_ActivationSuccessful, Messages.Licensing_ActivationSuccessfulTitle, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                   
                    this._modelerProduct_Activated = true;
                    // Setting DialogResult on the hosting form closes it when it was shown modally
                    // and hands OK back to the caller.
                    this.ParentForm.DialogResult = DialogResult.OK;
                }
            }

            // Example: if the server answers OK_LICENSE_ADDED but AddLicense returns false, msg
            // becomes ActivationOkLocalLicError; if the server answers anything else, its own
            // message is shown.
            string msg = addLicenseResponse.Message;
            if (serverResponseOk && !addedLocal)
            {
                msg = Messages.Licensing_ActivationOkLocalLicError;
            }

            //If the activation failed
            if (!addedLocal)
            {
                MessageBoxPrireNor.Show(Messages.Licensing_ActivationUnsuccesful + "\n\n - " + msg, Messages.Licensing_ActivationUnsuccesfulTitle, 
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                
            }
        }

        /// <summary>
        /// Key link click
        /// </summary>
        private void lblGetKey_MarkupLinkClick(object sender, DevComponents.DotNetBar.MarkupLinkClickEventArgs e)
        {
            // Process.Start with a URL hands it to the shell, which opens it in the default
            // browser.
            System.Diagnostics.Process.Start(Resources.UI.Links.ModelerBuyNowUrl );
        }


        /// <summary>
        /// Feedback link click
        /// </summary>
        private void lblActivationMessage_MarkupLinkClick(object sender, DevComponents.DotNetBar.MarkupLinkClickEventArgs e)
        {
            // Same mechanism as the buy link, opening the feedback address instead.
            System.Diagnostics.Process.Start(Resources.UI.Links.ModelerLogoFeedback);   
        }

        #endregion

        #endregion
    }
}
