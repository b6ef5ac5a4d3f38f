/*
 * Keeps the open model's collaboration notifications in a collection and mirrors them as sub-items
 * of the notifications button. AddNotification inserts each new notification at the front of both,
 * so the list and the menu stay in the same newest-first order. Clicking a menu item raises
 * NotificationClick, which carries only the notification's diagram.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    /// <summary>
    /// Keeps the collaboration notifications of the open model and lists them under the
    /// modeler's notifications button (newest first); choosing one raises NotificationClick with
    /// its diagram.
    /// </summary>
    public class NotificationManager
    {
        private readonly Form _frmModeler;
        private readonly ButtonItem _btnNotifications;

        public NotificationManager(Form frmModeler, ButtonItem btnNotifications)
        {
            _frmModeler = frmModeler;
            _btnNotifications = btnNotifications;
            Notifications = new NotificationCollection();
        }

        public event EventHandler<NotificationEventArgs> NotificationClick;

        public event EventHandler<ItemEventArgs<string>> UserLinkClicked;

        public event EventHandler ViewAllNotificationsClick;

        /// <summary>
        /// Its order matches the order of the button's sub-items: index 0 is the latest
        /// notification added.
        /// </summary>
        public NotificationCollection Notifications { get; private set; }

        /// <summary>The model's notifications folder (set for models in collaboration).</summary>
        public string NotificationsFileName { get; set; }

        /// <summary>
        /// Example: after adding A and then B, both the collection and the menu read B, A. The two
        /// inserts must stay paired, or the menu positions stop matching the collection.
        /// </summary>
        public void AddNotification(Notification notification)
        {
            Notifications.Insert(0, notification);

            ButtonItem item = new ButtonItem(notification.Id.ToString(), notification.TargetName);
            item.Tooltip = notification.Description;
            // The lambda captures this notification, so each menu item reports its own diagram
            // however many items are added after it.
            item.Click += (sender, e) => OnNotificationClick(notification);
            _btnNotifications.SubItems.Insert(0, item);
            // Set on every add. Once at least one sub-item exists, a click on the button opens its
            // list.
            _btnNotifications.AutoExpandOnClick = true;
        }

        /// <summary>
        /// Raised only when there are subscribers. The event args hold the notification's Diagram
        /// and nothing else.
        /// </summary>
        protected virtual void OnNotificationClick(Notification notification)
        {
            if (NotificationClick != null)
            {
                NotificationClick(this, new NotificationEventArgs(notification.Diagram));
            }
        }

        protected virtual void OnUserLinkClicked(string user)
        {
            if (UserLinkClicked != null)
            {
                UserLinkClicked(this, new ItemEventArgs<string>(user));
            }
        }

        protected virtual void OnViewAllNotificationsClick()
        {
            if (ViewAllNotificationsClick != null)
            {
                ViewAllNotificationsClick(this, EventArgs.Empty);
            }
        }
    }
}
