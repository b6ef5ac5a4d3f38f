/*
 * Holds one page of case results: row data, column definitions, total and current page numbers,
 * and a list of int case ids in AllCases.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    public class Cases
    {
        private List<CasesData> _casesData;
        private List<ColumnsData> _columnsData;
        private int _totalPages;
        private int _currentPage;
        private List<int> _allCases;

        public List<CasesData> CasesData
        {
            get
            {
                return _casesData;
            }
            set
            {
                _casesData = value;
            }
        }

        public List<ColumnsData> ColumnsData
        {
            get
            {
                return _columnsData;
            }
            set
            {
                _columnsData = value;
            }
        }

        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
            }
        }

        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
            }
        }

        public List<int> AllCases { 
            get { return _allCases; }
            set { _allCases = value; }
        }

        /// <summary>
        /// Leaves both lists and AllCases null, and both page numbers at 0.
        /// </summary>
        public Cases()
        {

        }

        /// <summary>
        /// Sets only rows and columns. TotalPages, CurrentPage and AllCases stay at 0 or null, so
        /// callers that page the result must assign them afterwards.
        /// </summary>
        public Cases(List<CasesData> casesData, List<ColumnsData> columnsData)
        {
            this.CasesData = casesData;
            this.ColumnsData = columnsData;
        }
    }
}
