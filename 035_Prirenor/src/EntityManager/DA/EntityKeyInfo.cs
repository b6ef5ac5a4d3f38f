using PrireNor.EntityManager.MD;

using Prirenor.BusinessEntities;
using System;

namespace PrireNor.EntityManager.DA {
	/// <summary>
    /// Gathers all information related to an entity primary key
    /// </summary>
    internal class EntityKeyInfo
    {
        /// <summary>
        /// Primary key basic information (SurrogateKey, BasicKey)
        /// </summary>
        public object SurrogateKeyValue;
        /// <summary>
        /// Business key value that sits alongside the surrogate key value above; which of the two
        /// identifies the row depends on the caller.
        /// </summary>
        public BusinessKeyValue BusinessKey;

        /// <summary>
        /// Last update date if read from cache
        /// </summary>
        public DateTime? InstanceCacheDate;

        /// <summary>
        /// indicates wether the entity is new
        /// </summary>
        public bool IsNewEntity = false;
    }
}
