/*
 * The result of an IsFavorite lookup: whether the object is a favorite of the user and, if it is,
 * the GUID of that favorite.
 */
using PrireNor.Web.Services.Rest.FavoritesHandler.Util;

namespace PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject
{
    public class IsFavoriteInfo
    {
       bool _isFavorite;
       /// <summary>
       /// An empty string, never null, when the facade reports IsFavorite as false.
       /// </summary>
       string _guidFavorite;

       public bool IsFavorite
        {
            get { return _isFavorite; }
            set { _isFavorite = value; }
        }

        public string GuidFavorite
        {
            get { return _guidFavorite; }
            set { _guidFavorite = value; }
        }

       public IsFavoriteInfo()
        {
        }

        public IsFavoriteInfo(bool isFavorite, string guidFavorite)
        {
            IsFavorite = isFavorite;
            GuidFavorite = guidFavorite;
        }

    }
}
