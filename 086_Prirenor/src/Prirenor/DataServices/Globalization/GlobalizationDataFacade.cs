/*
 * Reads and writes localization data: languages, per-language resource values for entity
 * attributes and for metadata records, and the entity and attribute lists that can be localized.
 * Simple lookups go through the persistence manager with text filters. Joins and dynamic column
 * lists use a short-lived data provider, disposed after each call, that returns raw DataTables.
 * Saving works as get-or-create: the attribute's metadata row is found or created first, and its
 * id keys the per-language value row. The culture-clone helpers copy values from a source culture
 * onto a target culture by matching surrogate key and metadata id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Globalization;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Persistence;
using Attribute = Prirenor.BusinessEntities.Entities.Attribute;
using EEnvironmentType = Prirenor.DA.MySQL.EEnvironmentType;

namespace Prirenor.DataServices.Globalization
{
    /// <summary>
    /// Sealed facade over the shared persistence manager and data context that the base class
    /// receives through the constructor.
    /// </summary>
    public sealed class GlobalizationDataFacade : BaseDataFacade
    {
        /// <summary>
        /// Raised only through RaiseOperationsProgressEvent, with a percentage value.
        /// </summary>
        public event ProgressHandler OperationsProgress;

        /// <summary>
        /// Internal, so only code in this assembly can create the facade.
        /// </summary>
        internal GlobalizationDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        public List<LocalizationLanguage> GetAllLanguages()
        {
            // "1=1" is a filter that every row matches, so all languages are returned.
            return _persistenceManager.Query<LocalizationLanguage>("1=1");
        }

        public LocalizationLanguage GetLanguageByName(string language)
        {
            // Quotes in the culture name are doubled before they go into the filter, so a name
            // containing an apostrophe stays one SQL literal.
            return _persistenceManager.LoadFirst<LocalizationLanguage>(String.Format("cultureName = '{0}'", EscapeLiteral(language)));
        }

        public void RaiseOperationsProgressEvent(int progressPercentage)
        {
            // The null check means the call does nothing when no handler is attached.
            if (OperationsProgress != null)
            {
                OperationsProgress(progressPercentage);
            }
        }

        /// <summary>
        /// The culture must exist: the language query is indexed at [0], so an empty result throws
        /// before the resource query runs.
        /// </summary>
        public List<LocalizationResourceEntityData> LoadLocalizationResoucesEntityDataForCulture(string sourceCulture)
        {
            LocalizationLanguage lgLanguage = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName = '{0}'", EscapeLiteral(sourceCulture)))[0];

            return _persistenceManager.Query<LocalizationResourceEntityData>(string.Format("IdLgLanguage = '{0}'", lgLanguage.Id));
        }

        public List<LocalizationLanguage> GetEnabledLanguages()
        {
            // String.Format with no arguments returns the text unchanged, so the filter is simply
            // "State = true".
            var filter = String.Format("State = true");

            return _persistenceManager.Query<LocalizationLanguage>(filter);
        }

        public List<LocalizationResourceMDData> LoadLocalizationResourceMDDataBySurrogateKey(int idSurrogateKey, int idLgMetadata)
        {
            // Both ids are integers placed straight into the filter, e.g. (5, 12) gives
            // "IdLgMetadata = 12 AND IdSurrogateKey = 5"; note the parameter order is reversed in
            // the text.
            string filter = string.Format("IdLgMetadata = {0} AND IdSurrogateKey = {1}", idLgMetadata, idSurrogateKey);

            return _persistenceManager.Query<LocalizationResourceMDData>(filter);
        }

        public List<Entity> GetEntitiesWithLocalizableAttribs()
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_persistenceManager.GetDatabaseConfiguration()))
            {
                EEnvironmentType environmentType = GetEnvironmentType(provider);
                // DISTINCT is needed because the joins give one row per localizable attribute, so
                // an entity with three such attributes would otherwise appear three times.
                string query = @"SELECT DISTINCT ENTITY.guidEnt,ENTITY.idEnt, entName FROM ENTITY INNER JOIN ATTRIB ON ENTITY.idEnt = ATTRIB.idEnt INNER JOIN LGENTITYMETADATA ON ATTRIB.idAttrib = LGENTITYMETADATA.idAttrib ";
                // The production filter is appended after the trailing space of the base query; in
                // any other environment every entity with a localizable attribute is returned.
                if (environmentType == EEnvironmentType.Production)
                {
                    query += "WHERE ENTITY.entContentType = 2";
                }
                // Each row becomes a lightweight Entity carrying only Guid, Id and Name, parsed
                // from the guidEnt, idEnt and entName columns.
                return provider.RunQuery(query, "RESULT").Tables[0].Rows.Cast<DataRow>()
                             .Select(row => new Entity
                             {
                                 Guid = new Guid(row["guidEnt"].ToString()),
                                 Id = Convert.ToInt32(row["idEnt"]),
                                 Name = Convert.ToString(row["entName"])
                             }).ToList();
            }
        }

        public List<Attribute> GetLocalizableAttributesByEntity(int idEnt)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_persistenceManager.GetDatabaseConfiguration()))
            {
                // The inner join with LGENTITYMETADATA keeps only attributes that have
                // localization metadata; Source holds the attribute's column name for the entity's
                // table.
                string query = string.Format(@"SELECT ATTRIB.idAttrib, ATTRIB.attribSrc FROM ATTRIB INNER JOIN LGENTITYMETADATA ON ATTRIB.idAttrib = LGENTITYMETADATA.idAttrib WHERE idEnt = {0}", idEnt);

                return provider.RunQuery(query, "RESULT").Tables[0].Rows.Cast<DataRow>()
                           .Select(row => new Attribute
                           {
                               Id = Convert.ToInt32(row["idAttrib"]),
                               Source = Convert.ToString(row["attribSrc"])
                           }).ToList();
            }
        }
        public DataTable GetEntitiesResources(List<int> idEnts, int idLgLanguage)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_persistenceManager.GetDatabaseConfiguration()))
            {
                // The ids become an IN list, e.g. [3, 7] gives "ENTITY.idEnt IN (3,7)".
                string strEnts = string.Join(",", idEnts);
                // Each row pairs a stored translated value (resValue) for one language with its
                // surrogate key, attribute and entity.
                string query = string.Format(@"SELECT idSurrogateKey, ATTRIB.idAttrib, ATTRIB.attribName, resValue, ENTITY.idEnt, ENTITY.entName, LGLANGUAGE.idLgLanguage FROM LGENTITYDATA JOIN LGENTITYMETADATA ON LGENTITYDATA.idLgEntityMetadata = LGENTITYMETADATA.idLgEntityMetadata INNER JOIN ATTRIB ON LGENTITYMETADATA.idAttrib = ATTRIB.idAttrib INNER JOIN ENTITY ON ATTRIB.idEnt = ENTITY.idEnt INNER JOIN LGLANGUAGE ON LGENTITYDATA.idLgLanguage = LGLANGUAGE.idLgLanguage WHERE LGLANGUAGE.idLgLanguage = {0} AND ENTITY.idEnt IN ({1})", idLgLanguage, strEnts);

                return provider.RunQuery(query, "RESULT").Tables[0];
            }
        }

        public DataTable GetEntityValueResources(int idAttrib, int iIdValueAttrib)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_persistenceManager.GetDatabaseConfiguration()))
            {
                // Returns the value for one attribute and one surrogate key in every language that
                // has one, ordered by the data row id.
                string query =string.Format("SELECT LAN.cultureName, LAN.guidLGLanguage, LGD.resValue, lgd.guidlgEntitydata, a.attribName,  LGD.dplyLgEntityData,  LGMD.guidLgEntityMetadata,lgd.idSurrogateKey  FROM LGENTITYMETADATA LGMD INNER JOIN LGENTITYDATA LGD  ON lgmd.idLgEntityMetadata = lgd.idLgEntityMetadata  INNER JOIN ATTRIB a ON lgmd.idAttrib = a.idAttrib INNER JOIN ENTITY E ON a.idEnt =  e.IdEnt  INNER JOIN LGLANGUAGE LAN ON LGD.idLgLanguage = LAN.idLgLanguage  where lgmd.idAttrib = {0} and lgd.idSurrogateKey = {1}  order by LGD.idLgEntityData ", idAttrib, iIdValueAttrib);
              
                return provider.RunQuery(query, "RESULT").Tables[0];
            }
        }

        public DataTable GetEntitiesResourcesByDefault(string entSource, string entSurrogateKey, List<Attribute> attributes)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_persistenceManager.GetDatabaseConfiguration()))
            {
                string attributesStr = "";
                // Attribute sources become a column list, e.g. key "idX", sources ["a","b"] and
                // table "T" give "SELECT idX, a,b FROM T".
                attributesStr = string.Join(",", attributes.Select(x => x.Source).ToArray());

                string query = string.Format("SELECT {0}, {1} FROM {2}", entSurrogateKey, attributesStr, entSource);

                return provider.RunQuery(query, "RESULT").Tables[0];
            }
        }

        public DataTable GetSpecialEntitiesResourcesByDefault(string entSource, string entEkSource, string entSurrogateKey, List<Attribute> attributes)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_persistenceManager.GetDatabaseConfiguration()))
            {
                // The join condition comes from the primary-key columns of entSource, matched to
                // the same-named columns in entEkSource.
                string joinByKeysStr = GetPKeysJoin(entSource, entEkSource, provider);

                string attributesStr = string.Join(",", attributes.Select(x => x.Source).ToArray());
                string query = string.Format("SELECT {0}, {1} FROM {2} JOIN {3} ON {4}", entSurrogateKey, attributesStr, entSource, entEkSource, joinByKeysStr);

                return provider.RunQuery(query, "RESULT").Tables[0];
            }
        }
        public DataTable GetPrirenorObjectMetadataLocalization(string prirenorTableName, List<string> attributesList)
        {
            string columns = string.Join(",", attributesList);

            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_persistenceManager.GetDatabaseConfiguration()))
            {
                string query = string.Format("SELECT {0} FROM {1}", columns, prirenorTableName);

                // The name is lower-cased, so "ENTITY" and "Entity" also get the entType filter.
                if (prirenorTableName.ToLower() == "entity")
                {
                    query += " WHERE entType <> 3";
                }
                return provider.RunQuery(query, "RESULT").Tables[0];
            }
        }


        public List<LocalizationResourceMetadata> GetLgMetadataByPrirenorTables(List<int> prirenorTableIds)
        {
            // string.Join<int> builds the IN list, e.g. [1, 4] gives "IdPrirenorTable in (1,4)".
            string filter = string.Format("IdPrirenorTable in ({0})", string.Join<int>(",", prirenorTableIds));

            return _persistenceManager.Query<LocalizationResourceMetadata>(filter);
        }

        public Guid SetLanguageState(string languageCode, bool state)
        {
            // Same [0] precondition as the other culture lookups: the culture must exist or the
            // indexer throws.
            LocalizationLanguage lgresource = _persistenceManager.Query<LocalizationLanguage>(String.Format("CultureName= '{0}'", EscapeLiteral(languageCode)))[0];

            lgresource.State = state;

            // Only the State flag changes; the Guid returned identifies the updated language row.
            _persistenceManager.Update(lgresource);

            return lgresource.Guid;
        }

        public void DeleteMDData(int idBizgiTable, int idSurrogateKey)
        {
            // Collects the ids of every metadata row for the given table as strings, so they can
            // be joined into an IN list.
            List<string> lgResourceMetadataList = _persistenceManager.Query<LocalizationResourceMetadata>(string.Format("idPrirenorTable = {0}", idBizgiTable))
                .ConvertAll(x => x.Id.ToString());
            string lgResourceMetadataIdsStr = String.Join(",", lgResourceMetadataList.ToArray());

            // Deletes the stored values for one surrogate key across all of that table's metadata,
            // e.g. ids 4 and 9 give "idLgMetadata in ( 4,9 )".
            _persistenceManager.Delete<LocalizationResourceMDData>(string.Format("idSurrogateKey = {0} AND idLgMetadata in ( {1} )", idSurrogateKey, lgResourceMetadataIdsStr));
        }


        public void SaveLocalizationForParametricValues(string cultureName, List<ParameterEntityLocalization> resources)
        {
            var language = _persistenceManager.LoadFirst<LocalizationLanguage>(string.Format("CultureName= '{0}'", EscapeLiteral(cultureName)));

            Dictionary<string, Exception> errors = new Dictionary<string, Exception>();
            // Each parameter entity is saved on its own: an exception stops that entity's
            // remaining values but the loop goes on to the next entity, and values already saved
            // are not rolled back here.
            foreach (var resource in resources)
            {
                try
                {
                    foreach (var entityValueResource in resource.Resources)
                    {
                        var resourceEntityMetadata = SaveLocalizationResourceEntityMetadata(entityValueResource.IdAttrib);
                        SaveLocalizationResourceEntityData(language, resourceEntityMetadata, entityValueResource);
                    }
                }
                catch (Exception ex)
                {
                    // The error key is "Name (IdEntity)", which becomes the entity label in the
                    // combined message.
                    string errorData = string.Format("{0} ({1})", resource.Name, resource.IdEntity);

                    errors.Add(errorData, ex);
                }
            }
            // Throws at the end only if at least one entity failed, after all of them have been
            // tried.
            ManageErrorMessages(errors);
        }

        /// <summary>
        /// Get-or-create: returns the existing metadata row for the attribute, or inserts one and
        /// copies the id that Create returns onto it.
        /// </summary>
        public LocalizationResourceEntityMetadata SaveLocalizationResourceEntityMetadata(int idAttrib)
        {
            var data = _persistenceManager.LoadFirst<LocalizationResourceEntityMetadata>(String.Format("idAttrib = {0}", idAttrib));


            if (data == null)
            {
                data = new LocalizationResourceEntityMetadata
                {
                    IdAttrib = idAttrib
                };

                // The id must be set before returning, because callers use it as
                // idLgEntityMetadata in the value row.
                data.Id = (int)_persistenceManager.Create(data);
            }

            return data;
        }

        /// <summary>
        /// Joins every failure into one exception, one line per entity, e.g. "Entity Price (12)
        /// failed with error: ...".
        /// </summary>
        private void ManageErrorMessages(Dictionary<string, Exception> errors)
        {
            if (errors.Count > 0)
            {
                StringBuilder str = new StringBuilder();
                foreach (var error in errors)
                {
                    str.AppendFormat("Entity {0} failed with error: {1}", error.Key, error.Value.Message);
                    str.AppendLine();
                }

                throw new Exception(str.ToString());
            }
        }

        private void SaveLocalizationResourceEntityData(LocalizationLanguage language, LocalizationResourceEntityMetadata resourceEntityMetadata, EntityResource entityValueResource)
        {
            // A value row is identified by language, metadata id and surrogate key; a match is
            // updated in place, otherwise a new row is inserted.
            var data = _persistenceManager.LoadFirst<LocalizationResourceEntityData>(string.Format("idLgLanguage = {0} AND idLgEntityMetadata = {1} AND idSurrogateKey = {2}", language.Id, resourceEntityMetadata.Id, entityValueResource.IdSurrogateKey));
            if (data == null)
            {
                data = new LocalizationResourceEntityData
                {
                    IdLgLanguage = language.Id,
                    IdLgEntityMetadata = resourceEntityMetadata.Id,
                    IdSurrogateKey = entityValueResource.IdSurrogateKey.ToString(),
                    ResValue = entityValueResource.Value
                };

                _persistenceManager.Create(data);
            }
            else
            {
                data.ResValue = entityValueResource.Value;
                _persistenceManager.Update(data);
            }
        }

        private static string GetPKeysJoin(string entSource, string entEkSource, IDataProvider provider)
        {
            // Reads the primary-key column names of entSource from a key view, using the escaped
            // table name as a literal.
            string commandStr = string.Format("SELECT COLUMN_NAME FROM vwBA_Sync_AllPKeys WHERE TABLE_NAME = '{0}'", EscapeLiteral(entSource));
            var fields = provider.RunQuery(commandStr, "RESULT").Tables[0].Select();
            var join = "";

            foreach (DataRow field in fields)
            {
                // With entSource "A", entEkSource "B" and keys id1 and id2, this builds "B.id1 =
                // A.id1 AND B.id2 = A.id2 AND ".
                join += entEkSource + "." + field["COLUMN_NAME"] + " = " + entSource + "." + field["COLUMN_NAME"] + " AND ";
            }

            //take out the last AND

            return join.Substring(0, join.Length - 5);
        }

        private List<LocalizationResourceMDData> LoadLocalizationResoucesMDDataForCulture(string sourceCulture)
        {
            // Same lookup as the entity-data loader, but for metadata resource values; the culture
            // must exist.
            LocalizationLanguage lgLanguage = _persistenceManager.Query<LocalizationLanguage>(string.Format("CultureName = '{0}'", EscapeLiteral(sourceCulture)))[0];

            return _persistenceManager.Query<LocalizationResourceMDData>(string.Format("IdLgLanguage = '{0}'", lgLanguage.Id));
        }

        private void CloneResourceMDData(string sourceCulture, string targetCulture)
        {
            // The target language id is needed so that newly cloned rows belong to the target
            // culture.
            LocalizationLanguage lgLanguage = _persistenceManager.Query<LocalizationLanguage>(String.Format("CultureName= '{0}'", EscapeLiteral(targetCulture)))[0];

            List<LocalizationResourceMDData> lgSource = LoadLocalizationResoucesMDDataForCulture(sourceCulture);
            List<LocalizationResourceMDData> lgTarget = LoadLocalizationResoucesMDDataForCulture(targetCulture);

            // Nested scan that matches on surrogate key and metadata id; matched target rows take
            // the source value, and target rows with no source match keep their values.
            foreach (LocalizationResourceMDData md in lgSource)
            {
                bool found = false;

                foreach (LocalizationResourceMDData mdTarget in lgTarget)
                {
                    if (md.IdSurrogateKey == mdTarget.IdSurrogateKey && md.IdLgMetadata == mdTarget.IdLgMetadata)
                    {
                        mdTarget.ResValue = md.ResValue;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // New rows get Id 0 and a fresh Guid, so CreateOrUpdate treats them as
                    // inserts.
                    LocalizationResourceMDData lg = new LocalizationResourceMDData();
                    lg.DeploymentState = MetadataState.None;
                    lg.Guid = Guid.NewGuid();
                    lg.Id = 0;
                    lg.IdLgLanguage = lgLanguage.Id;
                    lg.IdLgMetadata = md.IdLgMetadata;
                    lg.IdSurrogateKey = md.IdSurrogateKey;
                    lg.ResValue = md.ResValue;
                    lgTarget.Add(lg);
                }
            }

            // Every target row is written, whether it was matched, newly added or left unchanged.
            foreach (LocalizationResourceMDData lg in lgTarget)
                _persistenceManager.CreateOrUpdate(lg);
        }

        private void CloneResourceEntityData(string sourceCulture, string targetCulture)
        {
            LocalizationLanguage lgLanguage = _persistenceManager.Query<LocalizationLanguage>(String.Format("CultureName= '{0}'", EscapeLiteral(targetCulture)))[0];

            List<LocalizationResourceEntityData> lgSource = LoadLocalizationResoucesEntityDataForCulture(sourceCulture);
            List<LocalizationResourceEntityData> lgTarget = LoadLocalizationResoucesEntityDataForCulture(targetCulture);

            // Same clone logic as the metadata version, matching on surrogate key and entity
            // metadata id instead.
            foreach (LocalizationResourceEntityData md in lgSource)
            {
                bool found = false;

                foreach (LocalizationResourceEntityData mdTarget in lgTarget)
                {
                    if (md.IdSurrogateKey == mdTarget.IdSurrogateKey && md.IdLgEntityMetadata == mdTarget.IdLgEntityMetadata)
                    {
                        mdTarget.ResValue = md.ResValue;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    LocalizationResourceEntityData lg = new LocalizationResourceEntityData();
                    lg.Id = 0;
                    lg.Guid = Guid.NewGuid();
                    lg.DeploymentState = MetadataState.None;
                    lg.IdLgEntityMetadata = md.IdLgEntityMetadata;
                    lg.IdLgLanguage = lgLanguage.Id;
                    lg.IdSurrogateKey = md.IdSurrogateKey;
                    lg.ResValue = md.ResValue;
                    lgTarget.Add(lg);
                }
            }

            // All target rows are persisted, including unchanged ones.
            foreach (LocalizationResourceEntityData lg in lgTarget)
                _persistenceManager.CreateOrUpdate(lg);
        }

        private static EEnvironmentType GetEnvironmentType(IDataProvider provider)
        {
            string query = string.Format("SELECT BaValue FROM BIZAGIINFO WHERE BaInfo = 'Environment'");

            // The environment name is read as a scalar from the settings table.
            object environment = provider.RunQueryScalar(query);

            // IsDefined checks the value against the enum names exactly; Parse then ignores case.
            // Any value that is not defined falls back to Development.
            if (Enum.IsDefined(typeof(EEnvironmentType), environment))
            {
                return (EEnvironmentType)Enum.Parse(typeof(EEnvironmentType), environment.ToString(), true);
            }
            return EEnvironmentType.Development;
        }

        private static string EscapeLiteral(string value)
        {
            // Doubles single quotes, e.g. "O'Brien" becomes "O''Brien"; null is passed through as
            // null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
