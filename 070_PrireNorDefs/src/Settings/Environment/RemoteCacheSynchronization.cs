/*
 * Lists cache-synchronization modes. Each Description holds a short label, which differs from the
 * member name for every mode except NONE.
 */
namespace PrireNor.Defs.Settings.Environment {

    using System.ComponentModel;

    /// <summary>
    /// Represents the available cache-synchronization modes. 
    /// </summary>
    public enum RemoteCacheSynchronization {
        [Description("NONE")]
        NONE,
        [Description("UDP")]
        UDP_SYNC,
        [Description("DB")]
        DB_SYNC,
        [Description("REDIS")]
        REDIS_PUBSUB
    }
}
