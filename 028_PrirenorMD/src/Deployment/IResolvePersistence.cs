namespace Prirenor.MD.Deployment
{
    /// <summary>
    /// Interface for resolve persistence
    /// </summary>
    public interface IResolvePersistence
    {
        /// <summary>
        /// Denotes that the current resolve is being called from an process to upgrade a customer solution
        /// </summary>
        bool IsUpgrading
        {
            // Implementations expose a settable flag that the resolve logic reads during an
            // upgrade.
            get;
            set;
        }
    }
}
