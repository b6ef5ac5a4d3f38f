using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Metadata.Relational;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.MD.Schemas;
using Prirenor.MD.Services.Processes;
using System.Collections.Generic;
using System.Linq;
using Vision.DA;
using System.Data;
using System;
using PrireNor.BusinessEntities.Globalization;
using PrireNor.BusinessEntities.Forms;
using PrireNor.DataServices;
using PrireNor.BusinessEntities.Processes;
using Vision.Resources.Multilanguage;
using PrireNor.BusinessEntities.Organization;
using Prirenor.MD.PersistenceServices.Catalog;
using Vision.Settings;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Metadata.Relational
{
    /// <summary>
    /// Transient like the metadata facade; the data context below is built per instance, while each
    /// data-access call takes a provider from the factory.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class RelationalFacade : IRelationalFacade
    {
        const string NameSpace = "prirenorObjects.";
        const string BABIZAGITABLES = "BABIZAGITABLES";

        IDataProviderFactory _dataProviderFactory;

        CConfiguration _configuration;
        PrireNor.DataServices.CustomDataContext _dataContext = null;

        public RelationalFacade(IDataProviderFactory dataProviderFactory, CConfiguration configuration)
        {            
            _dataProviderFactory = dataProviderFactory;
            _configuration = configuration;
            _dataContext = new CustomDataContext(_configuration);
        }

        /// <summary>
        /// Parses the stored system version with System.Version, so a value that is not a dotted
        /// version string throws here.
        /// </summary>
        public bool ValidateIfCurrentProjectIsOldProject()
        {
            var prirenorInfo = _dataContext.Projects.GetPrireNorInfo(PrireNorInfoKey.SystemVersion);
            var version = new Version(prirenorInfo.Value);
            // Each part is compared on its own, not as an ordered tuple. For example, 10.5.0
            // counts as old, and so does 9.3.0, but 9.6.0 does not, because 6 is greater than 5.
            var isOldProject = (version.Major <= 10 && version.Minor <= 5 && version.Build < 1);
            return isOldProject;
        }

        /// <summary>
        /// Fills the #RESOURCE# placeholder in the catalog delete statement, then runs it through a
        /// provider from the factory.
        /// </summary>
        public void DeleteAllResources()
        {
            try
            {
                var dataProvider = _dataProviderFactory.GetDataProvider();
                var delete = RelationalResources.DeleteResourceCatalog;
                delete = delete.Replace("#RESOURCE#", 69.ToString());
                dataProvider.RunQuery(delete);
            }
            catch (Exception)
            {
                // Any failure is replaced by a bare Exception, so callers get neither the message
                // nor the type of the original error.
                throw new Exception();
            }
        }

        /// <summary>
        /// Returns an empty string when the query yields no data set or no tables. It returns "en"
        /// when the stored parameter value is empty.
        /// </summary>
        public string GetDefaultLanguage()
        {
            var language = string.Empty;
            var dataProvider = _dataProviderFactory.GetDataProvider();
            var sqlGetDefaultLanguage = RelationalResources.GetDefaultLanguage;
            var dataSetParams = dataProvider.RunQuery(sqlGetDefaultLanguage, "BABUSINESSPARAMVALUE");
            if (dataSetParams != null && dataSetParams.Tables.Count > 0)
            {
                // Reads only the first row, so a table that exists but has no rows throws here
                // instead of falling back.
                language = !string.IsNullOrEmpty(dataSetParams.Tables[0].Rows[0]["BusinessParamValue"].ToString()) ? dataSetParams.Tables[0].Rows[0]["BusinessParamValue"].ToString() : "en";
            }

            return language;
        }

        public bool ExistFormByGuid(Guid guid)
        {
            var formByGuid = _dataContext.Forms.GetFormByGuid(guid);
            if (formByGuid == null)
            {
                return false;
            }
            return true;
        }

        public void SaveLanguageState(string languageCode, bool state)
        {
            _dataContext.Globalization.SetLanguageState(languageCode, state);
        }

        public List<Language> GetAllLanguages()
        {
            List<LocalizationLanguage> allLanguages = _dataContext.Globalization.GetAllLanguages();
            return allLanguages.Select(language => new Language
            {
                Country = language.Country,
                DisplayName = language.CultureDisplayName,
                Code = language.CultureName,
                Id = language.Guid,
                Name = language.Language,
                Active = language.State
            }).ToList();
        }

        #region IMetadataMultilanguageFacade

        /// <summary>
        /// The query's CASE assigns a number to each table name; those numbers come back with the
        /// rows, and the rows are grouped below into one object per table.
        /// </summary>
        public List<PrirenorObject> GetAllCategoriesPrirenorObjects()
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            string query = RelationalResources.GetAllCategoriesPrirenorObjects;
            var result = dataProvider.RunQuery(query, BABIZAGITABLES);
            return BuildPrirenorCategoriesObjects(result.Tables[0]);;
        }

        public PrirenorObject GetPrirenorObjectByPrirenorTableName(string prirenorTableName)
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            // Single quotes are doubled before the name is placed into the format string, so a
            // name such as O'Brien becomes O''Brien inside the literal.
            string query = string.Format(RelationalResources.GetPrirenorObjectByPrirenorTableName, EscapeSqlLiteral(prirenorTableName));
            var result = dataProvider.RunQuery(query, BABIZAGITABLES);
            // Matches with Contains, not equality, so the first table whose name holds the given
            // text is returned; null is returned when nothing matches.
            var prirenorObject = BuildPrirenorCategoriesObjects(result.Tables[0]).Find(x => x.TableName.Contains(prirenorTableName));
            return prirenorObject;
        }

        /// <summary>
        /// Builds a map from each row's first column, read as an int, to that row's values for the
        /// requested attribute columns.
        /// </summary>
        public PrirenorObjectMetadataLocalization GetPrirenorObjectMetadataLocalization(string prirenorTableName, List<string> attributes)
        {
            var metadataLocalizationByEntityDataRow = _dataContext.Globalization.GetPrirenorObjectMetadataLocalization(prirenorTableName, attributes).Select();
            var fieldsValuesForEntity = new PrirenorObjectMetadataLocalization
            {
                PrirenorTableName = prirenorTableName,
                FieldsValues = new Dictionary<int, Dictionary<string, string>>()
            };

            foreach (var metadataLocalization in metadataLocalizationByEntityDataRow)
            {
                var field = attributes.ToDictionary(attribute => attribute, attribute => Convert.ToString(metadataLocalization[attribute]));
                // Dictionary.Add throws on a repeated key, so two rows with the same first-column
                // value fail the whole call.
                fieldsValuesForEntity.FieldsValues.Add(Convert.ToInt32(metadataLocalization[0]), field);
            }
            return fieldsValuesForEntity;
        }
        #endregion

        /// <summary>
        /// Begin, Commit and Rollback each ask the factory for a provider and then act on it.
        /// </summary>
        public void BeginTransaction()
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            dataProvider.BeginTransaction();
        }

        public void Commit()
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            dataProvider.Commit();
        }

        public void Rollback()
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            dataProvider.Rollback();
        }

        #region Helpers


        /// <summary>
        /// Lowercases only the first letter, drops spaces, then adds the prefix. For example,
        /// "Render Group" becomes "prirenorObjects.renderGroup".
        /// </summary>
        public string BuildCategoryName(string displayNameTable)
        {
            return NameSpace + CamelCase(displayNameTable).Replace(" ", string.Empty);
        }

        private List<PrirenorObject> BuildPrirenorCategoriesObjects(DataTable data)
        {
            var prirenorTables = new List<PrirenorObject>();

            // The query returns one row per localizable field, so rows are grouped on the table's
            // identifying columns to give one object per table.
            prirenorTables = data.AsEnumerable().GroupBy(rowBabizagitables =>
                   new { _idPrirenorTable = int.Parse(rowBabizagitables["idPrireNorTables"].ToString()), _tableName = rowBabizagitables["TableName"].ToString(), _displayNameTable = rowBabizagitables["displayNameTable"].ToString(), _guidColumnName = rowBabizagitables["guidColumnName"].ToString(), _pkColumnName = rowBabizagitables["pkColumnName"].ToString() }).Select(grp =>
                       new PrirenorObject
                       {
                           IdPrirenorTable = grp.Key._idPrirenorTable,
                           TableName = grp.Key._tableName,
                           DisplayNameTable = grp.Key._displayNameTable,
                           DisplayNameLocalized = GetDisplayNameLocalized(grp.Key._displayNameTable),
                           Category = BuildCategoryName(grp.Key._displayNameTable),
                           GuidColumnName = grp.Key._guidColumnName,
                           PkColumnName = grp.Key._pkColumnName,
                           LocalizableFields = GetLocalizableFields(data, grp.Key._idPrirenorTable),
                       }).ToList();
            return prirenorTables;
        }

        private List<LocalizableField> GetLocalizableFields(DataTable data, int idPrirenorTable)
        {
            // Every id column is parsed from text with int.Parse, so a null or non-numeric cell
            // throws.
            return data.AsEnumerable().Where(row => int.Parse(row["idPrireNorTables"].ToString()) == idPrirenorTable).Select(row => new LocalizableField
            {
                FieldName = row["fieldName"].ToString(),
                NameMetadata = row["nameMetadata"].ToString(),
                idLgMetadata = int.Parse(row["idLgMetadata"].ToString())
            }).ToList();
        }
        
        /// <summary>
        /// Keys are the English display names coming from the query; any name not listed here gets
        /// an empty localized name rather than an error.
        /// </summary>
        private string GetDisplayNameLocalized(string displayNameTable)
        {
            switch (displayNameTable)
            {
                case "Application":
                    return Messages.APPLICATION;
                case "Area":
                    return Messages.AREA;
                case "Attribute":
                    return Messages.ATTRIB;
                case "Scope Attributes":
                    return Messages.BASCOPEITEMDEF;
                case "User Group":
                    return Messages.BAUSERGROUP;
                case "Category":
                    return Messages.CATEGORY;
                case "Customized Columns":
                    return Messages.CUSTOMIZEDRESULTCOLUMN;
                case "Entity":
                    return Messages.ENTITY;
                case "Relation":
                    return Messages.FACT;
                case "Functional Area":
                    return Messages.FUNCTIONALAREA;
                case "Location":
                    return Messages.LOCATION;
                case "Position":
                    return Messages.ORGPOSITION;
                case "Phase":
                    return Messages.PHASE;
                case "Query Form":
                    return Messages.QUERYFORM;
                case "Render":
                    return Messages.RENDER;
                case "Render Group":
                    return Messages.RENDERGROUP;
                case "Render Tab":
                    return Messages.RENDERTAB;
                case "Render Validation":
                    return Messages.RENDERVALIDATION;
                case "Role":
                    return Messages.ROLE;
                case "Skill":
                    return Messages.SKILL;
                case "Task":
                    return Messages.TASK;
                case "Transition":
                    return Messages.TRANSITION;
                case "User Property":
                    return Messages.USERPROPERTY;
                case "Process":
                    return Messages.WFCLASS;
                default:
                    return string.Empty;
            }
        }

        private string CamelCase(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            var result = new System.Text.StringBuilder(value);
            // Uses culture-sensitive char.ToLower on the first character only; the rest of the
            // string is left as it was.
            result[0] = char.ToLower(value[0]);
            return result.ToString();
        }

        private static string EscapeSqlLiteral(string value)
        {
            // A null value stays null; with string.Format, null becomes an empty argument.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
