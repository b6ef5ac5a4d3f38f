
namespace Prirenor.Archiving.Notifications
{
    /// <summary>
    /// Interface for notify cancel process to CancelProcessAction class
    /// </summary>
    public interface ICancelNotificationService
    {
        /// <summary>
        /// Polled during archiving; true stops further work.
        /// </summary>
        bool CancelProcess { get; }
    }

    public interface IManualNotificationService : ICancelNotificationService
    {
        /// <summary>
        /// Adds a setter so operators can request cancellation by hand.
        /// </summary>
        new bool CancelProcess { get; set; }
    }
}
