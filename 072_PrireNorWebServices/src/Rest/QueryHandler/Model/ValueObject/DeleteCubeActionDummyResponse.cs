namespace PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject
{
    /// <summary>
    ///     Dummy response
    /// </summary>
    public class DeleteCubeActionDummyResponse
    {

    }
}
