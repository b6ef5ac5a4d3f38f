using Vision.DA;

namespace Prirenor.MD.Persistence
{
    public interface IWorkSpaceManager
    {
        /// <summary>
        /// Accept the changes.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        void AcceptChanges(
            CConfiguration configuration, 
            ITransactionPersister tmpPersister);
    }
}
