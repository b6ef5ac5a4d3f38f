using Prirenor.Persistence;

namespace Prirenor.DataServices.DatabaseDictionary
{
    /// <summary>
    /// Facade with no methods of its own; it only carries the base persistence manager and data
    /// context.
    /// </summary>
    public sealed class DatabaseDictionaryDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Initialized a new instance of the <see cref="DatabaseDictionaryDataFacade"/> class.
        /// </summary>
        internal DatabaseDictionaryDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion


    }
}
