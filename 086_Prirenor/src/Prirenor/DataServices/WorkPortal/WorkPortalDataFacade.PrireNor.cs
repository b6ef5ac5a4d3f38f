/*
 * Declares a data facade with no members beyond an internal constructor that passes the
 * persistence manager and parent data context to the base class.
 */
using Vision.Persistence;
using Vision.DA;

using PrireNor.BusinessEntities.WorkPortal;
using PrireNor.BusinessEntities.Processes;

namespace PrireNor.DataServices.WorkPortal
{
    public sealed class WorkPortalDataFacade : BaseDataFacade
    {
        #region Constructor
        internal WorkPortalDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }
        #endregion
    }
}
