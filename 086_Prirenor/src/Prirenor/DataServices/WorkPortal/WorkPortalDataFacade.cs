using Prirenor.BusinessEntities;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;

namespace Prirenor.DataServices.WorkPortal
{
    /// <summary>
    /// This class contains all faclilities related to WorkPortal data to be exposed by CustomDataContext
    /// </summary>
    public sealed class WorkPortalDataFacade : BaseDataFacade
    {
        #region Constants

        #endregion Constants

        #region Instance variables

        #endregion Instance variables

        #region Properties

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="persistenceManager"></param>
        /// <param name="parentDataContext"></param>
        internal WorkPortalDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion Constructor

        #region Methods
        #endregion Methods
    }
}
