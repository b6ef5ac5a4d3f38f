/*
 * Sharding settings on top of the shared database contract: local mode, a size limit, archiving,
 * and builders for the manager and per-shard connection strings.
 */
namespace Prirenor.Cloud.Catalog.Common.Configuration.Interface
{
    public interface IShardingConfiguration : IConfiguration
    {
        bool IsLocal { get; }
        long MaxSize { get; }
        string ShardLetInfoTable { get; }
        bool UseArchiving { get; }
        string ArchivingConnectionString { get; }
        string GetShardingManagerConnectionString();
        string GetShardConnectionString(string server, string database);
        int ShardLetSizeExpirationTime { get; }
        string ShardConnectionString { get; }
    }
}
