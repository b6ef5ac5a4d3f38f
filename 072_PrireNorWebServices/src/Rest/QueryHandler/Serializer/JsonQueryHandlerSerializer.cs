/*
 * Turns query-engine results (paged grids, case lists, analysis data, query trees and form
 * results) into JSONObject and JSONArray payloads for REST responses. Each public method builds
 * its payload from scratch and shares only private helpers: recursive tree walkers for query
 * nodes, header and detail writers for form results, and two date formatters. Cell values pass
 * through business-key escaping and FormatUtil before they are written. Paging and the first sort
 * entry of a QueryDefinition are copied next to the data. The quick-action lookup for form results
 * runs only when the serialized rows contain idTask values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Text.RegularExpressions;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.Util;
using PrireNor.Rules;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.Model.Request;
using PrireNor.Web.Services.Rest.QueryHandler.Model.Response;
using PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.WFES.Query.Facade;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.QueryHandler.Serializer
{
    /// <summary>
    /// The class has no fields, so calls share no state, and every method returns new JSON objects
    /// it has built itself.
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class JsonQueryHandlerSerializer : IJsonQueryHandlerSerializer
    {
        #region Exposed Methods

        public JSONObject CreateQueryEntitiesResponse(PrireNor.WFES.Query.QueryResultsHandler handler, QueryHandlerRequestInfo requestInfo)
        {
            // The page must be set before GetCurrentPageData reads it; a requested page of 0 or
            // below falls back to 1, so 0 gives page 1 and 3 gives page 3.
            handler.CurrentPageNumber = requestInfo.RequestedPage > 0 ? requestInfo.RequestedPage : 1;
            var data = handler.GetCurrentPageData();

            var jsonResponse = new JSONObject();
            jsonResponse.put("page", handler.CurrentPageNumber);
            jsonResponse.put("total", handler.MaxPages);
            jsonResponse.put("records", handler.Count);
            // "total" and "totalPages" both carry MaxPages, so clients may read either key.
            jsonResponse.put("totalPages", handler.MaxPages);

            // Only the first sort entry is reported, with "0" for ascending and "1" for
            // descending; with no sort info both keys are left out.
            if (requestInfo.QueryDefinition.SortInfo.Count > 0)
            {
                jsonResponse.put("orderBy", requestInfo.QueryDefinition.SortInfo[0].Xpath);
                jsonResponse.put("orderType", requestInfo.QueryDefinition.SortInfo[0].IsSortAscending ? "0" : "1");
            }
            

            var rows = new JSONArray();
            foreach (var row in data)
            {
                var jsonRow = new JSONArray();
                foreach (var value in row)
                {
                    var jsonValue = value;
                    // Business keys become URI-escaped strings, and then every value, converted or
                    // not, goes through FormatUtil.GetJSONValue before it is added to the row.
                    if (value is BusinessKeyVO)
                    {
                        jsonValue = GetJSONBusinessKey((BusinessKeyVO) value);
                    }
                    jsonValue = new FormatUtil((System.Globalization.CultureInfo)null, (CCredential)null).GetJSONValue(jsonValue);
                    jsonRow.put(jsonValue);
                }

                rows.put(jsonRow);
            }
            jsonResponse.put("rows", rows);


            // The columns array gets the hidden id entry first, so it holds one more entry than
            // handler.QueryColumns.
            var columns = new JSONArray();

            // Add the id column, because is required to inform row id to the jqGrid
            var idColumn = new JSONObject();
            idColumn.put("name", "id");
            idColumn.put("visible", "false");
            columns.put(idColumn);

            foreach (var column in handler.QueryColumns)
            {
                var jsonColumn = new JSONObject();
                // The column's Xpath is written twice, as "name" and as "xpath".
                jsonColumn.put("name", column.Xpath);
                jsonColumn.put("displayName", column.DisplayName);
                jsonColumn.put("xpath", column.Xpath);
                jsonColumn.put("fieldName", column.FieldName);
                var stringType = column.DataType.ToString();
                // A late-binding column is reported with dataType "upload" in place of its
                // DataType name.
                if (column.LateBinding)
                {
                    stringType = "upload";
                }
                jsonColumn.put("dataType", stringType);
                jsonColumn.put("visible", "true");
                columns.put(jsonColumn);
            }
            jsonResponse.put("columns", columns);

            return jsonResponse;
        }


        /// <summary>
        /// The business key's JSON value is turned into a string and URI-escaped, so a space
        /// becomes %20 while reserved characters such as '/' or ':' are kept.
        /// </summary>
        public object GetJSONBusinessKey(BusinessKeyVO businessKey)
        {
            return
                EscapedUri(new JSONValuesAssembler().GetJsonValue(businessKey));
        }

        /// <summary>
        /// Wraps the node tree, built recursively by SerializeRecursiveObject, under the single key
        /// "query".
        /// </summary>
        public JSONObject Serialize(List<Node> value)
        {
            const string query = "query";
            var jsonResponse = new JSONObject();
            jsonResponse.put(query, SerializeRecursiveObject(value));
            return jsonResponse;
        }

        /// <summary>
        /// Builds the header and detail arrays, then reads idTask values out of the serialized rows
        /// to fetch quick actions. "quickActions" is added only when at least one idTask is found
        /// and the manager returns a non-empty array.
        /// </summary>
        public JSONObject Serialize(QueryFormResponse result, CCredential credential = null)
        {
            var jsonObject = new JSONObject();
            var jsonarrayHeader = SerializeHeader(result.Header);
            var jsonarrayDetail = SerializeDetail(result.Rows, credential);
            // jsonarrayRows is the same array instance as jsonarrayDetail; it is scanned for
            // idTask values and then written as "rows".
            var jsonarrayRows         = jsonarrayDetail;
            var idTaskFromDataRows = GetIdTaskFromDataRows(jsonarrayRows);
            if (idTaskFromDataRows.Count > 0)
            {
                // The quick-action service is resolved only here, so a result with no idTask
                // values never touches it.
                var quickActionManager = ServiceLocator.GlobalLazyComponentForLegacyCode<Interfaces.QuickAction.IQuickActionManager>.Service;
                var quickactions       = quickActionManager.GetActionsByListIdTask(idTaskFromDataRows);
                if (quickactions.Length > 0)
                {
                    jsonObject.put("quickActions", quickactions);
                }
            }
            jsonObject.put("header", jsonarrayHeader);
            jsonObject.put("rows", jsonarrayRows);
            jsonObject.put("records", result.TotalRecords);
            jsonObject.put("permissions", SerializePermissions(result.Permissions));
            jsonObject.put("total", result.TotalPages);
            jsonObject.put("page", result.CurrentPage);
            return jsonObject;
        }
        /// <summary>
        /// Scans the whole serialized text of the rows, so an idTask at any depth inside a cell
        /// value is found. For the text "idTask":42 the regex matches "idTask":42, the replace
        /// leaves 42, and 42 is added. Repeated ids collapse in the set. A match whose surrounding
        /// characters are not quotes keeps its prefix, fails TryParse and is skipped.
        /// </summary>
        private HashSet<int> GetIdTaskFromDataRows(JSONArray detail)
        {
            var idTaskFromDataRow = new HashSet<int>();
            // The pattern accepts any single character around idTask and needs digits after the
            // colon, so negative ids are never matched.
            Regex rx              = new Regex(@".\bidTask\b.:\d+");
            int number;
            foreach (var iterator in rx.Matches(detail.ToString()))
            {
                if (int.TryParse(iterator.ToString().Replace("\"idTask\":", ""), out number))
                {
                    idTaskFromDataRow.Add(number);
                }
            }
            return idTaskFromDataRow;
        }
        /// <summary>
        /// Writes one object per entry in allCases.CasesData, with its work items nested under
        /// "CaseState". Paging comes from allCases, and the first sort entry is reported as "asc"
        /// or "desc".
        /// </summary>
        public JSONObject Serialize(Cases allCases, string taskState, double page, QueryDefinition queryDefinition)
        {
            var res = new JSONObject();
            var cases = new JSONArray();

            foreach (var _case in allCases.CasesData)
            {
                var c = new JSONObject();

                JSONArray obj4;
                
                //CASES
                c.put("Path", _case.Path);
                c.put("Process", _case.Process);
                c.put("CaseNumber", _case.CaseNumber);

                //CASES STATE
                obj4 = new JSONArray();
                // Work-item ids and booleans are written as strings, with booleans lowercased to
                // "true" or "false".
                foreach (WorkItemInfo workItem in _case.State)
                {
                    JSONObject c1 = new JSONObject();
                    c1.put("idWorkItem", workItem.IdWorkitem.ToString());
                    c1.put("state", workItem.CurrentState);
                    c1.put("stateColor", workItem.ColorState);
                    c1.put("idTask", workItem.IdTask);
                    c1.put("isEvent", workItem.IsEvent.ToString().ToLower());
                    c1.put("allowsReassign", workItem.AllowsReassign.ToString().ToLower());
                    obj4.put(c1);
                }                
                c.put("CaseState", obj4);

                // One-argument FormatDate calls bind to the single-parameter overload, because C#
                // prefers the candidate that needs no optional argument filled in.
                c.put("CreationDate", FormatDate(_case.CreationDate));
                c.put("StateExpiresOn", FormatDate(_case.StateExpiresOn));
                c.put("SolutionDate", FormatDate(_case.SolutionDate));
                c.put("StateColor", _case.StateColor);
                c.put("RadNumber", _case.RadNumber);
                c.put("Description", _case.Description);
                c.put("IsFavorite", _case.IsFavorite.ToString().ToLower());
                c.put("CanWorkOnIt", _case.CanWorkOnIt.ToString().ToLower());
                c.put("IsOpen", _case.IsOpen.ToString().ToLower());
                c.put("guidFavorite", _case.GuidFavorite);
                cases.put(c);
            }
            res.put("cases", cases);
            res.put("page", allCases.CurrentPage);
            res.put("totalPage", allCases.TotalPages);
            
            if (queryDefinition.SortInfo.Count > 0)
            {
                res.put("order", queryDefinition.SortInfo[0].Xpath);
                res.put("orderType", queryDefinition.SortInfo[0].IsSortAscending ? "asc" : "desc");
            }
            
            // Every id in allCases.AllCases is listed, independently of which cases appear in
            // CasesData.
            var lstIdCases = new JSONArray();
            foreach (var caseId in allCases.AllCases)
            {
                lstIdCases.put(caseId);
            }
            res.put("lstIdCases", lstIdCases);
            return res;
        }

        /// <summary>
        /// Writes each column's display name and type, in list order, under "columns".
        /// </summary>
        public JSONObject Serialize(List<ColumnsData> columns)
        {
            var jsonObject = new JSONObject();
            var columnArray = new JSONArray();
            foreach (var column in columns)
            {
                var columnInfo = new JSONObject();
                columnInfo.put("displayName", column.DisplayName);
                columnInfo.put("type", column.Type);
                columnArray.put(columnInfo);
            }

            jsonObject.put("columns", columnArray);
            return jsonObject;
        }

        /// <summary>
        /// Each Hashtable entry becomes a {key, value} object. The order follows Hashtable
        /// enumeration, which does not follow insertion order. An empty table gives "data": [].
        /// </summary>
        public JSONObject Serialize(Hashtable internalData)
        {
            var jsonObject = new JSONObject();
            var dataArray = new JSONArray();
            var elems = internalData.GetEnumerator();
            while(elems.MoveNext())
            {
                var elem = new JSONObject();
                elem.put("key", elems.Key);
                elem.put("value", elems.Value);
                dataArray.put(elem);
            }
            jsonObject.put("data", dataArray);
            return jsonObject;
        }

        /// <summary>
        /// Same wrapper shape as the Node overload, but the tree is built from QueryObject children
        /// by SerializeObjectArray.
        /// </summary>
        public JSONObject Serialize(List<QueryObject> queryForm)
        {
            const string query = "query";
            var jsonResponse = new JSONObject();
            jsonResponse.put(query, SerializeObjectArray(queryForm));
            return jsonResponse;
        }

        /// <summary>
        /// Writes headers from analysisCasesData.Headers and one row object per CaseDataInfo, each
        /// holding case ids and a "data" array of column values, followed by paging info. The Util
        /// keeps its default credential when none is passed, while the formatter always gets a null
        /// culture and credential.
        /// </summary>
        public JSONObject Serialize (AnalysisCasesData analysisCasesData, CCredential credential = null)
        {
            Util.Util util = new Util.Util();
            if (credential != null)
            {
                util.Credential = credential;
            }

            var result = new JSONObject();
            var fortmat = new FormatUtil((System.Globalization.CultureInfo)null, (CCredential)null);
            //"headers"
            var headers = new JSONArray();
            // Each header item's Value supplies the display name, type, order fields and field
            // name.
            foreach (var _h in analysisCasesData.Headers)
            {
                var metaData = _h.Value;
                var h = new JSONObject();
                h.put("displayName", metaData.DisplayName);
                h.put("type", metaData.DataType);
                h.put("orderFieldName", metaData.FieldValue);
                h.put("orderType", metaData.Order);
                h.put("order", metaData.OrderValue);
                h.put("fieldName", metaData.FieldName);
                headers.put(h);
            }
            result.put("headers", headers);

            //"rows"
            var arrayDataRow = new JSONArray();
            foreach (CaseDataInfo _caseData in analysisCasesData.Data)
            {
                JSONArray cols = new JSONArray();

                foreach (object _col in _caseData.Objects)
                {
                    // A List<object> column is treated as a task list and becomes a nested array;
                    // items that are not TasksInfoVO are skipped, so the array can be shorter than
                    // the list.
                    if (_col is List<object>)
                    {
                        // Is a list of task
                        var tasksArray = new JSONArray();                        
                        foreach (object _task in (List<object>) _col)
                        {
                            if (_task is TasksInfoVO)
                            {
                                var c                = new JSONObject();
                                TasksInfoVO taskValue = (TasksInfoVO) _task;
                                c.put("idTask", taskValue.IdTask);
                                c.put("idWorkItem", taskValue.IdWorkitem.ToString());
                                c.put("taskName", taskValue.TaskName);
                                c.put("colorState", taskValue.ColorState);
                                // estimatedSolutionDate is written only when the task has a date;
                                // otherwise the key is absent.
                                if (taskValue.DateTime != null) 
                                {
                                    c.put("estimatedSolutionDate", fortmat.FormatLongDate(util.FormatDate(taskValue.DateTime.Value), true));
                                }

                                if (taskValue.Assignees != null && taskValue.Assignees.Count == 1)
                                {
                                    c.put("assignee", $"{((PrireNor.Organization.CUser)taskValue.Assignees[0]).Domain}\\{((PrireNor.Organization.CUser)taskValue.Assignees[0]).UserName}");
                                    c.put("assigneeFullName", ((PrireNor.Organization.CUser)taskValue.Assignees[0]).FullName);
                                }
                                // With several assignees, both assignee fields get the same
                                // resource text. A null or empty assignee list leaves both keys
                                // out.
                                if (taskValue.Assignees != null && taskValue.Assignees.Count > 1)
                                {
                                    var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service;
                                    c.put("assignee", resourceCatalog.GetResource("knowing-case-ownership-current-user"));
                                    c.put("assigneeFullName", resourceCatalog.GetResource("knowing-case-ownership-current-user"));
                                }

                                if (taskValue.TaskType != null)
                                {
                                    c.put("taskType", taskValue.TaskType.ToString());
                                }

                                tasksArray.put(c);
                            }
                        }
                        cols.put(tasksArray);
                    }
                    else if (_col is DateTime)
                    {
                        var date = Convert.ToDateTime(_col);
                        cols.put(fortmat.FormatLongDate(util.FormatDate(date), true));
                    }
                    else
                    {
                        cols.put(_col);
                    }
                }

                JSONObject aux = new JSONObject();
                aux.put("idCase", _caseData.IdCase);
                aux.put("radNumber", _caseData.RadNumber);
                aux.put("idWfClass", _caseData.IdWfClass);
                aux.put("idWorkFlow", _caseData.IdWorkFlow);
                aux.put("idParentCase", _caseData.IdParentCase);
                aux.put("isSubprocess", _caseData.IsSubprocess);
                aux.put("isAdhocProcess", _caseData.IsAdhocProcess);
                // The ?. operator writes null when the case has no ad hoc process id.
                aux.put("idAdhocProcess", _caseData.IdAdhocProcess?.ToString());
                aux.put("data", cols);
                arrayDataRow.put(aux);
            }
            result.put("rows", arrayDataRow);
            result.put("records", analysisCasesData.PagInfo.TotalRecords);
            result.put("total", analysisCasesData.PagInfo.TotalPages);
            result.put("page", analysisCasesData.PagInfo.ActualPage);

            return result;
        }
        /// <summary>
        /// Casts ResultHandler to CasesQueryResultHandler, which throws InvalidCastException for
        /// any other handler type. Its key names differ from Serialize(Cases…): the case color goes
        /// under "State", and in work items "TaskName" holds CurrentState while "State" holds
        /// ColorState.
        /// </summary>
        public JSONObject SerializeRows(QueryHandlerResponseInfo responseInfo, QueryDefinition queryDefinition)
        {
            Cases result = responseInfo.CasesResult;
            JSONObject obj = new JSONObject();
            JSONArray cases = new JSONArray();
            var resultHandler = (CasesQueryResultHandler)responseInfo.ResultHandler;
            //CASES
            foreach (CasesData _case in result.CasesData)
            {
                JSONObject c = new JSONObject();
                c.put("Path", _case.Path);
                c.put("Process", _case.Process);
                c.put("id", _case.CaseNumber);
                c.put("CreationDate", FormatDate(_case.CreationDate));
                c.put("StateExpiresOn", FormatDate(_case.StateExpiresOn));
                c.put("SolutionDate", FormatDate(_case.SolutionDate));
                c.put("State", _case.StateColor);
                c.put("radNumber", _case.RadNumber);
                c.put("description", _case.Description);
                c.put("isFavorite", _case.IsFavorite.ToString().ToLower());
                c.put("canWorkOnIt", _case.CanWorkOnIt.ToString().ToLower());
                c.put("isOpen", _case.IsOpen.ToString().ToLower());
                c.put("guidFavorite", _case.GuidFavorite);

                JSONArray obj4 = new JSONArray();
                foreach (WorkItemInfo workItem in _case.State)
                {
                    JSONObject c1 = new JSONObject();
                    c1.put("idWorkItem", workItem.IdWorkitem.ToString());
                    c1.put("TaskName", workItem.CurrentState);
                    c1.put("State", workItem.ColorState);
                    c1.put("idTask", workItem.IdTask);
                    c1.put("isEvent", workItem.IsEvent.ToString().ToLower());
                    c1.put("allowsReassign", workItem.AllowsReassign.ToString().ToLower());
                    obj4.put(c1);
                }

                JSONArray fields = new JSONArray();
                // The handler's data for the case number is cast to List<object>. Business keys
                // are escaped and every value is formatted the same way as in
                // CreateQueryEntitiesResponse.
                foreach (object _col in (List<object>)resultHandler.GetCaseData(_case.CaseNumber))
                {
                    object value = _col;
                    if (_col is BusinessKeyVO)
                    {
                        value = GetJSONBusinessKey((BusinessKeyVO)_col);
                    }
                    value = new FormatUtil((System.Globalization.CultureInfo)null, (CCredential)null).GetJSONValue(value);
                    fields.put(value);
                }

                // The work items are appended as a final {"workitems": [...]} element, so "fields"
                // holds one more entry than the case's data columns.
                JSONObject workitems = new JSONObject();
                workitems.put("workitems", obj4);
                fields.put(workitems);

                c.put("fields", fields);

                cases.put(c);
            }

            obj.put("rows", cases);
            obj.put("page", result.CurrentPage);
            obj.put("totalPages", result.TotalPages);

            if (queryDefinition.SortInfo.Count > 0)
            {
                obj.put("order", queryDefinition.SortInfo[0].Xpath);
                obj.put("orderType", queryDefinition.SortInfo[0].IsSortAscending ? "asc" : "desc");
            }

            JSONArray lstIdCases = new JSONArray();
            foreach (int caseId in result.AllCases)
            {
                lstIdCases.put(caseId);
            }
            obj.put("lstIdCases", lstIdCases);
            return obj;
        }
        /// <summary>
        /// Reuses SerializeRows for the rows, then builds column metadata from the first DataTable
        /// of the result and nests everything as {"cases": {..., "columnTitle": [...]}}.
        /// </summary>
        public JSONObject Serialize(QueryHandlerResponseInfo responseInfo, QueryDefinition queryDefinition)
        {
            JSONObject obj = SerializeRows(responseInfo, queryDefinition);
            

            JSONArray columns = new JSONArray();
            DataTable _dtTemp = responseInfo.ResultHandler.Data.Tables[0];
            var util = new Util.Util();
            foreach (DataColumn _col in _dtTemp.Columns)
            { 
                // Only columns with an OUTPUTORDER of 100 or more are described: 99 is skipped,
                // 100 is kept, and a column with no OUTPUTORDER is skipped.
                if (_col.ExtendedProperties["OUTPUTORDER"] != null && Convert.ToInt32(_col.ExtendedProperties["OUTPUTORDER"]) >= 100)
                { 
                    JSONObject obj3 = new JSONObject();
                    var fieldName = _col.ColumnName;
                    // With an ATTRIBPATH property, the field name is that path converted to an
                    // XPath by Util; otherwise it is the raw column name.
                    if (_col.ExtendedProperties.ContainsKey("ATTRIBPATH"))
                    {
                        fieldName = _col.ExtendedProperties["ATTRIBPATH"] as string;
                        fieldName = util.ColumnNameToColumnXPath(fieldName);
                    }

                    string displayName = null;
                    if (_col.ExtendedProperties.ContainsKey("COLUMNHEADER"))
                    {
                        displayName = _col.ExtendedProperties["COLUMNHEADER"] as string;
                    }

                    // The display name falls back from COLUMNHEADER, to the resource
                    // ColHeader_<column name>, to the column name itself.
                    if (string.IsNullOrEmpty(displayName))
                    {
                        displayName = ((ResourceManager)CResourceManager.RM).GetString($"ColHeader_{_col.ColumnName}");
                        if(string.IsNullOrEmpty(displayName))
                        {
                            displayName = _col.ColumnName;
                        }
                    }

                    obj3.put("displayName", displayName);
                    obj3.put("columnName", _col.ColumnName);
                    obj3.put("type", Util.CasesAssembler.GetDataTypeForSerialize(_col));
                    obj3.put("fieldName", fieldName);
                    // The field name is compared case-insensitively with the first sort XPath.
                    // When there is no sort info, neither isOrdered nor orderType is written.
                    if (queryDefinition.SortInfo.Count > 0)
                    {
                        if (fieldName.Equals(queryDefinition.SortInfo[0].Xpath, StringComparison.OrdinalIgnoreCase))
                        {
                            obj3.put("isOrdered", "true");
                            obj3.put("orderType", queryDefinition.SortInfo[0].IsSortAscending ? "0" : "1");
                        }
                        else
                        {
                            obj3.put("isOrdered", "false");
                        }
                    }
                    obj3.put("idAttrib", "");
                    obj3.put("fieldName", fieldName);
                    obj3.put("isParametricField", "false");
                    // countRecords is the row count of the whole first table, repeated on each
                    // column.
                    obj3.put("countRecords", _dtTemp.Rows.Count);
                    obj3.put("fieldFilterName", "");
                    obj3.put("fieldFilterDataType", "");

                    columns.put(obj3);
                }
            }
            
            JSONObject res = new JSONObject();
            obj.put("columnTitle", columns);
            res.put("cases", obj);

            return res;
        }

        /// <summary>
        /// Walks the node tree depth-first, in list order. A node with null or empty Children still
        /// gets "nodes": [], so clients always find the key.
        /// </summary>
        private JSONArray SerializeRecursiveObject(List<Node> value)
        {
            var nodeArray = new JSONArray();

            foreach (var node in value)
            {
                var jsonNode = new JSONObject();
                jsonNode.put("idNode", node.IdNode.ToString());
                // The query type is written as its integer value, and guids and ids are written as
                // strings.
                jsonNode.put("queryType", (int) node.QueryType);
                jsonNode.put("guidContext", node.GuidContextEntity.ToString());
                jsonNode.put("guidForm", node.GuidForm.ToString());
                jsonNode.put("queryDisplayName", node.DisplayName);
                jsonNode.put("notMigratedUrl", node.DataForNoMigrated);
                jsonNode.put("owner", node.Editable);

                if (node.Children != null && node.Children.Count > 0)
                {
                    jsonNode.put("nodes", SerializeRecursiveObject(node.Children));
                }
                else
                {
                    jsonNode.put("nodes", new JSONArray());
                }

                nodeArray.put(jsonNode);
            }

            return nodeArray;
        }
        /// <summary>
        /// Copies the three permission flags as JSON booleans.
        /// </summary>
        private JSONObject SerializePermissions(QueryFormPermissions permissions)
        {
            JSONObject jsonObject = new JSONObject();

            jsonObject.put("canViewData", permissions.bCanViewData);
            jsonObject.put("canExportData", permissions.bCanExportData);
            jsonObject.put("canAnalizeData", permissions.bCanAnalizeData);

            return jsonObject;
        }
        /// <summary>
        /// Mirrors SerializeRecursiveObject for QueryObject trees, recursing through ChildsQuerys.
        /// </summary>
        private JSONArray SerializeObjectArray(List<QueryObject> queryForm)
        {
            var nodeArray = new JSONArray();

            const string queryId = "queryId";
            const string nodes   = "nodes";

            foreach (var objectSearch in queryForm)
            {
                var jsonNode = new JSONObject();
                jsonNode.put("id", objectSearch.Id);
                jsonNode.put("queryType", objectSearch.Type);
                jsonNode.put("queryDisplayName", objectSearch.Name);
                jsonNode.put("idParent", objectSearch.IdParent);
                jsonNode.put("idStoredQuery", objectSearch.IdStoredQuery);
                jsonNode.put("idCube", objectSearch.IdCube);

                jsonNode.put("prefix", objectSearch.Prefix);

                // An IdQueryForm of 0 or below is written as queryId -1.
                if (objectSearch.IdQueryForm > 0)
                {
                    jsonNode.put(queryId, objectSearch.IdQueryForm);
                }
                else
                {
                    jsonNode.put(queryId, -1);
                }

                // A null child list gives an empty "nodes" array, and an empty list gives the same
                // result through the recursion.
                if (objectSearch.ChildsQuerys != null)
                {
                    jsonNode.put(nodes, SerializeObjectArray(objectSearch.ChildsQuerys));
                }
                else
                {
                    jsonNode.put(nodes, new JSONArray());
                }

                nodeArray.put(jsonNode);
            }

            return nodeArray;
        }
        /// <summary>
        /// Uses Uri.EscapeUriString, which percent-encodes characters not allowed in a URI but
        /// leaves reserved ones such as '/', '?' and '#'.
        /// </summary>
        private string EscapedUri(object name)
        {
            return Uri.EscapeUriString(name.ToString());
        }

        /// <summary>
        /// A null header gives an empty array. Each cell's display name comes from CustomValue, and
        /// its dataType is the hash code of DataType, a number rather than a name.
        /// </summary>
        private JSONArray SerializeHeader(CellVo[] header)
        {
            const string orderable = "orderable";
            const string cName = "xpath";
            const string datatype = "dataType";
            const string fieldName = "fieldName";

            var jsonObject = new JSONArray();
            if (header != null)
            {
                foreach (var cell in header)
                {
                    var jsonCell = new JSONObject();
                    jsonCell.put("displayName", cell.CustomValue);
                    jsonCell.put(datatype, cell.DataType.GetHashCode());
                    jsonCell.put(cName, cell.Xpath);
                    jsonCell.put(fieldName, cell.FieldName);
                    if (cell.FieldName != null)
                    {
                        // orderable is false only for the exact, case-sensitive field name
                        // "baworkflowpath" and true for any other non-null name; with a null
                        // FieldName the key is omitted.
                        jsonCell.put(orderable, cell.FieldName.Equals("baworkflowpath") ? (object)false : (object) true);
                    }
                    jsonObject.put(jsonCell);
                }
            }
            return jsonObject;
        }

        /// <summary>
        /// Rows follow the first dimension of the array and columns the second, so a 3×4 array
        /// gives three arrays of four entries. A null array gives an empty result.
        /// </summary>
        private JSONArray SerializeDetail(CellVo[,] rows, CCredential credential = null)
        {
            var jsonRows = new JSONArray();
            object value = "";
            if (rows != null)
            {
                for (int row = 0; row < rows.GetLength(0); row++)
                {
                    var jsonRow = new JSONArray();

                    for (int col = 0; col < rows.GetLength(1); col++)
                    {
                        // Null cells are written as null, so a row holds one entry per header
                        // column and later values stay aligned.
                        if (rows[row, col] != null)
                        {
                            // value is declared outside the loops but is assigned for every
                            // non-null cell before it is written, so nothing carries over between
                            // cells.
                            value = rows[row, col].CustomValue;
                            // Dates go through the credential-aware FormatDate, which adds the
                            // time only when it is not midnight.
                            if(value is DateTime)
                            {
                                var date = Convert.ToDateTime(value);
                                value = FormatDate(date, credential);
                            }
                            // Guids and longs are written as strings, so a reader that parses JSON
                            // numbers as doubles keeps every digit of the long.
                            if(value is Guid || value is long)
                            {
                                value = value.ToString();
                            }
                            jsonRow.put(value);
                        }
                        else
                        {
                            jsonRow.put((object)null);
                        }
                    } 

                    jsonRows.put(jsonRow);
                }
            }
            return jsonRows;
        }

        /// <summary>
        /// Formats with a Util that keeps its default credential and passes only the date.
        /// </summary>
        private string FormatDate(DateTime? date)
        {
            var util = new Util.Util();
            return util.FormatDate(date);
        }

        /// <summary>
        /// Shows the time only when the date is not exactly midnight: 00:00:00 gives false,
        /// 00:00:01 gives true, and null gives false.
        /// </summary>
        private string FormatDate(DateTime? date, CCredential credential = null)
        {
            var util = new Util.Util
            {
                Credential = credential
            };
            return util.FormatDate(date, date.HasValue ? (date.Value.TimeOfDay.TotalSeconds > 0) : false);
        }
        #endregion
    }
}
