/*
 * Manages user-defined analysis dimensions stored in GRUSERDIMENSION and supplies the
 * workflow-class, application and entity-tree lookups that dimension editing relies on. Create and
 * update first check name characters with two regexes, then run a per-user name uniqueness query,
 * then write the row and reload it through GetAdministrableDimension so the caller gets the stored
 * values. Workflow-class queries share one SQL template. Its {WHERE_CLAUSE} is built by
 * GetProcessTypeClause and its parameters come from AddProcessParameters, so both must be called
 * with the same process type. Entity-path browsing starts from a workflow class's process entity
 * and expands one level per call through entity metadata.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading;
using Prirenor.BusinessEntities;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection.Attributes;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.Reports.Services;
using PrireNor.EntityManager;
using Prirenor.Interfaces.Entities;
using PrireNor.UI;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using Prirenor.Metadata.Analytics;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    /// Helper for user dimensions
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Default)]
    internal class DimensionMetadataHelper : IDimensionMetadataHelper
    {
        /// <summary>
        /// Source of the fixed catalog dimensions that GetAllBusinessDimensions puts ahead of the
        /// user's own dimensions.
        /// </summary>
        private readonly ICatalogServiceFacade _catalogServiceFacade;
        /// <summary>
        /// Every query method asks this service for a data provider and adds its own parameters to
        /// it before running its SQL.
        /// </summary>
        private readonly IConfigurationService _configurationService;
        /// <summary>
        /// Supplies the localized duplicate-name message, looked up by the current thread's UI
        /// culture name.
        /// </summary>
        private readonly IResourceCatalog _resourceCatalog;
        
        //ERROR MESSAGES
        private static readonly string ERROR_MESSAGE_VALIDATION_DIMENSION_NAME = "The Name contains invalid characters";
        private static readonly string ERROR_MESSAGE_VALIDATION_DIMENSION_DISPLAY_NAME = "The Display Name contains invalid characters";

        // VALIDATION REGEX STRINGS
        private static readonly string VALID_CHARS_DISPLAY_NAME = "^[a-zA-Z0-9_ ]*$";
        /// <summary>
        /// The anchored pattern with * accepts an empty string and otherwise only ASCII letters,
        /// digits and underscores. For example "Sales_Region" passes while "Sales Region" fails
        /// here; it passes the display-name pattern, which also allows spaces.
        /// </summary>
        private static readonly string VALID_CHARS_NAME = "^[a-zA-Z0-9_]*$";

        // VALIDATION REGEX
        private static readonly Regex RGX_CHARS_NAME = new(VALID_CHARS_NAME, RegexOptions.IgnoreCase);
        private static readonly Regex RGX_CHARS_DISPLAY_NAME = new(VALID_CHARS_DISPLAY_NAME, RegexOptions.IgnoreCase);

        #region Constructos

        /// <summary>
        /// Only stores the injected services; no query runs until a public method is called.
        /// </summary>
        public DimensionMetadataHelper(IConfigurationService configurationService, ICatalogServiceFacade catalogServiceFacade, IResourceCatalog resourceCatalog)
        {
            _configurationService = configurationService;
            _catalogServiceFacade = catalogServiceFacade;
            _resourceCatalog = resourceCatalog;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a DimensionModel in every case: on bad characters or a duplicate name it carries
        /// only ErrorMessage with Id left at -1 by the DimensionModel constructor, otherwise it is
        /// the stored row read back.
        /// </summary>
        public DimensionModel CreateAdministrableDimension(string name, string displayName, string description, int idWfClass, string srcEntityPath, int idUser)
        {
            // Character validation runs before the uniqueness query, so a malformed name never
            // reaches the database.
            var validationFailed = ValidateName(name, displayName);
            if (validationFailed is not null)
            {
                return validationFailed;
            }

            // Uniqueness is per user: the same name already saved under a different idUser is
            // accepted.
            if (DimensionNameExists(name, idUser))
            {
                return new DimensionModel 
                {
                    ErrorMessage = _resourceCatalog.GetResource(Thread.CurrentThread.CurrentUICulture.Name, "GRAdminDim_ExistsDimensionName")
                };
            }

            const string sqlQuery = @" INSERT INTO GRUSERDIMENSION
                    (dimName, dimDisplayname, dimDescription, idWfClass, srcEntityPath, idUser)
                    VALUES (@dimName, @dimDisplayname, @dimDescription, @idWfClass, @srcEntityPath, @idUser) ";

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@dimName", EDataType.VarChar, 100, name);
            dataProvider.AddParameter("@dimDisplayname", EDataType.VarChar, 100, displayName);
            dataProvider.AddParameter("@dimDescription", EDataType.VarChar, 200, description);
            dataProvider.AddParameter("@idWfClass", EDataType.Int, 4, idWfClass);
            dataProvider.AddParameter("@srcEntityPath", EDataType.VarChar, 1024, srcEntityPath);
            dataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);

            // RunInsertIdentity yields the generated idUserDimension of the new GrUserDimension
            // row, which is then read back so the returned model reflects what was stored,
            // including a null idWfClass shown as -1.
            var response = dataProvider.RunInsertIdentity(sqlQuery, new AppTableIdentity("GrUserDimension", "idUserDimension"));
            return GetAdministrableDimension(response);
        }


        /// <summary>
        /// Lists workflow classes that have at least one active workflow, filtered by access type
        /// and ordered by display name, one WfClassModel per row.
        /// </summary>
        public WfClassModel[] GetActiveWfClasses(EProcessType processType)
        {
            var sqlQuery = @"
                SELECT wf.idwfclass, wf.wfclsname, wf.wfclsdisplayname, app.idApplication, max (idEnt) idProcessEnt, wf.guidWFClass
                FROM wfclass wf
                INNER JOIN CATEGORY cat ON cat.idCategory = wf.idCategory
                INNER JOIN APPLICATION app ON app.idApplication = cat.idApplication
                LEFT OUTER JOIN BAWFCLASS_ENTITY wfent ON wfent.idWfClass = wf.idWfClass
                {WHERE_CLAUSE}
                GROUP BY wf.idwfclass, wf.wfclsname, wf.wfclsdisplayname, app.idApplication, wf.guidWFClass
                ORDER BY wf.wfclsdisplayname ";

            // Starting with 1=1 lets every further condition be appended with AND, however many
            // follow.
            var whereClause = " WHERE 1=1 ";
            // Keeps only classes that own a WORKFLOW row with wfactive = 1.
            whereClause += @" AND EXISTS (
                                  SELECT *
                                  FROM WORKFLOW
                                  WHERE idwfclass = wf.idwfclass
                                  AND wfactive = 1 ) ";
            whereClause = DimensionMetadataHelper.GetProcessTypeClause(processType, whereClause);

            // Only fixed SQL text is spliced into the template; all caller values travel as
            // parameters.
            sqlQuery = sqlQuery.Replace("{WHERE_CLAUSE}", whereClause);

            var dataProvider = _configurationService.GetDataProvider();
            try
            {
                // On Oracle the session sort is switched to BINARY_CI so ORDER BY on display name
                // ignores case. The finally block switches it back even when the query throws.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY_CI");
                }

                // Must follow the same processType branch GetProcessTypeClause took, or the SQL
                // would name parameters that were never added.
                DimensionMetadataHelper.AddProcessParameters(processType, dataProvider);
                var result = dataProvider.RunQuery(sqlQuery, "ProcessList");
                return DimensionMetadataHelper.BuildWfClassModel(result.Tables["ProcessList"]);
            }
            finally
            {
                // Resets to BINARY, not to whatever sort setting the session had before the call.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY");
                }
            }
        }

        /// <summary>
        /// Returns the fixed catalog dimensions first, followed by this user's administrable ones.
        /// The two lists are concatenated as they are.
        /// </summary>
        public List<DimensionModel> GetAllBusinessDimensions(int idUser)
        {
            var administrableDimensions = GetAdministrableDimensions(idUser);
            var businessFixedDimensions = GetBusinessFixedDimensions();

            businessFixedDimensions.AddRange(administrableDimensions);

            return businessFixedDimensions;
        }

        /// <summary>
        /// With a positive idWfClass, returns only the root node for the class's process entity and
        /// ignores parentNode; otherwise expands parentNode by one level. An unknown class, or one
        /// whose IdProcessEntity is -1, yields an empty list.
        /// </summary>
        public List<EntityPathNode> GetEntityPathChildNodes(int idWfClass, EntityPathNode parentNode)
        {
            var rootNodes = new List<EntityPathNode>();
            if (idWfClass > 0)
            {
                // Find WfClass process entity
                var workflow = GetWfClassInfo(idWfClass);
                if (workflow == null)
                {
                    return new List<EntityPathNode>();
                }

                var idProcessEntity = workflow.IdProcessEntity;
                if (idProcessEntity == -1)
                {
                    return new List<EntityPathNode>();
                }

                // Get the process entity
                var processMd = CEntityManagerMD.GetEntityMD(idProcessEntity);

                // Get the project entity
                var idApplication = workflow.IdApplication;
                var projEntityMd =  CEntityManagerMD.GetEntityMD(GetApplication(idApplication).Name);

                var processEntitySource = processMd.Source;
                var processEntityPath = string.Empty;

                // The root uses the entity source as NodePath and an empty display path, so
                // first-level children get display paths that start with the bare attribute name.
                var processEntityNode = new EntityPathNode(processMd.Id, "master_entity", processEntitySource, processEntityPath, processMd.DisplayName);

                rootNodes.Add(processEntityNode);
                
                
                return rootNodes;
            }

            // Boolean attributes are leaves and are never expanded. parentNode is dereferenced
            // here, so it must be non-null whenever idWfClass is zero or negative.
            if (parentNode.NodeType == "boolean_attribute")
            {
                return rootNodes;
            }

            return GetEntityPathChildNodes(parentNode);
        }

        /// <summary>
        /// Deletes by dimension id alone; the owning user is not part of the filter.
        /// </summary>
        public void RemoveAdministrableDimension(int idDimension)
        {
            const string query = @" Delete From GRUSERDIMENSION
                    Where idUserDimension = @idDimension ";

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@idDimension", EDataType.Int, 4, idDimension);

            dataProvider.RunQuery(query);
        }

        /// <summary>
        /// Unlike CreateAdministrableDimension, a duplicate name throws an Exception carrying the
        /// localized message instead of returning an error model. Invalid characters still return
        /// an error model.
        /// </summary>
        public DimensionModel UpdateDimension(int id, string name, string displayName, string description, int idWfClass, string entityPath, int idUser)
        {
            var validationFailed = ValidateName(name, displayName);
            if (validationFailed is not null)
            {
                return validationFailed;
            }

            // This overload skips the row being updated, so keeping the current name passes. For
            // example, updating dimension 7 named "Region" to "Region" counts 0 other rows.
            if (DimensionNameExists(id, name, idUser))
            {
                throw new Exception(_resourceCatalog.GetResource(Thread.CurrentThread.CurrentUICulture.Name, "GRAdminDim_ExistsDimensionName"));
            }

            const string query = @" UPDATE GRUSERDIMENSION
                                        SET    dimName = @dimName,
                                               dimDisplayName = @dimDisplayName,
                                               dimDescription = @dimDescription,
                                               idWfClass = @idWfClass,
                                               idUser = @idUser,
                                               srcEntityPath = @srcEntityPath
                                        WHERE idUserDimension =  @idUserDimension ";


            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@dimName", EDataType.VarChar, 100, name);
            dataProvider.AddParameter("@dimDisplayName", EDataType.VarChar, 100, displayName);
            dataProvider.AddParameter("@dimDescription", EDataType.VarChar, 200, description);
            dataProvider.AddParameter("@idWfClass", EDataType.Int, 4, idWfClass);
            dataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
            dataProvider.AddParameter("@srcEntityPath", EDataType.VarChar, 1024, entityPath);
            dataProvider.AddParameter("@idUserDimension", EDataType.Int, 4, id);
            dataProvider.RunQuery(query);
            // If id matches no row the UPDATE changes nothing, and the reload returns a model with
            // Id -1.
            return GetAdministrableDimension(id);
        }

        /// <summary>
        /// Returns null when no APPLICATION row matches; otherwise returns the single row as mapped
        /// by BuildApplicationModel.
        /// </summary>
        public ApplicationModel GetApplication(int idApplication)
        {
            const string sqlQuery = @" SELECT idApplication, appName, appDisplayName
                 FROM APPLICATION
                 WHERE idApplication = @idApplication";

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@idApplication", EDataType.Int, 4, idApplication);
            var result = dataProvider.RunQuery(sqlQuery, "AppList");

            var table = result.Tables["AppList"];

            if (table.Rows.Count == 0)
            {
                return null;
            }

            return BuildApplicationModel(table)[0];
        }

        #region Private methods

        /// <summary>
        /// Builds one model per row, keeping the table's row order.
        /// </summary>
        private static ApplicationModel [] BuildApplicationModel(DataTable data)
        {
            var result = new ApplicationModel[data.Rows.Count];

            for (var i = 0; i < data.Rows.Count; i++)
            {
                var row = data.Rows[i];
                result[i] = new ApplicationModel();
                result[i].Id = Convert.ToInt32(row["idApplication"]);
                result[i].Name = row["appName"].ToString();
                result[i].DisplayName = row["appDisplayName"].ToString();
            }

            return result;
        }

        private static List<DimensionModel> BuildDimensionModel(DataTable dataTable)
        {
            var model = new List<DimensionModel>();

            foreach (DataRow row in dataTable.Rows)
            {
                // ApplicationId is fixed at -1, and IsUserDefined and IsAdministrable are both
                // true, the same as GetAdministrableDimension's single-row mapping. DataRow column
                // lookup by name is case-insensitive, so "dimDisplayName" finds the selected
                // dimDisplayname column.
                var dimensionModel = new DimensionModel
                    {
                        Id = Convert.ToInt32(row["idUserDimension"]),
                        ApplicationId = -1,
                        WfClassId = UtilCommons.IsNull(row["idWfClass"]) ? - 1 : Convert.ToInt32(row["idWfClass"]),
                        Name = row["dimName"].ToString(),
                        DisplayName = row["dimDisplayName"].ToString(),
                        Description = row["dimDescription"].ToString(),
                        IsUserDefined = true,
                        SrcEntityPath = row["srcEntityPath"].ToString(),
                        IsAdministrable = true
                    };

                model.Add(dimensionModel);
            }

            return model;
        }

        /// <summary>
        /// Maps rows from the shared workflow-class template. GetActiveWfClasses and GetWfClassInfo
        /// both rely on this column set.
        /// </summary>
        private static WfClassModel[] BuildWfClassModel(DataTable table)
        {
            var result = new WfClassModel[table.Rows.Count];

            for (var i = 0; i < table.Rows.Count; i++)
            {
                var row = table.Rows[i];
                // idProcessEnt is a MAX over a LEFT OUTER JOIN, so it is null when the class has
                // no BAWFCLASS_ENTITY row. That null becomes -1, which GetEntityPathChildNodes
                // treats as no process entity.
                var idPE = UtilCommons.IsNull(row["idProcessEnt"]) ? -1 : Convert.ToInt32(row["idProcessEnt"]);
                result[i] = new WfClassModel();
                result[i].Id = Convert.ToInt32(row["idwfclass"]);
                result[i].Name = row["wfclsname"].ToString();
                result[i].DisplayName = row["wfclsdisplayname"].ToString();
                result[i].IdProcessEntity = idPE;
                result[i].IdApplication = Convert.ToInt32(row["idApplication"]);
                // new Guid(string) throws FormatException when the stored text is not a GUID.
                result[i].GuidWfClass = new Guid(row["guidWFClass"].ToString());
            }

            return result;
        }


        /// <summary>
        /// Check if dimension name exists
        /// </summary>
        /// <param name="dimName"></param>
        /// <returns></returns>
        private bool DimensionNameExists(string dimName, int idUser)
        {
            // Counts this user's dimensions with the same name; any count above zero means the
            // name is taken.
            const string query = @" SELECT COUNT(*)
                                    FROM GRUSERDIMENSION
                                    WHERE dimName = @dimName
                                    AND idUser = @idUser ";

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@dimName", EDataType.VarChar, 100, dimName);
            dataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
            var num = Convert.ToInt32(dataProvider.RunQueryScalar(query));

            return (num > 0);
        }

        /// <summary>
        /// Check if dimension name exists
        /// </summary>
        /// <param name="dimName"></param>
        /// <param name="idDimension"></param>
        /// <returns></returns>
        private bool DimensionNameExists(int idDimension, string dimName, int idUser)
        {
            // Same count as the create overload, except that the row idDimension itself is left
            // out.
            const string query = @" SELECT COUNT(*)
                                     FROM GRUSERDIMENSION
                                     WHERE dimName = @dimName
                                     AND idUserDimension <> @idDimension
                                     AND idUser = @idUser ";

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@dimName", EDataType.VarChar, 100, dimName);
            dataProvider.AddParameter("@idDimension", EDataType.Int, 4, idDimension);
            dataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
            var num = Convert.ToInt32(dataProvider.RunQueryScalar(query));

            return (num > 0);
        }

        /// <summary>
        /// When the id matches no row, returns a model with Id -1 and no other fields set rather
        /// than null.
        /// </summary>
        private DimensionModel GetAdministrableDimension(int idDimension)
        {
            var model = new DimensionModel();

            const string query = @" SELECT idUserDimension, dimName, dimDisplayname, dimDescription, srcEntityPath, idWfClass
                                   FROM GRUSERDIMENSION
                                   WHERE idUserDimension = @idDimension ";

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@idDimension", EDataType.Int, 4, idDimension);
            var result = dataProvider.RunQuery(query, "USERDIMENSION");

            var table = result.Tables["USERDIMENSION"];
            if (table.Rows.Count == 0)
            {
                return model;
            }

            var dataRow = table.Rows[0];

            model.Id = Convert.ToInt32(dataRow["idUserDimension"]);
            model.ApplicationId = -1;
            model.WfClassId = UtilCommons.IsNull(dataRow["idWfClass"]) ? - 1 : Convert.ToInt32(dataRow["idWfClass"]);
            model.Name = dataRow["dimName"].ToString();
            model.DisplayName = dataRow["dimDisplayName"].ToString();
            model.Description = dataRow["dimDescription"].ToString();
            model.IsUserDefined = true;
            model.SrcEntityPath = dataRow["srcEntityPath"].ToString();
            model.IsAdministrable = true;

            return model;
        }

        private List<DimensionModel> GetAdministrableDimensions(int idUser)
        {
            // Returns only rows owned by idUser, mapped by BuildDimensionModel.
            const string query = @" SELECT idUserDimension, dimName, dimDisplayname, dimDescription, srcEntityPath, idWfClass
                   FROM GRUSERDIMENSION
                   WHERE idUser = @idUser ";
            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
            var result = dataProvider.RunQuery(query, "USERDIMENSIONS");

            return DimensionMetadataHelper.BuildDimensionModel(result.Tables["USERDIMENSIONS"]);
        }


        /// <summary>
        /// Converts each catalog fixed dimension into a DimensionModel with Id left at -1. Guid
        /// comes from the catalog id and WfClassGuid from ParentId, IsAdministrable is false, and a
        /// null description becomes an empty string.
        /// </summary>
        private List<DimensionModel> GetBusinessFixedDimensions()
        {
            var businessDimensions = _catalogServiceFacade.GetAllFixedDimension();
            var blankBusinessDimensions = new List<DimensionModel>();

            for (var iDimension = 0; iDimension < businessDimensions.Count; iDimension++)
            {
                var businessDimension = businessDimensions[iDimension];
                var dimensionModel = new DimensionModel();
                dimensionModel.DisplayName = businessDimension.DisplayName;
                dimensionModel.Name = businessDimension.CatalogName;
                dimensionModel.Description = businessDimension.Description ?? string.Empty;
                dimensionModel.Guid = businessDimension.Id.ToString();
                dimensionModel.IsUserDefined = true;
                dimensionModel.IsAdministrable = false;
                dimensionModel.SrcEntityPath = businessDimension.EntityXpath.Xpath;
                dimensionModel.WfClassGuid = businessDimension.ParentId.ToString();

                blankBusinessDimensions.Add(dimensionModel);
            }

            return blankBusinessDimensions;
        }

        /// <summary>
        /// Expands one level: boolean attributes declared on the parent entity itself become leaf
        /// nodes, and relation attributes become entity nodes that a later call can expand.
        /// </summary>
        private List<EntityPathNode> GetEntityPathChildNodes(EntityPathNode parentNode)
        {
            var childs = new List<EntityPathNode>();

            // Obtain entity metadata and iterate atributes
            var entMd = CEntityManagerMD.GetEntityMD(parentNode.IdNode);
            
            foreach (var key in entMd.Attributes.Keys)
            {
                var attMd = entMd.Attributes[key] ;
                // A boolean attribute whose IdEntity differs from the parent falls through to the
                // relation check below.
                if (attMd.Type == EDataType.Boolean && attMd.IdEntity == parentNode.IdNode)
                {
                    // Add attribute into the model
                    var displayPath = (parentNode.NodeDisplayPath.Length > 0) ? parentNode.NodeDisplayPath + "." + attMd.Name : attMd.Name;
                    // NodePath always appends the attribute's source, so parent "PROC" with source
                    // "idCustomer" gives "PROC.idCustomer".
                    var path = parentNode.NodePath + "." + attMd.Source;
                    var child = new EntityPathNode(attMd.Id, "boolean_attribute", path, displayPath, attMd.Name);
                    childs.Add(child);
                }
                else if (attMd.IdRelatedEntity > 0)
                {
                    var navEntMd = CEntityManagerMD.GetEntityMD(attMd.IdRelatedEntity);
                    // Related entities from an external source are listed only when replicated.
                    // Every listed entity also needs a non-blank surrogate key.
                    if (navEntMd.SourceType != EntitySourceType.ExternalSource || navEntMd.EntReplicated)
                    {
                        if (navEntMd.SurrogateKey != null && navEntMd.SurrogateKey.Trim().Length != 0)
                        {
                            // Add entity into the model
                            var displayPath = (parentNode.NodeDisplayPath.Length > 0) ? parentNode.NodeDisplayPath + "." + attMd.Name : attMd.Name;
                            var path = parentNode.NodePath + "." + attMd.Source;
                            // System entities map to system_entity, Parameter entities to
                            // parameter_entity, and any other type to master_entity. This value
                            // becomes NodeType, which EntityPathNode.GetJson uses for the node id
                            // and rel.
                            var pathNodeType = (navEntMd.Type == EntityType.System) ? "system_entity" : ((navEntMd.Type == EntityType.Parameter) ? "parameter_entity" : "master_entity");
                            // For example, related entity "Customer" reached through attribute
                            // "Client" gives the title "Customer - Client".
                            var title = string.Format("{0} - {1}", navEntMd.Name, attMd.Name);
                            var childEnt = new EntityPathNode(navEntMd.Id, pathNodeType, path, displayPath, title);
                            childs.Add(childEnt);
                        }
                    }
                }
            }
            return childs;
        }

        /// <summary>
        /// ProcessesAndSubProcesses accepts two access types, All adds no filter, and any
        /// other type filters on its own value. AddProcessParameters has to mirror these branches
        /// exactly.
        /// </summary>
        private static string GetProcessTypeClause(EProcessType processType, string whereClause)
        {
            // Example: with All the clause is returned unchanged, so GetActiveWfClasses filters
            // only on active workflows.
            switch (processType)
            {
                case EProcessType.ProcessesAndSubProcesses:
                    whereClause += " AND ( idwfAccessType = @accessTypeProcess " +
                                   " OR idwfAccessType =  @accesstypeOnlySubproces )";
                    break;
                case EProcessType.All:
                    break;
                default:
                    whereClause +=
                        string.Format(" AND idWfAccessType = @currentProcessType ");
                    break;
            }
            return whereClause;
        }

        /// <summary>
        /// Adds exactly the parameters named in the clause GetProcessTypeClause built for the same
        /// processType. That means two for ProcessesAndSubProcesses (the int values of Process and
        /// OnlySubProcess), none for All, and the type's own int value otherwise.
        /// </summary>
        private static void AddProcessParameters(EProcessType processType, IDataProvider dataProvider)
        {
            if (processType == EProcessType.ProcessesAndSubProcesses)
            {
                dataProvider.AddParameter("@accessTypeProcess", EDataType.Int, 0, Convert.ToInt32(EProcessType.Process));
                dataProvider.AddParameter("@accesstypeOnlySubproces", EDataType.Int, 0, Convert.ToInt32(EProcessType.OnlySubProcess));
            }
            else if (processType != EProcessType.All)
            {
                dataProvider.AddParameter("@currentProcessType", EDataType.Int, 0, Convert.ToInt32(processType));
            }
        }

        /// <summary>
        /// Uses the template from GetActiveWfClasses, filtered to one id and restricted to Process
        /// or OnlySubProcess access types. It has no active-workflow condition and no Oracle sort
        /// change, and returns null when no row matches.
        /// </summary>
        private WfClassModel GetWfClassInfo(int idWfClass)
        {
            var sqlQuery = @"
                SELECT wf.idwfclass, wf.wfclsname, wf.wfclsdisplayname, app.idApplication, max (idEnt) idProcessEnt, wf.guidWFClass
                FROM wfclass wf
                INNER JOIN CATEGORY cat ON cat.idCategory = wf.idCategory
                INNER JOIN APPLICATION app ON app.idApplication = cat.idApplication
                LEFT OUTER JOIN BAWFCLASS_ENTITY wfent ON wfent.idWfClass = wf.idWfClass
                {WHERE_CLAUSE}
                GROUP BY wf.idwfclass, wf.wfclsname, wf.wfclsdisplayname, app.idApplication, wf.guidWFClass
                ORDER BY wf.wfclsdisplayname ";

            var whereClause = " WHERE 1=1 ";
            whereClause += @" AND wf.idWfClass = @idWfClass ";
            whereClause = DimensionMetadataHelper.GetProcessTypeClause(EProcessType.ProcessesAndSubProcesses, whereClause);

            sqlQuery = sqlQuery.Replace("{WHERE_CLAUSE}", whereClause);

            var dataProvider = _configurationService.GetDataProvider();
            dataProvider.AddParameter("@idWfClass", EDataType.Int, 4, idWfClass);
            DimensionMetadataHelper.AddProcessParameters(EProcessType.ProcessesAndSubProcesses, dataProvider);
            var result = dataProvider.RunQuery(sqlQuery, "ProcessList");
            var table = result.Tables["ProcessList"];
            return table.Rows.Count > 0 ? DimensionMetadataHelper.BuildWfClassModel(table)[0] : null;
        }

        /// <summary>
        /// Validates that the name and display name contains only valid characters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <returns></returns>
        private DimensionModel ValidateName(string name, string displayName)
        {
            // The name is checked first, so when both values are invalid only the name error comes
            // back. Regex.IsMatch throws ArgumentNullException for a null input.
            if (!RGX_CHARS_NAME.IsMatch(name))
            {
                return GetDimensionModelError(name, ERROR_MESSAGE_VALIDATION_DIMENSION_NAME);
            }

            if (!RGX_CHARS_DISPLAY_NAME.IsMatch(displayName))
            {
                return GetDimensionModelError(displayName, ERROR_MESSAGE_VALIDATION_DIMENSION_DISPLAY_NAME);
            }

            // Null means both values passed; callers test the result with is not null.
            return null;
        }
        
        /// <summary>
        /// The returned model carries only the message, with Id left at -1 by the constructor.
        /// </summary>
        private DimensionModel GetDimensionModelError(string value, string error)
        {
            return new DimensionModel
            {
                ErrorMessage = error
            };
        }

        #endregion
        #endregion
    }
}
