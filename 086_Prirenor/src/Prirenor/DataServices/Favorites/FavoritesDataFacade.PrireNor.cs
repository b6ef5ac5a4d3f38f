/*
 * Stores and reads favorites, which are rows holding a GUID and an XML definition, along with the
 * catalog tags that index them. `Create` assigns a generated key and persists the favorite, then
 * parses its XML and writes one tag for each fixed tag definition whose XPath matches. `Delete`
 * removes the tags and the favorite sharing a GUID. Lookups either go through the persistence
 * manager or run raw SQL over `BAFAVORITES` and `BATAGS`, mapping rows by hand and decoding the
 * stored XML from UTF-8 bytes. `GetFavoritesTags` deserializes those definitions into `Favorite`
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using PrireNor.BusinessEntities;
using PrireNor.BusinessEntities.Catalog;
using Prirenor.BusinessEntities.Favorites;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Vision.DA;

namespace PrireNor.DataServices.Favorites
{
	using Favorites = Prirenor.BusinessEntities.Favorites.Favorites;

	/// <summary>
	/// Class in charge of the Favorites Data operations
	/// </summary>
	public class FavoritesDataFacade : BaseDataFacade
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="FavoritesDataFacade"/> class.
		/// </summary>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="parentDataContext">The parent data context.</param>
		internal FavoritesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}

		/// <summary>
		/// Gets the favorites
		/// </summary>
		/// <param name="guidFavorite">The guid of the favorite.</param>
		/// <returns>
		/// The favorites.
		/// </returns>
		public List<Favorites> GetFavorites(string guidFavorite)
		{
			//Build parameters
			List<VisionParameter> parameters = new List<VisionParameter>();
			// `new Guid(string)` throws on a null string or on text that is not a GUID, before any
			// query runs.
			parameters.Add(new VisionParameter("@guidFavorite", EDataType.Guid, 0, new Guid(guidFavorite)));

			//Create query and return resultVariable
			List<Favorites> storedLists = _persistenceManager.Query<Favorites>("guidFavorite = @guidFavorite", parameters);

			return storedLists;
		}

		/// <summary>
		/// Get List Favorites by Tags
		/// </summary>
		/// <param name="tagsList"></param>
		/// <param name="tagsType"></param>
		/// <returns></returns>
		public List<Favorites> GetFavorites(List<CatalogEntryTag> tagsList, TagsTypes tagsType)
		{
			// The lookup is driven only by the tagged-object GUIDs in `tagsList`.
			List<Favorites> favList = GetListFavorites(tagsList);

			return favList;
		}
		/// <summary>
		/// This method returns the Favorites for the guids given
		/// </summary>
		/// <param name="tagsList"></param>
		/// <returns></returns>
		private List<Favorites> GetListFavorites(List<CatalogEntryTag> tagsList)
		{
			// Loads every favorite whose GUID is the tagged object of one of the given tags. A
			// null `tagsList` throws in the foreach, while an empty one skips the query and
			// returns an empty list.
			List<VisionParameter> parameters = new List<VisionParameter>();
			IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
			List<Favorites> favList = new List<Favorites>();

			int i = 1;
			string listParams = string.Empty;
			string ListstringGuids = string.Empty;
			// Each tag adds a numbered parameter and a quoted GUID literal. For example, two tags
			// give `listParams` "@guidFavorite1,@guidFavorite2," and `ListstringGuids`
			// "'g1','g2',".
			foreach (CatalogEntryTag item in tagsList)
			{
				string paramName = "@guidFavorite" + i;
				parameters.Add(new VisionParameter(paramName, EDataType.Guid, 16, item.GuidTaggedObject));
				listParams += paramName + ",";
				i++;
				ListstringGuids += "'" + item.GuidTaggedObject + "',";
			}

			if (listParams.Length > 0)
			{
				// Drops the trailing comma from both lists. This only happens when at least one
				// tag was seen, so `Length - 1` is never negative.
				listParams = listParams.Substring(0, listParams.Length - 1);
				ListstringGuids = ListstringGuids.Substring(0, ListstringGuids.Length - 1);

				string query = string.Format(@"select * from BAFAVORITES where guidFavorite in ({0})", ListstringGuids);

				DataSet Favs = null;
				try
				{
					Favs = dataProvider.RunQuery(query, "BAFAVORITES");
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					// If the raw query throws, the same GUIDs are requested again through the
					// persistence manager using the numbered parameters. That result is returned
					// as it stands, without the manual row mapping below.
					return this._persistenceManager.Query<Favorites>(string.Format("guidFavorite in ({0})", listParams), parameters);
				}

				foreach (DataRow Row in Favs.Tables["BAFAVORITES"].Rows)
				{
					Favorites FavsBag = new Favorites();

					FavsBag.IdFavorite = Convert.ToInt32(Row["IDFAVORITE"]);
					FavsBag.GuidFavorite = new Guid(Convert.ToString(Row["GUIDFAVORITE"]));
					// The definition column is cast to `byte[]` and decoded as UTF-8. A DBNull or
					// non-binary value makes the cast throw, and nothing here catches it.
					FavsBag.XmlFavoriteDefinition = Encoding.UTF8.GetString((byte[])Row["XMLFAVORITEDEFINITION"]);
					favList.Add(FavsBag);
				}
			}

			return favList;
		}

		/// <summary>
		/// This method returns the Favorites by its tag value
		/// </summary>
		/// <param name="tagValue"></param>
		/// <param name="tagDefinition"></param>
		/// <param name="tagsType"></param>
		/// <returns></returns>
		public List<Favorites> GetListFavorites(string tagValue, TagsTypes tagDefinition, TagsTypes tagsType)
		{
			// Selects favorites whose GUID is tagged with `tagValue` under the `tagDefinition`
			// tag. When `tagsType` is non-zero, the favorite must also carry some tag of the
			// `tagsType` definition, whatever that tag's value.
			IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
			List<Favorites> favList = new List<Favorites>();

			int tagDef = Convert.ToInt32(tagDefinition);
			string query = string.Empty;
			// A `tagsType` of 0 means no second definition, so only the single-definition subquery
			// is used. Both enum arguments are sent as their integer values.
			if (tagsType != 0)
			{
				query = "select guidtaggedobject from batags b where b.idtagdefinition = @idtagdefinition and b.tagvalue = @tagvalue and b.guidtaggedobject in (select b1.guidtaggedobject from batags b1 where b1.idtagdefinition = @idtagdef)";
			}
			else
			{
				query = "select guidtaggedobject from batags b where b.idtagdefinition = @idtagdefinition and b.tagvalue = @tagvalue ";
			}

			DataSet Favs = null;
			try
			{
				dataProvider.AddParameter("@idtagdefinition", EDataType.Int, 0, tagDef);
				dataProvider.AddParameter("@tagvalue", EDataType.VarChar, 150, tagValue);
				if (tagsType != 0)
				{
					dataProvider.AddParameter("@idtagdef", EDataType.Int, 0, Convert.ToInt32(tagsType));
				}

				// The tag subquery is nested inside the IN clause, so all the filtering happens in
				// one round trip using the parameters added above.
				Favs = dataProvider.RunQuery(String.Format(@"select * from BAFAVORITES where guidFavorite in ({0})", query), "BAFAVORITES");
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				// Any failure while adding parameters or running the query is written to the
				// console, and the method returns the still-empty list.
				return favList;
			}

			foreach (DataRow Row in Favs.Tables["BAFAVORITES"].Rows)
			{
				Favorites FavsBag = new Favorites();
				
				FavsBag.IdFavorite = Convert.ToInt32(Row["IDFAVORITE"]);
				FavsBag.GuidFavorite = new Guid(Convert.ToString(Row["GUIDFAVORITE"]));
				FavsBag.XmlFavoriteDefinition = Encoding.UTF8.GetString((byte[])Row["XMLFAVORITEDEFINITION"]);
				favList.Add(FavsBag);
			}

			return favList;
		}

		/// <summary>
		/// Gets the favorites
		/// </summary>
		/// <param name="guidFavorite">The guid of the favorite.</param>
		/// <returns>
		/// The favorites.
		/// </returns>
		public List<Favorites> GetFavorites(Guid guidFavorite)
		{
			return this.GetFavorites(guidFavorite.ToString());
		}

		public List<Favorite> GetFavoritesTags(string tagValue, TagsTypes tagDefinition)
		{
			// Passes `tagsType` 0, so no second tag definition is required.
			return this.GetFavoritesTags(tagValue, tagDefinition, 0);
		}

		public List<Favorite> GetFavoritesTags(string tagValue, TagsTypes tagDefinition, TagsTypes tagsType)
		{
			List<Favorite> listFavorite = new List<Favorite>();

			// Gets the stored rows first and deserializes each one's XML below. An empty result
			// returns at once.
			List<Favorites> Favs = GetListFavorites(tagValue, tagDefinition, tagsType);
			if (Favs.Count == 0)
			{
				return listFavorite;
			}

			foreach (Favorites Favorite in Favs)
			{
				try
				{
					// A definition that fails to deserialize is logged and skipped, so the
					// returned list can be shorter than `Favs`.
					Favorite fav = this.Deserialize(Favorite.XmlFavoriteDefinition);
					listFavorite.Add(fav);
				}
				catch (Exception ex)
				{
					System.Console.WriteLine(ex.Message);
				}
			}

			return listFavorite;
		}

		/// <summary>
		/// Tells whether the object is a favorite
		/// </summary>
		/// <param name="idObject"></param>
		/// <returns></returns>
		public bool IsFavoriteObject(string idObject)
		{
			bool favorite = true;

			return favorite;
		}

		public void Update(Favorites favorite)
		{
			this._persistenceManager.Update(favorite);
		}

		public void Delete(Guid guidFavorite)
		{
			//Build parameters
			List<VisionParameter> parameters = new List<VisionParameter>();
			// The same parameter list, with its single name `@GuidTaggedObject`, is bound in both
			// deletes. The second filter compares `GuidFavorite` against that parameter.
			parameters.Add(new VisionParameter("@GuidTaggedObject", EDataType.Guid, 0, guidFavorite));

			// Tags pointing at the favorite are removed first, then the favorite row itself.
			this._persistenceManager.Delete<CatalogEntryTag>("GuidTaggedObject = @GuidTaggedObject", parameters);
			this._persistenceManager.Delete<Favorites>("GuidFavorite = @GuidTaggedObject", parameters);
		}

		public void Create(Favorites favorite)
		{
			// Get the database key
			favorite.IdFavorite = CKeyGenerator.GetKey("BAFAVORITES");

			this._persistenceManager.Create(favorite);

			// Save Tags
			this.SaveTagsForXML(favorite.XmlFavoriteDefinition, favorite.GuidFavorite, DefinitionTypes.FAVORITES);
		}

		private int SaveTagDefinition(string type)
		{
			List<CatalogTagDefinition> listTagDefinition = _persistenceManager.Query<CatalogTagDefinition>(String.Format("Name = '{0}'", "FAVORITE_" + type));

			if (listTagDefinition.Count > 0)
			{
				return listTagDefinition[0].IdTagDefinition;
			}
			else
			{
				// Create Tag Cases
				CatalogTagDefinition tagDefinition = new CatalogTagDefinition();
				tagDefinition.IdTagDefinition = CKeyGenerator.GetKey("BATAGDEFINITION");
				if (type == "CASES")
				{
					tagDefinition.Name = "FAVORITE_CASES";
					tagDefinition.ObjectType = (int)DefinitionTypes.Workflows;
					tagDefinition.SourceXPath = "favorite/case/idCase";
					tagDefinition.TagDataType = (int)EDataType.Int;
				}
				else if (type == "WFCLASS")
				{
					tagDefinition.Name = "FAVORITE_WFCLASS";
					tagDefinition.ObjectType = (int)DefinitionTypes.WorkflowClass;
					tagDefinition.SourceXPath = "favorite/Workflow/guidWorkflowClass";
					tagDefinition.TagDataType = (int)EDataType.Guid;
				}
				else
				{
					throw new Exception("Tag Type Not Supported.");
				}

				int tagID = _persistenceManager.Create(tagDefinition);

				return tagID;
			}
		}

		private int SaveUserTagDefinition()
		{
			List<CatalogTagDefinition> listTagDefinition = _persistenceManager.Query<CatalogTagDefinition>(String.Format("Name = '{0}'", "FAVORITE_USER"));

			if (listTagDefinition.Count > 0)
			{
				return listTagDefinition[0].IdTagDefinition;
			}
			else
			{
				// Create Tag Cases
				CatalogTagDefinition tagDefinition = new CatalogTagDefinition();
				tagDefinition.IdTagDefinition = CKeyGenerator.GetKey("BATAGDEFINITION");
				tagDefinition.Name = "FAVORITE_USER";
				tagDefinition.ObjectType = (int)DefinitionTypes.PortalCases;
				tagDefinition.SourceXPath = "favorite/idUser";
				tagDefinition.TagDataType = (int)EDataType.Int;

				int tagID = _persistenceManager.Create(tagDefinition);

				return tagID;
			}
		}

		/// <summary>
		/// Save Tags For XML
		/// </summary>
		/// <param name="xml">XML definition </param>
		/// <param name="guidObjectTagged">Object guid</param>
		private void SaveTagsForXML(string xml,
			Guid guidObjectTagged,
			DefinitionTypes type)
		{
			// The document is loaded with a null `XmlResolver`, so no external resources are
			// fetched while parsing.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(xml);

			// The definitions come from the fixed in-memory list, not from the store. Their ids
			// become `IdTagDefinition` on every tag saved here.
			List<CatalogTagDefinition> tags = GetTagDefinition(type);

			foreach (CatalogTagDefinition tagDefinition in tags)
			{
				XmlNodeList ListTags = xmlDoc.SelectNodes(tagDefinition.SourceXPath);

				// Only the first node matched by a definition's XPath is stored, as its
				// `InnerText`. A definition that matches nothing adds no tag.
				if (ListTags.Count > 0)
				{
					string TagValue = ListTags[0].InnerText;
					this.SaveTag(tagDefinition.IdTagDefinition, guidObjectTagged, TagValue);
				}
			}
		}

		/// <summary>
		/// Returns the existant tags for the type
		/// </summary>
		/// <param name="defType"></param>
		/// <returns></returns>
		private List<CatalogTagDefinition> GetTagDefinition(DefinitionTypes defType)
		{
			// Builds three definitions in memory, each with its own literal id, data type, name
			// and XPath, all typed as favorites by `BuildTagDefinition`.
			return new List<CatalogTagDefinition>() { 
				BuildTagDefinition(10001, (int)EDataType.Int, "CASES", "Favorite/case/idCase"),
				BuildTagDefinition(10002, (int)EDataType.Guid, "WFCLASS" , "Favorite/Workflow/guidWorkflowClass"),
				BuildTagDefinition(10003, (int)EDataType.Int, "IDUSER" , "Favorite/idUser"),
			};
		}

		private CatalogTagDefinition GetTagDefinition(TagsTypes tagDefinition)
		{
			return _persistenceManager.Load<CatalogTagDefinition>(Convert.ToInt32(tagDefinition));
		}

		/// <summary>
		/// Save Tag
		/// </summary>
		/// <param name="idTagDef">Id Tag Definition</param>
		/// <param name="FavoriteGuid">Favorite guid</param>
		private void SaveTag(int idTagDef, Guid FavoriteGuid, string TagValue)
		{
			CatalogEntryTag tag = new CatalogEntryTag();
			// Each tag gets a fresh key from `CKeyGenerator` for `BATAGS` before it is created.
			tag.IdTag = CKeyGenerator.GetKey("BATAGS");
			tag.IdTagDefinition = idTagDef;
			tag.GuidTaggedObject = FavoriteGuid;
			tag.TagValue = TagValue;

			// Save tags
			_persistenceManager.Create(tag);
		}

		/// <summary>
		/// Finds tags with `tagValue` under the `tagDefinition` tag. When `tagsType` is non-zero,
		/// only tags on objects that also carry a tag of that definition are kept. A null value is
		/// sent as an empty string in both paths.
		/// </summary>
		public List<CatalogEntryTag> GetTags(string tagValue, TagsTypes tagDefinition, TagsTypes tagsType)
		{
			int tagDef = Convert.ToInt32(tagDefinition);

			if (tagsType != 0)
			{
				List<CatalogEntryTag> Tags = new List<CatalogEntryTag>();
				IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// The two definition ids come from enums and are formatted into the SQL as
				// integers, while the tag value is bound as a parameter.
				string query = String.Format(@"select * from batags b
                                        where b.idtagdefinition = {0} and b.tagvalue = @tagvalue
                                        and b.guidtaggedobject in (select b1.guidtaggedobject from batags b1 
                                                                    where b1.idtagdefinition = {1})", tagDef, Convert.ToInt32(tagsType));
				dataProvider.AddParameter("@tagvalue", EDataType.VarChar, 150, tagValue ?? string.Empty);
				DataTable Favs = dataProvider.RunQuery(query, "BATAGS").Tables[0];

				// Rows are mapped by hand, converting each `GUIDTAGGEDOBJECT` string back to a
				// `Guid`. With no rows, the empty list is returned.
				if (Favs.Rows.Count > 0)
				{
					foreach (DataRow Row in Favs.Rows)
					{
						CatalogEntryTag Tag = new CatalogEntryTag();
						Tag.IdTag = Convert.ToInt32(Row["IDBATAG"]);
						Tag.IdTagDefinition = Convert.ToInt32(Row["IDTAGDEFINITION"]);
						Tag.TagValue = Convert.ToString(Row["TAGVALUE"]);
						Tag.GuidTaggedObject = new Guid(Convert.ToString(Row["GUIDTAGGEDOBJECT"]));
						Tags.Add(Tag);
					}
					return Tags;
				}
				else
				{
					return Tags;
				}
			}
			// A `tagsType` of 0 uses a plain persistence query on definition id and value.
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@tagValue", EDataType.VarChar, 150, tagValue ?? string.Empty));
			return _persistenceManager.Query<CatalogEntryTag>(String.Format("IdTagDefinition = {0} and TagValue = @tagValue", tagDef), parameters);
		}

		public Favorite Deserialize(string xml)
		{
			// Deserializes the XML into a `Favorite`. DTD processing is prohibited and no resolver
			// is set, so a document with a DOCTYPE throws instead of being read.
			XmlSerializer oSerializer = new XmlSerializer(typeof(Favorite));
			TextReader oTextReader = new StringReader(xml);
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			Object oObject = oSerializer.Deserialize(XmlReader.Create(oTextReader, settings));
			Favorite oWorkflowClass = oObject as Favorite;
			return oWorkflowClass;
		}

		public Int32 GetIdWfClassByGuid(string guidWFClass)
		{
			List<VisionParameter> parameters = new List<VisionParameter>();
			// A malformed GUID string throws `FormatException` here, before the query runs.
			parameters.Add(new VisionParameter("@guidWFClass", EDataType.Guid, 0, new Guid(guidWFClass)));

			List<PrireNor.BusinessEntities.Processes.WorkflowClass> wfClasses = _persistenceManager.Query<PrireNor.BusinessEntities.Processes.WorkflowClass>("Guid = @guidWFClass", parameters);

			// -1 is returned when no workflow class has this GUID. Otherwise the id of the first
			// match is returned.
			if (wfClasses.Count == 0) return -1;

			return wfClasses[0].Id;
		}

		/// <summary>
		/// Every definition built here gets `ObjectType` set to `DefinitionTypes.FAVORITES`,
		/// whatever its name or XPath.
		/// </summary>
		private CatalogTagDefinition BuildTagDefinition(int idTagDefinition, int tagDataType, string nameTagDefinition, string sourceXpath)
		{
			return new CatalogTagDefinition()
			{
				IdTagDefinition = idTagDefinition,
				Name = nameTagDefinition,
				ObjectType = (int)DefinitionTypes.FAVORITES,
				SourceXPath = sourceXpath,
				TagDataType = tagDataType
			};
		}
	}
}
