namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    /// <summary>
    /// The lower id bound of the rows a replication run updated (UpdatedRange implements it).
    /// </summary>
    public interface IUpdatedRange
    {
        int MinId { get; }
    }
}
