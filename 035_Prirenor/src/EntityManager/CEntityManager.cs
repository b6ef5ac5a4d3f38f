using System;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// The entity manager: loads, caches and saves entity instances (CEntity) and hands out entity
    /// metadata. Written from its callers: the class was not in the tree.
    /// </summary>
    public partial class CEntityManager
    {
        /// <summary>
        /// Key of an entity instance as the key lookups return it: the surrogate key value, the
        /// business key it was found by, the instance cache date and whether the key was created by
        /// the lookup. A struct, so callers assign every field before use.
        /// </summary>
        internal struct EntityKeyInfo
        {
            public object SurrogateKeyValue;
            public BusinessKeyValue BusinessKey;
            public DateTime InstanceCacheDate;
            public bool IsNewEntityKeyInfo;
        }
    }
}
