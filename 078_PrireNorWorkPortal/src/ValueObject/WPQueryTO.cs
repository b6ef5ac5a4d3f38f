/*
 * Serializable query definition that can appear as a folder node: scalar settings (user,
 * application, case state, month/day range) plus lists of process data and business data filters.
 * CWorkPortalQueryManager.GetWPQuery loads a query and, when getIdParent() is not -1, loads the
 * parent recursively and calls InheritFrom, so each ancestor's settings and filters are merged
 * into the child. UpdateQPQueryString then reads these settings to build the string stored back
 * through setQueryString.
 */
using System;
using System.Collections;

namespace PrireNor.WorkPortal.ValueObject
{
    /// <summary>
    /// Summary description for WPQueryTO.
    /// </summary>
    [Serializable]
    public class WPQueryTO : IWPFolder
    {
        #region Atributes

        /// <summary>
        /// Primary key
        /// </summary>
        private int id;

        /// <summary>
        /// ParentQuery
        /// </summary>
        private int idParentQuery;

        /// <summary>
        /// idSystemQuery
        /// </summary>
        private int idSystemQuery;

        /// <summary>
        /// Deleted
        /// </summary>
        private bool deleted;

        /// <summary>
        /// Application
        /// </summary>
        private int idApplication;

        /// <summary>
        /// Query name
        /// </summary>
        private string name;

        /// <summary>
        /// Related user
        /// </summary>
        private int idUser;

        /// <summary>
        /// Query url
        /// </summary>
        private string queryString;

        /// <summary>
        /// Stand by cases
        /// </summary>
        private bool currentCases;

        /// <summary>
        /// Open cases
        /// </summary>
        private bool openCases;

        /// <summary>
        /// Months
        /// </summary>
        private int months;

        /// <summary>
        /// Days
        /// </summary>
        private int days;

        /// <summary>
        /// Process data available
        /// </summary>
        private ArrayList processData = new ArrayList();

        /// <summary>
        /// Business data available
        /// </summary>
        private ArrayList businessData = new ArrayList();


        #endregion
        /// <summary>
        /// Ids below this bound, other than -1, are counted as system queries by isSystemFolder;
        /// for example 42 is one, 10000 is not.
        /// </summary>
        public const int MaxSystemQueryId = 10000;
        #region Getters

        public int getId()
        {
            return id;
        }

        public int getIdParent()
        {
            return idParentQuery;
        }
        public int getIdSystemQuery()
        {
            return idSystemQuery;
        }

        public bool isDeleted()
        {
            return deleted;
        }

        public int getIdApplication()
        {
            return idApplication;
        }

        public string getName()
        {
            return name;
        }

        public int getIdUser()
        {
            return idUser;
        }

        public string getQueryString()
        {
            return queryString;
        }

        /// <summary>
        /// When true, UpdateQPQueryString adds only a running process state filter and skips the
        /// user, open cases and date range filters.
        /// </summary>
        public bool getCurrentCases()
        {
            return currentCases;
        }

        public bool getOpenCases()
        {
            return openCases;
        }

        /// <summary>
        /// A value of -1 makes UpdateQPQueryString leave out the creation date range; otherwise
        /// months and days form one value, so 2 and 5 give [Months:2-Days:5].
        /// </summary>
        public int getMonths()
        {
            return months;
        }
        public int getDays()
        {
            return days;
        }
        #endregion

        #region Setters
        public void setId(int id)
        {
            this.id = id;
        }

        public void setIdParent(int idParentQuery)
        {
            this.idParentQuery = idParentQuery;
        }
        public void setIdSystemQuery(int idSystemQuery)
        {
            this.idSystemQuery = idSystemQuery;
        }

        public void setIdApplication(int idApplication)
        {
            this.idApplication = idApplication;
        }

        public void setName(string name)
        {
            this.name = name;
        }

        public void setIdUser(int idUser)
        {
            this.idUser = idUser;
        }

        public void setQueryString(string queryString)
        {
            this.queryString = queryString;
        }

        public void setCurrentCases(bool currentCases)
        {
            this.currentCases = currentCases;
        }

        public void setOpenCases(bool openCases)
        {
            this.openCases = openCases;
        }

        public void setMonths(int months)
        {
            this.months = months;
        }
        public void setDays(int days)
        {
            this.days = days;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public WPQueryTO()
        {
            // A new query starts unsaved (id -1) with no parent or application, both case flags on
            // and a one month, zero day range; idUser is not set here and so starts at 0, not -1.
            id = -1;
            idApplication = -1;
            idParentQuery = -1;
            name = null;
            queryString = null;
            currentCases = true;
            openCases = true;
            months = 1;
            days = 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Increase the relation with the parent query
        /// </summary>
        /// <param name="oParentQuery"></param>
        public void InheritFrom(WPQueryTO oParentQuery)
        {
            // The parent's id and scalar settings overwrite this query's own, so the child's user,
            // range and case flags are replaced.
            this.setIdParent(oParentQuery.getId());
            this.setCurrentCases(oParentQuery.getCurrentCases());
            this.setIdUser(oParentQuery.getIdUser());
            this.setMonths(oParentQuery.getMonths());
            this.setDays(oParentQuery.getDays());
            this.setOpenCases(oParentQuery.getOpenCases());

            this.setIdApplication(oParentQuery.idApplication);

            // Business data
            foreach (WPQueryBusinessDataTO oData in oParentQuery.getBusinessData())
            {
                // The parent's own item objects are appended, not copies, so setInherit(true)
                // marks them inside the parent too; the child's list ends up with its own items
                // followed by the parent's.
                oData.setInherit(true);
                businessData.Add(oData);
            }

            // Process data 
            foreach (WPQueryProcessDataTO oData in oParentQuery.getProcessData())
            {
                // As with business data, a grandparent's items already sit in the parent's list,
                // because the recursive load merged them before this call.
                oData.setInherit(true);
                processData.Add(oData);
            }
        }

        /// <summary>
        /// Returns the live list; UseAsNewQuery and UpdateQPQueryString read or change its items in
        /// place.
        /// </summary>
        public ArrayList getProcessData()
        {
            return processData;
        }

        public void setProcessData(ArrayList processData)
        {
            this.processData = processData;
        }

        public ArrayList getBusinessData()
        {
            return businessData;
        }

        public void setBusinessData(ArrayList businessData)
        {
            this.businessData = businessData;
        }

        public void setDeleted(bool deleted)
        {
            this.deleted = deleted;
        }

        public bool isSystemFolder()
        {
            // True only when the id is not -1 and is below MaxSystemQueryId, so any other negative
            // id also counts as a system query.
            return this.id != -1 && this.id < WPQueryTO.MaxSystemQueryId;

        }

        #endregion
    }
}
