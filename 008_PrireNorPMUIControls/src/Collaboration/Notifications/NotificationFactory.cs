/*
 * Builds new Notification objects for diagram events through one shared instance, since the
 * constructor is private. Each call stamps a fresh id and the local time and links the diagram. It
 * then picks a description message and a 16-pixel icon path by event type. One message set is used
 * when a user is given and another when it is not.
 */
using System;
using System.IO;
using System.Reflection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    public class NotificationFactory
    {
        /// <summary>
        /// The only instance the class can create; callers reach CreateNotification through this
        /// field.
        /// </summary>
        public static NotificationFactory DefaultFactory = new NotificationFactory();

        private NotificationFactory()
        { }

        public Notification CreateNotification(NotificationType notificationType,
                                               PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram,
                                               UserInfo user)
        {
            Notification notification = new Notification();
            notification.Id = Guid.NewGuid();
            // DateTime.Now records local time, not UTC.
            notification.Date = DateTime.Now;
            // New notifications start unchecked; Alert sets IsChecked when its description is
            // clicked.
            notification.IsChecked = false;
            notification.Diagram = diagram;
            // diagram must not be null, since its DisplayName is read here. The name becomes the
            // link text that Alert shows.
            notification.TargetName = diagram.DisplayName;

            // Icon paths are built from the folder holding this assembly, under Web\icons.
            String execAssembly = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (user != null)
            {
                // User is set only in this branch. Leaving it null makes Alert use its default
                // picture and a target-first message.
                notification.User = user;

                // Types not listed in either switch leave Description and IconPath unset.
                switch (notificationType)
                {
                    case NotificationType.DiagramCreated:
                        notification.Description = Messages.Notification_DiagramCreated;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_created_16.png";
                        break;

                    case NotificationType.DiagramUpdated:
                        notification.Description = Messages.Notification_DiagramUpdated;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_saved_16.png";
                        break;

                    case NotificationType.DiagramRemoved:
                        // Removal uses the same message in both branches.
                        notification.Description = Messages.Notification_DiagramRemoved1;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_removed_16.png";
                        break;

                    case NotificationType.DiagramLocked:
                        notification.Description = Messages.Notification_DiagramLocked;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_locked_16.png";
                        break;

                    case NotificationType.DiagramUnlocked:
                        notification.Description = Messages.Notification_DiagramUnlocked;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_unlocked_16.png";
                        break;
                }
            }
            else
            {
                switch (notificationType)
                {
                    case NotificationType.DiagramCreated:
                        // Messages ending in 1 are the wording used when no user is given.
                        notification.Description = Messages.Notification_DiagramCreated1;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_created_16.png";
                        break;

                    case NotificationType.DiagramUpdated:
                        notification.Description = Messages.Notification_DiagramUpdated1;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_saved_16.png";
                        break;

                    case NotificationType.DiagramRemoved:
                        notification.Description = Messages.Notification_DiagramRemoved1;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_removed_16.png";
                        break;

                    case NotificationType.DiagramLocked:
                        notification.Description = Messages.Notification_DiagramLocked1;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_locked_16.png";
                        break;

                    case NotificationType.DiagramUnlocked:
                        notification.Description = Messages.Notification_DiagramUnlocked1;
                        notification.IconPath = execAssembly + @"\Web\icons\diagram_unlocked_16.png";
                        break;
                }
            }

            return notification;
        }
    }
}
