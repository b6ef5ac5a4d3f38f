/*
 * Turns query-engine result data and column metadata into what query forms display. Paging builds
 * the case table for one page first, then copies only the task rows of those cases into a new data
 * set. Column helpers derive a header name, data type and internal field name from each column's
 * extended properties, with fallbacks. Other members classify a task deadline into a color, map
 * case states and facade xpaths to query-engine names, read a surrogate key from business-key
 * JSON, and rename headers from the resource catalog. The class holds no fields and is registered
 * with singleton lifetime.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.QueryEngine;
using PrireNor.EntityManager;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.Util;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Forms.QueryForms;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using QueryConsts = PrireNor.WFES.Query.QueryConsts;
using PrireNor.WFES;
using PrireNor.WFES.Query.Facade;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json;

namespace PrireNor.UI.WFBiz.QueryForm
{
    /// <summary>
    /// Utility methods for creating different types of queryforms
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryFormsUtil : IQueryFormsUtil
    {
        #region Constants
        /// <summary>
        /// Format "g" makes Enum.ToString return the member name, so each mapped xpath becomes a
        /// query-engine parameter name such as Case_RadNumber.
        /// </summary>
        private const string FORMAT = "g";
        /// <summary>
        /// These strings are what TaskState returns for a parsed process state.
        /// </summary>
        private const string PROCESS_STATE_ABORTED = "aborted";
        private const string PROCESS_STATE_CANCELLED = "cancelled";
        private const string PROCESS_STATE_COMPENSATION = "compensation";
        private const string PROCESS_STATE_LOCK = "lock";

        /// <summary>
        /// These strings are what GetTaskStateColor returns.
        /// </summary>
        private const string TASK_STATE_COLOR_RED = "Red";
        private const string TASK_STATE_COLOR_YELLOW = "Yellow";
        private const string TASK_STATE_COLOR_GREEN = "Green";
        private const string TASK_STATE_COLOR_BLACK = "Black";

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Delegates the operation to <see cref="GetPageBase"/>.
        /// </summary>
        /// <param name="data">Input data to paginate</param>
        /// <param name="pageSize">Number of rows per page</param>
        /// <param name="pageNumber">Page to render</param>
        /// <returns>A new data set paginated</returns>
        public DataSet GetPageEntities(DataSet data, int pageSize, int pageNumber)
        {
            return this.GetPageBase(data, pageSize, pageNumber);
        }

        /// <summary>
        /// Delegates the operation to <see cref="GetPageBase"/>.
        /// </summary>
        /// <param name="data">Input data to paginate</param>
        /// <param name="pageSize">Number of rows per page</param>
        /// <param name="pageNumber">Page to render</param>
        /// <returns>A new data set paginated</returns>
        public DataSet GetPageCases(DataSet data, int pageSize, int pageNumber)
        {
            return this.GetPageBase(data, pageSize, pageNumber);
        }

        /// <summary>
        /// Calculates the task state color
        /// </summary>
        /// <param name="estimatedSolutionDate">Estimated solution date of the task</param>
        /// <returns>string with the respective color</returns>
        public string GetTaskStateColor(DateTime estimatedSolutionDate)
        {
            DateTime dateNow = DateTime.Now;
            // Midnight today plus one day is the start of tomorrow, the boundary between yellow
            // and green; for example, at 15:00 the boundary is the coming midnight.
            DateTime dateMonthDayBeforeExpiration = new DateTime(dateNow.Year, dateNow.Month, dateNow.Day);
            dateMonthDayBeforeExpiration = dateMonthDayBeforeExpiration.AddDays(1);

            // A deadline already past is red; at 15:00 a deadline of 14:00 today is red, 20:00
            // today is yellow and 10:00 tomorrow is green.
            if (estimatedSolutionDate < dateNow)
            {
                return TASK_STATE_COLOR_RED;
            }

            // Validate expiration date one day before expiration
            if (estimatedSolutionDate > dateNow && estimatedSolutionDate < dateMonthDayBeforeExpiration)
            {
                return TASK_STATE_COLOR_YELLOW;
            }

            if (estimatedSolutionDate > dateMonthDayBeforeExpiration)
            {
                return TASK_STATE_COLOR_GREEN;
            }

            if (CWorkflowManager.ExtendedDurationEnabled && estimatedSolutionDate < dateNow)
            {
                return TASK_STATE_COLOR_BLACK;
            }

            // Reached when the deadline equals the current instant or falls exactly on the next
            // midnight, because every comparison above is strict.
            return string.Empty;
        }

        /// <summary>
        /// Validates if a column can be added
        /// </summary>
        /// <param name="column">Column to validate</param>
        /// <returns>True or false</returns>
        public bool CanAddColumn(DataColumn column)
        {
            // The TaskState column is always rejected, whatever its casing or its output order.
            if (!column.ColumnName.Equals("TaskState", StringComparison.InvariantCultureIgnoreCase))
            {
                // A column with no output-order property is never added.
                if (column.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                {
                    int outputOrder = Convert.ToInt32(column.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                    // Only a positive order that differs from the FakeOutputOrder sentinel is
                    // accepted; a null property value converts to 0 and is rejected.
                    if (outputOrder > 0 && outputOrder != QueryConsts.FakeOutputOrder)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Extracts the column name through the order:
        /// RM, entity, check-dot-splitted-columname, or just-columname-if-all-else-fail
        /// </summary>
        /// <param name="column">Column to process</param>
        /// <param name="entityGuid">Entity Guid</param>
        /// <param name="extendedProperty">Property name to extract the text to process</param>
        /// <returns>Column name</returns>
        public string ExtractColumnName(DataColumn column, Guid entityGuid, string extendedProperty)
        {
            // Get extendeded properties for colunm name
            string columnName = "";
            // The resource-manager and entity lookups run only when the property exists but holds
            // an empty value; if the key is absent, the raw column name is used at once.
            if (column.ExtendedProperties.ContainsKey(extendedProperty))
            {
                columnName = column.ExtendedProperties[extendedProperty].ToString();

                if (string.IsNullOrEmpty(columnName))
                {
                    columnName = this.GetNameFromResourceManager(column.ColumnName);

                    if (string.IsNullOrEmpty(columnName))
                    {
                        columnName = this.GetNameFromEntity(column, entityGuid);
                    }
                }
            }

            // The final fallback means the result is never empty unless the column name itself is
            // empty.
            if (string.IsNullOrEmpty(columnName))
            {
                columnName = column.ColumnName;
            }

            return columnName;
        }

        /// <summary>
        /// Extracts the column DataType
        /// </summary>
        /// <param name="column">Column Object</param>
        /// <returns>DataType</returns>
        public Prirenor.DA.Defs.EDataType ExtractColumnDataType(DataColumn column)
        {
            // Exctract the column datatype
            EDataType dataType = EDataType.Int;
            // An explicit ATTRIBDATATYPE property wins over the CLR type; Enum.Parse here is
            // case-sensitive and throws for a name EDataType does not define.
            if (column.ExtendedProperties["ATTRIBDATATYPE"] != null)
            {
                dataType = (Prirenor.DA.Defs.EDataType)System.Enum.Parse(typeof(Prirenor.DA.Defs.EDataType), column.ExtendedProperties["ATTRIBDATATYPE"].ToString());
            }
            else
            {
                // Type names not listed here, such as Guid, Object or "Byte[]", keep the Int value
                // set before the check.
                switch (column.DataType.Name)
                {
                    case "Boolean":
                        dataType = EDataType.Boolean;
                        break;
                    case "Byte":
                        dataType = EDataType.PICKLISTMULTI;
                        break;
                    case "Char":
                        dataType = EDataType.COLLECTION;
                        break;
                    case "DateTime":
                        dataType = EDataType.DateTime;
                        break;
                    case "Decimal":
                        dataType = EDataType.Float;
                        break;
                    case "Double":
                        dataType = EDataType.Float;
                        break;
                    case "Int16":
                        dataType = EDataType.Int;
                        break;
                    case "Int32":
                        dataType = EDataType.Int;
                        break;
                    case "Int64":
                        dataType = EDataType.Int;
                        break;
                    case "SByte":
                        dataType = EDataType.Int;
                        break;
                    case "Single":
                        dataType = EDataType.Int;
                        break;
                    case "String":
                        dataType = EDataType.VarChar;
                        break;
                    case "TimeSpan":
                        dataType = EDataType.DateTime;
                        break;
                    case "UInt16":
                        dataType = EDataType.Int;
                        break;
                    case "UInt32":
                        dataType = EDataType.Int;
                        break;
                    case "UInt64":
                        dataType = EDataType.Int;
                        break;
                }
            }

            return dataType;
        }


        /// <summary>
        /// Extracts the column XPath
        /// </summary>
        /// <param name="column">Column Object</param>
        /// <returns>XPath expression</returns>
        public string ExtractColumnXpath(DataColumn column)
        {
            // Exctract the column xpath
            string columnXpath = "";
            // Without an attribute path the result is an empty string.
            if (column.ExtendedProperties.ContainsKey(QueryConsts.AttributePathProperty))
            {
                columnXpath = column.ExtendedProperties[QueryConsts.AttributePathProperty].ToString();

                // For example, "I_radNumber AS radNumber" becomes "RADNUMBER" and "Customer.Name
                // AS CustName" becomes "Customer.Name".
                columnXpath = GetInternalFieldFromPath(columnXpath);
            }

            return columnXpath;
        }

        /// <summary>
        /// Convert Case State to Task State
        /// </summary>
        /// <param name="idCaseState">idCaseState</param>
        /// <returns>Task State</returns>
        public string TaskState(string idCaseState)
        {
            // Parsing ignores case, so "running" and "Running" both match; a name the enum does
            // not define makes Enum.Parse throw.
            var state = (EProcessState)Enum.Parse(typeof(EProcessState), idCaseState, true);

            switch (state)
            {
                case EProcessState.Aborted:
                    return PROCESS_STATE_ABORTED;
                case EProcessState.Cancelled:
                    return PROCESS_STATE_CANCELLED;
                case EProcessState.CancelledByCompensation:
                    return PROCESS_STATE_COMPENSATION;
                case EProcessState.Lock:
                case EProcessState.Running:
                // Lock, Running and every other state not listed above all map to "lock".
                default:
                    return PROCESS_STATE_LOCK;
            }
        }

        /// <summary>
        /// Translate xpath for query engine
        /// </summary>
        /// <param name="xpath">Xpath column</param>
        /// <returns>The result column name</returns>
        public string TranslateXpathForQueryEngine(string xpath)
        {
            // Upper-casing makes the match below case-insensitive, so "@metadata.cases.casenumber"
            // maps to Case_RadNumber.
            var colName = xpath.ToUpper();
            switch (colName)
            {
                case "@METADATA.APPLICATIONS":
                    colName = EQueryEngineInternalParam.Application_DisplayName.ToString(FORMAT);
                    break;
                case "@METADATA.PROCESSES":
                    colName = EQueryEngineInternalParam.WFClass_DisplayName.ToString(FORMAT);
                    break;
                case "@METADATA.CASES.CASECREATIONDATE":
                    colName = EQueryEngineInternalParam.Case_CreationDate.ToString(FORMAT);
                    break;
                case "@METADATA.CASES.CASENUMBER":
                    colName = EQueryEngineInternalParam.Case_RadNumber.ToString(FORMAT);
                    break;
                case "@METADATA.CASES.CASECREATOR":
                    colName = EQueryEngineInternalParam.Case_CreatorUser_Id.ToString(FORMAT);
                    break;
                case "@METADATA.CASES.CASEID":
                    colName = EQueryEngineInternalParam.Case_Id.ToString(FORMAT);
                    break;
                case "@METADATA.CASES.CASESOLUTIONDATE":
                    colName = EQueryEngineInternalParam.Case_SolutionDate.ToString(FORMAT);
                    break;
                case "@METADATA.CASES.CASESTATE":
                    colName = EQueryEngineInternalParam.Case_State.ToString(FORMAT);
                    break;
                case "@CONTEXT.CREATOR.FULLNAME":
                    colName = EQueryEngineInternalParam.Case_CreatorUser_FullName.ToString(FORMAT);
                    break;
                case "@CONTEXT.CREATOR.POSITION":
                    colName = EQueryEngineInternalParam.Case_CreatorUser_Position_DisplayName.ToString(FORMAT);
                    break;
                case "@CONTEXT.CREATOR.USERNAME":
                    colName = EQueryEngineInternalParam.Case_CreatorUser_UserName.ToString(FORMAT);
                    break;
                case "@CONTEXT.CURRENTUSER":
                    colName = EQueryEngineInternalParam.Case_CurrentUser_Id.ToString(FORMAT);
                    break;
                case "@CONTEXT.CURRENTUSER.FULLNAME":
                    colName = EQueryEngineInternalParam.Case_CurrentUser_FullName.ToString(FORMAT);
                    break;
                case "@CONTEXT.CURRENTUSER.POSITION":
                    colName = EQueryEngineInternalParam.Case_CurrentUser_Position_DisplayName.ToString(FORMAT);
                    break;
                case "@CONTEXT.CURRENTUSER.USERNAME":
                    colName = EQueryEngineInternalParam.Case_CurrentUser_UserName.ToString(FORMAT);
                    break;
                case "@CONTEXT.PREVIOUSUSER":
                    colName = EQueryEngineInternalParam.Case_Previous_Id.ToString(FORMAT);
                    break;
                case "@CONTEXT.PREVIOUSUSER.FULLNAME":
                    colName = EQueryEngineInternalParam.Case_PreviousUser_FullName.ToString(FORMAT);
                    break;
                case "@CONTEXT.PREVIOUSUSER.POSITION":
                    colName = EQueryEngineInternalParam.Case_PreviousUser_Position_Name.ToString(FORMAT);
                    break;
                case "@CONTEXT.PREVIOUSUSER.USERNAME":
                    colName = EQueryEngineInternalParam.Case_PreviousUser_UserName.ToString(FORMAT);
                    break;
                case "@METADATA.TASK.CURRENTTASK":
                    colName = EQueryEngineInternalParam.Case_CurrentTask_DisplayName.ToString(FORMAT);
                    break;
                case "@METADATA.TASK.PREVIOUSTASK":
                    colName = EQueryEngineInternalParam.Case_PreviousTask_Id.ToString(FORMAT);
                    break;
                case "@METADATA.TASK.ENTRYDATE":
                    colName = EQueryEngineInternalParam.Case_CurrentTask_CreationDate.ToString(FORMAT);
                    break;
                case "@METADATA.TASK.EXPIRYDATE":
                    colName = EQueryEngineInternalParam.Case_CurrentTask_ExpiryDate.ToString(FORMAT);
                    break;
                case "@METADATA.TASK.TASKSTATE":
                    colName = EQueryEngineInternalParam.Case_CurrentTask_State.ToString(FORMAT);
                    break;
                default:
                    // An unknown xpath is returned exactly as given, not upper-cased.
                    colName = xpath;
                    break;
            }

            return colName;
        }

        /// <summary>
        /// Validates if the value is a Business Key
        /// </summary>
        /// <param name="value">Value to validate</param>
        /// <param name="id">Surrogate key found</param>
        /// <returns>is business key</returns>
        public bool IsBusinessKey(object value, ref long id)
        {
            bool returnValue = false;
            // The value is URL-decoded before the JSON check, so JSON that arrives percent-encoded
            // is still recognized.
            string valueService = HttpUtility.UrlDecode(value.ToString());
            if (this.IsJson(valueService))
            {
                try
                {
                    // The JSON is read twice: once into the value object, and once as a JSONObject
                    // so that each member of the nested "businessKey" object is copied into
                    // BusinessKeys as a string.
                    BusinessKeyVO businessKeyVO = JsonConvert.DeserializeObject<BusinessKeyVO>(valueService);
                    JSONObject jsonObject = new JSONObject(valueService);
                    // Without a "businessKey" member the method returns false and leaves id
                    // unchanged.
                    if (jsonObject.has("businessKey"))
                    {
                        JSONObject businessKeyData = jsonObject.getJSONObject("businessKey");
                        foreach (string key in businessKeyData.keys())
                        {
                            businessKeyVO.BusinessKeys.Add(key, businessKeyData.getString(key));
                        }

                        // The surrogate key is resolved from the filled value object and written
                        // to the caller's id only after the lookup succeeds.
                        var formatUtil = new FormatUtil((CultureInfo)null, (CCredential)null);
                        id = formatUtil.GetEntitySurrogateKey(businessKeyVO);
                        returnValue = true;
                    }
                }
                catch
                {
                    // Any exception from parsing or the key lookup yields false; id keeps its
                    // incoming value because it is assigned only after the lookup returns.
                    returnValue = false;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Validate if a string has the JSON structure
        /// </summary>
        /// <param name="value">Value to valida</param>
        /// <returns>Return true or false</returns>
        public bool IsJson(string value)
        {
            // Null or empty input is never treated as JSON.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // The check looks only at the outer brackets after trimming and does not parse, so
            // "{abc}" passes; IsBusinessKey relies on its try/catch for such input.
            string _value = value.Trim();
            return (_value.StartsWith("{") && _value.EndsWith("}")) || // For object
                (_value.StartsWith("[") && _value.EndsWith("]")); // For array
        }

        /// <summary>
        /// Gets the entity cached or from data base;
        /// </summary>
        /// <param name="idEntity">entity Identifier</param>
        /// <returns>EntityObject</returns>
        public object GetEntity(int idEntity)
        {
            // Both entity members pass straight through to CEntityManager.
            return CEntityManager.GetEntity(idEntity);
        }

        /// <summary>
        /// Gets the entity identifier from its guid
        /// </summary>
        /// <param name="guidEntity">entity Guid</param>
        /// <returns>Entity identifier</returns>
        public int GetEntityIdFromGuid(Guid guidEntity)
        {
            return CEntityManager.GetEntityIdFromGuid(guidEntity);
        }

        /// <summary>
        /// Resolves and add the custom headers of the queryform (search engine)
        /// </summary>
        /// <param name="queryFormGuid">Guid of the queryform</param>
        /// <param name="parameterList">List of queryform columnsparameters</param>
        /// <param name="headers">Headers collection</param>
        public void ResolveQueryFormSystemHeader(Guid queryFormGuid, List<ParameterVo> parameterList, CellVo[] headers)
        {
            // Parameters without a RenderId have no resource to look up and are skipped.
            foreach (ParameterVo parameter in parameterList)
            {
                if (!string.IsNullOrEmpty(parameter.RenderId))
                {
                    // The key has the form "{queryFormGuid}:{RenderId}:displayName"; the empty
                    // default means a missing resource leaves the header unchanged.
                    var resourceUri = string.Format("{0}:{1}:displayName", queryFormGuid, parameter.RenderId);

                    var newHeaderName = this.ResolveResource(resourceUri, string.Empty);
                    if (!string.IsNullOrEmpty(newHeaderName))
                    {
                        // Only properties of existing header cells change; the array itself is not
                        // replaced.
                        this.ModifyHeaderByInternalXpath(parameter.Xpath, newHeaderName, ref headers);
                    }
                }
            }
        }

        /// <summary>
        /// Modifies the given column header display name by internal column xpath
        /// </summary>
        /// <param name="xpath">Xpath of the column based on query engine</param>
        /// <param name="newVal">New value</param>
        /// <param name="headers">Header collection</param>
        public void ModifyHeaderByInternalXpath(string xpath, string newVal, ref CellVo[] headers)
        {
            // Xpaths that QueryEngineInternalXPathManager cannot map to a parameter are ignored.
            EQueryEngineInternalParam param;

            // Converts the facade XPath (if it is) to query engine column name
            if (QueryEngineInternalXPathManager.TryGetParam(xpath, out param))
            {
                // The mapped parameter is turned back into the internal xpath form that the header
                // cells store.
                var xpathHeader = QueryEngineInternalXPathManager.GetInternalXPath(param, false);
                foreach (CellVo header in headers)
                {
                    // Every header whose Xpath matches is renamed, not just the first one.
                    if (header.Xpath == xpathHeader)
                    {
                        header.CustomValue = newVal;
                    }
                }
            }
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Gets name from Resource Manager
        /// </summary>
        /// <param name="name">Column name</param>
        /// <returns>The translated name</returns>
        private string GetNameFromResourceManager(string name)
        {
            // Try for resource manager value
            string value = CResourceManager.RM.GetString("ColHeader_" + name);

            // The exact key is tried first, then the upper-cased form; for "radNumber" that is
            // "ColHeader_radNumber", then "ColHeader_RADNUMBER".
            if (string.IsNullOrEmpty(value))
            {
                value = CResourceManager.RM.GetString("ColHeader_" + name.ToUpper());
            }

            return value;
        }

        /// <summary>
        /// Gets name from entity
        /// </summary>
        /// <param name="column">Column </param>
        /// <param name="entityGuid">Entity guid</param>
        /// <returns>The translated name</returns>
        private string GetNameFromEntity(DataColumn column, Guid entityGuid)
        {
            string value = "";

            // Get display name from entity if not found
            if (entityGuid == Guid.Empty)
                return value;

            // With an empty entity guid the method has already returned an empty string, so the
            // lookups below are skipped.
            var entity = CEntityManager.GetEntity(CEntityManager.GetEntityIdFromGuid(entityGuid));

            // The last underscore segment is taken as the attribute name; "Case_Customer_Name"
            // looks up "Name".
            string[] colNameAux = column.ColumnName.Split('_');
            if ((colNameAux.Length != 0))
            {
                string lastNameAux = colNameAux[colNameAux.Length - 1];
                if (entity.Attributes.ContainsKey(lastNameAux))
                {
                    value = entity.Attributes[lastNameAux].DisplayName;
                }
                else
                {
                    // If the attribute path exists but its last dot segment is not an entity
                    // attribute, value keeps the whole path string, and that path becomes the
                    // header name.
                    if (column.ExtendedProperties.ContainsKey(QueryConsts.AttributePathProperty))
                    {
                        value = column.ExtendedProperties[QueryConsts.AttributePathProperty].ToString();

                        colNameAux = value.Split('.');
                        if ((colNameAux.Length != 0))
                        {
                            lastNameAux = colNameAux[colNameAux.Length - 1];
                            if (entity.Attributes.ContainsKey(lastNameAux))
                            {
                                value = entity.Attributes[lastNameAux].DisplayName;
                            }
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Get field from columns dataset
        /// </summary>
        /// <param name="sAttributePath">Attribute path source</param>
        /// <returns>Fild</returns>
        private string GetInternalFieldFromPath(string sAttributePath)
        {
            string sResult = sAttributePath;
            // The "I_" prefix is matched without regard to case and removed before the alias table
            // below is checked.
            if (sResult.StartsWith("I_", StringComparison.InvariantCultureIgnoreCase))
            {
                sResult = sAttributePath.Substring(2);
            }

            // The match is exact and case-sensitive on the full "field AS alias" text; each mapped
            // result has no " AS ", so the cut below leaves it alone.
            switch (sResult)
            {
                case "idCase AS idCase":
                    sResult = "IDCASE";
                    break;
                case "radNumber AS radNumber":
                    sResult = "RADNUMBER";
                    break;
                case "casCreationDate AS casCreationDate":
                    sResult = "CREATIONDATE";
                    break;
                case "wiEstimatedSolutionDate AS wiEstimatedSolutionDate":
                    sResult = "EXPIRYDATE";
                    break;
                case "wiEstimatedSolutionDate AS TaskState":
                    sResult = "EXPIRYDATE";
                    break;
                case "wiEntryDate AS wiEntryDate":
                    sResult = "TASKCREATIONDATE";
                    break;
                case "casSolutionDate AS casSolutionDate":
                    sResult = "SOLUTIONDATE";
                    break;
                case "appDisplayName AS appDisplayName":
                    sResult = "IDAPPLICATION";
                    break;
                case "wfClsDisplayName AS wfClsDisplayName":
                    sResult = "IDWFCLASS";
                    break;
                case "catDisplayName AS catDisplayName":
                    sResult = "IDCATEGORY";
                    break;
                case "tskDisplayName AS CurrentTask":
                    sResult = "IDTASK";
                    break;
                case "fullName AS CurrentUser":
                    sResult = "IDUSER";
                    break;
                case "userName AS CurrentUserName":
                    sResult = "USERLOGINNAME";
                    break;
                case "fullName AS CurrentFullName":
                    sResult = "USERFULLNAME";
                    break;
                case "locName AS CurrentLocation":
                    sResult = "USERLOCATION";
                    break;
                case "posDisplayName AS CurrentPosition":
                case "posName AS CurrentPosition":
                    sResult = "USERPOSITION";
                    break;
                case "fullName AS Creator":
                    sResult = "IDCREATOR";
                    break;
                case "userName AS CreatorUserName":
                    sResult = "CREATORLOGINNAME";
                    break;
                case "fullName AS CreatorFullName":
                    sResult = "CREATORFULLNAME";
                    break;
                case "posDisplayName AS CreatorPosition":
                case "posName AS CreatorPosition":
                    sResult = "CREATORPOSITION";
                    break;
            }

            // An unmapped expression keeps only the part before " AS ", e.g. "Customer.Name AS
            // CustName" becomes "Customer.Name".
            if (sResult.IndexOf(" AS ", StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                sResult = sResult.Substring(0, sResult.IndexOf(" AS ", StringComparison.InvariantCultureIgnoreCase));
            }

            return sResult;
        }

        /// <summary>
        /// Builds the page in a new data set: cases first, because the task table is filtered by
        /// the case ids of the page.
        /// </summary>
        private DataSet GetPageBase(DataSet data, int pageSize, int pageNumber)
        {
            DataSet dataOut = new DataSet();

            var caseTable = this.BuildCaseTable(data, pageSize, pageNumber);
            dataOut.Tables.Add(caseTable);

            // The task table is omitted from the result when the source has none.
            var taskTable = BuildTaskTable(data, caseTable);
            if (taskTable != null)
            {
                dataOut.Tables.Add(taskTable);
            }

            // The relation is rebuilt under the first source relation's name, linking case IDCASE
            // to task idCase, because the new data set starts without relations.
            if (data.Relations.Count > 0)
            {
                dataOut.Relations.Add(
                    data.Relations[0].RelationName,
                    dataOut.Tables[QueryConsts.CaseTable].Columns["IDCASE"],
                    dataOut.Tables[QueryConsts.TaskTable].Columns["idCase"]);
            }

            return dataOut;
        }

        /// <summary>
        /// Returns null when the source has no task table; otherwise returns a schema clone holding
        /// the task rows of the paged cases.
        /// </summary>
        private static DataTable BuildTaskTable(DataSet data, DataTable casesTable)
        {
            if (data.Tables[QueryConsts.TaskTable] != null)
            {
                DataTable taskTable = data.Tables[QueryConsts.TaskTable].Clone();
                // The dictionary is used as a set of case ids, with each id stored as both key and
                // value; repeated ids are added once.
                var idCases = new Dictionary<long, long>();
                foreach (DataRow caseRow in casesTable.Rows)
                {
                    if (!idCases.ContainsKey(Convert.ToInt64(caseRow["IDCASE"])))
                    {
                        idCases.Add(Convert.ToInt64(caseRow["IDCASE"]), Convert.ToInt64(caseRow["IDCASE"]));
                    }
                }

                // Task rows are kept only when their idCase is among the cases on the page.
                var dataRows = data.Tables[QueryConsts.TaskTable].Select().Where(r => idCases.ContainsKey(Convert.ToInt64(r["idCase"]))).ToList();

                foreach (DataRow dataRow in dataRows)
                {
                    // A row is skipped when a row with the same idWorkItem and idCase is already
                    // in the output, so duplicate work items are imported once.
                    if (!ExistsWorkItem(dataRow, taskTable))
                    {
                        taskTable.ImportRow(dataRow);
                    }
                }

                return taskTable;
            }

            return null;
        }

        /// <summary>
        /// Compares the text of idWorkItem and idCase, ignoring case, against every row already in
        /// the output table, so each check scans the whole table.
        /// </summary>
        private static bool ExistsWorkItem(DataRow row, DataTable taskTable)
        {
            bool exists = false;
            DataRow[] rows = taskTable.Select();
            foreach (DataRow dataRow in rows)
            {
                if (string.Equals(dataRow["idWorkItem"].ToString(), row["idWorkItem"].ToString(), StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(dataRow["idCase"].ToString(), row["idCase"].ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        /// <summary>
        /// Pages are numbered from 1: with a page size of 20, page 3 starts at row 40.
        /// </summary>
        private DataTable BuildCaseTable(DataSet data, int pageSize, int pageNumber)
        {
            DataTable resultTable;
            var caseTable = data.Tables[QueryConsts.CaseTable];

            // Skip paging when the query engine has already paginated
            if (caseTable.ExtendedProperties.ContainsKey("TotalRows"))
            {
                // A TotalRows property means the query engine already paged the rows, so all of
                // them are copied as they are.
                resultTable = caseTable.Clone();
                foreach (DataRow dataRow in caseTable.Rows)
                {
                    resultTable.ImportRow(dataRow);
                }
                return resultTable;
            }

            // Get rows and columns
            int count = caseTable.Rows.Count;

            // Calculate the first row of the page
            int low = pageSize * (pageNumber - 1);

            // Create the data table
            resultTable = caseTable.Clone();
            // The count is capped by the rows that remain: 45 rows, size 20, page 3 copies rows 40
            // to 44; a start at or past the end copies nothing.
            int max = Math.Min(count - low, pageSize);
            for (int i = 0; i < max; i++)
            {
                int rowIndex = low + i;
                var row = caseTable.Rows[rowIndex];
                resultTable.ImportRow(row);
            }

            return resultTable;
        }

        /// <summary>
        /// Resolves the entity display name (maybe is a resource)
        /// </summary>
        /// <param name="uri">String that represents the resource</param>
        /// <param name="defaultValue">The default value if resource is not found</param>
        /// <returns>Resolved with the resource value</returns>
        private string ResolveResource(string uri, string defaultValue)
        {
            // The resource catalog is resolved through the service locator on every call and
            // returns defaultValue when the uri has no resource.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(uri, defaultValue);
        }

        #endregion
    }
}
