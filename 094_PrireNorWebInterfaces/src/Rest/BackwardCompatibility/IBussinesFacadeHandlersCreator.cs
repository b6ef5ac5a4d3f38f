namespace PrireNor.Web.Interfaces.Rest.BackwardCompatibility
{
    /// <summary>
    /// Holds the business facade handlers that legacy code reaches through
    /// IBussinesFacadeHandlersProvider.
    /// </summary>
    public interface IBussinesFacadeHandlersCreator
    {
    }
}
