/*
 * Edits a custom artifact type made of a name and an image. Assigning CustomArtifactType copies
 * the entity's name and image into the name editor and the preview box, and reading it writes the
 * on-screen values back into the entity first. btnOpen_Click lets the user pick an image file,
 * decodes it, rejects files that are not images or that are too small on both sides, and offers to
 * resize images outside the allowed bounds before filling the preview, the path and, if empty, the
 * name. Validation through IValidable requires an image and a non-empty name.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Vision.Forms.Controls;

using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources;
using System.IO;
using PrireNor.PM.UI.Controls.Common;
using DevComponents.DotNetBar;

#endregion

namespace PrireNor.PM.UI.Controls.CustomArtifacts
{
    /// <summary>
    /// User control to define a custom artifact type
    /// </summary>
    public partial class EditCustomArtifactType : UserControl, IValidable
    {
        #region Fields
        // Custom Artifact Type
        private CustomArtifactType _customArtifactType;
        #endregion

        #region Properties
        /// <summary>
        /// Custom Artifact Type properties
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public CustomArtifactType CustomArtifactType
        {
            // Pulls the current editor and preview values into the entity before returning it, so
            // callers always get what is on screen; if no entity was ever assigned, a new one is
            // created.
            get
            {
                this.UpdateCustomArtifactTypeProperties();
                return _customArtifactType;
            }
            set
            {
                // The value must not be null, because ShowCustomArtifactTypeProperties reads its
                // Name and Image straight away.
                _customArtifactType = value;
                this.ShowCustomArtifactTypeProperties();
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public EditCustomArtifactType()
        {
            //designer method
            InitializeComponent();
        }
        #endregion

        #region Methods
        #region Events
        /// <summary>
        /// When the user click on the button opens a dialog box to select an image
        /// and attaches it to the image artifact
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog attachImageDlg = new OpenFileDialog();

            // The filter text comes from a resource string, so the allowed file types are set
            // there.
            attachImageDlg.Filter = CaptionStrings.AttachmentsCustomProperty;

            // Only OK continues; cancelling the dialog leaves name, path and preview unchanged.
            if (attachImageDlg.ShowDialog() == DialogResult.OK)
            {
                // Stays null unless decoding succeeds, and is replaced by the resized copy if the
                // user accepts resizing.
                Bitmap bitmapImage = null;                

                // Load file
                using (FileStream fs = new FileStream(attachImageDlg.FileName, FileMode.Open, FileAccess.Read))
                {
                    // Bitmap.FromStream throws ArgumentException for data that is not a readable
                    // image; copying into a new Bitmap makes the result independent of the stream,
                    // which the using block closes afterwards.
                    try
                    {
                        // Create and image object
                        using (Image streamImage = Bitmap.FromStream(fs))
                            bitmapImage = new Bitmap(streamImage);
                    }
                    catch (ArgumentException)
                    {  
                        // Invalid image
                        FrmMessageBox messageBox = new FrmMessageBox(this,
                                // Text
                                Messages.InvalidFileException,
                                CaptionStrings.CustomArtifactTypeDefinition,                            
                                // Buttons: OK
                                MessageBoxButtons.OK,
                                // Icon: Hand
                                MessageBoxIcon.Hand,
                                // Default button: OK
                                MessageBoxDefaultButton.Button1,
                                // Options: Show in Desktop      
                                MessageBoxOptions.DefaultDesktopOnly);
                        messageBox.ShowDialog();
                        // Leaves the control unchanged after an unreadable file; the using block
                        // still closes the stream.
                        return;
                    }
                }
                // Checks if the Image is loaded
                if (bitmapImage != null)
                {                    
                    // Validate image size
                    if (bitmapImage.Size.Width < CustomArtifactType.MinimumSize.Width && bitmapImage.Size.Height < CustomArtifactType.MinimumSize.Height)
                    {                        
                        // Inform user
                        FrmMessageBox messageBox = new FrmMessageBox(this,
                            // Text
                            string.Format(Messages.CustomArtifactType_InvalidImageSize, CustomArtifactType.MinimumSize.Height),
                            CaptionStrings.CustomArtifactTypeInvalidImageSize,                            
                            // Buttons: OK
                            MessageBoxButtons.OK,
                            // Icon: Hand
                            MessageBoxIcon.Hand,
                            // Default button: OK
                            MessageBoxDefaultButton.Button1,
                            // Options: Show in Desktop      
                            MessageBoxOptions.DefaultDesktopOnly);
                        // Reached only when width and height are both below the minimum; an image
                        // that is small on one side only falls through to the resize prompt below.
                        messageBox.ShowDialog();

                        // dispose object
                        bitmapImage.Dispose();

                        // The rejected bitmap is disposed above, so nothing on the control refers
                        // to it.
                        return;
                    }
                    // Validate image to be resized
                    if ((bitmapImage.Height > CustomArtifactType.MaximumSize.Height || bitmapImage.Height < CustomArtifactType.MinimumSize.Height)
                        || (bitmapImage.Width > CustomArtifactType.MaximumSize.Width || bitmapImage.Width < CustomArtifactType.MinimumSize.Width))
                    {
                        // Inform user
                        FrmMessageBox messageBox = new FrmMessageBox(this,
                            // Text
                            string.Format(Messages.CustomArtifactType_SizeImage,
                                CustomArtifactType.MinimumSize.Height, CustomArtifactType.MaximumSize.Height, Path.GetFileName(attachImageDlg.FileName), bitmapImage.Width, bitmapImage.Height),
                            CaptionStrings.CustomArtifactTypeDefinition,
                            // Buttons: Yes - No
                            MessageBoxButtons.YesNo,
                            // Icon: Asterisk
                            MessageBoxIcon.Asterisk,
                            // Default button: Yes
                            MessageBoxDefaultButton.Button1,
                            // Options: Show in Desktop      
                            MessageBoxOptions.DefaultDesktopOnly);
                        // Only Yes resizes; No returns without applying the image, so the previous
                        // preview and path stay in place.
                        if (messageBox.ShowDialog() == DialogResult.Yes)
                        {
                            // Starts at 0 x 0, and a side left at 0 means that side was within
                            // bounds. The outer check guarantees at least one side is out of
                            // range, so the three branches below cover every case and a 0 x 0 size
                            // never reaches the resize.
                            SizeF size = new SizeF();

                            // Check the minimum an maximum sizes
                            if (bitmapImage.Height > CustomArtifactType.MaximumSize.Height)
                                size.Height = CustomArtifactType.MaximumSize.Height;
                            else if (bitmapImage.Height < CustomArtifactType.MinimumSize.Height)
                                size.Height = CustomArtifactType.MinimumSize.Height;

                            // Each side is clamped on its own, so the aspect ratio is not kept; an
                            // image taller than the maximum but of allowed width becomes exactly
                            // MaximumSize.Height high with its width unchanged.
                            if (bitmapImage.Width > CustomArtifactType.MaximumSize.Width)
                                size.Width = CustomArtifactType.MaximumSize.Width;
                            else if (bitmapImage.Width < CustomArtifactType.MinimumSize.Width)
                                size.Width = CustomArtifactType.MinimumSize.Width;

                            // Resize image
                            if (size.Width != 0 && size.Height != 0)
                                bitmapImage = BitmapUtil.ResizeImage(bitmapImage, size);
                            else if (size.Width != 0 && size.Height == 0)
                            {
                                // The width was out of range but the height was not, so the
                                // current height is kept.
                                size.Height = bitmapImage.Height;

                                bitmapImage = BitmapUtil.ResizeImage(bitmapImage, size);
                            }
                            else if (size.Width == 0 && size.Height != 0)
                            {
                                // The height was out of range but the width was not, so the
                                // current width is kept.
                                size.Width = bitmapImage.Width;

                                bitmapImage = BitmapUtil.ResizeImage(bitmapImage, size);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Set text to name
                    if (string.IsNullOrEmpty(this.uteName.Text))
                        this.uteName.Text = Path.GetFileNameWithoutExtension(attachImageDlg.FileName);                    

                    // Set image
                    this.uteImage.Text = attachImageDlg.FileName;
                    // The path in uteImage is for display only; UpdateCustomArtifactTypeProperties
                    // stores just the preview bitmap in the entity.
                    this.pbPreview.Image = bitmapImage;
                }
            }
        }
        #endregion Event Handlers
        #endregion Methods

        #region Private methods
        /// <summary>
        /// Updates the Custom Artifact Type Properties
        /// </summary>
        private void UpdateCustomArtifactTypeProperties()
        {
            // Covers reading the property before any entity was assigned, so the getter never
            // returns null.
            if(this._customArtifactType == null)
                _customArtifactType = new CustomArtifactType();

            _customArtifactType.Name = this.uteName.Text;
            // The preview holds either the bitmap built in btnOpen_Click or the entity's own
            // image, so the cast to Bitmap matches what was put there; a null preview gives a null
            // image.
            _customArtifactType.Image = (Bitmap)pbPreview.Image;
        }
        /// <summary>
        /// Shows the Custom Artifact Type Properties
        /// </summary>
        private void ShowCustomArtifactTypeProperties()
        {
            // Overwrites any name the user typed, so assigning the property resets the editor.
            this.uteName.Text = _customArtifactType.Name;
            this.pbPreview.Image = _customArtifactType.Image;
        }
        #endregion Private methods
        #region IValidable Members
        /// <summary>
        /// Validates and shows the properties to input
        /// </summary>
        /// <returns>True if pass all validations</returns>
        bool IValidable.Validate()
        {
            // Clears earlier errors so that only the first failing check below is shown.
            this.ctrlErrorProviderInfo.Clear();

            // The image is checked first, so when both image and name are missing only the image
            // error appears, on the open button.
            if (pbPreview.Image == null)
            {
                ctrlErrorProviderInfo.SetError(this.btnOpen, Messages.CustomArtifactType_EmptyImage);
                return false;
            }
            // Only an exactly empty name fails; a name of spaces passes.
            if (this.uteName.Text == string.Empty)
            {
                ctrlErrorProviderInfo.SetError(this.uteName, Messages.WizardDialog_EmptyName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Indicates whether the edition can be cancelled
        /// </summary>
        /// <returns>Always true</returns>
        public bool CanCancel()
        {
            // Lets the edit be cancelled in any state, with no check of unsaved changes.
            return true;
        }
        #endregion IValidable Members
    }
}
