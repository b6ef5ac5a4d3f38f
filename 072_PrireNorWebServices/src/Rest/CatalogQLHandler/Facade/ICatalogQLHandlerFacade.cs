/*
 * Declares a JSON-string query that returns a string, and a JSON change set whose execution
 * reports a boolean outcome.
 */
namespace PrireNor.Web.Services.Rest.CatalogQLHandler.Facade
{
    public interface ICatalogQLHandlerFacade
    {
        #region Query

        string Query(string queryJson);

        #endregion

        #region ChangeSet
        bool ExecuteChangeSet(string jsonChangeSet);
        #endregion
    }
}
