/*
 * Holds notifications in list order and adds lookup by Id, a copy of the last five items, and
 * copying. Copies are shallow, so they share the same Notification objects.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    public class NotificationCollection : List<Notification>, ICopiable, System.ICloneable
    {
        public NotificationCollection()
        { }

        public NotificationCollection(NotificationCollection prototype)
        {
            CopyFrom(prototype);
        }

        public NotificationCollection(IEnumerable<Notification> notificationList)
            : base(notificationList)
        {
        }

        public Notification this[System.Guid id]
        {
            get
            {
                // Linear scan that returns the first item with a matching id, or null when none
                // matches.
                foreach (Notification notification in this)
                    if (notification.Id == id)
                        return notification;
                
                return null;
            }
        }

        public NotificationCollection GetLastFive()
        {
            if(Count <= 5)
            {
                return new NotificationCollection(this);
            }

            // Copies the last five items: with 8 items, GetRange(3, 5) takes indexes 3 through 7.
            return new NotificationCollection(GetRange(Count - 5, 5));
        }

        public void CopyFrom(object obj)
        {
            NotificationCollection objCast = obj as NotificationCollection;
            // Input that is not a NotificationCollection, including null, leaves the list
            // unchanged.
            if(objCast != null)
            {
                Clear();
                AddRange(objCast);
            }
        }

        public object Clone()
        {
            return new NotificationCollection(this);
        }
    }
}
