/*
 * Defines a check of whether an entity's key table must be rebuilt, and two rebuilds from new
 * business key metadata: one told whether a previous key exists, one that also handles indexes.
 */
using Prirenor.DA;

namespace PrireNor.EntityManager
{
    internal interface IReBuildEntityKey
    {
        bool MustRebuildEntityKeyTable(CConfiguration configuration, IMetadataEntity entity);
        void ReBuild(CConfiguration configuration, IMetadataEntity entity, BusinessKeyMetadata newBusinessKey, string entityKeyTable, bool existPreviousEntityKey);
        void ReBuildWithIndexes(CConfiguration configuration, IMetadataEntity entity, BusinessKeyMetadata newBusinessKey, string entityKeyTable);
    }
}
