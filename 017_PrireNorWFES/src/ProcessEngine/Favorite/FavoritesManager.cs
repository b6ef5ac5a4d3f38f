using System;
using Prirenor.BusinessEntities.Favorites;
using Prirenor.DataServices;
using Prirenor.DataServices.Favorites;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine;
using PrireNor.WFES.ProcessEngine.Favorite;

namespace PrireNor.WFES.ProcessEngine.Favorite
{
    using Prirenor.Injection.Attributes;

    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class FavoritesManager : IFavoritesManager
    {
        /// <summary>
        ///   Saves the favorite.
        /// </summary>
        /// <param name="idUser"> The id user. </param>
        /// <param name="idCase"> The id case. </param>
        public void SaveFavorite(int idUser, int idCase)
        {
            var favorites = DataContext.GetCustomDataContext().Favorites;
            // The new favorite's guid is written into its own XML definition.
            var obj = new Prirenor.BusinessEntities.Favorites.Favorites();

            string xmlFavoriteDefinition = GetXML(idUser, idCase, "CASES", obj.GuidFavorite);
            // The definition is stored as UTF-8 bytes.
            obj.XmlFavoriteDefinitionBytes = Encoding.UTF8.GetBytes(xmlFavoriteDefinition);

            // Every exception from Create is swallowed, including any that do not come from a
            // duplicate.
            try
            {
                // Always creates a new one
                favorites.Create(obj);
            }
            catch (Exception)
            {
                //"It is Ok because the favorite already existe for this user"
            }
        }

        /// <summary>
        /// Get the favorite xml definition
        /// </summary>
        /// <param name="idUser">User Id</param>
        /// <param name="idCase">Case Id</param>
        /// <param name="type">Type of the favorite</param>
        /// <param name="guidFavorite">Favorite Guid</param>
        /// <returns></returns>
        public string GetXML(int idUser, int idCase, string type, Guid guidFavorite)
        {
            // The values are appended without XML escaping; type must contain no markup
            // characters.
            var xml = new StringBuilder();
            xml.Append("<" + "Favorite" + ">");
            xml.Append("<" + "guidFavorite" + ">");
            xml.Append(guidFavorite);
            xml.Append("</" + "guidFavorite" + ">");
            xml.Append("<" + "type" + ">");
            xml.Append(type);
            xml.Append("</" + "type" + ">");
            xml.Append("<" + "idUser" + ">");
            xml.Append(idUser);
            xml.Append("</" + "idUser" + ">");
            xml.Append("<" + "case" + ">");
            xml.Append("<" + "idCase" + ">");
            xml.Append(idCase);
            xml.Append("</" + "idCase" + ">");
            xml.Append("</" + "case" + ">");
            xml.Append("</" + "Favorite" + ">");
            return xml.ToString();
        }
    }
}
