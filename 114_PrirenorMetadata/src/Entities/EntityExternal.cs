using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// The external source of a virtual or replicated entity: class, provider, replication, caching and entity keys.
    /// </summary>
    public class EntityExternal
    {
        public int? CacheTimeOut { get; set; }

        public Guid? Class { get; set; }

        public string Source { get; set; }

        public int? GlobalTimeOut { get; set; }

        public Guid? ReplicationConfig { get; set; }

        public Guid? Provider { get; set; }

        public string EkTableName { get; set; }

        public string SourceFilter { get; set; }

        public List<Guid?> BussinessKey { get; set; }
    }
}
