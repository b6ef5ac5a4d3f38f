/*
 * Shows one collaboration notification as a balloon pinned above the modeler's status bar.
 * Assigning Notification stores it and at once builds the label text, loads the picture and shows
 * the balloon, so FrmModeler and BarStatus must be set before it. Clicking the description marks
 * the notification checked and raises DescritptionClicked. Closing the form raises AlertClosed,
 * and both events pass null arguments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    public partial class Alert : DevComponents.DotNetBar.Balloon
    {
        #region Constants

        /// <summary>
        /// Opening markup placed before the user name and the target name so the label renders them
        /// as colored links. Each use is closed with EndLinkTag.
        /// </summary>
        public const string LinkTag = "<a><font color = \"#1881B7\">";
        public const string EndLinkTag = "</font></a>";

        #endregion

        private Notification _notification;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Notification Notification 
        {
            get
            {
                return _notification;
            }
            set
            {
                // The field is stored before ShowNotification runs, because that method reads
                // _notification rather than the value.
                _notification = value;

                ShowNotification();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Form FrmModeler { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DevComponents.DotNetBar.Bar BarStatus { get; set; }

        public Alert()
        {
            InitializeComponent();
        }
        
        private void ShowNotification()
        {
            // Puts the balloon's bottom-right corner at the status bar's top-right corner, then
            // converts from FrmModeler client coordinates to screen coordinates. For a bar with
            // Right 800 and Top 600 and a 290 by 49 balloon, the client point is (510, 551).
            this.Location = FrmModeler.PointToScreen(new Point(BarStatus.Right - this.Width, BarStatus.Top - this.Height));

            if (_notification.User != null && !string.IsNullOrEmpty(_notification.User.DisplayName))
            {
                // The description text is placed between the user link and the diagram link.
                lblDescription.Text = LinkTag + _notification.User.DisplayName + EndLinkTag + _notification.Description + LinkTag + _notification.TargetName + EndLinkTag;
            }
            else
            {
                // Without a named user, the text starts with the target link and ends with the
                // description.
                lblDescription.Text = LinkTag + _notification.TargetName + EndLinkTag + _notification.Description;
            }

            string userPicture = String.Empty;

            if (_notification.User != null)
            {
                userPicture = _notification.User.PicturePath;
            }
            else
            {
                String execAssembly = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                userPicture = execAssembly + @"\Web\icons\notification_32.png";
            }

            // An empty picture path returns here, so neither the image load nor the Show call
            // below happens.
            if (String.IsNullOrEmpty(userPicture))
                return;
        
            // An Image read from a stream needs that stream kept open. Copying it into a new
            // Bitmap lets the stream close and releases the file.
            using (FileStream fs = new FileStream(userPicture, FileMode.Open, FileAccess.Read))
            using (System.Drawing.Image img = System.Drawing.Image.FromStream(fs))
                pbAlert.Image = new Bitmap(img);

            //refresh
            this.Show(false);
        }

        protected virtual void OnAlertClosed()
        {
            if (AlertClosed != null)
            {
                AlertClosed(this, null);
            }
        }

        protected virtual void OnDescritptionClicked()
        {
            if (DescritptionClicked != null)
            {
                DescritptionClicked(this, null);
            }
        }

        public event EventHandler AlertClosed;

        public event EventHandler DescritptionClicked;

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            OnAlertClosed();
        }

        private void OnLabelClicked(object sender, EventArgs e)
        {
            // The flag is set before listeners run, so handlers already see the notification as
            // checked.
            _notification.IsChecked = true;
            OnDescritptionClicked();
        }
    }
}
