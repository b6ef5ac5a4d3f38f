namespace PrireNor.EntityManager
{
    /// <summary>
    /// The business key service as handed out by IBusinessKeyServiceLocatorWrapper; callers cast
    /// it to PublicBusinessKey to reach its facades (as 096's ExternalDestinationResolver does).
    /// </summary>
    public interface IPublicBusinessKey
    {
    }
}
