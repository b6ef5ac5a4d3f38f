namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Result of a report resolver; serialized to JSON for the client.
    /// </summary>
    public interface IModel
    {
    }
}
