using System.Collections.Generic;

namespace Prirenor.Interfaces.AuthLog
{
    /// <summary>
    /// Stores data and required model to page results
    /// </summary>
    public class AuthLogResult
    {
        /// <summary>
        /// Information of data to be paged 
        /// </summary>
        public List<AuthLogInfo> AuthInfoLog { get; set; }

        /// <summary>
        /// Information for result set pagination
        /// </summary>
        public PaginationInfo PagInfo { get; set; }
    }
}
