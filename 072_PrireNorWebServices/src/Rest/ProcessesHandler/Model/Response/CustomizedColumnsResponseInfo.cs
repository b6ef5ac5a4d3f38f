using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.Response
{
    /// <summary>
    /// Class that represents the data returned after the Sorting or Paging funcitonality excecution methods
    /// </summary>
    public class CustomizedColumnsResponseInfo : IResponseInfo
    {
        private CustomizedColumnsMetadataVO _fields;
        /// <summary>
        /// Keyed by KeyStateVO, which has no value equality, so rows are found by reference only;
        /// the inner dictionary maps column name to cell value.
        /// </summary>
        private Dictionary<KeyStateVO, Dictionary<string, object>> _data;
        /// <summary>
        /// May hold more cases than Data when Data is one page of a larger set.
        /// </summary>
        private List<int> _allCases;
        private CCredential _credential;
        /// <summary>
        /// Independent of Data.Count; nothing here keeps the two in step.
        /// </summary>
        private int _totalRows;

        /// <summary>
        /// Metadata Property
        /// </summary>
        public CustomizedColumnsMetadataVO Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }

        /// <summary>
        /// Data Property
        /// </summary>
        public Dictionary<KeyStateVO, Dictionary<string, object>> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// All the Cases
        /// </summary>
        public List<int> AllCases
        {
            get { return _allCases; }
            set { _allCases = value; }
        }

        /// <summary>
        /// Gets the credential property
        /// </summary>
        public CCredential Credential
        {
            get { return _credential; }
            set { _credential = value; }
        }

        /// <summary>
        /// Total rows propery
        /// </summary>
        public int TotalRows
        {
            get { return _totalRows; }
            set { _totalRows = value; }
        }
    }
}
