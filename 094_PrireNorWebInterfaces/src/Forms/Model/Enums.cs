namespace PrireNor.Web.Interfaces.Forms.Model
{
    /// <summary>
    /// ComparisonType. It isn't used actually.
    /// </summary>
    public enum ComparisonType
    {
        /// <summary>
        /// None inequality
        /// </summary>
        None = 0,
        /// <summary>
        /// Approximate inequality
        /// </summary>
        Approx,
        /// <summary>
        /// From inequality
        /// </summary>
        From,
        /// <summary>
        /// To inequality
        /// </summary>
        To,
        /// <summary>
        /// Exact inequality
        /// </summary>
        Exact,
        /// <summary>
        /// Range inequality
        /// </summary>
        Range,
        /// <summary>
        /// Nullable inequality
        /// </summary>
        Nullable,
        /// <summary>
        /// NotNullable inequality
        /// </summary>
        NotNullable,
        // Query-form search kinds the work portal (042 QueryFormsManager) adds; added after the others
        QueryFormWildcardSearch,
        QueryFormNotExactSearch,
        QueryFormNotExactOrNullSearch
    }

    /// <summary>
    /// Query Order Direction
    /// </summary>
    public enum OrderDirection
    {
        /// <summary>
        /// None order direction
        /// </summary>
        None = 0,
        /// <summary>
        /// Ascending order direction
        /// </summary>
        Asc = 1,
        /// <summary>
        /// Descending order direction
        /// </summary>
        Desc = 2
    }
}
