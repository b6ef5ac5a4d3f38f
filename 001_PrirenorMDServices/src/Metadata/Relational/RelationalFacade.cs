/*
 * Reads and updates project metadata for localization and for guid-to-id conversion along two data
 * paths. One path is a CustomDataContext built in the constructor, used for project info, forms,
 * languages and metadata localization. The other is a provider from the injected
 * IDataProviderFactory, used to run SQL directly. Most direct SQL flows through RunScalar and
 * RunTable, which load named parameters onto the provider, run the statement and clear the
 * parameters in a finally block, so values from one query never carry into the next. Catalog
 * objects are built by grouping the rows of the BABIZAGITABLES query per table, and guid lookups
 * go through ToGuid, which turns a missing or NULL value into null.
 */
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
    /// A transient scope means each resolution gets its own instance and its own CustomDataContext.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class RelationalFacade : IRelationalFacade
    {
        /// <summary>
        /// Prefix that BuildCategoryName places before each category name.
        /// </summary>
        const string NameSpace = "prirenorObjects.";
        /// <summary>
        /// Passed to RunQuery as the result table name for the catalog queries and for every
        /// RunTable call.
        /// </summary>
        const string BABIZAGITABLES = "BABIZAGITABLES";

        IDataProviderFactory _dataProviderFactory;

        CConfiguration _configuration;
        /// <summary>
        /// Created in the constructor from the configuration; it serves the methods that use typed
        /// data-context members instead of raw SQL.
        /// </summary>
        PrireNor.DataServices.CustomDataContext _dataContext = null;

        public RelationalFacade(IDataProviderFactory dataProviderFactory, CConfiguration configuration)
        {            
            _dataProviderFactory = dataProviderFactory;
            _configuration = configuration;
            _dataContext = new CustomDataContext(_configuration);
        }

        public bool ValidateIfCurrentProjectIsOldProject()
        {
            var prirenorInfo = _dataContext.Projects.GetPrireNorInfo(PrireNorInfoKey.Version);
            // The stored text is parsed by Version, and a single-component or non-numeric value
            // makes that constructor throw. A two-part value such as 10.5 has no build number,
            // which Version treats as lower than 1, so it also counts as old.
            var version = new Version(prirenorInfo.Value);
            // Versions are compared as an ordered tuple. For example, 10.5.0 counts as old, and so
            // do 9.3.0 and 9.6.0, but 10.5.1 does not.
            var isOldProject = version < new Version(10, 5, 1);
            return isOldProject;
        }

        public void DeleteAllResources()
        {
            try
            {
                var dataProvider = _dataProviderFactory.GetDataProvider();
                // The delete statement comes from resources and carries a #RESOURCE# placeholder,
                // which is filled with the literal 69 before the statement runs.
                var delete = RelationalResources.DeleteResourceCatalog;
                delete = delete.Replace("#RESOURCE#", 69.ToString());
                dataProvider.RunQuery(delete);
            }
            catch (Exception)
            {
                // Any failure, whether in getting the provider or in running the statement,
                // reaches the caller as a new plain Exception that carries no inner exception.
                throw new Exception();
            }
        }

        public string GetDefaultLanguage()
        {
            var language = string.Empty;
            var dataProvider = _dataProviderFactory.GetDataProvider();
            var sqlGetDefaultLanguage = RelationalResources.GetDefaultLanguage;
            var dataSetParams = dataProvider.RunQuery(sqlGetDefaultLanguage, "BABUSINESSPARAMVALUE");
            // Returns the empty string when there is no data set or no table. Otherwise it returns
            // the stored value, or "en" when that value is empty or NULL, because DBNull prints as
            // an empty string. For example, a stored "es" gives "es".
            if (dataSetParams != null && dataSetParams.Tables.Count > 0)
            {
                language = !string.IsNullOrEmpty(dataSetParams.Tables[0].Rows[0]["BusinessParamValue"].ToString()) ? dataSetParams.Tables[0].Rows[0]["BusinessParamValue"].ToString() : "en";
            }

            return language;
        }

        public bool ExistFormByGuid(Guid guid)
        {
            // True exactly when the data context returns a form for the guid.
            var formByGuid = _dataContext.Forms.GetFormByGuid(guid);
            if (formByGuid == null)
            {
                return false;
            }
            return true;
        }

        public Guid SaveLanguageState(string languageCode, bool state)
        {
            _dataContext.Globalization.SetLanguageState(languageCode, state);
            // After the state is stored, all languages are reloaded, and the first one whose
            // CultureName equals the code (an ordinal, case-sensitive match) supplies the guid. If
            // none matches, First throws InvalidOperationException, even though the state has
            // already been written.
            return _dataContext.Globalization.GetAllLanguages().First(language => language.CultureName == languageCode).Guid;
        }

        public List<Language> GetAllLanguages()
        {
            List<LocalizationLanguage> allLanguages = _dataContext.Globalization.GetAllLanguages();
            // Names change on the way: CultureDisplayName becomes DisplayName, CultureName becomes
            // Code, Guid becomes Id, Language becomes Name and State becomes Active.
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

        public List<PrirenorObject> GetAllCategoriesPrirenorObjects()
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            string query = RelationalResources.GetAllCategoriesPrirenorObjects;
            // The statement comes from resources; BuildPrirenorCategoriesObjects reads its first
            // result table and needs the columns it looks up by name.
            var result = dataProvider.RunQuery(query, BABIZAGITABLES);
            return BuildPrirenorCategoriesObjects(result.Tables[0]);;
        }

        public PrirenorObject GetPrirenorObjectByPrirenorTableName(string prirenorTableName)
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            // Single quotes in the name are doubled before it is formatted into the statement
            // text, so a'b goes in as a''b.
            string query = string.Format(RelationalResources.GetPrirenorObjectByPrirenorTableName, EscapeSqlLiteral(prirenorTableName));
            var result = dataProvider.RunQuery(query, BABIZAGITABLES);
            // The rows are grouped into objects, and the first one whose TableName contains the
            // given text is returned. This is a case-sensitive substring test, and the result is
            // null when nothing contains the text.
            var prirenorObject = BuildPrirenorCategoriesObjects(result.Tables[0]).Find(x => x.TableName.Contains(prirenorTableName));
            return prirenorObject;
        }

        public PrirenorObjectMetadataLocalization GetPrirenorObjectMetadataLocalization(string prirenorTableName, List<string> attributes)
        {
            // Calling Select() with no filter returns every row of the table the data context
            // hands back.
            var metadataLocalizationByEntityDataRow = _dataContext.Globalization.GetPrirenorObjectMetadataLocalization(prirenorTableName, attributes).Select();
            var fieldsValuesForEntity = new PrirenorObjectMetadataLocalization
            {
                PrirenorTableName = prirenorTableName,
                FieldsValues = new Dictionary<int, Dictionary<string, string>>()
            };

            foreach (var metadataLocalization in metadataLocalizationByEntityDataRow)
            {
                // Each row becomes a map from every requested attribute to its cell as a string.
                // Convert.ToString turns NULL cells into empty strings, and a repeated attribute
                // name in the list makes ToDictionary throw.
                var field = attributes.ToDictionary(attribute => attribute, attribute => Convert.ToString(metadataLocalization[attribute]));
                // The key is the row's first column as an int, and two rows with the same key make
                // Add throw ArgumentException. For example, attributes [name, description] and a
                // row (7, "A", "B") give {7: {name: A, description: B}}.
                fieldsValuesForEntity.FieldsValues.Add(Convert.ToInt32(metadataLocalization[0]), field);
            }
            return fieldsValuesForEntity;
        }
        #endregion

        public void BeginTransaction()
        {
            // BeginTransaction, Commit and Rollback each ask the factory for a provider at call
            // time, so they act on whatever provider the factory returns at each call.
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

        #region Localizable resources

        /// <summary>
        /// Localized values stored for the metadata fields, one row per field value, with the table
        /// and field each belongs to.
        /// </summary>
        public DataTable GetAllDefaultResources()
        {
            return RunTable(LocalizedDataSelect, null);
        }

        /// <summary>
        /// As above, restricted to the table whose name matches the object type's name.
        /// </summary>
        public DataTable GetAllDefaultResources(Prirenor.Catalog.Objects catalogObjectType)
        {
            // The enum name is passed as a parameter and compared with tableName
            // case-insensitively, with UPPER applied on both sides.
            return RunTable(LocalizedDataSelect + " WHERE UPPER(t.tableName) = UPPER(@tableName)",
                new Dictionary<string, object> { { "@tableName", catalogObjectType.ToString() } });
        }

        public DataTable GetLocalizableObjectTypes()
        {
            // The inner join keeps only tables that have at least one LGMETADATA row, and DISTINCT
            // collapses a table with many fields into one row.
            return RunTable("SELECT DISTINCT t.idPrireNorTables, t.tableName, t.displayNameTable FROM BABIZAGITABLES t INNER JOIN LGMETADATA m ON m.idPrirenorTable = t.idPrireNorTables", null);
        }

        public DataTable GetFlowElementDefaultResourcesBySubType(LocalizableMetadataSubType subType)
        {
            // Unlike the overload that takes an object type, this one matches on displayNameTable
            // instead of tableName, again case-insensitively and with the enum name as a
            // parameter.
            return RunTable(LocalizedDataSelect + " WHERE UPPER(t.displayNameTable) = UPPER(@subType)",
                new Dictionary<string, object> { { "@subType", subType.ToString() } });
        }

        /// <summary>
        /// Finds the table of the object type, then the localized values of the given field for the
        /// row whose guid column holds the given guid. An unknown object type gives null.
        /// </summary>
        public DataTable GetLocalizableDataForObjectTypeGuidAndFieldName(Prirenor.Catalog.Objects objectType, Guid guid, string fieldName)
        {
            // Loads the full catalog on every call and matches TableName against the enum name,
            // ignoring case.
            var prirenorObject = GetAllCategoriesPrirenorObjects().Find(x => string.Equals(x.TableName, objectType.ToString(), StringComparison.OrdinalIgnoreCase));
            if (prirenorObject == null)
            {
                return null;
            }
            // Table and column names come from the catalog row and are formatted into the text,
            // while the values are parameters. The extra join ties each localized value's
            // surrogate key to the object's primary key, so the object's guid column can filter
            // the values.
            string query = LocalizedDataSelect + string.Format(" INNER JOIN {0} o ON o.{1} = d.idSurrogateKey WHERE t.idPrireNorTables = @idTable AND m.fieldName = @fieldName AND o.{2} = @guid",
                prirenorObject.TableName, prirenorObject.PkColumnName, prirenorObject.GuidColumnName);
            return RunTable(query, new Dictionary<string, object> { { "@idTable", prirenorObject.IdPrirenorTable }, { "@fieldName", fieldName }, { "@guid", guid } });
        }

        #endregion

        #region Convert

        public string GetAttribName(Guid attribGuid)
        {
            // Convert.ToString gives an empty string when the scalar is null or DBNull.
            return Convert.ToString(RunScalar("SELECT attribName FROM ATTRIB WHERE guidAttrib = @guidAttrib", new Dictionary<string, object> { { "@guidAttrib", attribGuid } }));
        }

        public Guid? GetGuidAttribByIdAndEntityId(int entity, int attrib)
        {
            // This and the other nullable guid lookups below return null through ToGuid when no
            // value or a NULL value comes back.
            return ToGuid(RunScalar("SELECT guidAttrib FROM ATTRIB WHERE idEnt = @idEnt AND idAttrib = @idAttrib",
                new Dictionary<string, object> { { "@idEnt", entity }, { "@idAttrib", attrib } }));
        }

        public Guid? GetGuidAttribByIdAndEntityName(string entity, int attrib)
        {
            return ToGuid(RunScalar("SELECT a.guidAttrib FROM ATTRIB a INNER JOIN ENTITY e ON e.idEnt = a.idEnt WHERE e.entName = @entName AND a.idAttrib = @idAttrib",
                new Dictionary<string, object> { { "@entName", entity }, { "@idAttrib", attrib } }));
        }

        public Guid? GetGuidAttribByNameAndEntityName(string entity, string attrib)
        {
            return ToGuid(RunScalar("SELECT a.guidAttrib FROM ATTRIB a INNER JOIN ENTITY e ON e.idEnt = a.idEnt WHERE e.entName = @entName AND a.attribName = @attribName",
                new Dictionary<string, object> { { "@entName", entity }, { "@attribName", attrib } }));
        }

        public Guid? GetGuidAttribByNameAndEntityId(int entity, string attrib)
        {
            return ToGuid(RunScalar("SELECT guidAttrib FROM ATTRIB WHERE idEnt = @idEnt AND attribName = @attribName",
                new Dictionary<string, object> { { "@idEnt", entity }, { "@attribName", attrib } }));
        }

        /// <summary>
        /// attribLeft is a relation attribute of the entity; attribRight is an attribute of the
        /// entity it relates to, whose guid is returned.
        /// </summary>
        public Guid? GetGuidAttribRelatedByEntityId(int entity, string attribLeft, string attribRight)
        {
            // ATTRIB is joined to itself: l is found by entity and name, and r is searched for in
            // the entity that l.idEntRelated points to.
            return ToGuid(RunScalar("SELECT r.guidAttrib FROM ATTRIB l INNER JOIN ATTRIB r ON r.idEnt = l.idEntRelated WHERE l.idEnt = @idEnt AND l.attribName = @attribLeft AND r.attribName = @attribRight",
                new Dictionary<string, object> { { "@idEnt", entity }, { "@attribLeft", attribLeft }, { "@attribRight", attribRight } }));
        }

        public Guid? GetGuidAttribRelatedByEntityName(string entity, string attribLeft, string attribRight)
        {
            // Uses the same self-join as the id-based version, except that the entity is first
            // found by entName.
            return ToGuid(RunScalar("SELECT r.guidAttrib FROM ENTITY e INNER JOIN ATTRIB l ON l.idEnt = e.idEnt INNER JOIN ATTRIB r ON r.idEnt = l.idEntRelated WHERE e.entName = @entName AND l.attribName = @attribLeft AND r.attribName = @attribRight",
                new Dictionary<string, object> { { "@entName", entity }, { "@attribLeft", attribLeft }, { "@attribRight", attribRight } }));
        }

        public Guid? GetScopeDefinitionGuidByParentProcessGuid(Guid guidParentProces)
        {
            // The workflow's idScopeDef leads to its scope definition; a workflow without one
            // yields null.
            return ToGuid(RunScalar("SELECT s.guidScopeDef FROM BASCOPEDEF s INNER JOIN WORKFLOW w ON w.idScopeDef = s.idScopeDef WHERE w.guidWorkflow = @guid",
                new Dictionary<string, object> { { "@guid", guidParentProces } }));
        }

        public Guid? GetScopeDefinitionGuidByParentTaskGuid(Guid guidParentActivity)
        {
            return ToGuid(RunScalar("SELECT s.guidScopeDef FROM BASCOPEDEF s INNER JOIN TASK t ON t.idScopeDef = s.idScopeDef WHERE t.guidTask = @guid",
                new Dictionary<string, object> { { "@guid", guidParentActivity } }));
        }

        public Guid? GetScopeDefinitionGuidByParentTaskId(int parentTaskId)
        {
            return ToGuid(RunScalar("SELECT s.guidScopeDef FROM BASCOPEDEF s INNER JOIN TASK t ON t.idScopeDef = s.idScopeDef WHERE t.idTask = @idTask",
                new Dictionary<string, object> { { "@idTask", parentTaskId } }));
        }

        public Guid? GetWorkflowGuidFromTaskGuid(Guid taskGuid)
        {
            return ToGuid(RunScalar("SELECT w.guidWorkflow FROM TASK t INNER JOIN WORKFLOW w ON w.idWorkflow = t.idWorkflow WHERE t.guidTask = @guidTask",
                new Dictionary<string, object> { { "@guidTask", taskGuid } }));
        }

        public List<Guid> GetTaskScopeDefinitionGuidsByAssociatedRuleGuid(Guid ruleGuid)
        {
            // NULL scope guids are dropped and Distinct removes repeats, so a rule attached to
            // several events of the same task yields that task's scope guid only once.
            var table = RunTable(TaskScopeByRuleSelect + " WHERE r.guidRule = @guidRule", new Dictionary<string, object> { { "@guidRule", ruleGuid } });
            return table.AsEnumerable().Select(row => ToGuid(row["guidScopeDef"])).Where(g => g.HasValue).Select(g => g.Value).Distinct().ToList();
        }

        public Dictionary<Guid, List<Guid>> GetTaskScopeDefinitionGuidsByAssociatedRuleGuidInBatch()
        {
            var table = RunTable(TaskScopeByRuleSelect, null);
            // Works over every rule-to-scope row, skipping rows with a NULL guid on either side
            // and then grouping by rule. For example, rows (R1,S1), (R1,S1), (R1,S2), (R2,S3) give
            // R1 → [S1, S2] and R2 → [S3]. A rule with no usable row gets no key.
            return table.AsEnumerable()
                .Where(row => ToGuid(row["guidRule"]).HasValue && ToGuid(row["guidScopeDef"]).HasValue)
                .GroupBy(row => ToGuid(row["guidRule"]).Value)
                .ToDictionary(grp => grp.Key, grp => grp.Select(row => ToGuid(row["guidScopeDef"]).Value).Distinct().ToList());
        }

        /// <summary>
        /// Table and column names come from the caller and are placed in the statement as given;
        /// the key is a parameter. Guid.Empty when no row matches.
        /// </summary>
        public Guid GetGuidById(string table, string intColumn, string guidColumn, int key)
        {
            // For example, ("TASK", "idTask", "guidTask", 5) runs SELECT guidTask FROM TASK WHERE
            // idTask = @key with @key bound to 5.
            var query = string.Format("SELECT {0} FROM {1} WHERE {2} = @key", guidColumn, table, intColumn);
            return ToGuid(RunScalar(query, new Dictionary<string, object> { { "@key", key } })) ?? Guid.Empty;
        }

        /// <summary>
        /// 0 when no row matches.
        /// </summary>
        public int GetIdByGuid(string table, string intColumn, string guidColumn, Guid guid)
        {
            var query = string.Format("SELECT {0} FROM {1} WHERE {2} = @guid", intColumn, table, guidColumn);
            // Convert.ToInt32 turns a null scalar into 0 but throws InvalidCastException on a
            // DBNull value.
            return Convert.ToInt32(RunScalar(query, new Dictionary<string, object> { { "@guid", guid } }));
        }

        public Guid? FindParentAppEntityGuid(Guid entityGuid)
        {
            // ENTITY is joined to itself through idParentEnt, so an entity without a parent gives
            // null.
            return ToGuid(RunScalar("SELECT p.guidEnt FROM ENTITY e INNER JOIN ENTITY p ON p.idEnt = e.idParentEnt WHERE e.guidEnt = @guidEnt",
                new Dictionary<string, object> { { "@guidEnt", entityGuid } }));
        }

        public DataTable FindGuidWorkflowWFClassApplication()
        {
            // Chains each workflow through its class and category to an application; the inner
            // joins leave out any workflow that is missing a link.
            return RunTable("SELECT w.guidWorkflow AS GuidWorkflow, a.guidApplication AS GuidApplication FROM WORKFLOW w INNER JOIN WFCLASS wf ON wf.idWfClass = w.idWfClass INNER JOIN CATEGORY c ON c.idCategory = wf.idCategory INNER JOIN APPLICATION a ON a.idApplication = c.idApplication", null);
        }

        /// <summary>
        /// Looks the guid up as an attribute first, then as an entity; null when it is neither.
        /// </summary>
        public Tuple<int, string> GetObjName(Guid reference)
        {
            // The same dictionary serves both queries. RunTable clears the provider's parameters
            // before adding these, so the second query is bound to @guid again. A guid that is
            // found as an attribute is never checked against entities.
            var parameters = new Dictionary<string, object> { { "@guid", reference } };
            var table = RunTable("SELECT idAttrib AS id, attribName AS name FROM ATTRIB WHERE guidAttrib = @guid", parameters);
            if (table.Rows.Count == 0)
            {
                table = RunTable("SELECT idEnt AS id, entName AS name FROM ENTITY WHERE guidEnt = @guid", parameters);
            }
            return table.Rows.Count == 0 ? null : new Tuple<int, string>(Convert.ToInt32(table.Rows[0]["id"]), Convert.ToString(table.Rows[0]["name"]));
        }

        public Guid? GetGuidTaskFromGuidWorkflowAndTaskName(Guid workflow, string taskName)
        {
            // The join through idWorkflow limits the name search to tasks of the given workflow.
            return ToGuid(RunScalar("SELECT t.guidTask FROM TASK t INNER JOIN WORKFLOW w ON w.idWorkflow = t.idWorkflow WHERE w.guidWorkflow = @guidWorkflow AND t.tskName = @tskName",
                new Dictionary<string, object> { { "@guidWorkflow", workflow }, { "@tskName", taskName } }));
        }

        public Guid? GetGuidTaskFromIdTask(long idTask)
        {
            return ToGuid(RunScalar("SELECT guidTask FROM TASK WHERE idTask = @idTask", new Dictionary<string, object> { { "@idTask", idTask } }));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Shared base for the resource queries: each localized value row joined to its field
        /// metadata and its catalog table. Callers append either a WHERE clause or an extra JOIN
        /// followed by WHERE, so the text ends right after its last join.
        /// </summary>
        const string LocalizedDataSelect = "SELECT t.tableName, t.displayNameTable, m.idLgMetadata, m.fieldName, d.idLgMDData, d.idSurrogateKey, d.resValue FROM LGMDDATA d INNER JOIN LGMETADATA m ON m.idLgMetadata = d.idLgMetadata INNER JOIN BABIZAGITABLES t ON t.idPrireNorTables = m.idPrirenorTable";
        /// <summary>
        /// Links each rule, through TASKEVENT and TASK, to the scope definition of every task whose
        /// events use that rule.
        /// </summary>
        const string TaskScopeByRuleSelect = "SELECT r.guidRule, s.guidScopeDef FROM TASKEVENT te INNER JOIN BIZRULE r ON r.idRule = te.idRule INNER JOIN TASK t ON t.idTask = te.idTask INNER JOIN BASCOPEDEF s ON s.idScopeDef = t.idScopeDef";

        private object RunScalar(string query, Dictionary<string, object> parameters)
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            // Parameters are bound just before the query and cleared in finally, even when the
            // query throws, so the provider keeps nothing for its next use.
            AddParameters(dataProvider, parameters);
            try
            {
                return dataProvider.RunQueryScalar(query);
            }
            finally
            {
                dataProvider.ClearParameters();
            }
        }

        private DataTable RunTable(string query, Dictionary<string, object> parameters)
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            AddParameters(dataProvider, parameters);
            try
            {
                // Every table query runs under the BABIZAGITABLES result name, and only its first
                // result table is returned.
                return dataProvider.RunQuery(query, BABIZAGITABLES).Tables[0];
            }
            finally
            {
                dataProvider.ClearParameters();
            }
        }

        private static void AddParameters(Prirenor.DA.IDataProvider dataProvider, Dictionary<string, object> parameters)
        {
            // Clearing first means only this call's values are bound; a null dictionary binds
            // none, which suits queries without parameters.
            dataProvider.ClearParameters();
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    dataProvider.AddParameter(parameter.Key, parameter.Value);
                }
            }
        }

        private static Guid? ToGuid(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            // A Guid is unboxed as is; any other value is parsed from its string form, so text
            // that is not a guid throws FormatException.
            return value is Guid ? (Guid)value : new Guid(value.ToString());
        }


        /// <summary>
        /// Lowercases only the first letter, drops spaces, then adds the prefix. For example,
        /// "Render Group" becomes "prirenorObjects.renderGroup".
        /// </summary>
        public string BuildCategoryName(string displayNameTable)
        {
            // A null or empty display name gives just the prefix, because CamelCase returns an
            // empty string for it.
            return NameSpace + CamelCase(displayNameTable).Replace(" ", string.Empty);
        }

        private List<PrirenorObject> BuildPrirenorCategoriesObjects(DataTable data)
        {
            var prirenorTables = new List<PrirenorObject>();

            // The query yields one row per localizable field with the table columns repeated, and
            // grouping on those five columns collapses the rows into one object per table.
            // int.Parse throws if idPrireNorTables is NULL or not numeric.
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

        /// <summary>
        /// Rescans the whole result for each table and keeps the rows with the same id. For
        /// example, two rows for table 5 with fields name and description give that object two
        /// LocalizableFields.
        /// </summary>
        private List<LocalizableField> GetLocalizableFields(DataTable data, int idPrirenorTable)
        {
            return data.AsEnumerable().Where(row => int.Parse(row["idPrireNorTables"].ToString()) == idPrirenorTable).Select(row => new LocalizableField
            {
                FieldName = row["fieldName"].ToString(),
                NameMetadata = row["nameMetadata"].ToString(),
                idLgMetadata = int.Parse(row["idLgMetadata"].ToString())
            }).ToList();
        }
        
        private string GetDisplayNameLocalized(string displayNameTable)
        {
            // The display name must match exactly, with case; any name not listed gives an empty
            // string instead of a message.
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
            // Only the first character is lowered, and the rest, spaces included, is left for the
            // caller.
            result[0] = char.ToLower(value[0]);
            return result.ToString();
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles every single quote so the text stays inside one SQL string literal; null
            // stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion
    }
}
