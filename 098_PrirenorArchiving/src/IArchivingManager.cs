/*
 * Declares archiving either of one case by its int id or of a batch of cases, using a target
 * persistence configuration and a source configuration.
 */
using Prirenor.Archiving.DA;
using Prirenor.Archiving.Notifications;
using Prirenor.Archiving.QueryObjects;
using Prirenor.DA;

namespace Prirenor.Archiving
{
    public interface IArchivingManager
    {
        bool ArchiveCase(int idCase, IArchivingPersistenceObject targetConfiguration, CConfiguration sourceConfiguration);

        /// <summary>
        /// The batch form also takes a cancel notification service, whose CancelProcess flag can
        /// signal that the run should stop, and a manager configuration.
        /// </summary>
        bool ArchiveCases(
            ICancelNotificationService cancelNotification,
            IArchivingPersistenceObject targetConfiguration,
            ArchivingManagerConfiguration archivingManagerConfiguration,
            CConfiguration sourceConfiguration);
    }
}
