/*
 * Handles REST requests for entity data. DoRequest parses the action query value into
 * EntityHandlerActions. An entitiesList request is answered directly from the page's
 * business-layer objects. Every other action copies its query parameters into a request info,
 * builds an EntityHandlerModel and a facade, runs the matching facade call and renders the result.
 * DoRequest, ProcessRequest and Render each switch on the same Action value, so a new action must
 * be added to all three. Responses are JSON, except getFileContent, which replaces the response
 * with the raw file bytes.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Web.UI;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon.JSON;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.EntityHandler.Controller
{
    /// <summary>
    /// Uses oUser, oBLEntity, oBLAuthorization, oItem, Context and _context, which this class does
    /// not declare and takes from its base class.
    /// </summary>
    public class EntityHandlerController : Base.BaseHandlerController
    {
        #region Constants

        /// <summary>
        /// Query-string names read through QueryStringHelper by SetParameters and
        /// SetPermissionRequested; a client must send exactly these names.
        /// </summary>
        private const string IDENTITY_PARAMETER_NAME = "entityId";
        private const string FILTER_PARAMETER_NAME = "filter";
        private const string REQUESTED_PERMISSION_PARAMETER_NAME = "requestedPermission";
        private const string LOCALIZE_PARAMETER_NAME = "localizeValues";
        private const string PARENTENTITYID_PARAMETER_NAME = "parentEntityId";
        #endregion

        #region Fields
        /// <summary>
        /// Model of the current request. DoRequest sets it for every action except entitiesList,
        /// and ProcessRequest reads it again for getFileContent.
        /// </summary>
        private Model.EntityHandlerModel _model;
        /// <summary>
        /// Passed into each facade that GetModelFacade builds.
        /// </summary>
        private PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService _businessEnvironmentService;
        private Interfaces.PAL.IBACEntityManagerUtilServices _BACEntityManagerUtilServices;
        #endregion

        #region Properties

        public Model.EntityHandlerModel Model
        {
            get { return _model; }
            set { _model = value; }
        }
        #endregion

        #region Construcors

        /// <summary>
        /// Return an instance of the controller to be executed
        /// </summary>
        public EntityHandlerController()
        {
            // Both services are resolved once per controller through the global service locator
            // for legacy code; GetModelFacade resolves the second one again before building each
            // facade.
            this._businessEnvironmentService = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService>.Service;
            this._BACEntityManagerUtilServices = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Interfaces.PAL.IBACEntityManagerUtilServices>.Service;
        }

        /// <summary>
        /// Construct instance of HandlerController
        /// </summary>
        /// <param name="context">Current Context</param>
        public EntityHandlerController(HttpContext context)
            : base(context)
        {
        }

        #endregion

        #region Methods

        public override void DoRequest(HttpContext context)
        {
            // Process request method name
            if (string.IsNullOrEmpty(context.Request["action"]))
                throw new ExceptionManagement.ServiceArgumentException("Unknown action");

            // Valid request methods
            string action = context.Request["action"];
            // Enum.Parse is case-sensitive here, so "GetAllEntities" throws ArgumentException. A
            // numeric string such as "99" parses to an undefined value, reaches the default branch
            // below and throws ServiceArgumentException.
            EntityHandlerActions method = (EntityHandlerActions)Enum.Parse(typeof(EntityHandlerActions), action);

            // Built for every action from the user's credential and the current UI culture,
            // including entitiesList, which does not read it.
            Base.BaseRequestInfo requestInfo = new Model.Request.EntityHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, method);

            switch (method)
            {
                // entitiesList writes its own JSON and returns without building a model or calling
                // RenderResult.
                case EntityHandlerActions.entitiesList:
                    ProcessEntitiesList(context);
                    return;
                case EntityHandlerActions.getAllEntities:
                case EntityHandlerActions.queryEntityFilteredByDisplayName:
                case EntityHandlerActions.queryTreeEntityData:
                case EntityHandlerActions.getFileContent:
                    // These four actions first need their query parameters copied into the request
                    // info; goto case then joins the getAdministrableEntities path, which needs
                    // none.
                    SetParameters(context, requestInfo as Model.Request.EntityHandlerRequestInfo);
                    goto case EntityHandlerActions.getAdministrableEntities;
                case EntityHandlerActions.getAdministrableEntities:

                    // Order matters: the model must exist before the facade is built from its
                    // context, and ResponseInfo must be filled before RenderResult reads it.
                    _model = new Model.EntityHandlerModel(requestInfo, context, method);
                    Facade.EntityHandlerFacade entityHandlerFacade = GetModelFacade(_model);
                    this._model.ResponseInfo = ProcessRequest(this.oUser.Credential, entityHandlerFacade, _model);

                    RenderResult(this._context, _model);

                    break;
                default:
                    throw new ExceptionManagement.ServiceArgumentException("Invalid action");
            }
        }

        /// <summary>
        /// Maps the action to a facade call and returns its response info. The three query actions
        /// share QueryEntities, which gets its filter, parent and permission values from the
        /// request info filled by SetParameters.
        /// </summary>
        private Base.IResponseInfo ProcessRequest(Authentication.CCredential credential, Facade.EntityHandlerFacade entityHandlerFacade, Model.EntityHandlerModel model)
        {
            Base.IResponseInfo action;

            switch (model.Action)
            {
                case EntityHandlerActions.getAllEntities:
                case EntityHandlerActions.queryEntityFilteredByDisplayName:
                case EntityHandlerActions.queryTreeEntityData:
                    action = entityHandlerFacade.QueryEntities(credential, (Model.Request.EntityHandlerRequestInfo)model.RequestInfo);
                    break;
                case EntityHandlerActions.getAdministrableEntities:

                    // For administrable entities, a new empty response is created and its
                    // AdminEntites list is filled by the facade for the caller's credential.
                    action = new Model.Response.EntityHandlerResponseInfo();
                    (action as Model.Response.EntityHandlerResponseInfo).AdminEntites = entityHandlerFacade.GetAdministrableEntities(credential);
                    break;
                case EntityHandlerActions.getFileContent:

                    // Reads the request info from _model, the same object that DoRequest passed in
                    // as model.
                    action = entityHandlerFacade.GetFileContent((Model.Request.EntityHandlerRequestInfo)this._model.RequestInfo);
                    break;
                default:
                    throw new ArgumentException("Invalid action to process");
            }

            return action;
        }

        /// <summary>
        /// Gets the facade to be used
        /// </summary>
        /// <param name="model">Current model</param>
        /// <returns>Returns the facade instance</returns>
        private Facade.EntityHandlerFacade GetModelFacade(Model.EntityHandlerModel model)
        {
            // Instantiate De Facade
            CSite site = (PrireNor.UI.WFBiz.CSite)model.RequestInfo.Context.CurrentHandler;
            _BACEntityManagerUtilServices = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Interfaces.PAL.IBACEntityManagerUtilServices>.Service;
            // Builds the facade from the CSite that is the current HTTP handler, so the request
            // must be served by a CSite page or the cast throws InvalidCastException. Five of the
            // constructor arguments are passed as null.
            return new Facade.EntityHandlerFacade(site.oBLEntity, new PrireNor.BL.CBLLocalization(), site.oBLAuthorization, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Forms.IFormsMetadataFacade>.Service, null, null, null, null, null, this._businessEnvironmentService, this._BACEntityManagerUtilServices);
        }

        protected override void RenderResult(HttpContext context, Base.BaseHandlerModel model)
        {
            // Prepare serializer
            Serializer.IJsonEntityHandlerSerializer serializer = new Serializer.JsonEntityHandlerSerializer();

            this.Render(serializer, model, context);
        }

        /// <summary>
        /// Render the model
        /// </summary>
        /// <param name="context">Current context instance</param>
        private void Render(Serializer.IJsonEntityHandlerSerializer serializer, Base.BaseHandlerModel model, HttpContext context)
        {
            // Initialize response properties
            context.Response.ContentType = "application/json";
            // Expires -1 and no-cache stop browsers and proxies from reusing an earlier JSON
            // answer.
            context.Response.Expires = -1;
            context.Response.AddHeader("Cache-Control", "no-cache");

            JSONObject jsonResponse = new JSONObject("{\"message\":\"Undefined action\"}");

            var entityHandlerModel = model as Model.EntityHandlerModel;

            var responseModel = entityHandlerModel.ResponseInfo;

            switch (entityHandlerModel.Action)
            {
                case EntityHandlerActions.getAllEntities:
                case EntityHandlerActions.queryEntityFilteredByDisplayName:
                case EntityHandlerActions.queryTreeEntityData:

                    // The query actions serialize the whole response info, and the text goes
                    // through RemoveNewLineCharacter before it is written.
                    jsonResponse = serializer.Serialize(responseModel as Model.Response.EntityHandlerResponseInfo);
                    context.Response.Write(Base.BaseHandlerView.RemoveNewLineCharacter(jsonResponse.ToString()));

                    break;
                case EntityHandlerActions.getAdministrableEntities:

                    // Only the AdminEntites list is serialized, so the client gets that list
                    // rather than a wrapper object.
                    jsonResponse = serializer.Serialize((responseModel as Model.Response.EntityHandlerResponseInfo).AdminEntites);
                    context.Response.Write(Base.BaseHandlerView.RemoveNewLineCharacter(jsonResponse.ToString()));

                    break;
                case EntityHandlerActions.getFileContent:

                    // File content bypasses the serializer; RenderFileContent clears the JSON
                    // headers set above and writes bytes instead.
                    RenderFileContent(responseModel as Model.Response.EntityHandlerResponseInfo);

                    break;

                default:

                    throw new ArgumentException("Invalid action to display");
            }
        }

        /// <summary>
        /// Renders the file content
        /// </summary>
        /// <param name="responseInfo">Response info</param>
        public void RenderFileContent(Model.Response.EntityHandlerResponseInfo responseInfo)
        {

            try
            {
                //Gets the file content
                byte[] file = responseInfo.FileData.FileConent;

                //Clear http content
                Context.Response.Clear();
                // Clear and ClearHeaders drop the JSON content type and no-cache headers that
                // Render already set, so only the file headers below are sent.
                Context.Response.ClearHeaders();

                //Write to the output stream
                Context.Response.BinaryWrite(file);

                // Write out the content-type and a content disposition
                // so that the document will be downloaded instead of opened
                // in the application itself (e.g. Word or IExplorer)
                Context.Response.ContentType = PrireNor.Render.JQuery.View.ViewUtil.GetContentType(responseInfo.FileData.FileName);
                // The content type is chosen from the file name by ViewUtil.GetContentType, and
                // the same name is sent in Content-Disposition.
                Context.Response.AddHeader("Content-Disposition", "inline; filename=" + responseInfo.FileData.FileName);

                // end the response, don't stream anything else
                Context.Response.End();
            }
            catch (IOException ex)
            {
                // Only IOException is wrapped. In classic ASP.NET, Response.End ends the request
                // by raising ThreadAbortException, which this catch does not intercept.
                throw new PrireNor.Render.JQuery.ExceptionManagement.BaseException(ex);
            }
        }

        /// <summary>
        /// Fills the request info from the query string. It first sets the values every action
        /// uses, then the values its action needs; getAllEntities gets only the common ones.
        /// </summary>
        private void SetParameters(HttpContext context, Model.Request.EntityHandlerRequestInfo requestInfo)
        {
            // Retrieves the parameter utility class
            Base.Util.QueryStringHelper helper = new Base.Util.QueryStringHelper(context);
            // Command parameters
            int idEntity = helper.GetHttpValue(EntityHandlerController.IDENTITY_PARAMETER_NAME, true, 0).Value;
            requestInfo.IdEntity = idEntity;
            // Defaults that queryTreeEntityData and the permission-reading actions override below;
            // getFileContent and getAllEntities keep ViewData.
            requestInfo.IncludeParentInformation = false;
            requestInfo.RequestedPermission = Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType.ViewData;
            requestInfo.LocalizeValules = helper.GetHttpValue(EntityHandlerController.LOCALIZE_PARAMETER_NAME, false, false).Value;

            // Local variables
            string queryFilter = null;

            switch (requestInfo.Action)
            {
                case EntityHandlerActions.getFileContent:

                    var format = new PrireNor.Render.JQuery.View.FormatUtil(null, null);

                    string key = helper.GetHttpValue("entityKey", true, string.Empty);
                    // The key arrives URL-encoded, so a JSON business key only starts with an
                    // opening brace after unescaping.
                    key = Uri.UnescapeDataString(key);

                    long surrogateKey;
                    // A key starting with a brace is a JSON business key, which FormatUtil
                    // resolves to a surrogate key. Any other key must be a decimal within int
                    // range, or Convert.ToInt32 throws FormatException or OverflowException; for
                    // example, "42" gives 42.
                    if (key != null && key.IndexOf("{") == 0)
                    {
                        surrogateKey = format.ProcessJSONBusinessKeyValue(key);
                    }
                    else
                    {
                        surrogateKey = Convert.ToInt32(key);
                    }

                    int uploadId = helper.GetHttpValue("uploadId", true, 0).Value;
                    requestInfo.SurrogateKey = surrogateKey;
                    requestInfo.UploadId = uploadId;
                    break;

                case EntityHandlerActions.queryEntityFilteredByDisplayName:
                    // An absent filter becomes the empty string.
                    queryFilter = helper.GetHttpValue(EntityHandlerController.FILTER_PARAMETER_NAME, false, "");
                    requestInfo.Filter = queryFilter;

                    // Compute permissions requested from request
                    SetPermissionRequested(requestInfo, helper);
                    break;
                case EntityHandlerActions.queryTreeEntityData:

                    requestInfo.IncludeParentInformation = true;
                    int parentEntityId = helper.GetHttpValue(EntityHandlerController.PARENTENTITYID_PARAMETER_NAME, false, 0).Value;
                    // A parent id of zero or below, which is the default when the parameter is
                    // absent, leaves ParentEntityId unset.
                    if (parentEntityId > 0)
                    {
                        requestInfo.ParentEntityId = parentEntityId;
                    }

                    queryFilter = helper.GetHttpValue(EntityHandlerController.FILTER_PARAMETER_NAME, false, "");
                    requestInfo.Filter = queryFilter;

                    // Compute permissions requested from request
                    SetPermissionRequested(requestInfo, helper);
                    break;
                default:
                    // Parameters are not valid to current command, ignoring all
                    break;
            }
        }

        /// <summary>
        /// Parses requestedPermission case-insensitively, so "viewdata" maps to ViewData, and
        /// Enum.Parse also accepts a numeric string. An empty or unknown name, or any other parse
        /// failure, becomes a ServiceArgumentException that names the raw value.
        /// </summary>
        private static void SetPermissionRequested(Model.Request.EntityHandlerRequestInfo requestInfo, Base.Util.QueryStringHelper helper)
        {
            // Retrieves the permission requested
            string permissionString = helper.GetHttpValue(EntityHandlerController.REQUESTED_PERMISSION_PARAMETER_NAME, true, "");
            try
            {
                // Convert to enum and asign
                Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType requestedPermission =
                            (Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType)Enum.Parse(
                                typeof(Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType),
                                permissionString,
                                true);
                requestInfo.RequestedPermission = requestedPermission;

            }
            catch (Exception)
            {
                throw new ExceptionManagement.ServiceArgumentException("Invalid permission type: " + permissionString);
            }
        }

        /// <summary>
        /// Answers the entitiesList action directly from the page objects. Kind "administrable"
        /// returns a JSON array of entities, kind "entitiesData" returns a read-only grid form for
        /// one entity, and any other kind writes nothing.
        /// </summary>
        private void ProcessEntitiesList(HttpContext context)
        {
            string kind = context.Request["kind"];

            if (kind == "administrable")
            {
                // Permission administrable entities
                DataTable entities = oBLEntity.GetAllEntitiesAdministrables();
                ArrayList listAdmin = oBLAuthorization.GetAdministrableEntities(this.oUser.Credential);
                JSONArray jsonAdmin = new JSONArray();

                foreach (DataRow dr in entities.Rows)
                {
                    // Keeps only rows whose idEnt, converted to int, is found in the caller's
                    // administrable list.
                    if (listAdmin.Contains(Convert.ToInt32(dr["idEnt"])))
                    {

                        JSONObject jo = new JSONObject();

                        jo.put("idEnt", dr["idEnt"]);
                        jo.put("entName", dr["entName"]);
                        // The display name comes from the resource catalog, looked up by the
                        // entity's GUID, with entDisplayName passed as the fallback value.
                        string value = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(dr["guidEnt"].ToString()), "DisplayName", dr["entDisplayName"].ToString());

                        jo.put("entDisplayName", value);
                        jo.put("idAddForm", dr["idAddForm"].ToString());

                        jsonAdmin.put(jo);
                    }
                }

                context.Response.Write(jsonAdmin.ToString());
            }

            if (kind == "entitiesData")
            {
                int idEntity = Convert.ToInt32(context.Request["idEntity"]);
                oBLAuthorization.GetEntityPermissions(this.oUser.Credential, idEntity, Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType.Tab);
                CEntity entity = EntityManager.CEntityManager.GetEntity(idEntity);
                IDataProvider dp = UtilServer.CreateDataProvider();
                dp.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                // Reads the entity row by parameterized id and keeps only its idDisplayForm; an
                // unknown id returns no row, and Rows[0] then throws.
                Guid guidForm = UtilCommons.NullToGuid(dp.RunQuery("select idEnt,entName,entDisplayName,entType,entSrc,entSrcType,entSurrogateKey,entDisplayAttrib,guidEnt,idParentEnt,idDisplayForm,idEditForm,idAddForm,AllowDelete,entSrcCacheTimeOut,guidSrcClass,entDescription,entAdministrable,entSrcSystem,entContentType,entExtSrc,entSrcGlobalTimeOut,entLogged,entReplicated,guidReplication,dplyEnt,guidSrcProvider from entity where idEnt = @idEntity", "E").Tables[0].Rows[0]["idDisplayForm"]);
                // Form definition for that display form; each row of its PD table describes one
                // render, which becomes a grid column.
                DataSet currentForm = this.oItem.GetFormInfo(guidForm, null);
                JSONObject json = new JSONObject();
                JSONArray cont = new JSONArray();
                // Response shape: form.elements holds one element whose render later gets the grid
                // properties and the column list, and form.properties holds a fresh random id.
                json.put("elements", cont);
                JSONObject props = new JSONObject();
                props.put("id", Guid.NewGuid().ToString());
                props.put("xpathContext", "");
                props.put("type", "form");
                json.put("properties", props);
                json.put("pageCacheId", 1705618451);
                JSONObject elem = new JSONObject();
                cont.put(elem);
                JSONObject render = new JSONObject();
                elem.put("render", render);
                // Create columns
                JSONArray columns = new JSONArray();
                List<string> xpaths = new List<string>();
                // Rows with an empty attribname are skipped, so they produce neither a column nor
                // a cell.
                foreach (DataRow dr in currentForm.Tables["PD"].Rows)
                {
                    JSONObject p = new JSONObject();
                    p.put("visible", true);
                    p.put("id", dr["guidRender"].ToString());
                    string attrib = dr["attribname"].ToString();
                    if (attrib.Length > 0)
                    {
                        CAttribute currentAttribute = entity.Attributes[attrib];
                        string xpath = currentAttribute.Name;

                        // Related attributes point into the related entity. A positive
                        // idDisplayAttrib picks that attribute by id, an empty one uses the
                        // related entity's DisplayAttrib, and zero or below adds nothing. For
                        // example, attribute Customer with display attribute Name gives the xpath
                        // Customer.Name.
                        if (currentAttribute.RelatedEntity != null)
                        {
                            if (dr["idDisplayAttrib"] != null && dr["idDisplayAttrib"].ToString().Length > 0)
                            {
                                if (Convert.ToInt32(dr["idDisplayAttrib"]) > 0)
                                    xpath += "." + currentAttribute.RelatedEntity.AttributesID[Convert.ToInt32(dr["idDisplayAttrib"])].Name;
                            }
                            else
                            {
                                xpath += "." + currentAttribute.RelatedEntity.DisplayAttrib;
                            }
                        }

                        p.put("xpath", xpath);
                        // xpaths is kept in the same order as columns, so each row's cells after
                        // the id line up with the column list.
                        xpaths.Add(xpath);
                        string displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(dr["guidRender"].ToString()), "DisplayName", dr["rdrDisplayName"].ToString());

                        // Falls back to the attribute's localized name when the render has none.
                        if (CSite.IsEmpty(displayName))
                            displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(dr["guidAttrib"].ToString()), "DisplayName", dr["attribDisplayName"].ToString());

                        p.put("displayName", displayName);

                        string type = null;
                        // rdrType takes precedence over attribType when it is set, and the number
                        // is cast directly to RenderType.
                        RenderType rType = (RenderType)Convert.ToInt32(CSite.IsEmpty(dr["rdrType"]) ? dr["attribType"] : dr["rdrType"]);

                        // Render types not listed here leave type null.
                        switch (rType)
                        {
                            case RenderType.Text:
                                type = "columnText";
                                break;
                            case RenderType.Hidden:
                                type = "columnHidden";
                                break;
                            case RenderType.Numeric:
                                type = "columnNumber";
                                break;
                            case RenderType.Date:
                                type = "columnDate";
                                break;
                            case RenderType.Check:
                                type = "columnBoolean";
                                break;
                            case RenderType.Combo:
                                type = "columnCombo";
                                break;
                        }

                        p.put("type", type);
                        p.put("required", false);
                        p.put("editable", false);
                        // dataType sends the numeric RenderType value alongside the column type
                        // name.
                        p.put("dataType", Convert.ToInt32(rType));
                        JSONObject r = new JSONObject();
                        r.put("properties", p);
                        JSONObject e = new JSONObject();
                        e.put("render", r);

                        columns.put(e);
                    }
                }
                
                
                JSONObject gridProps = new Prirenor.UtilCommon.JSON.JSONObject();

                gridProps.put("editLabel", "Editar");
                // Rows are sorted by the entity's display name in descending order.
                gridProps.put("sortOrder", entity.DisplayName + " DESC");
                gridProps.put("visible", "True");
                gridProps.put("id", "49d43bc5-2a22-4817-833d-54ce9acc9d99");
                gridProps.put("submitOnChange", true);
                gridProps.put("allowAdd", "True");
                // The add link points back to the render handler for this entity and its display
                // form.
                gridProps.put("addUrl", "Rest/Handlers/Render?h_contexttype=entity&h_idEntity=" + idEntity + "&h_idForm=" + guidForm);
                gridProps.put("addLabel", "Add");
                gridProps.put("allowEdit", "True");
                gridProps.put("xpath", "");
                gridProps.put("helpText", "");
                // Create grid data
                ArrayList s = ((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager()).getEntities(idEntity, "");
                JSONArray rows = new JSONArray();
                foreach (BaseEntity e in s)
                {
                    JSONArray row = new JSONArray();
                    // Each row is the record id followed by one value per xpath, read with
                    // getXPath in column order.
                    row.put(e.getId());
                    foreach (string xpath in xpaths)
                    {
                        row.put(e.getXPath(xpath));
                    }
                    rows.put(row);
                }
                JSONObject gridData = new JSONObject();
                gridData.put("rows", rows);
                gridData.put("records", s.Count);
                // All records go out in one page: total and page are fixed at 1, and records is
                // the count.
                gridData.put("total", 1);
                gridData.put("page", 1);

                gridProps.put("data", gridData);
                gridProps.put("type", "grid");
                render.put("properties", gridProps);
                render.put("elements", columns);

                JSONObject jsess = new JSONObject();
                jsess.put("form", json);
                // The form is wrapped in an outer object under the key form.
                context.Response.Write(jsess.ToString());

            }
        }
        #endregion
    }
}
