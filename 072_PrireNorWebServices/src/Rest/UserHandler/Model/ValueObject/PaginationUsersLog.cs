using PrireNor.Web.Services.Rest.Base.ValueObject;
using Prirenor.UtilCommon.JSON;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// Pagination users log object.
    /// </summary>
    public class PaginationUsersLog
    {
        #region Fields
        private PaginationInfo _pagInfo;
        private List<UserLogColumns> _userLogsColumns;
        private JSONArray _userLogsData;
        /// <summary>
        /// Despite the "Get" prefix on the property names, both titles are plain stored strings and
        /// nothing computes them.
        /// </summary>
        private string _getLogTitle;
        private string _getGridTitle;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the pagination information.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo
        {
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }

        /// <summary>
        /// Gets or sets the user logs columns.
        /// </summary>
        /// <value>The user logs columns.</value>
        public List<UserLogColumns> UserLogsColumns
        {
            get { return _userLogsColumns; }
            set { _userLogsColumns = value; }
        }

        /// <summary>
        /// Gets or sets the user logs data.
        /// </summary>
        /// <value>The user logs data.</value>
        public JSONArray UserLogsData
        {
            get { return _userLogsData; }
            set { _userLogsData = value; }
        }

        /// <summary>
        /// Gets or sets the get log title.
        /// </summary>
        /// <value>The get log title.</value>
        public string GetLogTitle
        {
            get { return _getLogTitle; }
            set { _getLogTitle = value; }
        }

        /// <summary>
        /// Gets or sets the get grid title.
        /// </summary>
        /// <value>The get grid title.</value>
        public string GetGridTitle
        {
            get { return _getGridTitle; }
            set { _getGridTitle = value; }
        }

        /// <summary>
        /// Holds one page of the log: column definitions, rows as a JSON array, paging state and
        /// two titles. Nothing checks that every row has a value for each column.
        /// </summary>
        public PaginationUsersLog(List<UserLogColumns> userLogsColumns, 
            JSONArray userLogsData, PaginationInfo pagInfo, string getLogTitle, string getGridTitle)
        {
            // Fields are set directly here while pagInfo goes through its property; since the
            // setter only stores the value, the result is the same.
            _userLogsColumns = userLogsColumns;
            _userLogsData = userLogsData;
            _getLogTitle = getLogTitle;
            _getGridTitle = getGridTitle;
            this.PagInfo = pagInfo;
        }
        #endregion
    }
}
