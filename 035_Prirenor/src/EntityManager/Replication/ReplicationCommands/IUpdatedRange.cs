namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    /// <summary>
    /// The lower id bound of the rows a replication run updated (UpdatedRange implements it).
    /// Written from its callers: the type was not in the tree.
    /// </summary>
    public interface IUpdatedRange
    {
        int MinId { get; }
    }
}
