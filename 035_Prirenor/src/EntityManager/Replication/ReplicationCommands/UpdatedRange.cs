namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    /// <summary>
    /// </summary>
    internal class UpdatedRange : IUpdatedRange {
        /// <summary>
        /// </summary>
        /// <param name="minId"></param>
        public UpdatedRange(int minId) {
            // This holds only the lower id bound. No upper bound is stored.
            MinId = minId;
        }

        /// <summary>
        /// </summary>
        public int MinId { get; private set; }
    }
}
