using System.Collections.Generic;
using Prirenor.Catalog.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Registers adapters and runs relational actions for the studio.
    /// </summary>
    public interface IAdapterManagerForStudio
    {
        void UnRegisterAdapter();
        void RegisterAdapter();
        /// <summary>
        /// Creates and executes one AdapterAction taking into account all Adapters
        /// </summary>
        /// <param name="changeSet">The changeSet used for create the Adapter</param>
        void Execute(ChangeSet changeSet);
        /// <summary>
        /// Executes all AdapterActions
        /// </summary>
        /// <param name="adaptersActions">The AdaptersActions that we want execute</param>
        void Execute(List<AdapterAction> adaptersActions);

        /// <summary>
        /// Runs the given delegate inside a transaction that has a data context.
        /// </summary>
        void ExecuteInTransactionWithDataContext(System.Action action);
    }
}
