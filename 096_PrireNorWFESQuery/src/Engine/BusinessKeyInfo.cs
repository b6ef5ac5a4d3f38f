using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Contains the surrogate key and business key columns of an entity instance
    /// </summary>
    internal class BusinessKeyInfo
    {
        /// <summary>
        /// This is the surrogate key value read from the loaded instance.
        /// </summary>
        public object SurrogateKey;
        /// <summary>
        /// These are the business key column values of that instance.
        /// </summary>
        public List<ColumnData> Columns;
    }
}
