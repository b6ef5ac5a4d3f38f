/*
 * Computes paging over a record count. ActualPage is corrected on read, TotalPages is derived from
 * TotalRecords and PageSize, and hasRecords and currentIndex map a position within the page onto
 * an absolute index. All values are computed when read, so setters can run in any order.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class PaginationInf
    {
        private int _actualPage,_totalRecords, _pageSize, _maxId;

        public PaginationInf(int actualPage, int pageSize, int totalRecords)
        {
            PageSize = pageSize;
            ActualPage = actualPage;
            TotalRecords = totalRecords;
        }

        [JsonProperty(PropertyName = "currentPage")]
        public int ActualPage
        {
            get
            {
                // An out-of-range page falls back to 1 unless TotalRecords is -100. Example: with
                // 25 records and size 10, page 5 exceeds 3 pages, so it reads as 1.
                if (_totalRecords != -100 && (_actualPage < 1 || TotalPages < _actualPage))
                {                    
                    return 1;
                }
                else
                {                    
                    return _actualPage;
                }
            }
            set { _actualPage = value; }
        }

        [JsonProperty(PropertyName = "totalPages")]
        public int TotalPages
        {
            get
            {
                // Ceiling division: 25 records at size 10 gives (24/10)+1 = 3. Zero records gives
                // 1, and a PageSize of 0 throws DivideByZeroException.
                return ((TotalRecords - 1) / PageSize)+1;
            }
        }

        [JsonProperty(PropertyName = "totalRecords")]
        public int TotalRecords {
            get
            {
                return _totalRecords;
            }
            set
            {
                _totalRecords = value;
            }
        }

        [JsonIgnore]
        public int PageSize {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        [JsonIgnore]
        public int MaxId
        {
            get
            {
                return _maxId;
            }
            set
            {
                _maxId = value;
            }
        }

        public bool hasRecords(int index)
        {
            // Example: page 3, size 10, 25 records. Index 4 maps to 24 and is true; index 5 maps
            // to 25 and is false. Any index above 9 is also false.
            return ((index + PageSize * (ActualPage - 1) < TotalRecords) && !(index > (PageSize - 1)));
        }

        public int currentIndex(int index)
        {
            return index + PageSize * (ActualPage - 1);
        }        
    }
}
