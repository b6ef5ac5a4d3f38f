/*
 * Connects the REST favorites calls to the favorites data layer, turning stored favorite records
 * into Favorites value objects and back. A new favorite is saved as an XML definition built by
 * HandlerVOAssembler and stored as UTF-8 bytes. Favorites are linked to their user and to their
 * case or workflow class through rows in the batags table, and the lookup methods query those
 * rows. Single-favorite calls go through the Favorites data facade of DataContext.
 * GetCaseFavorites and GetProcessFavorites run their own parameterized SQL on ten ids at a time,
 * and GetProcessFavoritesXml turns the stored XML back into Favorite objects through Deserialize.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Favorites;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.DataServices.Favorites;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.FavoritesHandler.Util;
using Prirenor.Injection.Attributes;
using Favorites = PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject.Favorites;

namespace PrireNor.Web.Services.Rest.FavoritesHandler.Facade
{
    // Defines the cases favorites information structure
    internal class CaseFavoriteInfo
    {
        /// <summary>
        /// IdFavorite comes from the guidTaggedObject of the matching case tag row, and IdCase from
        /// that tag's value.
        /// </summary>
        public Guid IdFavorite;
        public int IdCase;
    }

    /// <summary>
    /// Declared with a singleton lifetime, so one instance and its voAssembler serve every caller;
    /// no other instance state is kept.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class FavoritesHandlerFacade : IFavoritesHandlerFacade
    {
        #region Private members

        private HandlerVOAssembler voAssembler;

        #endregion

        #region Constructor

        public FavoritesHandlerFacade()
        {
            voAssembler = new HandlerVOAssembler();
        }

        #endregion
        #region public methods

        /// <summary>
        /// Any exception from the data facade is caught and returned as false, so the caller sees a
        /// failure only as that flag.
        /// </summary>
        public bool DeleteFavorite(Guid favoriteGuid)
        {
            FavoritesDataFacade favoriteFacade = DataContext.GetCustomDataContext().Favorites;
            try
            {
               favoriteFacade.Delete(favoriteGuid);
             
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        public List<Favorites> GetFavorites(TagsTypes tagsType, int idUser)
        {
            // Get the user favorites
            List<Favorites> favoritesList = new List<Favorites>(); //obtains the favorites List
            FavoritesDataFacade favoritesDataFacade = DataContext.GetCustomDataContext().Favorites;
            // Finds the favorites tagged with this user id, passed as text, and limited to
            // tagsType; idUser is then copied onto every value object.
            List<Favorite> favorites = favoritesDataFacade.GetFavoritesTags(idUser.ToString(), TagsTypes.IDUSER, tagsType);

            foreach (Favorite favorite in favorites)
            {
                string guidFavorite = favorite.GuidFavorite.ToString();
                // Enum.Parse throws ArgumentException when TypeFavorite is not a FavoritesTypes
                // name, and that aborts the whole list.
                FavoritesTypes type = (FavoritesTypes)Enum.Parse(typeof(FavoritesTypes), favorite.TypeFavorite);
                // A case favorite exposes its numeric case id as the object id; any other favorite
                // is read as a workflow favorite and exposes its workflow class GUID.
                string idObject = favorite.Case != null ? favorite.Case.IdCase.ToString() : favorite.Workflow.GuidWorkflowClass.ToString();

                favoritesList.Add(new Favorites(guidFavorite, idUser, idObject, type));
            }
            return favoritesList;
        }

        public int GetIdWfClassByGuid(string guidWFClass)
        {
            return DataContext.GetCustomDataContext().Favorites.GetIdWfClassByGuid(guidWFClass);            
        }

        /// <summary>
        /// Return if a Case,Process given belongs to the Favorites of a given user
        /// </summary>
        public IsFavoriteInfo IsFavorite(string idObject, FavoritesTypes type, int idUser)
        {
            // Fetches the favorites of every user that are tagged with this object id, then
            // returns the first one owned by idUser; ConvertType throws for any type other than
            // CASES or WFCLASS.
            var favorites = DataContext.GetCustomDataContext().Favorites.GetFavoritesTags(idObject, ConvertType(type));

            if (favorites.Count > 0)
            {
                foreach (Favorite tmpFavorite in favorites)
                {
                    if (tmpFavorite.IdUser == idUser)
                    {
                        bool isFavorite = true;
                        Guid guidFavorite = tmpFavorite.GuidFavorite;

                        return new IsFavoriteInfo(isFavorite, guidFavorite.ToString());
                    }
                }                
            }

            // No match, including an empty result, gives false with an empty GUID string.
            return new IsFavoriteInfo(false, string.Empty);
        }

        /// <summary>
        /// Return if a Case,Process given belongs to the Favorites of a given user
        /// </summary>
        public IsFavoriteInfo IsFavorite(List<Favorites> userFavorites, string idObject, FavoritesTypes type, int idUser)
        {
           
            // Works in memory on a list fetched earlier, for example by GetFavorites, so many
            // objects can be checked without a query each; object id, user and type must all
            // match, and the first hit wins.
            foreach (Favorites tmpfavorite in userFavorites)
            {
                if (tmpfavorite.IdObject == idObject && tmpfavorite.IdUser == idUser && tmpfavorite.Type == type)
                {
                    return new IsFavoriteInfo(true, tmpfavorite.IdFavorite);
                }
            }
            return new IsFavoriteInfo(false, string.Empty);
        }

        public string SaveFavorite(int userId, string idObject, FavoritesTypes? fType)
        {
            FavoritesDataFacade favoriteDataFacade = DataContext.GetCustomDataContext().Favorites;
            Prirenor.BusinessEntities.Favorites.Favorites favorite = new Prirenor.BusinessEntities.Favorites.Favorites();
            // The GUID is created first because the same value is embedded in the XML definition,
            // stored as the key and returned. A null fType makes GetXML throw a 400 error before
            // anything is stored.
            favorite.GuidFavorite = Guid.NewGuid();

            // Get the xml
            string xml = voAssembler.GetXML(userId, idObject, fType, favorite.GuidFavorite);
            // UTF-8 is also the encoding GetProcessFavorites uses to read the definition back.
            favorite.XmlFavoriteDefinitionBytes = Encoding.UTF8.GetBytes(xml);

            favoriteDataFacade.Create(favorite);

            return favorite.GuidFavorite.ToString();
        }
        #endregion


        #region   Internal Methods

        // Gets the favorites for cases, this method
        //receives a list
        internal List<CaseFavoriteInfo> GetCaseFavorites(IEnumerable<int> casesList, int userId)
        {
            var pos = 0;
            // Splits the ids into batches of ten by position. With 25 ids, positions 0 to 9 give
            // key 0, 10 to 19 give key 1 and 20 to 24 give key 2, so three queries run. ToList
            // computes the counter-based keys once; enumerating the grouping again would go on
            // counting from the last value of pos.
            var busGroups = casesList.GroupBy(x =>
            {
                return pos++ / 10;
            }).ToList();

            List<CaseFavoriteInfo> favorites = new List<CaseFavoriteInfo>();
            foreach (IGrouping<int, int> patch in busGroups)
            {
                // Each batch gets its own provider, so parameter names restart at @caseId0 and are
                // unique within each query.
                using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    // Passed as text because the user id is compared with a tag value.
                    provider.AddParameter("@idUser", EDataType.VarChar, 4001, userId + "");

                    var counter = 0;

                    List<string> sqlCaseIn = new List<string>();

                    foreach (var cs in patch.ToList())
                    {

                        provider.AddParameter("@caseId" + counter, EDataType.VarChar, 4001, cs + "");
                        sqlCaseIn.Add("@caseId" + counter);

                        counter++;
                    }

                    // Joins the tags table to itself: a user tag and a case tag on the same tagged
                    // object mark that object as this user's favorite for that case. Only the enum
                    // values are placed into the SQL text, while the user and case ids are bound
                    // as parameters.
                    var sql = "select caseTag.tagValue as idCase, caseTag.guidTaggedObject from batags userTag inner join batags caseTag on userTag.guidTaggedObject = caseTag.guidTaggedObject where userTag.IdTagDefinition = '" + (int)TagsTypes.IDUSER + "' and userTag.TagValue = @idUser and caseTag.IdTagDefinition = '" + (int)TagsTypes.CASES + "' and caseTag.tagValue in (" + string.Join(",", sqlCaseIn) + ") ";

                    DataSet resultSet = provider.RunQuery(sql, "favorites");

                    // A case that is not a favorite of the user produces no row, so the result can
                    // be shorter than casesList.
                    favorites.AddRange(resultSet.Tables[0].Rows.Cast<DataRow>().Select(r => new CaseFavoriteInfo() { IdCase = Convert.ToInt32(r["idCase"]), IdFavorite = new Guid(r["guidTaggedObject"].ToString()) }));

                }
            }
            return favorites;
        }

       /// <summary>
       /// Unlike GetCaseFavorites, this takes no user and returns the favorites of any user that
       /// are tagged with one of the given workflow class values.
       /// </summary>
       internal List<Prirenor.BusinessEntities.Favorites.Favorites> GetProcessFavorites(IEnumerable<string> processList)
        {
            List<Prirenor.BusinessEntities.Favorites.Favorites> favorites = new List<Prirenor.BusinessEntities.Favorites.Favorites>();
            int pos = 0;
            // Uses the same ten-per-batch keying as GetCaseFavorites.
            var busGroups = processList.GroupBy(x =>
            { return pos++ / 10; }).ToList();

           //Building queries by 10 processes
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
               // All batches share one provider here, and within each batch the parameter names
               // run from @processId1 up to @processId10.
               foreach (var patch in busGroups)
               {
                   var counter = 0;
                   List<string> sqlProcessIn = new List<string>();
                   foreach (var cs in patch)
                   {
                       counter++;
                       provider.AddParameter("@processId" + counter, EDataType.VarChar, 4001, cs.ToString());
                       sqlProcessIn.Add("@processId" + counter);
                   }
                   string sql = "SELECT * FROM bafavorites WHERE guidFavorite IN (SELECT guidtaggedobject FROM batags b WHERE b.idtagdefinition = '" + (int)TagsTypes.WFCLASS + "' AND b.tagvalue in (" + string.Join(",", sqlProcessIn) + ") )";
                   // The inner query selects the tagged objects whose workflow class tag matches,
                   // and the outer query returns their full favorite rows.
                   DataTable dt = provider.RunQuery(sql, "BAFAVORITES").Tables[0];

                   //Columns
                   var idFavoriteField = dt.Columns["IDFAVORITE"];
                   var guidFavoriteField = dt.Columns["GUIDFAVORITE"];
                   var xmlFavoriteDefinitionField = dt.Columns["XMLFAVORITEDEFINITION"];
                   //Rows
                   foreach (DataRow row in dt.Rows)
                   {
                       // The definition column is read as raw bytes and decoded as UTF-8, the same
                       // encoding SaveFavorite uses to store it.
                       favorites.Add(new Prirenor.BusinessEntities.Favorites.Favorites()
                       {
                           IdFavorite = Convert.ToInt32(row[idFavoriteField]),
                           GuidFavorite = new Guid(row[guidFavoriteField].ToString()),
                           XmlFavoriteDefinition = Encoding.UTF8.GetString((byte[])row[xmlFavoriteDefinitionField])
                   });
                   }

               }
               // An empty processList produces no batches and returns an empty list.
               return favorites;

           }
        }
         // Get favorites for processes
        internal List<Favorite> GetProcessFavoritesXml(IEnumerable<string> processList)
        {
            List<Favorite> processFavorites = new List<Favorite>();

            List<Prirenor.BusinessEntities.Favorites.Favorites> favorites = GetProcessFavorites(processList);
            if (favorites.Count == 0)
            {
                return processFavorites;
            }
            foreach (var tmpFavorite in favorites)
            {
                try
                {
                    // A definition that fails to deserialize is skipped and its message is written
                    // to the console, so the result can hold fewer entries than were found.
                    Favorite favorite = Deserialize(tmpFavorite.XmlFavoriteDefinition);
                    processFavorites.Add(favorite);
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            return processFavorites;
        }

        // Create an instance of the favorite object from an XML
        public Favorite Deserialize(string xml)
        {
            // The XML root must be one XmlSerializer maps to Favorite; GetXML writes a Favorite
            // root element. The as cast yields null only if the result is not a Favorite.
            XmlSerializer s = new XmlSerializer(typeof(Favorite));
            System.IO.TextReader reader = new System.IO.StringReader(xml);

            // Deserialize the object from xml
            return s.Deserialize(reader) as Favorite;

        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Maps the favorite kind to its tag definition in batags; any other value throws a
        /// BaseHandlerException with code 500.
        /// </summary>
        private TagsTypes ConvertType(FavoritesTypes type)
        {
            switch (type)
            {
                case FavoritesTypes.CASES:
                    return TagsTypes.CASES;
                case FavoritesTypes.WFCLASS:
                    return TagsTypes.WFCLASS;
                default:
                    throw new BaseHandlerException(500, "Could Not Convert the Type");
            }
        }
        #endregion
    }
}
