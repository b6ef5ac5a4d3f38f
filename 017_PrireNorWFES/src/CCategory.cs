/*
 * Resolves the application a category belongs to and loads it only the first time Application is
 * read. GetApplication looks in the global cache under region "APP", keyed by the category id. It
 * returns a built-in ad hoc application for id -999; otherwise it reads the application row
 * through the category data access class and caches the result under the same key. A category with
 * no application row raises a WorkflowException.
 */
using System;
using PrireNor.Cache;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.UtilCommon;

namespace PrireNor.WFES
{
    public class CCategory : PrireNor.Defs.WFES.CCategoryVO
    {
        #region Fields

        /// <summary>
        /// Stays null until the first read of Application fills it.
        /// </summary>
        private CApplication application;

        #endregion Fields

        #region Public properties

        /// <summary>
        /// Gets the instance of Application related with this Category
        /// </summary>
        public CApplication Application
        {
            get
            {
                // Only the first read does the lookup, and later reads return this stored instance
                // even if the cache entry changes.
                if (this.application == null)
                {
                    this.application = GetApplication();
                }
                return application;
            }
        }

        #endregion Public properties

        #region Constructors

        public CCategory() { }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="iId">id</param>
        /// <param name="sName">name</param>
        /// <param name="sDisplayName">display name</param>
        /// <param name="sDescription">description</param>
        /// <param name="sHelpText">help text</param>
        /// <param name="iDisplayOrder">Display order</param>
        /// <param name="dtCreationDate">Creation date</param>
        /// <param name="iParentCategoryId">Parent category id</param>
        public CCategory(int iId, string sName, string sDisplayName, string sDescription, string sHelpText,
            int iDisplayOrder, DateTime dtCreationDate, int iParentCategoryId) :
            base(iId, sName, sDisplayName, sDescription, sHelpText, iDisplayOrder, dtCreationDate, iParentCategoryId){}

        #endregion Constructors

        #region Private methods

        /// <summary>
        /// Gets the App
        /// </summary>
        /// <returns>CApplication</returns>
        private CApplication GetApplication()
        {
            // Looks up the cache
            CApplication localApplication = (CApplication)((CCacheManagerBase)CCacheManager.GlobalCache).GetData("APP", this.iId.ToString());
            // The key is the category id, not the application id, so two categories of one
            // application are cached as separate entries.
            if (localApplication == null)
            {
                // We've got to the end without finding the App on the cache

                if (this.Id == -999)
                    return GetDefaultAdhocApplication();

                // Otherwise, we must query the database.
                PrireNor.WFES.DA.CCategoryDA localCategoryDA = new PrireNor.WFES.DA.CCategoryDA();
                // A positive id selects the lookup by id. Zero or a negative id other than -999
                // uses the category guid, which must then have a value or GuidCategory.Value
                // throws.
                System.Data.DataTable dtresults = this.Id > 0 ? localCategoryDA.getApplicationInfo(this.Id) : localCategoryDA.GetApplicationInfo(this.GuidCategory.Value);
                localCategoryDA.Dispose();

                if (dtresults.Rows.Count > 0)
                {
                    // Only the first row is used. The six-argument constructor passes organization
                    // id 1 to the base class, so applications built here always carry organization
                    // 1.
                    localApplication = new CApplication(Convert.ToInt32(dtresults.Rows[0]["idApplication"]),
                                                                    dtresults.Rows[0]["appName"].ToString(),
                                                                    UtilCommons.NullToString(dtresults.Rows[0]["appDisplayName"], String.Empty),
                                                                    Convert.ToDateTime(dtresults.Rows[0]["appCreationDate"]),
                                                                    (PrireNor.Defs.EAllocationPrinciple)Convert.ToInt32(dtresults.Rows[0]["idAllocPrinciple"]),
                                                                    new Guid(dtresults.Rows[0]["guidApplication"].ToString()));
                    CCacheManager.GlobalCache.Add("APP", this.iId.ToString(), localApplication);
                }
                else
                {
                    // The message comes from the "CCategory_NotExists" resource, with the English
                    // text as its default and the category id placed in {0}.
                    throw new WorkflowException(PrireNor.Defs.BaseApplicationException.ENumberError.APPLICATION_DOES_NOT_EXISTS, String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CCategory_NotExists", "Application does not exist for Category (id:{0})"), this.iId));
                }

            }
            return localApplication;
        }

        /// <summary>
        /// Builds the placeholder for category -999 with id -999, the same text as name and display
        /// name, the current time, allocation by user and an empty guid. It is cached under the
        /// category key, so the next GetApplication finds it.
        /// </summary>
        private CApplication GetDefaultAdhocApplication()
        {
            string value = "Default adhoc Application";
            CApplication localApplication = new CApplication(-999,
                                                                    value,
                                                                    value,
                                                                    DateTime.Now,
                                                                    PrireNor.Defs.EAllocationPrinciple.APLLOCATION_PRINCIPLE_BY_USER,
                                                                    Guid.Empty);
            CCacheManager.GlobalCache.Add("APP", this.iId.ToString(), localApplication);
            return localApplication;
        }

        #endregion Private methods
    }
}
