using Vision.Persistence;

namespace PrireNor.DataServices.DatabaseDictionary
{
    /// <summary>
    /// DatabaseDictionaryDataFacade
    /// </summary>
    public sealed class DatabaseDictionaryDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDictionaryDataFacade"/> class.
        /// </summary>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="parentDataContext">The parent data context.</param>
        internal DatabaseDictionaryDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }
        #endregion
    }
}
