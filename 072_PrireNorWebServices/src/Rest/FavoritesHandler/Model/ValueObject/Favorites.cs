/*
 * A plain value object for one favorite as returned by GetFavorites: its GUID as text, the owning
 * user, the id of the favorited object and whether that object is a case or a workflow class.
 */
using System;
using PrireNor.Web.Services.Rest.FavoritesHandler.Util;

namespace PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject
{
    public class Favorites
    {
        string _idFavorite;
        int _idUser;
        /// <summary>
        /// For CASES favorites this holds the case id as text, and for WFCLASS favorites the
        /// workflow class GUID; IsFavorite compares it as an exact string.
        /// </summary>
        string _idObject;
        FavoritesTypes _type;

        public string IdFavorite
        {
            get { return _idFavorite; }
            set { _idFavorite = value; }
        }

        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        public string IdObject
        {
            get { return _idObject; }
            set { _idObject = value; }
        }

        public FavoritesTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public Favorites()
        {
        }

        public Favorites(string idFavorite, int idUser, string idObject, FavoritesTypes type)
        {
            IdFavorite = idFavorite;
            IdUser = idUser;
            IdObject = idObject;
            Type = type;
        }
    }
}
