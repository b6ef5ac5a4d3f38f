/*
 * Serializable data dictionary entry: a Guid id, application and process class ids, a path, an
 * expression data type and a display name. CWorkPortalQueryManager caches a list of these, finds
 * one by id, and uses its path as a query-string key for business data filters.
 */
using System;

using Prirenor.DA.Defs;

namespace PrireNor.WorkPortal.ValueObject
{
    /// <summary>
    /// Summary description for WPQueryDataDictionary.
    /// </summary>
    [Serializable]
    public class WPQueryDataDictionary
    {
        #region Attributes

        /// <summary>
        /// Compared with == against WPQueryBusinessDataTO.getIdBADefinition() when the manager
        /// searches its cached list.
        /// </summary>
        private Guid id;
        private int idApplication;
        private int idWfClass;
        /// <summary>
        /// Becomes the query-string parameter name; business filters sharing one path have their
        /// values joined with commas.
        /// </summary>
        private string path;
        private EDataType expressionDataType;
        private string displayName;
        #endregion

        public int getIdWfClass()
        {
            return idWfClass;
        }

        public EDataType getExpressionDataType()
        {
            return expressionDataType;
        }

        #region Getters

        public Guid getId()
        {
            return id;
        }

        public int getIdApplication()
        {
            return idApplication;
        }

        public string getPath()
        {
            return path;
        }

        public string getDisplayName()
        {
            return displayName;
        }
        #endregion

        public void setIdWfClass(int idWfClass)
        {
            this.idWfClass = idWfClass;
        }

        public void setExpressionDataType(EDataType expressionDataType)
        {
            this.expressionDataType = expressionDataType;
        }

        #region Setters

        public void setId(Guid id)
        {
            this.id = id;
        }

        public void setIdApplication(int idApplication)
        {
            this.idApplication = idApplication;
        }

        public void setPath(string path)
        {
            this.path = path;
        }

        public void setDisplayName(string displayName)
        {
            this.displayName = displayName;
        }
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public WPQueryDataDictionary()
        {
            // Unset ids are Guid.Empty and -1; path and display name stay null until set.
            id = Guid.Empty;
            idApplication = -1;
            idWfClass = -1;
        }
    }
}
