/*
 * Holds one page of case rows plus paging numbers. Nothing checks that Page lies within
 * TotalPages, and Cases stays null until it is assigned.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    public class CasesList
    {
        private int _page;
        private int _totalPages;
        private List<CasesReturn> _cases;
        public int Page
        {
            get
            {
                return _page;
            }
            set
            {
                _page = value;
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
        public List<CasesReturn> Cases
        {
            get { return _cases; }
            set { _cases = value; }
        }
    }
}
