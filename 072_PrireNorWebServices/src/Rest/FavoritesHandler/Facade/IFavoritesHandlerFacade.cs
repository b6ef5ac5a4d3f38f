using System.Collections.Generic;
using System.Data.Common;
using Prirenor.BusinessEntities;
using PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.FavoritesHandler.Facade
{
    /// <summary>
    /// Stores and reads the favorites of each user.
    /// </summary>
    public interface IFavoritesHandlerFacade
    {
        /// <summary>
        /// Deletes the favorite in the database
        /// </summary>
        /// <param name="favoriteGuid"></param>
        /// <returns></returns>
        bool DeleteFavorite(System.Guid favoriteGuid);

        /// <summary>
        /// Only the favorites of the given tag type are returned for idUser.
        /// </summary>
        List<Model.ValueObject.Favorites> GetFavorites(TagsTypes tagsType, int idUser);

        /// <summary>
        /// Retrieves the id of the WFClass with the given guid
        /// </summary>
        /// <param name="guidWFClass"></param>
        /// <returns></returns>
        int GetIdWfClassByGuid(string guidWFClass);

        /// <summary>
        /// This overload looks up the user's favorites on every call.
        /// </summary>
        IsFavoriteInfo IsFavorite(string idObject, Util.FavoritesTypes type, int idUser);

        /// <summary>
        /// This overload checks against a list that is already loaded, so a loop can avoid one
        /// lookup per item.
        /// </summary>
        IsFavoriteInfo IsFavorite(List<Favorites> userFavorites, string idObject, Util.FavoritesTypes type, int idUser);

        /// <summary>
        /// Saves the favorite in the database
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="idObject"></param>
        /// <param name="fType"></param>
        /// <returns></returns>
        string SaveFavorite(int userId, string idObject, Util.FavoritesTypes? fType);
    }
}
