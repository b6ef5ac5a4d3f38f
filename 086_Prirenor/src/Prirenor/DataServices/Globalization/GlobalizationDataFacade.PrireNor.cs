using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using PrireNor.BusinessEntities;
using PrireNor.BusinessEntities.Entities;
using PrireNor.BusinessEntities.Globalization;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Interfaces.QueryForms.Model;
using Vision.Persistence;
using Vision.DA;
using System.Text;
using Prirenor.Interfaces;
using Entity = Prirenor.BusinessEntities.Entities.Entity;
using Attribute = PrireNor.BusinessEntities.Entities.Attribute;

namespace PrireNor.DataServices.Globalization
{
    /// <summary>
    /// class
    /// </summary>
    public sealed class GlobalizationDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="persistenceManager"></param>
        /// <param name="parentDataContext"></param>
        internal GlobalizationDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        /// <summary>
        /// Operations evet handling
        /// </summary>
        public event ProgressHandler OperationsProgress;

        /// <summary>
        ///  Gets the localization resources by culture.
        /// </summary>
        /// <param name="sCulture">The s culture.</param>
        /// <returns></returns>
        public Dictionary<string, string> GetLocalizationResourcesByCulture(string sCulture)
        {
            // Stays null, not empty, when the culture has no rows below id 10000, so callers must
            // check for null before use.
            var lreturn = default(Dictionary<string, string>);
            var resDataList = _persistenceManager.Query<LocalizationResourceData>(
                                                                                                                 string.Format("LocalizationResource.Id < 10000 AND LocalizationLanguage.CultureName = '{0}'", EscapeLiteral(sCulture)));
            if (resDataList.Count > 0)
            {
                lreturn = new Dictionary<string, string>();
            }
            foreach (LocalizationResourceData data in resDataList)
            {
                // One extra load per row just to read the resource name; the query returns only
                // the foreign key.
                data.LocalizationResource = _persistenceManager.Load<LocalizationResource>(data.IdLocalizationResource);
                // Dictionary.Add throws on a duplicate key, so two rows for the same resource name
                // in one culture make the whole call fail.
                lreturn.Add(data.LocalizationResource.ResourceName, data.ResourceValue);
            }

            return lreturn;
        }

        /// <summary>
        /// Gets all the system resources .
        /// </summary>
        /// <returns>List of Localization resources available</returns>
        public List<LocalizationResource> GetAllLocalizationResourcesExtended()
        {
            // Ids of 10000 and above are the extended resources; ids below 10000 are the internal
            // ones. Each Get and Delete pair here uses the same split.
            var resList = _persistenceManager.Query<LocalizationResource>(string.Format("Id >= 10000"));
            return resList;
        }
        /// <summary>
        /// Gets all the system resources .
        /// </summary>
        /// <returns>List of Localization resources available</returns>
        public List<LocalizationResource> GetAllLocalizationResourcesInternal()
        {
            var resList = _persistenceManager.Query<LocalizationResource>(string.Format("Id < 10000"));
            return resList;
        }
        /// <summary>
        /// Gets all the system resources .
        /// </summary>
        /// <returns>List of Localization resources available</returns>
        public List<LocalizationResource> GetAllLocalizationResources()
        {
            var resList = _persistenceManager.Query<LocalizationResource>("1=1");
            return resList;
        }

        /// <summary>
        ///  Gets all the resources localizations defined for all for the languages
        /// (Note: Use this carefully the result could be a huge data).
        /// </summary>
        /// <returns></returns>
        public List<LocalizationResourceData> GetAllLocalizationResourcesData()
        {
            var resList = _persistenceManager.Query<LocalizationResourceData>("1=1");

            return resList;
        }

        /// <summary>
        ///  Returns all languages.
        /// </summary>
        /// <returns></returns>
        public List<LocalizationLanguage> GetAllLanguages()
        {
            var resList = _persistenceManager.Query<LocalizationLanguage>("1=1");

            return resList;
        }

        /// <summary>
        /// Gets all the localization resources metadata for replaceble values.
        /// </summary>
        public List<LocalizationResourceMDData> GetAllMDData()
        {
            var resList = _persistenceManager.Query<LocalizationResourceMDData>("1=1");

            return resList;
        }

        /// <summary>
        /// Gets a specific language
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public LocalizationLanguage GetLanguageByName(string language)
        {
            var sentence = string.Format("cultureName = '{0}'", EscapeLiteral(language));
            var retValue = _persistenceManager.LoadFirst<LocalizationLanguage>(sentence);

            return retValue;
        }


