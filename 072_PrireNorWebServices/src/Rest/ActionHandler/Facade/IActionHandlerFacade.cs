/*
 * Declares a single credential-based operation taking an integer key and two identifier strings,
 * returning a boolean.
 */
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.ActionHandler.Facade
{
    public interface IActionHandlerFacade
    {
        #region Funtions GET

        bool ExecuteRule(ICredential credential, int surrogateKey, string guidEntity, string guidAction);

        #endregion
    }
}
