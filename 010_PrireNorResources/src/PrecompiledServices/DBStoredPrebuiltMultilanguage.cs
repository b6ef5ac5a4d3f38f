/*
 * Stores prebuilt multilanguage texts as rows of BADATACATALOG and reads them back, keyed by a
 * setting name and by the workspace id as OwnerId. There are three kinds of text: a per-language
 * value dictionary, one default dictionary, and per-language client resource JSON. The typed save
 * methods build their texts with the base class builders. The raw and data save methods store text
 * the caller supplies. Every write ends in AddOrUpdateMultilanguageRecord and every read in
 * GetTextMultilanguageRecord. On SQL Server the content travels as UTF-8 bytes; on any other
 * provider it goes as text through database conversion functions.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Resources.PrecompiledServices
{ 
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Text;
    using Multilanguage;
    using Prirenor.Interfaces.Multilanguage;
    using Prirenor.Interfaces.Multilanguage.Model;
    using Prirenor.DA;

    [DefaultLifetimeScopeAttribute(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class DBStoredPrebuiltMultilanguage : BasePrebuiltMultilanguage, IPrecompiledMultilanguage, IRawPrecompiledMultilanguage
    {
        /// <summary>
        /// Formatted with a language code to name a value dictionary record, e.g. "en" gives
        /// "MLResources-en"; the same name is used for typed and raw access.
        /// </summary>
        private static readonly string MultilanguageResourcesDictionaryTemplateName = "MLResources-{0}";
        
        /// <summary>
        /// Formatted with a language code to name a client resources record, e.g. "en" gives
        /// "ClientResources-en".
        /// </summary>
        private static readonly string ClientResourcesTemplateName = "ClientResources-{0}";
        
        /// <summary>
        /// Has no language part, so each workspace holds a single default dictionary record.
        /// </summary>
        private static readonly string DefaultResourcesName = "MLResources-Default";
    
        /// <summary>
        /// The existence check and update match on SettingName and OwnerId, as the load query does.
        /// </summary>
        private static readonly string SaveResourcesQuerySqlServer = @"IF EXISTS(SELECT 1 FROM BADATACATALOG WHERE SettingName = @name AND OwnerId = @ownerId) UPDATE BADATACATALOG SET SettingContent = @data WHERE SettingName = @name AND OwnerId = @ownerId ELSE INSERT INTO BADATACATALOG (OwnerId, SettingName, SettingContent) VALUES(@ownerId, @name, @data)";

        private static readonly string SaveResourcesQueryOracle = @"BEGIN MERGE INTO BADATACATALOG USING dual ON( SettingName = @name AND OwnerId = @ownerId ) WHEN NOT MATCHED THEN INSERT(OwnerId, SettingName, SettingContent) VALUES(@ownerId, @name, HEXTORAW(0)); UPDATE BADATACATALOG SET SettingContent = ""FNBA_DB_CLOBTOBLOB""(@text) WHERE SettingName = @name AND OwnerId = @ownerId; END; ";

        /// <summary>
        /// Returns the stored bytes, which GetTextMultilanguageRecord decodes as UTF-8.
        /// </summary>
        private static readonly string LoadResourcesQuerySqlServer = @"SELECT SettingContent FROM BADATACATALOG WHERE SettingName = @name1 AND OwnerId = @ownerId ";

        /// <summary>
        /// Converts the blob back with FNBA_DB_BLOBTOCLOB, so the scalar arrives as a string and
        /// needs no decoding.
        /// </summary>
        private static readonly string LoadResourcesQueryOracle = @"SELECT ""FNBA_DB_BLOBTOCLOB""(SettingContent) FROM BADATACATALOG WHERE SettingName = @name1 AND OwnerId = @ownerId ";

        public DBStoredPrebuiltMultilanguage()
         
        {
        }

        /// <summary>
        /// Writes one record per entry that BuildResourceValueDictionaries yields; each entry's Key
        /// becomes the language part of the record name.
        /// </summary>
        public void SaveResourceValueDictionaries(
            LanguageContext context, IResourceConverterHelper converter,
            IEnumerable<CatalogResource> allResources,
            IEnumerable<string> activeLanguages)
        {
            foreach (var localizedResourceValueDictionary in
            BuildResourceValueDictionaries(context, converter.ConvertToValue, allResources, activeLanguages, context.WorkspaceId))
            {
                using (var db = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    var multilanguageResourcesName = string.Format(MultilanguageResourcesDictionaryTemplateName, localizedResourceValueDictionary.Key);
                    var text = localizedResourceValueDictionary.Value;
                    AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, text);
                }
            }
        }
        
        /// <summary>
        /// Builds only for context.DefaultLanguage with ConvertToDefaultValue; every yielded entry
        /// is written under the same DefaultResourcesName, so if more than one comes back the last
        /// one stays.
        /// </summary>
        public void SaveDefaultResourceValueDictionary(
            LanguageContext context, IResourceConverterHelper converter,
            List<CatalogResource> allResources)
        {
            foreach (var languageDictionary in
            BuildResourceValueDictionaries(context, converter.ConvertToDefaultValue, allResources, new[] { context.DefaultLanguage }, context.WorkspaceId))
            {
                var multilanguageResourcesName = DefaultResourcesName;
                var text = languageDictionary.Value;
                AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, text);
            }
        }

        /// <summary>
        /// Builds client JSON per language, limited to the given categories, and stores it as
        /// "ClientResources-{key}" for each language key.
        /// </summary>
        public void SaveClientResources(
            LanguageContext context, IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources,
            IEnumerable<string> activeLanguages, IEnumerable<string> categories)
        {
            foreach (var clientResources in  BuildClientResourcesJsonByLanguage(context, converter.ConvertToClientValue, converter, allResources, activeLanguages, categories, context.WorkspaceId))
            {
                using (var db = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    var multilanguageResourcesName = string.Format(ClientResourcesTemplateName, clientResources.Key);
                    var text = clientResources.Value;
                    AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, text);
                }
            }
        }

        /// <summary>
        /// Stores caller-supplied JSON as is, with no building step; it writes the same record that
        /// SaveDefaultResourceValueDictionary writes.
        /// </summary>
        public void SaveDataDefaultResourceValueDictionary(LanguageContext context, string resourcesAsJson)
        {
            var multilanguageResourcesName = DefaultResourcesName;
            AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, resourcesAsJson);
        }

        /// <summary>
        /// Stores caller-supplied JSON under the value dictionary name for languageCode, replacing
        /// any row with that name in the workspace.
        /// </summary>
        public void SaveDataResourceValueDictionaries(
            LanguageContext context, string languageCode, string resourcesAsJson)
        {
            var multilanguageResourcesName = string.Format(MultilanguageResourcesDictionaryTemplateName, languageCode);
            AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, resourcesAsJson);
        }

        /// <summary>
        /// Stores caller-supplied JSON under the client resources name for languageCode.
        /// </summary>
        public void SaveDataClientResources(LanguageContext context, string languageCode, string resourcesAsJson)
        {
            var multilanguageResourcesName = string.Format(ClientResourcesTemplateName, languageCode);
            AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, resourcesAsJson);
        }

        /// <summary>
        /// Each call opens its own data provider and runs one statement. Saving several languages
        /// is therefore a series of independent writes, and a failure part way through leaves the
        /// earlier languages already stored.
        /// </summary>
        private static void AddOrUpdateMultilanguageRecord(Guid workspaceId, string resourceName, string text)
        {
            using (var db = Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                db.AddParameter("@ownerId", Prirenor.DA.Defs.EDataType.Guid, 32, workspaceId);
                db.AddParameter("@name", Prirenor.DA.Defs.EDataType.VarChar, 50, resourceName);

                // Save blob in database
                string sql;

                // The provider type picks both the parameter form and the SQL dialect; @data is
                // only bound for SQL Server and @text only for the other branch.
                if (db.ProviderType == Prirenor.DA.Defs.EProviderType.MSSqlClient)
                {
                    // The length passed is the byte count, not the character count: "é" is one
                    // char but two UTF-8 bytes.
                    var encodedResource = Encoding.UTF8.GetBytes(text);
                    db.AddParameter("@data",
                        Prirenor.DA.Defs.EDataType.VarBinary, encodedResource.Length, encodedResource);
                    sql = SaveResourcesQuerySqlServer;
                }
                else
                {
                    db.AddParameter("@text", Prirenor.DA.Defs.EDataType.Text, text.Length, text);
                    sql = SaveResourcesQueryOracle;
                }
                db.ExecuteQuery(sql);
            }
        }

        /// <summary>
        /// Returns null, not an empty dictionary, when no record exists for this language and
        /// workspace, so callers can tell "never built" from "built empty".
        /// </summary>
        public ReadOnlyDictionary<string, string> GetResourceValueDictionary(LanguageContext context, string language)
        {
            var multilanguageResourcesName = string.Format(MultilanguageResourcesDictionaryTemplateName, language);
            var text = GetTextMultilanguageRecord(multilanguageResourcesName, context.WorkspaceId);
            return text != null
                ? BuildResourceValueDictionary(new StringReader(text))
                : null;
        }

        public ReadOnlyDictionary<string, string> GetDefaultResourceValueDictionary(LanguageContext context)
        {
            var text = GetTextMultilanguageRecord(DefaultResourcesName, context.WorkspaceId);
            return text != null
                ? BuildResourceValueDictionary(new StringReader(text))
                : null;
        }

        /// <summary>
        /// Returns the stored JSON text unparsed, or null when the record is missing.
        /// </summary>
        public string GetClientResources(LanguageContext context, string language)
        {
            var multilanguageResourcesName = string.Format(ClientResourcesTemplateName, language);
            var text = GetTextMultilanguageRecord(multilanguageResourcesName, context.WorkspaceId);
            return text;
        }
    
        /// <summary>
        /// Returns null when the query yields no row; otherwise it returns the record content as a
        /// string on both providers.
        /// </summary>
        private string GetTextMultilanguageRecord(string resourceName, Guid workspaceId)
        {
            string text = null;
            using (var db = Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                db.AddParameter("@name1", Prirenor.DA.Defs.EDataType.VarChar, resourceName.Length, resourceName);
                db.AddParameter("@ownerId", Prirenor.DA.Defs.EDataType.Guid, 32, workspaceId);
                if (db.ProviderType == Prirenor.DA.Defs.EProviderType.MSSqlClient)
                {
                    var data = (byte[])db.RunQueryScalar(LoadResourcesQuerySqlServer);
                    if (data != null)
                    {
                        text = Encoding.UTF8.GetString(data);
                    }
                }
                else
                {
                    text = (string)db.RunQueryScalar(LoadResourcesQueryOracle);
                }
            }
            if (text == null)
            {
                return null;
            }
            return text;
        }

        #region Raw Methods

        /// <summary>
        /// The raw members use the same record names as the typed ones, so text saved raw is read
        /// back by the typed getters and the reverse.
        /// </summary>
        string IRawPrecompiledMultilanguage.GetRawResourceValueData(LanguageContext context, string languageCode)
        {
            var multilanguageResourcesName = string.Format(MultilanguageResourcesDictionaryTemplateName, languageCode);
            var text = GetTextMultilanguageRecord(multilanguageResourcesName, context.WorkspaceId);
            
            return text;
        }

        string IRawPrecompiledMultilanguage.GetRawDefaultResourceValueDictionary(LanguageContext context)
        {
            var text = GetTextMultilanguageRecord(DefaultResourcesName, context.WorkspaceId);
            return text;
        }

        string IRawPrecompiledMultilanguage.GetRawClientResources(LanguageContext context, string languageCode)
        {
            var multilanguageResourcesName = string.Format(ClientResourcesTemplateName, languageCode);
            var text = GetTextMultilanguageRecord(multilanguageResourcesName, context.WorkspaceId);

            return text;
        }

        /// <summary>
        /// Overwrites the record that SaveResourceValueDictionaries and
        /// SaveDataResourceValueDictionaries also write for this language.
        /// </summary>
        void IRawPrecompiledMultilanguage.SaveRawResourceValueData(LanguageContext context, string languageCode, string resourcesAsJson)
        {
            var multilanguageResourcesName = string.Format(MultilanguageResourcesDictionaryTemplateName, languageCode);

            AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, resourcesAsJson);
        }

        void IRawPrecompiledMultilanguage.SaveRawDefaultResourceValueDictionary(LanguageContext context, string resourcesAsJson)
        {
            var multilanguageResourcesName = DefaultResourcesName;
            AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, resourcesAsJson);
        }

        void IRawPrecompiledMultilanguage.SaveRawClientResources(LanguageContext context, string languageCode, string resourcesAsJson)
        {
            var multilanguageResourcesName = string.Format(ClientResourcesTemplateName, languageCode);
            AddOrUpdateMultilanguageRecord(context.WorkspaceId, multilanguageResourcesName, resourcesAsJson);
        }

        #endregion
    }
}
