/*
 * Declares the home favorites calls: one page of favorites for a credential, and the number of
 * favorites.
 */
using System.Data.Common;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.HomeHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.HomeHandler.Facade
{
    public interface IHomeHandlerFacade
    {
        DataResponse MyFavorites(ICredential credential, int page, int pageSize);

        int FavoritesCount(ICredential credential);
    }
}
