/*
 * Renders a notification collection as an HTML page in a docked WebBrowser. Assigning
 * Notifications rebuilds the whole page. Each notification becomes one paragraph with the user's
 * display name in bold (when known), the description, the target name and the formatted date on a
 * smaller line. InitializeControl blanks the page. The click events carry the same arguments as
 * the notification manager's events.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    /// <summary>
    /// The notifications panel of the modeler: the model's notifications shown as a page (user,
    /// description and target as the alert writes them, and how long ago).
    /// </summary>
    public class NotificationsControl : UserControl
    {
        /// <summary>
        /// The only child control. All content reaches it through InnerHTML.
        /// </summary>
        private readonly WebBrowser _browser;
        private NotificationCollection _notifications;

        public NotificationsControl()
        {
            _browser = new WebBrowser();
            _browser.Dock = DockStyle.Fill;
            // With dropping disabled, a file dragged onto the panel does not make the browser
            // navigate away from the notifications page.
            _browser.AllowWebBrowserDrop = false;
            _browser.IsWebBrowserContextMenuEnabled = false;
            Controls.Add(_browser);
        }

        public event EventHandler<NotificationEventArgs> NotificationClicked;

        public event EventHandler<ItemEventArgs<string>> UserLinkClicked;

        public event EventHandler ViewAllNotifications;

        /// <summary>The body of the panel's page.</summary>
        public string InnerHTML
        {
            // Returns the whole document text, wrapper tags included, not only the body that was
            // assigned.
            get { return _browser.DocumentText; }
            set { _browser.DocumentText = "<html><body>" + value + "</body></html>"; }
        }

        public NotificationCollection Notifications
        {
            get { return _notifications; }
            // Each assignment replaces the page completely. A null collection gives an empty body.
            set
            {
                _notifications = value;
                StringBuilder html = new StringBuilder();
                if (_notifications != null)
                {
                    foreach (Notification notification in _notifications)
                    {
                        // A missing user, or a user with an empty display name, leaves the bold
                        // name out, and the paragraph starts with the description.
                        string user = notification.User != null ? notification.User.DisplayName : null;
                        // Example: a notification with display name U, description D, target T and
                        // date F renders as <p><b>U</b> D T<br/><small>F</small></p>. The values
                        // are inserted as they are.
                        html.AppendFormat("<p>{0}{1} {2}<br/><small>{3}</small></p>",
                            string.IsNullOrEmpty(user) ? string.Empty : "<b>" + user + "</b> ",
                            notification.Description, notification.TargetName, notification.FormattedDate);
                    }
                }
                InnerHTML = html.ToString();
            }
        }

        public void InitializeControl()
        {
            // Leaves an empty body, which is also the page shown when the collection is null.
            InnerHTML = string.Empty;
        }

        /// <summary>
        /// Raised only when there are subscribers. Subscribers receive just the notification's
        /// diagram.
        /// </summary>
        protected virtual void OnNotificationClicked(Notification notification)
        {
            if (NotificationClicked != null)
            {
                NotificationClicked(this, new NotificationEventArgs(notification.Diagram));
            }
        }

        protected virtual void OnUserLinkClicked(string user)
        {
            if (UserLinkClicked != null)
            {
                UserLinkClicked(this, new ItemEventArgs<string>(user));
            }
        }

        protected virtual void OnViewAllNotifications()
        {
            if (ViewAllNotifications != null)
            {
                ViewAllNotifications(this, EventArgs.Empty);
            }
        }
    }
}
