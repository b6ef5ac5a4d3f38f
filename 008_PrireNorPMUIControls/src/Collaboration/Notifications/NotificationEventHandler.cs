/*
 * Lets a hosting browser page ask the control to show a target or a user. The public ShowTarget
 * and ShowUser methods are visible to COM. Each turns its string argument into typed event
 * arguments and raises the matching event, with this object as sender. Null or empty input raises
 * nothing, and an event with no subscribers is skipped.
 */
using System;
using PrireNor.PM.BusinessEntities.EventArgs;
using System.Runtime.InteropServices;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    [ComVisible(true)]
    public class NotificationEventHandler
    {
        #region Events

        //Events to browser
        protected void OnShowTarget(object sender, ItemEventArgs<Guid> e) {
            // Handlers run synchronously, so an exception thrown by a handler reaches the
            // ShowTarget caller.
            if (ShowTargetEvent != null) ShowTargetEvent(sender, e);
        }
        protected void OnShowUser(object sender, ItemEventArgs<string> e)
        {
            if (ShowUserEvent != null) ShowUserEvent(sender, e);
        }

        /// <summary>
        /// Occurs when a target should be shown.
        /// </summary>
        public event EventHandler<ItemEventArgs<Guid>> ShowTargetEvent;

        /// <summary>
        /// Occurs when a user should be shown.
        /// </summary>
        public event EventHandler<ItemEventArgs<string>> ShowUserEvent;
        #endregion Events

        #region Methods

        public void ShowTarget(string id)
        {
            if (String.IsNullOrEmpty(id)) return;
            ItemEventArgs<Guid> args = new ItemEventArgs<Guid>();
            // The Guid constructor throws FormatException for non-empty text that is not in a
            // recognised GUID format, so no event is raised then.
            args.Item = new Guid(id);
            this.OnShowTarget(this, args);
            
        }
        public void ShowUser(string name)
        {
            if( string.IsNullOrEmpty(name)) return;
            ItemEventArgs<string> args = new ItemEventArgs<string>();
            args.Item = name;
            this.OnShowUser(this, args);
        }

        #endregion Methods
    }
}
