/*
 * Reads and writes favorites, which are rows of BAFAVORITES holding an XML definition, and indexes
 * them through tag rows in BATAGS. Reads either go through the inherited _persistenceManager with
 * VisionParameter filters, or run raw SQL on a data provider and map the DataRow columns
 * IDFAVORITE, GUIDFAVORITE and XMLFAVORITEDEFINITION by hand. Create assigns a key, stores the
 * favorite, then evaluates a fixed set of tag XPaths against its XML and writes one tag row per
 * match, keyed by the favorite guid. Delete removes those tag rows before the favorite row.
 * Tag-based lookups then find favorites whose guid appears as GuidTaggedObject in matching tag
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Data;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Favorites;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence.Parameter;
using Prirenor.Persistence;
using Prirenor.Persistence.Mapping.Xml;
using Prirenor.BusinessEntities.Processes;
using Prirenor.BusinessEntities.Catalog;
using Prirenor.Interfaces.Persistence;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.DataServices.Favorites
{
    /// <summary>
    /// Uses _persistenceManager from BaseDataFacade for every ORM-style call, and creates a fresh
    /// IDataProvider from the default configuration for each raw SQL query.
    /// </summary>
    public class FavoritesDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Holds the key generator given to the constructor, which may be null; callers should read
        /// KeyGenerator, not this field.
        /// </summary>
        private IKeyGenerator _keyGenerator;

        private IKeyGenerator KeyGenerator
        {
            get
            {
                // When no generator was injected, this falls back to the service locator's lazily
                // resolved IKeyGenerator on every access, so Create, SaveTag and the
                // tag-definition builders still get keys.
                return _keyGenerator ?? ServiceLocator.GlobalLazyComponentForLegacyCode<IKeyGenerator>.Service;
            }
        }

        /// <summary>
        /// Internal, so instances are created only from within this assembly, with the persistence
        /// manager and parent context handed straight to the base class.
        /// </summary>
        internal FavoritesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext, IKeyGenerator keyGenerator)
            : base(persistenceManager, parentDataContext)
        {
            _keyGenerator = keyGenerator;
        }

        /// <summary>
        /// trae los favoritos por guidFavorite
        /// </summary>
        /// <param name="guidFavorite"></param>
        /// <returns></returns>
        public List<Prirenor.BusinessEntities.Favorites.Favorites> GetFavorites(string guidFavorite)
        {
            // new Guid(guidFavorite) below throws if the string is not a valid guid, so a
            // malformed or null argument fails before any query runs.
            List<VisionParameter> parameters = new List<VisionParameter>();

            // Set Filtering
            parameters.Add(new VisionParameter("@guidFavorite", EDataType.Guid, 0, new Guid(guidFavorite)));

            return this._persistenceManager.Query<Prirenor.BusinessEntities.Favorites.Favorites>("guidFavorite = @guidFavorite", parameters);

        }

        /// <summary>
        /// Obtener favoritos por lista de tags 
        /// </summary>
        /// <param name="tagsList"></param>
        /// <param name="tagsType"></param>
        /// <returns></returns>
        public List<Prirenor.BusinessEntities.Favorites.Favorites>
            GetFavorites(List<CatalogEntryTag> tagsList, TagsTypes tagsType)
        {
            // The lookup is driven by tagsList alone. The GuidTaggedObject of each tag is matched
            // against guidFavorite, because tag rows store the favorite guid as the tagged object.
            return GetListFavorites(tagsList);

        }

        private List<Prirenor.BusinessEntities.Favorites.Favorites> GetListFavorites(List<CatalogEntryTag> tagsList)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();

            IDataProvider dataProvide = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            List<Prirenor.BusinessEntities.Favorites.Favorites> response = new List<Prirenor.BusinessEntities.Favorites.Favorites>();
            // Numbering starts at 1, so placeholders are @guidFavorite1, @guidFavorite2 and so on,
            // one per tag.
            int i = 1;
            string idTagDefinition = string.Empty;
            string idTagDefinitions = string.Empty;
            foreach (Prirenor.BusinessEntities.Catalog.CatalogEntryTag tag in tagsList)
            {
                // Two strings are built in parallel: one of placeholders for the fallback query,
                // and one of quoted guid literals for the raw query. For two tags they become
                // "@guidFavorite1,@guidFavorite2," and "'g1','g2',".
                string pKey = "@guidFavorite" + i;
                parameters.Add(new VisionParameter(pKey, EDataType.Guid, 16, tag.GuidTaggedObject));
                idTagDefinition = idTagDefinition + pKey + ",";
                i++;
                idTagDefinitions += "'" + tag.GuidTaggedObject + "'";
                idTagDefinitions += ",";
            }
            // An empty tagsList leaves both strings empty, so no query runs and an empty list is
            // returned.
            if (idTagDefinition.Length > 0)
            {
                // Drops the trailing comma from each string, giving
                // "@guidFavorite1,@guidFavorite2" and "'g1','g2'".
                idTagDefinition = idTagDefinition.Substring(0, idTagDefinition.Length - 1);
                idTagDefinitions = idTagDefinitions.Substring(0, idTagDefinitions.Length - 1);
                // The guid literals are placed directly in the IN clause; the parameters list is
                // not bound to this provider query.
                string query = string.Format("select * from BAFAVORITES where guidFavorite in ({0})", idTagDefinitions);
                DataSet user = null;
                try
                {
                    // RunQuery fills a DataSet whose table is named BAFAVORITES, which the row
                    // loop below reads by that name.
                    user = dataProvide.RunQuery(query, "BAFAVORITES");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // If the raw query throws, the message goes to the console and the same lookup
                    // is retried through the persistence manager using the numbered placeholders
                    // and bound guid parameters. That result is returned without the manual
                    // mapping below.
                    response = _persistenceManager.Query<Prirenor.BusinessEntities.Favorites.Favorites>(string.Format("guidFavorite in ({0})", idTagDefinition), parameters);
                    return response;

                }
                // Each row is mapped by column name. XMLFAVORITEDEFINITION must come back as a
                // byte array, which is decoded as UTF-8; any other value type, including DBNull,
                // makes the cast throw.
                foreach (DataRow item in user.Tables["BAFAVORITES"].Rows)
                {
                    Prirenor.BusinessEntities.Favorites.Favorites cfavorite = new Prirenor.BusinessEntities.Favorites.Favorites();
                    cfavorite.IdFavorite = Convert.ToInt32(item["IDFAVORITE"]);
                    cfavorite.GuidFavorite = new Guid(Convert.ToString(item["GUIDFAVORITE"]));
                    cfavorite.XmlFavoriteDefinition = System.Text.Encoding.UTF8.GetString((byte[])item["XMLFAVORITEDEFINITION"]);
                    response.Add(cfavorite);
                }
            }
            return response;

        }

        /// <summary>
        /// Permite obtener la lista de favoritos de acuerdo con un tag valor, y el id de tipo definición con el que será validado.
        /// </summary>
        /// <param name="tagValue">Valor de tag</param>
        /// <param name="tagDefinition">Id del tipo de tag</param>
        /// <param name="tagsType">Tipo de validaciones a aplicar</param>
        /// <returns>
        /// Lista de tipo favoritos que coinciden con los parámetros de búsqueda
        /// </returns>
        public List<Prirenor.BusinessEntities.Favorites.Favorites>
            GetListFavorites(string tagValue, TagsTypes tagDefinition, TagsTypes tagsType)
        {
            // Finds favorites through BATAGS: first the guids of objects carrying a tag with
            // definition tagDefinition and value tagValue, then the favorites whose guid is in
            // that set.
            IDataProvider dataProvide = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            List<Prirenor.BusinessEntities.Favorites.Favorites> response = new List<Prirenor.BusinessEntities.Favorites.Favorites>();
            // The @ prefix only lets the identifier be written as a keyword-like name; it is the
            // same variable later read as type.
            int @type = Convert.ToInt32(tagDefinition);
            string query = string.Empty;
            // With a filter type, a self-join on guidtaggedobject also requires the same object to
            // carry a tag of definition tagsType. For example, tagDefinition CASES with value "42"
            // and tagsType IDUSER yields favorites of case 42 that also have a user tag.
            if (tagsType != TagsTypes.NONE)
            {
                query = "SELECT b.guidtaggedobject " +
                        "FROM batags b " +
                        "INNER JOIN batags b1 ON b.guidtaggedobject = b1.guidtaggedobject " +
                        "WHERE b.idtagdefinition = @idtagdefinition " +
                        "AND b.tagvalue = @tagvalue " +
                        "AND b1.idtagdefinition = @idtagdef";
            }
            else
            {
                // Without a filter type, only the definition and value conditions apply.
                query = "SELECT guidtaggedobject " +
                        "FROM batags b " +
                        "WHERE b.idtagdefinition = @idtagdefinition " +
                        "AND b.tagvalue = @tagvalue ";
            }
            DataSet user = null;
            try
            {
                // Parameters are registered on the provider before RunQuery. @idtagdef is added
                // only in the branch whose SQL contains it, so the parameter set matches the
                // chosen query.
                dataProvide.AddParameter("@idtagdefinition", EDataType.Int, 0, type);
                dataProvide.AddParameter("@tagvalue", EDataType.NText, 4500, tagValue);
                if (tagsType != TagsTypes.NONE)
                {
                    dataProvide.AddParameter("@idtagdef", EDataType.Int, 0, Convert.ToInt32(tagsType));
                }
                // The tag query becomes a subquery inside IN, so the whole lookup runs as one
                // statement returning full BAFAVORITES rows.
                user = dataProvide.RunQuery(string.Format("SELECT * FROM bafavorites WHERE guidFavorite IN ({0})", query), "BAFAVORITES");
            }
            catch (Exception ex)
            {
                // Unlike the tag-list overload, a failure here has no fallback. The error is
                // written to the console and an empty list is returned, which callers cannot tell
                // apart from "no matches".
                Console.WriteLine(ex.Message);
                return response;
            }
            foreach (DataRow item in user.Tables["BAFAVORITES"].Rows)
            {
                Prirenor.BusinessEntities.Favorites.Favorites cfavorite = new Prirenor.BusinessEntities.Favorites.Favorites();
                cfavorite.IdFavorite = Convert.ToInt32(item["IDFAVORITE"]);
                cfavorite.GuidFavorite = new Guid(Convert.ToString(item["GUIDFAVORITE"]));
                cfavorite.XmlFavoriteDefinition = System.Text.Encoding.UTF8.GetString((byte[])item["XMLFAVORITEDEFINITION"]);
                response.Add(cfavorite);
            }
            return response;

        }

        /// <summary>
        /// Obtiene un favoritos por guidFavorite
        /// </summary>
        /// <param name="guidFavorite"></param>
        /// <returns></returns>
        public List<Prirenor.BusinessEntities.Favorites.Favorites> GetFavorites(Guid guidFavorite)
        {
            // Delegates through the string overload, so the guid is formatted and parsed again
            // before the query.
            return this.GetFavorites(guidFavorite.ToString());
        }

        /// <summary>
        /// Obtener favoritos por tag y definición
        /// </summary>
        /// <param name="tagValue"></param>
        /// <param name="tagDefinition"></param>
        /// <returns></returns>
        public List<Prirenor.BusinessEntities.Favorites.Favorite> GetFavoritesTags(string tagValue, TagsTypes tagDefinition)
        {
            // Passing NONE selects the single-table query, with no second tag condition.
            return GetFavoritesTags(tagValue, tagDefinition, TagsTypes.NONE);
        }


        /// <summary>
        /// Obtener favoritos por tag y definición
        /// </summary>
        /// <param name="tagValue"></param>
        /// <param name="tagDefinition"></param>
        /// <param name="tagsType"></param>
        /// <returns></returns>
        public List<Prirenor.BusinessEntities.Favorites.Favorite>
            GetFavoritesTags(string tagValue, TagsTypes tagDefinition, TagsTypes tagsType)
        {
            List<Prirenor.BusinessEntities.Favorites.Favorite> list = new List<Prirenor.BusinessEntities.Favorites.Favorite>();
            List<Prirenor.BusinessEntities.Favorites.Favorites> favorites = GetListFavorites(tagValue, tagDefinition, tagsType);
            // No matching rows means nothing to deserialize, so the empty list is returned
            // immediately.
            if (favorites.Count == 0)
                return list;

            foreach (var item in favorites)
            {
                try
                {
                    // A favorite whose XML fails to deserialize is logged to the console and
                    // skipped. The result can therefore hold fewer items than rows found, and the
                    // order of the rest is kept.
                    Prirenor.BusinessEntities.Favorites.Favorite favorite = Deserialize(item.XmlFavoriteDefinition);
                    list.Add(favorite);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            return list;
        }

        /// <summary>
        /// Verifica si existe el favorito del objeto
        /// </summary>
        /// <param name="idObject"></param>
        /// <returns></returns>
        public bool IsFavoriteObject(string idObject)
        {
            return true;
        }

        /// <summary>
        /// Actualiza en la bd la información del Workitem, caso o clase de caso como favorito.
        /// </summary>
        /// <param name="favorite">Favorito a actualizar</param>
        public void Update(Prirenor.BusinessEntities.Favorites.Favorites favorite)
        {
            this._persistenceManager.Update(favorite);
        }

        /// <summary>
        /// Elimina el favorito seleccionado por id
        /// </summary>
        /// <param name="guidFavorite"></param>
        public void Delete(Guid guidFavorite)
        {
            // One parameter list serves both deletes: first the tag rows whose GuidTaggedObject
            // equals the guid, then the favorite whose GuidFavorite equals it. A guid with no rows
            // deletes nothing in either step.
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@GuidTaggedObject", EDataType.Guid, 0, guidFavorite));
            this._persistenceManager.Delete<Prirenor.BusinessEntities.Catalog.CatalogEntryTag>("GuidTaggedObject = @GuidTaggedObject", parameters);
            this._persistenceManager.Delete<Prirenor.BusinessEntities.Favorites.Favorites>("GuidFavorite = @GuidTaggedObject", parameters);
        }

        /// <summary>
        /// Guarda el favorito en base de datos
        /// </summary>
        /// <param name="favorite"></param>
        public void Create(Prirenor.BusinessEntities.Favorites.Favorites favorite)
        {
            // The key is assigned before Create so the row is stored with it. Tags are saved
            // afterward, so if the XML is not well formed, LoadXml throws after the favorite row
            // already exists.
            favorite.IdFavorite = Convert.ToInt32(KeyGenerator.GetKey("BAFAVORITES"));
            this._persistenceManager.Create(favorite);
            SaveTagsForXML(favorite.XmlFavoriteDefinition, favorite.GuidFavorite, DefinitionTypes.FAVORITES);
        }

        /// <summary>
        /// Returns the id of the tag definition named FAVORITE_ followed by type, when one exists.
        /// Otherwise it builds one for "CASES" or "WFCLASS" and returns what Create returns; any
        /// other type throws before a key is used.
        /// </summary>
        private long SaveTagDefinition(string type)
        {
            List<CatalogTagDefinition> items = this._persistenceManager.Query<CatalogTagDefinition>(String.Format("Name = '{0}'", "FAVORITE_" + type));
            if (items.Count > 0)
                return items[0].IdTagDefinition;

            CatalogTagDefinition tag = new CatalogTagDefinition();
            tag.IdTagDefinition = Convert.ToInt32(KeyGenerator.GetKey("BATAGDEFINITION"));
            if (type == "CASES")
            {
                tag.Name = "FAVORITE_CASES";
                tag.ObjectType = (int)DefinitionTypes.Cases;
                tag.SourceXPath = "favorite/case/idCase";
                tag.TagDataType = (int)DataTypes.Integer;
            }
            else if (type == "WFCLASS")
            {
                tag.Name = "FAVORITE_WFCLASS";
                tag.ObjectType = (int)DefinitionTypes.Workflow;
                tag.SourceXPath = "favorite/Workflow/guidWorkflowClass";
                tag.TagDataType = (int)DataTypes.Guid;
            }
            else
                throw (new Exception("Tag Type Not Supported."));

            return this._persistenceManager.Create(tag);
        }

        /// <summary>
        /// Same lookup-or-create pattern as SaveTagDefinition, fixed to the FAVORITE_USER
        /// definition, which reads the user id at favorite/idUser.
        /// </summary>
        private long SaveUserTagDefinition()
        {
            List<CatalogTagDefinition> items = this._persistenceManager.Query<CatalogTagDefinition>(String.Format("Name = '{0}'", "FAVORITE_USER"));
            if (items.Count > 0)
                return items[0].IdTagDefinition;

            CatalogTagDefinition tag = new CatalogTagDefinition();
            tag.IdTagDefinition = Convert.ToInt32(KeyGenerator.GetKey("BATAGDEFINITION"));
            tag.Name = "FAVORITE_USER";
            tag.ObjectType = (int)DefinitionTypes.Users;
            tag.SourceXPath = "favorite/idUser";
            tag.TagDataType = (int)DataTypes.Integer;

            return this._persistenceManager.Create(tag);
        }

        /// <summary>	
        /// Permite indexar por tag el objeto en el esquema. 
        /// </summary>
        /// <param name="xml">Objeto xml tipo favorito</param>
        /// <param name="guidObjectTagged">Identificador del favorito</param>
        /// <param name="type">Tipo de definición de objet (favoritos 10000)</param>
        private void SaveTagsForXML(string xml, Guid guidObjectTagged, DefinitionTypes type)
        {
            // For each tag definition, only the first node matched by its XPath is stored, as its
            // InnerText. Definitions that match nothing add no tag, and further matches are
            // ignored.
            XmlDocument docDefinition;

            docDefinition = new XmlDocument();
            docDefinition.LoadXml(xml);

            //Get List Of Tags
            List<CatalogTagDefinition> tagDefinitions = GetTagDefinition(type);

            foreach (CatalogTagDefinition tagDefinition in tagDefinitions)
            {
                //Retrieve Value By Tag Xpath
                XmlNodeList nodes = docDefinition.SelectNodes(tagDefinition.SourceXPath);
                if (nodes.Count > 0)
                {
                    string val = nodes[0].InnerText;
                    SaveTag(tagDefinition.IdTagDefinition, guidObjectTagged, val);
                }
            }
        }

        /// <summary>			
        ///		Obtener la definición del tag especificado por parámetro.
        /// </summary>	
        /// <returns>Objeto de tipo CatalogTagDefinition</returns>	
        private List<CatalogTagDefinition> GetTagDefinition(DefinitionTypes defType)
        {
            // Returns three definitions built in memory, with ids 10001 to 10003, rather than
            // loading them; defType is not read. XPath matching is case-sensitive, so these paths
            // match only when the root element is named Favorite.
            return new List<CatalogTagDefinition>()
                            {
                                //10000 - DefinitionTypes.FAVORITES
                                //10001 - Definicion de campos desde el Favoritos
                                //10003 - Se añade el tipo de tag que indica el usuario que ha adicionado a favoritos cada caso
                                BuildTagDefinition(10001, (int)DataTypes.Integer, "CASES", "Favorite/case/idCase"),
                                BuildTagDefinition(10002, (int)DataTypes.Guid, "WFCLASS", "Favorite/Workflow/guidWorkflowClass"),
                                BuildTagDefinition(10003, (int)DataTypes.Integer, "IDUSER", "Favorite/idUser")

                            };
        }

        /// <summary>			
        ///		Obtener la definición del tag especificado por parámetro.
        /// </summary>	
        /// <returns>Objeto de tipo CatalogTagDefinition</returns>	
        private CatalogTagDefinition GetTagDefinition(TagsTypes tagDefinition)
        {
            // Loads the definition whose primary key equals the enum's numeric value.
            return this._persistenceManager.Load<CatalogTagDefinition>(Convert.ToInt32(tagDefinition));
        }

        /// <summary>
        /// Crea un nuevo tag del favorito
        /// </summary>
        /// <param name="idTagDef"></param>
        /// <param name="FavoriteGuid"></param>
        /// <param name="TagValue"></param>
        private void SaveTag(int idTagDef, Guid FavoriteGuid, string TagValue)
        {
            // Each tag gets a fresh id from the BATAGS key sequence, and its value is the stored
            // text exactly as read from the XML node.
            CatalogEntryTag currentTag = new CatalogEntryTag();
            currentTag.IdTag = Convert.ToInt32(KeyGenerator.GetKey("BATAGS"));
            currentTag.IdTagDefinition = idTagDef;

            currentTag.GuidTaggedObject = FavoriteGuid;   // Este objeto guidTaggedObject corresponde al id del favorito

            currentTag.TagValue = TagValue;
            this._persistenceManager.Create(currentTag);
        }

        /// <summary>
        /// Gets tag list by Tag value and Definition
        /// </summary>
        /// <returns></returns>		

        public List<CatalogEntryTag> GetTags(string tagValue, TagsTypes tagDefinition, TagsTypes tagsType)
        {
            // Two paths are taken. With a filter type, raw SQL returns tag rows; with NONE, the
            // persistence manager is used and no second condition applies.
            int type = Convert.ToInt32(tagDefinition);
            if (tagsType != TagsTypes.NONE)
            {
                List<CatalogEntryTag> response = new List<CatalogEntryTag>();
                IDataProvider dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Returns the tag rows themselves, not favorites. A row qualifies when its object
                // also carries any tag of definition @idtagdef, the same rule as the join in
                // GetListFavorites.
                string query1 = @"select * from batags b
                                        where b.idtagdefinition = @idtagdefinition and b.tagvalue = @tagvalue
                                        and b.guidtaggedobject in (select b1.guidtaggedobject from batags b1 
                                                                    where b1.idtagdefinition = @idtagdef)";
                dataProvider.AddParameter("@idtagdefinition", EDataType.Int, 0, type);
                dataProvider.AddParameter("@tagvalue", EDataType.NText, 4500, tagValue);
                dataProvider.AddParameter("@idtagdef", EDataType.Int, 0, Convert.ToInt32(tagsType));

                DataSet ds = dataProvider.RunQuery(query1, "BATAGS");
                DataTable table = ds.Tables[0];
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        CatalogEntryTag entry = new CatalogEntryTag();
                        // The id column here is IDBATAG, mapped onto IdTag; GUIDTAGGEDOBJECT is
                        // read as a string and parsed into a Guid.
                        entry.IdTag = Convert.ToInt32(dr["IDBATAG"]);
                        entry.IdTagDefinition = Convert.ToInt32(dr["IDTAGDEFINITION"]);
                        entry.TagValue = Convert.ToString(dr["TAGVALUE"]);
                        entry.GuidTaggedObject = new Guid(Convert.ToString(dr["GUIDTAGGEDOBJECT"]));
                        response.Add(entry);
                    }
                    return response;
                }
                return response;
            }
            else
            {
                List<VisionParameter> parameters = new List<VisionParameter>();
                parameters.Add(new VisionParameter("@tagValue", EDataType.NText, 4500, tagValue));
                // The definition id is an int written into the filter text, while tagValue stays a
                // bound parameter.
                return _persistenceManager.Query<CatalogEntryTag>(String.Format("IdTagDefinition = {0} and TagValue = @tagValue", type), parameters);
            }

        }

        /// <summary>
        /// Serialización XML hacia Favorites
        /// </summary>
        /// <param name="xml">String XML</param>
        /// <returns>Objeto de tipo favoritos</returns>
        public Favorite Deserialize(string xml)
        {
            // Builds a serializer for Favorite on each call. Malformed XML or a document the
            // serializer does not accept throws, which GetFavoritesTags catches per item.
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Favorite));
            //Read the new XML data
            TextReader reader = new StringReader(xml);
            return xs.Deserialize(reader) as Favorite;
        }

        /// <summary>
        /// Obtener el idProcess (ID WFClass) por Guid
        /// </summary>
        /// <returns>Id de la clase de proceso, o -1 si no existe</returns>	
        public int GetIdWfClassByGuid(string guidWFClass)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            // A malformed guid string throws here before querying.
            parameters.Add(new VisionParameter("@guidWFClass", EDataType.Guid, 0, new Guid(guidWFClass)));

            List<WorkflowClass> wfClass = _persistenceManager.Query<WorkflowClass>("Guid = @guidWFClass", parameters);
            // Returns -1 when no workflow class has that guid. Otherwise it returns the Id of the
            // first row the query returns.
            if (wfClass.Count == 0)
                return -1;
            else
                return wfClass[0].Id;
        }

        /// <summary>
        /// Only builds an object in memory and never persists it; these values exist only in the
        /// list from GetTagDefinition and are used to drive SaveTagsForXML.
        /// </summary>
        private Prirenor.BusinessEntities.Catalog.CatalogTagDefinition BuildTagDefinition(int idTagDefinition, int tagDataType, string nameTagDefinition, string sourceXpath)
        {
            Prirenor.BusinessEntities.Catalog.CatalogTagDefinition cTagDefinition = new Prirenor.BusinessEntities.Catalog.CatalogTagDefinition();
            cTagDefinition.IdTagDefinition = idTagDefinition;
            cTagDefinition.Name = nameTagDefinition;
            // Every definition built here is stamped with DefinitionTypes.FAVORITES, whatever tag
            // it describes.
            cTagDefinition.ObjectType = (int)DefinitionTypes.FAVORITES;
            cTagDefinition.SourceXPath = sourceXpath;
            cTagDefinition.TagDataType = tagDataType;

            return cTagDefinition;
        }
    }
}
