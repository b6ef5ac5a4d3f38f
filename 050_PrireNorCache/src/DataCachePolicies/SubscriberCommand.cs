using System;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Represents a command to send through invalidation topic
    /// </summary>
    [Serializable]
    public struct SubscriberCommand
    {
        /// <summary>
        /// The command action
        /// </summary>
        public string command;

        /// <summary>
        /// The serialized command
        /// </summary>
        public object content;
    }
}
