using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// Control that implements a set of images that change on time or when usar press next or back button
    /// </summary>
    public class SecuentialImagesControl : System.Windows.Forms.UserControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the images.
        /// </summary>
        /// <value>
        /// The images.
        /// </value>
        public System.Collections.Generic.List<System.Drawing.Image> Images
        {
            get
            {
                return this._images;
            }

            set
            {
                // The list is kept by reference, not copied, and may be null. imageIndex is reset
                // so it cannot point past the end of the new list.
                this._images = value;
                this.imageIndex = 0;
                // Cleared first so that a null or empty list leaves no image from the previous
                // list on screen.
                this.picImage.BackgroundImage = null;
                if (this._images != null && this._images.Count > 0)
                {
                    this.picImage.BackgroundImage = this._images[0];
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the image back.
        /// </summary>
        /// <value>
        /// The color of the image back.
        /// </value>
        public System.Drawing.Color ImageBackColor
        {
            get
            {
                return this.picImage.BackColor;
            }

            set
            {
                this.picImage.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the back button image.
        /// </summary>
        /// <value>
        /// The back button image.
        /// </value>
        public System.Drawing.Image BackButtonImage
        {
            get
            {
                return this.btnBack.Image;
            }

            set
            {
                this.btnBack.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the next button image.
        /// </summary>
        /// <value>
        /// The next button image.
        /// </value>
        public System.Drawing.Image NextButtonImage
        {
            get
            {
                return this.btnNext.Image;
            }

            set
            {
                this.btnNext.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [animation enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [animation enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool AnimationEnabled
        {
            get
            {
                return this.tmrImageAnimator.Enabled;
            }

            set
            {
                // Turns the slideshow timer on or off. The timer starts disabled, so no slideshow
                // runs until this is set to true.
                this.tmrImageAnimator.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the animation interval.
        /// </summary>
        /// <value>
        /// The animation interval.
        /// </value>
        public int AnimationInterval
        {
            get
            {
                return this.tmrImageAnimator.Interval;
            }

            set
            {
                // Milliseconds between images. The designer keeps the Timer default of 100, and
                // Windows Forms rejects values below 1 with an ArgumentOutOfRangeException.
                this.tmrImageAnimator.Interval = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [visible buttons].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [visible buttons]; otherwise, <c>false</c>.
        /// </value>
        public bool VisibleButtons
        {
            get
            {
                // Only btnBack is read. The setter always changes both buttons together, so it
                // reflects both.
                return this.btnBack.Visible;
            }

            set
            {
                this.btnBack.Visible = value;
                this.btnNext.Visible = value;
            }
        }

        #endregion

        #region Fields

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.ButtonX btnBack;
        private DevComponents.DotNetBar.ButtonX btnNext;
        private System.Windows.Forms.PictureBox picImage;
        private System.Windows.Forms.Timer tmrImageAnimator;

        /// <summary>
        /// Starts empty, but the Images setter can replace it with null, so every reader checks for
        /// null.
        /// </summary>
        private System.Collections.Generic.List<System.Drawing.Image> _images = new System.Collections.Generic.List<System.Drawing.Image>();
        /// <summary>
        /// Stays within 0 to Images.Count - 1 while the list is non-empty. Only the Images setter
        /// resets it, so refreshImage relies on the list not shrinking after it is assigned.
        /// </summary>
        private int imageIndex = 0;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SecuentialImagesControl"/> class.
        /// </summary>
        public SecuentialImagesControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Refreshes the image.
        /// </summary>
        private void refreshImage()
        {
            // With a null or empty list, the current background image stays as it is.
            if (this.Images != null && this.Images.Count > 0)
            {
                this.picImage.BackgroundImage = this.Images[this.imageIndex];
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles Click event for btnBack control.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnBack_Click(object sender, System.EventArgs e)
        {
            // Back stops at the first image and does not wrap.
            if (this.imageIndex > 0)
            {
                this.imageIndex--;
                this.refreshImage();
            }
        }

        /// <summary>
        /// Handles Click event for btnNext control.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnNext_Click(object sender, System.EventArgs e)
        {
            // Next stops at the last image and does not wrap, unlike the timer.
            if (this.Images != null && this.imageIndex < this.Images.Count - 1)
            {
                this.imageIndex++;
                this.refreshImage();
            }
        }

        /// <summary>
        /// Handles Tick event for tmrImageAnimator control.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tmrImageAnimator_Tick(object sender, System.EventArgs e)
        {
            if (this.Images != null)
            {
                // The timer wraps to the first image after the last, so with 3 images the index
                // runs 0, 1, 2, 0. With an empty list Count - 1 is -1, so the index stays 0 and
                // refreshImage changes nothing.
                if (this.imageIndex < this.Images.Count - 1)
                {
                    this.imageIndex++;
                }
                else
                {
                    this.imageIndex = 0;
                }

                this.refreshImage();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The timer was created with the components container and is disposed with it. Images
            // supplied through Images are not disposed here.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnNext = new DevComponents.DotNetBar.ButtonX();
            this.btnBack = new DevComponents.DotNetBar.ButtonX();
            this.picImage = new System.Windows.Forms.PictureBox();
            this.tmrImageAnimator = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)this.picImage).BeginInit();
            this.SuspendLayout();
            //
            // btnNext
            //
            this.btnNext.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnNext.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNext.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.NavigateRight16;
            this.btnNext.Location = new System.Drawing.Point(189, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(24, 130);
            this.btnNext.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNext.TabIndex = 1;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            //
            // btnBack
            //
            this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBack.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBack.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnBack.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.NavigateLeft16;
            this.btnBack.Location = new System.Drawing.Point(0, 0);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(24, 130);
            this.btnBack.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBack.TabIndex = 0;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            //
            // picImage
            //
            this.picImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.picImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picImage.Location = new System.Drawing.Point(24, 0);
            this.picImage.Name = "picImage";
            this.picImage.Size = new System.Drawing.Size(165, 130);
            this.picImage.TabIndex = 2;
            this.picImage.TabStop = false;
            //
            // tmrImageAnimator
            //
            this.tmrImageAnimator.Tick += new System.EventHandler(this.tmrImageAnimator_Tick);
            //
            // SecuentialImagesControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picImage);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Name = "SecuentialImagesControl";
            this.Size = new System.Drawing.Size(213, 130);
            ((System.ComponentModel.ISupportInitialize)this.picImage).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