        /// <summary>
        /// Gets all the localization data for a determinated culture including LocalizationResource
        /// </summary>
        /// <param name="cultureName">culture name code</param>
        /// <param name="justInternals">just internals.</param>
        /// <returns>
        /// list of <see cref="LocalizationResourceData"/>
        /// </returns>
        public List<LocalizationResourceData> GetLocalizationResourceDataByCulture(string cultureName, bool justInternals)
        {
            //Get all Localization data in the specified culture for user defined resource <10K
            List<LocalizationResourceData> resDataList;
            // When justInternals is true, only resources with ids below 10000 come back.
            // CloneResourceData passes !copyAll here, so a partial clone copies only internal
            // texts.
            if (justInternals)
            {
                resDataList = _persistenceManager.Query<LocalizationResourceData>(
                string.Format("LocalizationLanguage.CultureName = '{0}' AND IdLocalizationResource < 10000", EscapeLiteral(cultureName)));
            }
            else
            {
                resDataList = _persistenceManager.Query<LocalizationResourceData>(
                string.Format("LocalizationLanguage.CultureName = '{0}' ", EscapeLiteral(cultureName)));
            }

            //Load related info (Language-Resource)
            foreach (LocalizationResourceData data in resDataList)
            {
                //Load localization language
                data.LocalizationLanguage
                    = _persistenceManager.Load<LocalizationLanguage>(data.IdLocalizationLanguage);

                //Load localization resource
                data.LocalizationResource
                    = _persistenceManager.Load<LocalizationResource>(data.IdLocalizationResource);
            }

            return resDataList;
        }

