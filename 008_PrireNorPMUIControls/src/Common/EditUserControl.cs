using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Edit User Control
    /// </summary>
    public partial class EditUserControl : UserControl
    {
        /// <summary>
        /// Minimum admitable width for User Image
        /// </summary>
        public const int MinimumUserImageSize = 64;

        /// <summary>
        /// Maximum size for User Image
        /// </summary>
        public const int MaximumUserImageSize = 128;

        #region Atributes

        private bool _isReadOnly;
        private UserInfo _user;

        #endregion Atributes

        /// <summary>
        /// Constructor
        /// </summary>
        public EditUserControl()
        {
            InitializeComponent();
            _isReadOnly = false;
            // This default picture stays until a user with a picture is assigned or the user picks
            // one. The User getter returns it as Picture.
            pbUser.Image = PrireNor.PM.Resources.UI.Controls.Images.User64;
        }

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserInfo User
        {
            // Reading this property has side effects: it copies the editor texts (in edit mode)
            // and the shown picture into the user and returns that same instance.
            get
            {
                UpdateUserProperties();
                return _user;
            }
            set
            {
                // The value must not be null because ShowUserProperties reads its fields straight
                // away.
                _user = value;
                ShowUserProperties();
            }
        }

        /// <summary>
        /// Define if the control is showed in readonly mode
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                //Enable or disable controls
                SetVisibility();
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Process a User to update all properties according to their controles
        /// </summary>
        private void UpdateUserProperties()
        {
            // With no user assigned yet, reading creates a new one filled only from the controls.
            if (_user == null)
            {
                _user = new UserInfo();
            }
            if (!_isReadOnly)
            {
                _user.FullName = uteName.Text;
                _user.DisplayName = uteDisplayName.Text;
            }
            // The Bitmap shown in the picture box is stored as is, not copied.
            _user.Picture = (Bitmap)pbUser.Image;
        }

        /// <summary>
        /// Show user information
        /// </summary>
        private void ShowUserProperties()
        {
            // The mode is read only when a user is assigned. Set IsReadOnly before User, because
            // changing the mode later swaps visibility but does not move text between labels and
            // editors.
            if (_isReadOnly)
            {
                //Show data in labels
                lblName.Text = _user.FullName;
                lblDisplayName.Text = _user.DisplayName;
            }
            else
            {
                //Set text to controls
                uteName.Text = _user.FullName;
                uteDisplayName.Text = _user.DisplayName;
            }

            // A user without a picture keeps whatever image is already shown.
            if (_user.Picture != null)
            {
                pbUser.Image = _user.Picture;
            }
        }

        /// <summary>
        /// Set visibility depending if the control
        /// is displayed in readonly mode
        /// </summary>
        private void SetVisibility()
        {
            // Editors and the open button show only in edit mode, and the labels only in read-only
            // mode.
            btnOpen.Visible = !_isReadOnly;
            uteDisplayName.Visible = !_isReadOnly;
            uteName.Visible = !_isReadOnly;

            lblDisplayName.Visible = _isReadOnly;
            lblName.Visible = _isReadOnly;
        }
        #endregion Methods

        #region Events

        /// <summary>
        /// Click event handler of select image button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            //Create image field dialog
            System.Windows.Forms.OpenFileDialog openFile = new OpenFileDialog();

            //Define filters
            openFile.Filter = PrireNor.PM.Resources.UI.Controls.CaptionStrings.AttachmentsCustomProperty;

            //Show the dialog box
            if (openFile.ShowDialog() == DialogResult.Cancel)
                return;
            //Create the image
            Bitmap image = null;
            //Create new bitmap image
            using (var stream = new FileStream(openFile.FileName, FileMode.Open, FileAccess.Read))
            {
                // Image.FromStream throws ArgumentException when the file is not a readable image.
                // The user is told and the current picture stays.
                try
                {
                    using (var loaded = Image.FromStream(stream))
                    {
                        image = new Bitmap(loaded);
                    }
                }
                catch (ArgumentException)
                {
                    //If exception is thrown, display an error message
                    var message = new FrmMessageBox(this, Messages.InvalidFileException, CaptionStrings.UserProfile,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    message.ShowDialog();
                    return;
                }
            }            

            if(image == null)
                return;

            //Check image size
            if (image.Size.Width < MinimumUserImageSize &&
                image.Size.Height < MinimumUserImageSize)
            {
                var message = new FrmMessageBox(this, string.Format(Messages.CustomArtifactType_InvalidImageSize, MinimumUserImageSize),
                    CaptionStrings.CustomArtifactTypeInvalidImageSize, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                message.ShowDialog();
                // The rejected image is never shown, so it is released here.
                image.Dispose();
                return;
            }

            //Check the the image should be resized
            if (image.Height > MaximumUserImageSize ||
                image.Height < MinimumUserImageSize ||
                image.Width > MaximumUserImageSize ||
                image.Width < MinimumUserImageSize)
            {

                // A zero side means that side is already in range. Each side is clamped on its
                // own, so 300x300 becomes 128x128.
                var reduceSize = new SizeF();

                //Check height
                if (image.Height > MaximumUserImageSize)
                    reduceSize.Height = MaximumUserImageSize;
                else if (image.Height < MinimumUserImageSize)
                    reduceSize.Height = MinimumUserImageSize;

                //Check width
                if (image.Width > MaximumUserImageSize)
                    reduceSize.Width = MaximumUserImageSize;
                else if (image.Width < MinimumUserImageSize)
                    reduceSize.Width = MinimumUserImageSize;

                //Resize image
                if (reduceSize.Width != 0 && reduceSize.Height != 0)
                {
                    //Change to the new size
                    image = BitmapUtil.ResizeImage(image, reduceSize);
                }
                else if (reduceSize.Width != 0 && reduceSize.Height == 0)
                {
                    //Change to the new size
                    reduceSize.Height = image.Height;
                    // Only the width is out of range, so the height is kept: 200x100 becomes
                    // 128x100.
                    image = BitmapUtil.ResizeImage(image, reduceSize);
                }
                else if (reduceSize.Width == 0 && reduceSize.Height != 0)
                {
                    //Change to the new size
                    reduceSize.Width = image.Width;
                    // Only the height is out of range, so the width is kept: 100x40 becomes
                    // 100x64.
                    image = BitmapUtil.ResizeImage(image, reduceSize);
                }
            }

            //Show image
            pbUser.Image = image;
        }

        #endregion Events
    }
}
