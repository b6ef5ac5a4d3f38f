/*
 * Declares accepting workspace changes, given a data configuration and a temporary transaction
 * persister.
 */
using Prirenor.DA;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;


namespace Prirenor.MD.Persistence
{
    public interface IWorkSpaceManager
    {
        void AcceptChanges(Prirenor.DA.CConfiguration configuration, ITransactionPersister tmpPersister);
    }
}