        /// <summary>
        /// Saves the localization reourse data for culture.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        /// <param name="resourceDataList">The resource data list.</param>
        public void SaveLocalizationReourseDataForCulture(string cultureName, List<LocalizationResourceData> resourceDataList)
        {
            //get actual localization language
            LocalizationLanguage localizationLanguage = new LocalizationLanguage();

            // Indexing [0] throws ArgumentOutOfRangeException when the culture is unknown. Nothing
            // is written before this point.
            List<LocalizationLanguage> localizationLanguages = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(cultureName)));
            localizationLanguage = localizationLanguages[0];


            //Load actual localization resource data for this culture
            List<LocalizationResourceData> actualLocalizationResourceData
                = GetLocalizationResourceDataByCulture(cultureName, false);

            foreach (var resourceData in resourceDataList)
            {
                //Get the actual localization resource data to be updated
                bool resourceExists = false;
                foreach (var actualResourceData in actualLocalizationResourceData)
                {
                    // Matching is by ResourceName, not by id, so an incoming item only needs
                    // LocalizationResource.ResourceName to be set. If the name matches, only the
                    // value is overwritten.
                    if (resourceData.LocalizationResource.ResourceName == actualResourceData.LocalizationResource.ResourceName)
                    {
                        actualResourceData.ResourceValue = resourceData.ResourceValue;
                        resourceExists = true;
                        // Stops at the first match. If the target holds the same name twice, only
                        // the first copy is updated.
                        break;
                    }
                }

                //Check if resource exists
                if (!resourceExists)
                {
                    // Resource doesn't exists....
                    // Update resource 
                    List<LocalizationResource> localizationResourceList =
                            _persistenceManager.Query<LocalizationResource>(
                            string.Format("ResourceName = '{0}'", EscapeLiteral(resourceData.LocalizationResource.ResourceName)));

                    LocalizationResource localizationResource = new LocalizationResource();
                    // An unknown name gets a new published resource. Its id is whatever Create
                    // returns, so nothing here chooses between the internal and extended ranges.
                    if (localizationResourceList.Count == 0)
                    {
                        //Create new localization resource

                        localizationResource.Guid = Guid.NewGuid();
                        localizationResource.ResourceName = resourceData.LocalizationResource.ResourceName;
                        localizationResource.DeploymentState = MetadataDeploymentState.Published;
                        localizationResource.Id = _persistenceManager.Create(localizationResource);
                    }
                    else
                    {
                        localizationResource = localizationResourceList[0];
                    }

                    var newResourceData = new LocalizationResourceData();
                    newResourceData.IdLocalizationLanguage = localizationLanguage.Id;
                    newResourceData.IdLocalizationResource = localizationResource.Id;

                    newResourceData.LocalizationLanguage = localizationLanguage;
                    newResourceData.LocalizationResource = localizationResource;

                    newResourceData.ResourceValue = resourceData.ResourceValue;

                    // New rows go into the same list as the updated existing rows, so the single
                    // save loop below writes both. Every existing row of the culture is saved
                    // again, even when its value did not change.
                    actualLocalizationResourceData.Add(newResourceData);
                }
            }
            // A float total makes ejemplar / total a real division. With int operands, the
            // percentage would stay 0 until the last row. With 3 rows it reports 33, 67 and 100.
            float total = actualLocalizationResourceData.Count;
            int ejemplar = 0;


            //update all LocalizationResource in actual LocalizationResourceData[culture]
            this.RaiseOperationsProgressEvent(0);
            foreach (var actualResourceData in actualLocalizationResourceData)
            {
                _persistenceManager.CreateOrUpdate(actualResourceData);

                ejemplar++;

                float percente = (ejemplar / total) * 100;
                this.RaiseOperationsProgressEvent(Convert.ToInt32(percente));

            }
            //Set the language as active
            localizationLanguage.State = true;
            _persistenceManager.Update(localizationLanguage);
        }

        /// <summary>
        /// Raises the progress event
        /// </summary>
        /// <param name="progressPercentage"></param>
        public void RaiseOperationsProgressEvent(int progressPercentage)
        {
            // Called synchronously on the saving thread, once per row. A slow handler slows the
            // whole save.
            if (OperationsProgress != null)
            {
                // Raise event
                OperationsProgress(progressPercentage);
            }
        }

        /// <summary>
        /// Clones the resource data.
        /// </summary>
        /// <param name="sourceCulture">The source culture.</param>
        /// <param name="targetCulture">The target culture.</param>
        /// <param name="copyAll">Indicates if the whole data will be copied, or just the new data.</param>
        public void CloneResourceData(string sourceCulture, string targetCulture, bool copyAll)
        {
            // The target culture must already exist, or [0] throws before anything is written.
            LocalizationLanguage language = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(targetCulture)))[0];

            //Load actual localization resource data for this culture
            List<LocalizationResourceData> resourceData = GetLocalizationResourceDataByCulture(sourceCulture, !copyAll);

            //Load actual localization resource data for this culture
            List<LocalizationResourceData> actualLocalizationResourceData = GetLocalizationResourceDataByCulture(targetCulture, false);

            foreach (var actualResourceData in resourceData)
            {
                //Get the actual localization resource data to be updated
                bool resourceExists = false;
                foreach (var localizationResourceData in actualLocalizationResourceData)
                {
                    // There is no break here, unlike the other merge loops. Every target row with
                    // the same name receives the source value.
                    if (actualResourceData.LocalizationResource.ResourceName == localizationResourceData.LocalizationResource.ResourceName)
                    {
                        localizationResourceData.ResourceValue = actualResourceData.ResourceValue;
                        resourceExists = true;
                    }
                }
                if (!resourceExists)
                {
                    // This is not a copy. The source row itself is changed: its Id is set to 0 and
                    // its language to the target. Afterwards the resourceData list no longer
                    // describes the source culture, and saving the object creates a new target row
                    // instead of touching the source row.
                    var newResource = actualResourceData;
                    newResource.Id = 0;
                    newResource.Guid = Guid.NewGuid();
                    // Cloned rows are marked None (not deployed), while
                    // SaveLocalizationReourseDataForCulture marks the resources it creates as
                    // Published.
                    newResource.DeploymentState = MetadataDeploymentState.None;
                    newResource.IdLocalizationLanguage = language.Id;
                    newResource.LocalizationLanguage = language;
                    actualLocalizationResourceData.Add(newResource);
                }
            }

            //update all LocalizationResource in actual LocalizationResourceData[culture]
            float total = actualLocalizationResourceData.Count;
            int ejemplar = 0;
            this.RaiseOperationsProgressEvent(0);
            foreach (var actualResourceData in actualLocalizationResourceData)
            {
                _persistenceManager.CreateOrUpdate(actualResourceData);
                ejemplar++;
                float percente = (ejemplar / total) * 100;
                this.RaiseOperationsProgressEvent(Convert.ToInt32(percente));
            }

            //Set the language as active
            language.State = true;
            _persistenceManager.Update(language);

            // The entity-value and metadata translations are cloned only when copyAll is set. This
            // happens after the resource texts are saved and the target is marked active, so a
            // failure here leaves those parts already committed.
            if (copyAll)
            {
                this.CloneResourceEntityData(sourceCulture, targetCulture);
                this.CloneResourceMDData(sourceCulture, targetCulture);
            }
        }

        /// <summary>
        /// Get all entities with localizable attributes 
        /// </summary>
        /// <returns></returns>
        public List<Entity> GetEntitiesWithLocalizableAttribs()
        {
            // One provider per call, disposed by using. The environment lookup below reuses it.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var environment = GetEnvironmentType(provider);
                string sql = @"SELECT DISTINCT ENTITY.guidEnt,ENTITY.idEnt, entName FROM ENTITY INNER JOIN ATTRIB ON ENTITY.idEnt = ATTRIB.idEnt 
                                        INNER JOIN LGENTITYMETADATA ON ATTRIB.idAttrib = LGENTITYMETADATA.idAttrib ";

                //only get base entities
                if (environment == EEnvironmentType.Production)
                {
                    sql += "WHERE ENTITY.entContentType = 2";
                }

                // DISTINCT stops an entity from appearing once per localizable attribute.
                DataTable resultTable = provider.RunQuery(sql, "RESULT").Tables[0];

                return resultTable.Rows.Cast<DataRow>().Select(row => new Entity
                {
                    Guid = new Guid(row["guidEnt"].ToString()),
                    Id = Convert.ToInt32(row["idEnt"]),
                    Name = Convert.ToString(row["entName"])
                }).ToList();
            }
        }

        /// <summary>
        /// Load from database process resource for entities and returns a collection of them
        /// </summary>
        /// <param name="idEnt">Entity identifier</param>
        /// <returns></returns>
        public List<Attribute> GetLocalizableAttributesByEntity(int idEnt)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // idEnt is an int, so putting it straight into the text cannot change the SQL.
                string sql = string.Format(@"SELECT ATTRIB.idAttrib, ATTRIB.attribSrc FROM ATTRIB 
                                        INNER JOIN LGENTITYMETADATA ON ATTRIB.idAttrib = LGENTITYMETADATA.idAttrib WHERE idEnt = {0}", idEnt);

                DataTable resultTable = provider.RunQuery(sql, "RESULT").Tables[0];

                return resultTable.Rows.Cast<DataRow>().Select(row => new Attribute
                {
                    Id = Convert.ToInt32(row["idAttrib"]),
                    Source = Convert.ToString(row["attribSrc"])
                }).ToList();
            }
        }

        /// <summary>
        /// Gets the entities attributes and entities surrogory by entities.
        /// </summary>
        /// <param name="idEnts">The id ents.</param>
        /// <returns></returns>
        public DataTable GetEntitiesResources(List<int> idEnts, int idLgLanguage)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // An empty idEnts produces "IN ()", which is invalid SQL, so callers must pass at
                // least one id.
                string entitiesIds = string.Join<int>(",", idEnts);

                //get actual resources
                string sql = string.Format("SELECT idSurrogateKey, " +
                                                                  "ATTRIB.idAttrib, " +
                                                                  "ATTRIB.attribName, " +
                                                                  "resValue, " +
                                                                  "ENTITY.idEnt, " +
                                                                  "ENTITY.entName, " +
                                                                  "LGLANGUAGE.idLgLanguage FROM LGENTITYDATA JOIN LGENTITYMETADATA ON LGENTITYDATA.idLgEntityMetadata = LGENTITYMETADATA.idLgEntityMetadata " +
                                                                  "INNER JOIN ATTRIB ON LGENTITYMETADATA.idAttrib = ATTRIB.idAttrib " +
                                                                  "INNER JOIN ENTITY ON ATTRIB.idEnt = ENTITY.idEnt " +
                                                                  "INNER JOIN LGLANGUAGE ON LGENTITYDATA.idLgLanguage = LGLANGUAGE.idLgLanguage " +
                                                                  "WHERE LGLANGUAGE.idLgLanguage = {0} AND ENTITY.idEnt IN ({1})", idLgLanguage, entitiesIds);


                DataTable resultTable = provider.RunQuery(sql, "RESULT").Tables[0];
                return resultTable;
            }
        }

        /// <summary>
        /// Gets the resources from the source table
        /// </summary>
        /// <param name="entSource">The entities source table name</param>
        /// <param name="entSurrogateKey">The entities source table surrogory key</param>
        /// <param name="attributes">The entity attributes</param>
        /// <returns></returns>
        public DataTable GetEntitiesResourcesByDefault(string entSource, string entSurrogateKey, List<Attribute> attributes)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                //get actual resources
                string attribsSrsList = "";
                // Attribute sources become column names in the query without escaping or quoting.
                // An empty attribute list leaves a trailing comma after the key column.
                attribsSrsList = string.Join(",", attributes.Select(x => x.Source).ToArray());

                // The table and key names are placed into the SQL as given, so they must be valid
                // identifiers.
                string sql = string.Format("SELECT {0}, {1} FROM {2}", entSurrogateKey, attribsSrsList, entSource);
                DataTable resultTable = provider.RunQuery(sql, "RESULT").Tables[0];
                return resultTable;
            }
        }

        /// <summary>
        /// Gets the resources from the source table
        /// </summary>
        /// <param name="entSource">The entities source table name</param>
        /// <param name="entEkSource">The entities ek source table name</param>
        /// <param name="entSurrogateKey">The entities source table surrogory key</param>
        /// <param name="attributes">The entity attributes</param>
        /// <returns></returns>
        public DataTable GetSpecialEntitiesResourcesByDefault(string entSource, string entEkSource, string entSurrogateKey, List<Attribute> attributes)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                //get pkeysJoin 
                var pkeysJoin = GetPKeysJoin(entSource, entEkSource, provider);
                //get actual resources
                string attribsSrsList = "";
                attribsSrsList = string.Join(",", attributes.Select(x => x.Source).ToArray());

                // Unqualified source columns must resolve to exactly one of the two joined tables,
                // or the database reports an ambiguous column.
                string sql = string.Format("SELECT {0}, {1} FROM {2} JOIN {3} ON {4}",
                                                                            entSurrogateKey, attribsSrsList, entSource, entEkSource, pkeysJoin);
                DataTable resultTable = provider.RunQuery(sql, "RESULT").Tables[0];
                return resultTable;
            }
        }

        /// <summary>
        /// Gets the grid resources by default.
        /// </summary>
        /// <param name="prirenorTableName">Name of the prirenor table.</param>
        /// <param name="attributesList">The attributes list.</param>
        /// <returns></returns>
        public DataTable GetPrirenorObjectMetadataLocalization(string prirenorTableName, List<string> attributesList)
        {
            // Column and table names are used as given, with no escaping.
            string columnsList = string.Join(",", attributesList);
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string sql = string.Format("SELECT {0} FROM {1}", columnsList, prirenorTableName);
                // The comparison ignores case only through ToLower. A null table name throws
                // NullReferenceException here.
                if (prirenorTableName.ToLower() == "entity")
                    sql += " WHERE entType <> 3"; // exclude ABSTRACT entity type

                DataTable resultTable = provider.RunQuery(sql, "RESULT").Tables[0];

                return resultTable;
            }
        }

        /// <summary>
        /// Gets the lg metadata by prirenor tables.
        /// </summary>
        /// <param name="prirenorTableIds">The prirenor table ids.</param>
        /// <returns></returns>
        public List<LocalizationResourceMetadata> GetLgMetadataByPrirenorTables(List<int> prirenorTableIds)
        {
            // An empty id list gives "in ()". Whether that fails depends on the persistence query
            // parser.
            return _persistenceManager.Query<LocalizationResourceMetadata>(
                    string.Format("IdPrirenorTable in ({0})", string.Join<int>(",", prirenorTableIds)));
        }

        /// <summary>
        ///  Creates a metadata data.
        /// </summary>
        /// <param name="iIdMetadata">The id metadata</param>
        /// <param name="iIdLanguage">The id language</param>
        /// <param name="iIdSurrogatekey">The field surrogory key</param>
        /// <param name="sResValue">The localizate value</param>
        /// <returns>Created LgMdData identifier</returns>
        public int CreateMDData(int iIdMetadata, int iIdLanguage, int iIdSurrogatekey, string sResValue)
        {
            var oLgMDData = new LocalizationResourceMDData();

            oLgMDData.IdLgMetadata = iIdMetadata;
            oLgMDData.IdLgLanguage = iIdLanguage;
            oLgMDData.IdSurrogateKey = iIdSurrogatekey;
            oLgMDData.ResValue = sResValue;
            // Returns the id from Create. The row gets no Guid or deployment state here, unlike
            // the cloned rows.
            return _persistenceManager.Create(oLgMDData);
        }


        /// <summary>
        /// Updates the meta data.
        /// </summary>
        /// <param name="idLgMdData">The id lg md data.</param>
        /// <param name="resValue">The res value.</param>
        public void UpdateMDData(int idLgMdData, string resValue)
        {
            // Loading an id that does not exist is assumed to be handled by the persistence layer.
            // Nothing here checks the result for null.
            var res = _persistenceManager.Load<LocalizationResourceMDData>(idLgMdData);
            res.ResValue = resValue;
            _persistenceManager.Update(res);
        }

        /// <summary>
        /// Throws if the culture is not found, because of the [0] below.
        /// </summary>
        public void SetLanguageStateAsActive(string languageName)
        {
            LocalizationLanguage language = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(languageName)))[0];
            language.State = true;

            _persistenceManager.Update(language);
        }

        /// <summary>
        /// Same lookup as SetLanguageStateAsActive, but the state is supplied by the caller, so it
        /// can also turn a language off.
        /// </summary>
        public void SetLanguageState(string languageCode, bool state)
        {
            LocalizationLanguage language = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(languageCode)))[0];
            language.State = state;

            _persistenceManager.Update(language);
        }

        /// <summary>
        /// Deletes a metadata data.
        /// </summary>
        /// <param name="idLgMdData">The id of lg MD data</param>
        public void DeleteMDData(int idLgMdData)
        {
            var mdData = _persistenceManager.Load<LocalizationResourceMDData>(idLgMdData);
            _persistenceManager.Delete(mdData);
        }

        /// <summary>
        ///  Deletes MD Data using prirenor tables not in ids list.
        /// </summary>
        /// <param name="prirenorTableIds">The prirenor table ids.</param>
        public void DeleteMDDataExcludingPrirenorTables(List<int> prirenorTableIds)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Deletes every LGMDDATA row whose metadata belongs to none of the given tables.
                // The list is the set of tables to keep, not the set to delete. An empty list
                // gives "in ()".
                string query = string.Format("delete from LGMDDATA where idLgMetadata not in (select idLgMetadata from LGMETADATA where idPrirenorTable in ({0}))",
                                                                                        string.Join<int>(",", prirenorTableIds));
                provider.ExecuteQuery(query);
            }
        }

        /// <summary>
        /// Removes resource definitions only. LocalizationResourceData rows for these ids are
        /// deleted separately by the ...DataExtended and ...DataInternal methods.
        /// </summary>
        public void DeleteAllLgResourcesExtended()
        {
            _persistenceManager.Delete<LocalizationResource>(string.Format("Id >= 10000"));
        }
        public void DeleteAllLgResourcesInternal()
        {
            _persistenceManager.Delete<LocalizationResource>(string.Format("Id < 10000"));
        }
        public void DeleteAllLgResourcesDataExtended()
        {
            _persistenceManager.Delete<LocalizationResourceData>(string.Format("IdLocalizationResource >= 10000"));
        }

        public void DeleteAllLgResourcesDataInternal()
        {
            _persistenceManager.Delete<LocalizationResourceData>(string.Format("IdLocalizationResource < 10000"));
        }
        /// <summary>
        /// Deletes a metadata data.
        /// </summary>
        /// <param name="idBizgiTable">The id bizgi table.</param>
        /// <param name="idSurrogateKey">The id surrogate key.</param>
        public void DeleteMDData(int idBizgiTable, int idSurrogateKey)
        {
            // If the table has no metadata, metadataList is empty and the delete condition becomes
            // "in (  )".
            List<LocalizationResourceMetadata> metadatas = this._persistenceManager.Query<LocalizationResourceMetadata>(string.Format("idPrirenorTable = {0}", idBizgiTable));
            List<string> ids = metadatas.ConvertAll(x => x.Id.ToString());
            string metadataList = string.Join(",", ids.ToArray());

            _persistenceManager.Delete<LocalizationResourceMDData>(string.Format("idSurrogateKey = {0} AND idLgMetadata in ( {1} )", idSurrogateKey, metadataList));
        }

        /// <summary>
        /// Saves the localization resources for parametric values.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        /// <param name="resources">The resources.</param>
        public void SaveLocalizationForParametricValues(string cultureName, List<ParameterEntityLocalization> resources)
        {
            // LoadFirst is used here instead of Query()[0]. An unknown culture gives null, and
            // every entity then fails on language.Id and goes into the error collection instead of
            // stopping at once.
            var language = _persistenceManager.LoadFirst<BusinessEntities.Globalization.LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(cultureName)));
            var errors = new Dictionary<string, Exception>();

            foreach (var enData in resources)
            {
                // Each entity gets its own transaction, so one failing entity rolls back only its
                // own rows and the loop moves on.
                _persistenceManager.BeginTransaction();
                try
                {
                    foreach (var entRes in enData.Resources)
                    {
                        var resourceEntityMetadata = SaveLocalizationResourceEntityMetadata(entRes);
                        SaveLocalizationResourceEntityData(language, resourceEntityMetadata, entRes);
                    }

                    _persistenceManager.Commit();
                }
                catch (Exception ex)
                {
                    _persistenceManager.Rollback();
                    // The key is the name plus the id. If the same name and id appear twice in
                    // resources and both fail, errors.Add throws an ArgumentException from inside
                    // the catch.
                    var errorKey = string.Format("{0} ({1})", enData.Name, enData.IdEntity);
                    errors.Add(errorKey, ex);
                }
            }

            // The errors are collected and then thrown together as one Exception after all
            // entities have been tried. Entities that succeeded stay committed.
            ManageErrorMessages(errors);
        }


        /// <summary>
        /// Get the list o IDs that represents the the data collection in LGMDDATA table
        /// </summary>
        /// <param name="prirenorTableIds">The collection of the prirenor table ids where this data belongs</param>
        /// <returns></returns>
        public List<int> GetMDData(List<int> prirenorTableIds)
        {
            List<int> keyForMD = new List<int>();
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string sql = string.Format("select idLgMdData from LGMDDATA where idLgMetadata in (select idLgMetadata from LGMETADATA where idPrirenorTable in ({0}))", string.Join<int>(",", prirenorTableIds));
                var data = provider.RunQuery(sql, "LGMDDATA");

                // Parsing through ToString allows any numeric column type. A null cell throws
                // FormatException.
                keyForMD.AddRange(data.Tables["LGMDDATA"].Rows.Cast<DataRow>().Select(row => int.Parse(row["idLgMdData"].ToString())));
            }

            return keyForMD;
        }

        /// <summary>
        /// Description
        /// </summary>
        /// <param name="prirenorTableIds"></param>
        /// <returns></returns>
        public List<LocalizationResourceMDData> GetLocalizationResourceList(List<int> prirenorTableIds)
        {
            var list = new List<LocalizationResourceMDData>();
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Only the key columns are read. ResValue and the language stay at their defaults
                // in the returned objects.
                string sql = string.Format("select idLgMdData, idSurrogateKey, idLgMetadata from LGMDDATA where idLgMetadata in (select idLgMetadata from LGMETADATA where idPrirenorTable in ({0}))", string.Join<int>(",", prirenorTableIds));
                var data = provider.RunQuery(sql, "LGMDDATA");

                foreach (DataRow row in data.Tables["LGMDDATA"].Rows)
                {
                    list.Add(new LocalizationResourceMDData
                    {
                        IdLgMetadata = int.Parse(row["idLgMetadata"].ToString()),
                        IdSurrogateKey = int.Parse(row["idSurrogateKey"].ToString()),
                        Id = int.Parse(row["idLgMdData"].ToString())
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// Saves the language.
        /// </summary>
        /// <param name="relationalLanguage">The relational language.</param>
        public void SaveLanguage(LocalizationLanguage relationalLanguage)
        {
            _persistenceManager.BeginTransaction();
            try
            {
                // Failures are rolled back and the exception is passed on to the caller.
                _persistenceManager.CreateOrUpdateEntity(relationalLanguage);
                _persistenceManager.Commit();
            }
            catch (Exception)
            {
                _persistenceManager.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Gets all entities resources localization
        /// </summary>
        /// <param name="sourceCulture"></param>
        /// <returns></returns>
        public List<LocalizationResourceEntityData> LoadLocalizationResoucesEntityDataForCulture(string sourceCulture)
        {
            //get actual localization language
            LocalizationLanguage localizationLanguage = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName = '{0}'", EscapeLiteral(sourceCulture)))[0];

            // The id is written as a quoted literal. The comparison relies on the query layer or
            // the database to convert it to a number.
            var resData = _persistenceManager.Query<LocalizationResourceEntityData>(string.Format("IdLgLanguage = '{0}'", localizationLanguage.Id));
            return resData;
        }

        /// <summary>
        /// Get all languages enabled (Active languages)
        /// </summary>
        /// <returns></returns>
        public List<LocalizationLanguage> GetEnabledLanguages()
        {
            return _persistenceManager.Query<LocalizationLanguage>(string.Format("State = true"));
        }

        /// <summary>
        /// Returns the stored translations for a given parameter 
        /// </summary>
        /// <param name="idSurrogateKey"></param>
        /// <param name="idLgMetadata"></param>
        /// <returns></returns>
        public List<LocalizationResourceMDData> LoadLocalizationResourceMDDataBySurrogateKey(int idSurrogateKey, int idLgMetadata)
        {
            var querySentence = string.Format("IdLgMetadata = {0} AND IdSurrogateKey = {1}", idLgMetadata, idSurrogateKey);
            return _persistenceManager.Query<LocalizationResourceMDData>(querySentence);
        }

        #region Private methods
        /// <summary>
        /// Does nothing for an empty dictionary. Otherwise it always throws, with one line per
        /// failed entity.
        /// </summary>
        private void ManageErrorMessages(Dictionary<string, Exception> errors)
        {
            if (errors.Count <= 0) return;

            var sb = new StringBuilder();
            foreach (var error in errors)
            {
                sb.AppendFormat("Entity {0} failed with error: {1}", error.Key, error.Value.Message);
                sb.AppendLine();
            }

            throw new Exception(sb.ToString());
        }

        private void SaveLocalizationResourceEntityData(LocalizationLanguage language, BusinessEntities.Globalization.LocalizationResourceEntityMetadata resourceEntityMetadata, EntityResource entityValueResource)
        {
            // A row is identified by language, metadata id and surrogate key together. If that row
            // exists only its value is changed, otherwise one is created.
            var resource = _persistenceManager.LoadFirst<LocalizationResourceEntityData>(string.Format("idLgLanguage = {0} AND idLgEntityMetadata = {1} AND idSurrogateKey = {2}", language.Id, resourceEntityMetadata.Id, entityValueResource.IdSurrogateKey));
            if (resource == null)
            {
                resource = new LocalizationResourceEntityData
                {
                    IdLgLanguage = language.Id,
                    IdLgEntityMetadata = resourceEntityMetadata.Id,
                    IdSurrogateKey = entityValueResource.IdSurrogateKey.ToString(),
                    ResValue = entityValueResource.Value
                };

                _persistenceManager.Create(resource);
            }
            else
            {
                resource.ResValue = entityValueResource.Value;
                _persistenceManager.Update(resource);
            }
        }

        private LocalizationResourceEntityMetadata SaveLocalizationResourceEntityMetadata(EntityResource entityValueResource)
        {
            // Metadata is looked up by attribute and created on first use, so repeated saves reuse
            // one metadata row per attribute. Both this and the data write run inside the caller's
            // transaction.
            var resourceEntityMetadata = _persistenceManager.LoadFirst<LocalizationResourceEntityMetadata>(string.Format("idAttrib = {0}", entityValueResource.IdAttrib));
            if (resourceEntityMetadata == null)
            {
                resourceEntityMetadata = new LocalizationResourceEntityMetadata
                {
                    IdAttrib = entityValueResource.IdAttrib
                };
                
                resourceEntityMetadata.Id = _persistenceManager.Create(resourceEntityMetadata);
            }

            return resourceEntityMetadata;
        }

        private static string EscapeLiteral(string value)
        {
            // Doubles single quotes so a value stays inside a '...' SQL literal. Null becomes an
            // empty literal.
            return (value ?? string.Empty).Replace("'", "''");
        }

        private static string GetPKeysJoin(string entSource, string entEkSource, IDataProvider provider)
        {
            // The join is built from the primary-key columns of entSource. The same column names
            // are assumed to exist in entEkSource.
            string sql = string.Format("SELECT COLUMN_NAME FROM vwBA_Sync_AllPKeys WHERE TABLE_NAME = '{0}'", (entSource ?? string.Empty).Replace("'", "''"));
            DataTable resultTable = provider.RunQuery(sql, "RESULT").Tables[0];
            DataRow[] rows = resultTable.Select();
            string sqlJoin = "";
            foreach (DataRow row in rows)
            {
                // Example: key columns A and B with tables S and E give "E.A = S.A AND E.B = S.B
                // AND ". The trailing " AND " is cut off below.
                sqlJoin += entEkSource + "." + row["COLUMN_NAME"] + " = " + entSource + "." + row["COLUMN_NAME"] + " AND ";

            }
            // Removes the last 5 characters, " AND ". If no key columns are found, sqlJoin is
            // empty and Substring throws ArgumentOutOfRangeException.
            return sqlJoin.Substring(0, sqlJoin.Length - 5);
        }

        private List<LocalizationResourceMDData> LoadLocalizationResoucesMDDataForCulture(string sourceCulture)
        {
            //get actual localization language
            LocalizationLanguage localizationLanguage = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName = '{0}'", EscapeLiteral(sourceCulture)))[0];

            var resData = _persistenceManager.Query<LocalizationResourceMDData>(string.Format("IdLgLanguage = '{0}'", localizationLanguage.Id));
            return resData;
        }

        private void CloneResourceMDData(string sourceCulture, string targetCulture)
        {
            LocalizationLanguage language = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(targetCulture)))[0];

            //Load actual localization resource data for this culture
            List<LocalizationResourceMDData> resourceData = this.LoadLocalizationResoucesMDDataForCulture(sourceCulture);

            //Load actual localization resource data for this culture
            List<LocalizationResourceMDData> actualLocalizationResourceData = this.LoadLocalizationResoucesMDDataForCulture(targetCulture);

            foreach (var actualResourceData in resourceData)
            {
                //Get the actual localization resource data to be updated
                bool resourceExists = false;
                foreach (var localizationResourceData in actualLocalizationResourceData)
                {
                    // Rows are matched by metadata id and surrogate key. The language is not
                    // compared, because both lists are already filtered by language.
                    if (actualResourceData.IdSurrogateKey == localizationResourceData.IdSurrogateKey
                        && actualResourceData.IdLgMetadata == localizationResourceData.IdLgMetadata)
                    {
                        localizationResourceData.ResValue = actualResourceData.ResValue;
                        resourceExists = true;
                        break;
                    }
                }
                if (!resourceExists)
                {
                    // Unlike CloneResourceData, a new object is built here, so the source rows are
                    // left unchanged.
                    LocalizationResourceMDData newResource = new LocalizationResourceMDData();
                    newResource.DeploymentState = MetadataDeploymentState.None;
                    newResource.Guid = Guid.NewGuid();
                    newResource.Id = 0;
                    newResource.IdLgLanguage = language.Id;
                    newResource.IdLgMetadata = actualResourceData.IdLgMetadata;
                    newResource.IdSurrogateKey = actualResourceData.IdSurrogateKey;
                    newResource.ResValue = actualResourceData.ResValue;
                    actualLocalizationResourceData.Add(newResource);
                }
            }
            //update all LocalizationResource in actual LocalizationResourceData[culture]
            foreach (var actualResourceData in actualLocalizationResourceData)
            {
                _persistenceManager.CreateOrUpdate(actualResourceData);
            }
        }

        private void CloneResourceEntityData(string sourceCulture, string targetCulture)
        {
            LocalizationLanguage language = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(targetCulture)))[0];

            //Load actual localization resource data for this culture
            List<LocalizationResourceEntityData> resourceData = this.LoadLocalizationResoucesEntityDataForCulture(sourceCulture);

            //Load actual localization resource data for this culture
            List<LocalizationResourceEntityData> actualLocalizationResourceData = this.LoadLocalizationResoucesEntityDataForCulture(targetCulture);

            foreach (var actualResourceData in resourceData)
            {
                //Get the actual localization resource data to be updated
                bool resourceExists = false;
                foreach (var localizationResourceData in actualLocalizationResourceData)
                {
                    // IdSurrogateKey is a string in this entity, so the match is an ordinal string
                    // comparison. "7" and "07" count as different keys.
                    if (actualResourceData.IdSurrogateKey == localizationResourceData.IdSurrogateKey
                        && actualResourceData.IdLgEntityMetadata == localizationResourceData.IdLgEntityMetadata)
                    {
                        localizationResourceData.ResValue = actualResourceData.ResValue;
                        resourceExists = true;
                        break;
                    }
                }
                if (!resourceExists)
                {
                    LocalizationResourceEntityData newResource = new LocalizationResourceEntityData();
                    newResource.Id = 0;
                    newResource.Guid = Guid.NewGuid();
                    newResource.DeploymentState = MetadataDeploymentState.None;
                    newResource.IdLgEntityMetadata = actualResourceData.IdLgEntityMetadata;
                    newResource.IdLgLanguage = language.Id;
                    newResource.IdSurrogateKey = actualResourceData.IdSurrogateKey;
                    newResource.ResValue = actualResourceData.ResValue;
                    actualLocalizationResourceData.Add(newResource);
                }
            }
            //update all LocalizationResource in actual LocalizationResourceData[culture]
            foreach (var actualResourceData in actualLocalizationResourceData)
            {
                _persistenceManager.CreateOrUpdate(actualResourceData);
            }
        }

        private static EEnvironmentType GetEnvironmentType(IDataProvider provider)
        {
            var sql = string.Format("SELECT BaValue FROM BIZAGIINFO WHERE BaInfo = 'Environment'");
            var result = provider.RunQueryScalar(sql);

            // If the stored value is not a defined member, or the row is missing, the environment
            // falls back to Development. This check runs on the raw scalar, so a numeric string is only
            // accepted if IsDefined accepts its type. Otherwise it also falls back to Development.
            if (Enum.IsDefined(typeof(EEnvironmentType), result))
            {
                return (EEnvironmentType)Enum.Parse(typeof(EEnvironmentType), result.ToString(), true);
            }

            return EEnvironmentType.Development;
        }
        #endregion
    }
}
