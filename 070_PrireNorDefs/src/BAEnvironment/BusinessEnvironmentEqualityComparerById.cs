using System.Collections.Generic;

namespace PrireNor.Defs.BAEnvironment
{
    /// <summary>
    /// BusinessEnvironment IEqualityComparer implementation. Perform the comparison based on the Id field of the compared environment
    /// </summary>
    public class BusinessEnvironmentEqualityComparerById : IEqualityComparer<BusinessEnvironment> 
    {
        /// <summary>
        /// See IEqualityComparer documentation
        /// </summary>
        public bool Equals(BusinessEnvironment x, BusinessEnvironment y)
        {
            // Two nulls compare as equal; a null and a non-null environment do not.
            return x?.Id == y?.Id;
        }

        /// <summary>
        /// See IEqualityComparer documentation
        /// </summary>
        public int GetHashCode(BusinessEnvironment obj)
        {
            // This throws on null, although Equals accepts nulls.
            return obj.Id.GetHashCode();
        }
    }
}
