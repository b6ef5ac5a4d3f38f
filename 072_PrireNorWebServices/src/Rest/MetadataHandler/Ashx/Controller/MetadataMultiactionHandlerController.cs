/*
 * Runs a batch of metadata operations sent as a JSON array in the h_actions form field and writes
 * back a JSON array holding one result per element, in input order. DoRequest builds one
 * request-info object, one model and one facade. Each element then overwrites the action and
 * parameters on those shared objects. ProcessRequest stores the facade's answer on the model, and
 * Render serializes it. An exception in one element becomes an error entry carrying that element's
 * h_tag, so the later elements still run.
 */
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs;
using PrireNor.Defs.Extensions;
using PrireNor.UI.WFBase;
using PrireNor.Web.Services.AshxRedirection.MultiAction;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.ExceptionManagement;
using PrireNor.Web.Services.Rest.MetadataHandler.Controller;
using PrireNor.Web.Services.Rest.MetadataHandler.Facade;
using PrireNor.Web.Services.Rest.MetadataHandler.Model;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.Request;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.Response;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.MetadataHandler.Serializer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using static PrireNor.Web.Services.Rest.Base.BaseHandlerView;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Ashx.Controller
{
    public class MetadataMultiactionHandlerController : BaseHandlerController
    {
        #region Properties

        private const string ACTION_PREFIX = "h_";
        /// <summary>
        /// Only the presence of this field is checked; the operations themselves are read from the
        /// h_actions field.
        /// </summary>
        private const string ACTION_NAME = "h_action";
        private const string ACTIONS_NAME = "h_actions";
        /// <summary>
        /// These three fields are created once per DoRequest and then mutated for every array
        /// element. Elements must therefore be processed one after another, and each one must set
        /// its own parameters before its action runs.
        /// </summary>
        BaseRequestInfo requestInfo;
        MetadataHandlerFacade facade;
        new MetadataHandlerModel _model;
        #endregion
        #region Constructors
        public MetadataMultiactionHandlerController() { }
        public MetadataMultiactionHandlerController(HttpContext context) : base(context) { }
        #endregion
        /// <summary>
        /// Writes the batched results straight to the response instead of going through
        /// RenderResult, which this class overrides to throw.
        /// </summary>
        public override void DoRequest(HttpContext context)
        {
            // This is checked before any state is built or output is written, so a missing
            // h_action fails the whole request with a 400.
            if (string.IsNullOrEmpty(context.Request[ACTION_NAME]))
            {
                throw new BaseHandlerException(400, "Unknown action");
            }
            // getECMMetadata is only a starting value here; ProccessSingleMetadataHandlerRequest
            // replaces the action on both the request info and the model for each element.
            requestInfo = new MetadataHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, MetadataHandlerActions.getECMMetadata);
            _model = new MetadataHandlerModel(requestInfo, context, MetadataHandlerActions.getECMMetadata);
            facade = GetModelFacade(_model);
            // The JSON array is assembled by hand. Each entry is followed by a comma, and the last
            // comma is trimmed afterwards. For example, two entries a and b give "[a,b," and then
            // "[a,b]", while zero entries leave "[]".
            StringBuilder results = new StringBuilder("[");
            // DateParseHandling.None keeps date-like strings as plain strings, so parameter values
            // reach the getters exactly as sent.
            using (StringReader textReader = new StringReader(context.Request[ACTIONS_NAME]))
            using (var jsonReader = new JsonTextReader(textReader) { DateParseHandling = DateParseHandling.None })
            {
                // A parse failure here is outside the per-element try, so malformed h_actions
                // fails the whole batch rather than producing error entries.
                JToken actions = ParseActions(jsonReader);

                int count = 0;
                foreach (JToken token in actions)
                {
                    MultiActionResult singleResult = null;
                    try
                    {
                        // The tag check is inside the try, so a rejected tag yields an error entry
                        // for that element only.
                        ValidateXSSOnTag(token);
                        // Enum.Parse is case-sensitive by default. An action name that matches no
                        // member throws, and the catch below turns that into an error entry.
                        MetadataHandlerActions action = (MetadataHandlerActions)
                            Enum.Parse(typeof(MetadataHandlerActions), token["action"].ToString());
                        singleResult = new MultiActionSuccessResult(
                            this.ProccessSingleMetadataHandlerRequest(action, context, token),
                            GetString(token, "h_tag", true).EncodeJson()
                        );
                    }
                    catch (Exception e)
                    {
                        singleResult = new MultiActionErrorResult(
                            e.GetMessageEncodedJson(),
                            GetString(token, "h_tag", true).EncodeJson()
                        );
                    }
                    results.Append(singleResult.toJSON());
                    results.Append(",");
                    count++;
                }
                // The trailing comma is removed only when at least one entry was written;
                // otherwise the opening bracket would be deleted.
                if (count > 0)
                {
                    results.Remove(results.Length - 1, 1);
                }
                results.Append("]");
            }
            // Clear drops anything already buffered. An expiry of -1 and Cache-Control no-cache
            // stop clients from reusing a previous batch result.
            Response.Clear();
            Response.ContentType = "application/json";
            Response.Expires = -1;
            Response.AddHeader("Cache-Control", "no-cache");
            context.Response.Write(results.ToString());
        }
        /// <summary>
        /// A bare catch maps every reader failure, whatever its type, to ServiceArgumentException.
        /// </summary>
        private static JToken ParseActions(JsonTextReader actionsAsJson)
        {
            try
            {
                return JToken.ReadFrom(actionsAsJson);
            }
            catch
            {
                throw new ServiceArgumentException();
            }
        }
        private void ValidateXSSOnTag(JToken token)
        {
            // h_tag is echoed back in every result entry, so a tag with characters flagged by
            // ContainsXSSCharacters is refused before any work is done for that element.
            if (UtilServer.ContainsXSSCharacters(GetString(token, "h_tag", true)))
            {
                throw new ServiceArgumentException();
            }
        }
        private string ProccessSingleMetadataHandlerRequest(MetadataHandlerActions action, HttpContext context, JToken token)
        {
            (requestInfo as MetadataHandlerRequestInfo).Action = action;
            // Only these five actions are accepted in a batch. Any other parsed action throws a
            // 400, which DoRequest records as that element's error entry.
            if (action == MetadataHandlerActions.getECMMetadata ||
                action == MetadataHandlerActions.getFileProperties ||
                action == MetadataHandlerActions.checkOutFile ||
                action == MetadataHandlerActions.cancelCheckOut ||
                action == MetadataHandlerActions.delete)
            {
                SetParameters(token, requestInfo as MetadataHandlerRequestInfo);
            }
            else
            {
                throw new BaseHandlerException(400, "Invalid Multiaction Metadata Operation");
            }
            // The model's action must match the request info's action, because both ProcessRequest
            // and Render switch on model.Action.
            _model.Action = action;
            _model.ResponseInfo = (ProcessRequest(facade, _model));

            // Rendering uses the controller's _context field, not the context parameter passed to
            // this method.
            string response = RenderSingleMetadataResult(_context, _model);
            return response;

        }
        public string RenderSingleMetadataResult(HttpContext context, MetadataHandlerModel model)
        {
            IJsonMetadataHandlerSerializer serializer = new JsonMetadataHandlerSerializer();
            return Render(serializer, model, context);
        }
        private IResponseInfo ProcessRequest(MetadataHandlerFacade metadataHandlerFacade, MetadataHandlerModel model)
        {
            // The facade is shared across elements, so its Context is reset from the model before
            // every call.
            metadataHandlerFacade.Context = model.HandlerContext;
            IResponseInfo responseInfo;
            // getECMMetadata stores its result in ECMMetadata and getFileProperties stores its
            // result in ActionResponse. Render reads the same property for each action.
            switch (model.Action)
            {

                case MetadataHandlerActions.getECMMetadata:
                    responseInfo = new MetadataResponseInfo();
                    (responseInfo as MetadataResponseInfo).ECMMetadata = metadataHandlerFacade
                        .GetECMMetadata((model.RequestInfo as MetadataHandlerRequestInfo).ECMMetadataInfo);
                    break;
                case MetadataHandlerActions.getFileProperties:
                    responseInfo = new MetadataResponseInfo();
                    ((responseInfo as MetadataResponseInfo).ActionResponse) = (metadataHandlerFacade
                        .GetFileProperties((model.RequestInfo as MetadataHandlerRequestInfo).ECMMetadataInfo));
                    break;
                default:
                    return null;
            }
            return responseInfo;
        }

        private MetadataHandlerFacade GetModelFacade(MetadataHandlerModel model)
        {
            // The current handler must be a CSite; any other handler type makes this cast throw
            // before any element is processed.
            CSite site = (CSite)model.RequestInfo.Context.CurrentHandler;
            return new MetadataHandlerFacade(model.RequestInfo.Credential, site.oBLContentManager, site.ApplicationSettingsFacade);
        }

        private string Render(IJsonMetadataHandlerSerializer serializer, BaseHandlerModel model, HttpContext context)
        {
            // This fallback is returned when the model's action matches none of the cases below.
            string response = "{'message':'Undefined action'}";
            MetadataHandlerModel m = model as MetadataHandlerModel;
            IResponseInfo ri = m.ResponseInfo;

            switch (m.Action)
            {
                
                case MetadataHandlerActions.getECMMetadata:
                    response = serializer.SerializeObject((ri as MetadataResponseInfo).ECMMetadata);
                    break;
                case MetadataHandlerActions.updateECMMetadata:
                case MetadataHandlerActions.getFileProperties:
                case MetadataHandlerActions.checkOutFile:
                case MetadataHandlerActions.cancelCheckOut:
                case MetadataHandlerActions.delete:
                    response = serializer.SerializeObject((ri as MetadataResponseInfo).ActionResponse);
                    break;
            }

            // Newlines are stripped from every rendered result except viewECMFile, so each entry
            // stays on a single line inside the batch array.
            if (m.Action != MetadataHandlerActions.viewECMFile)
            {
                response = RemoveNewLineCharacter(response);
            }
            return response;
        }
        private void SetParameters(JToken json, MetadataHandlerRequestInfo requestInfo)
        {
            // Each value is read from the current array element, not from the request, so every
            // element carries its own identifiers.
            int idFileUpload = GetInteger(json, "idFileUpload", false);
            int idCase = GetInteger(json, "idWorkItem", false);
            string path = GetString(json, "xPath", true);
            int idAttrib = GetInteger(json, "idAttrib", false);
            string fileName = GetString(json, "fileName", false);
            long idRow = 0; //idRow is obsolete, field is omitted in components
            // rowNumber and idStage are always zero and the error-file list is always empty in
            // batch requests; only the element's identifiers, path, file name and xpath context
            // vary.
            int rowNumber = 0;
            string xpathContext = GetString(json, "xpathContext", false);
            int idStage = 0;
            string sFilesWithErrors = "";
            requestInfo.ECMMetadataInfo = new ECMMetadataRequestInfo(idFileUpload, idCase, path, idAttrib, idRow, rowNumber, xpathContext, idStage, fileName, sFilesWithErrors);

            //if workitem is -1, then this is a summary form widget
            if (idCase == -1){
                requestInfo.ECMMetadataInfo.IsSummaryForm = true;
            }
        }
        private void SetJobParameters(HttpContext context, MetadataHandlerRequestInfo requestInfo)
        {
            int idJob = GetInteger(context, "idJob", true);
            requestInfo.ECMMetadataInfo = new ECMMetadataRequestInfo();
            requestInfo.ECMMetadataInfo.IdJob = idJob;
        }
        private void SetECMUploadIdParameter(HttpContext context, MetadataHandlerRequestInfo requestInfo)
        {
            int idFileUpload = GetInteger(context, "idUpload", true);
            requestInfo.ECMMetadataInfo = new ECMMetadataRequestInfo();
            requestInfo.ECMMetadataInfo.IdFileUpload = idFileUpload;
        }
        private void SetParametersMetadata(HttpContext context, MetadataHandlerRequestInfo requestInfo)
        {
            requestInfo.ECMMetadataValue = new Dictionary<string, object>();
            string jsonMetadata = GetString(context, "metaValues", false);
            if (jsonMetadata.Length == 0 || jsonMetadata == "[]") return;
            JSONObject jsonObject = new JSONObject(jsonMetadata);
            if (jsonObject.has("metadataValues"))
            {
                JSONArray metaValues = (JSONArray)jsonObject.get("metadataValues");
                for (var i = 0; i < metaValues.length(); i++)
                {
                    JSONObject metadata = (JSONObject)metaValues.get(i);
                    string idMetadata = Convert.ToString(metadata.get("idMetadata"));
                    object value = metadata.get("value");
                    if (value != null && value.ToString().Length > 0)
                        requestInfo.ECMMetadataValue.Add(idMetadata, value);
                }
            }
        }
        private void SetParametersContent(HttpContext context, MetadataHandlerRequestInfo requestInfo)
        {
            byte[] fileBytes = null;
            if (context.Request.Files.Count > 0)
            {
                fileBytes = new byte[context.Request.Files[0].ContentLength];
                // Only the first uploaded file is read; Read is repeated until the buffer is full
                // or the stream ends.
                Prirenor.UtilCommon.UtilCommons.FillBuffer(context.Request.Files[0].InputStream, fileBytes);
            }
            requestInfo.FileBytes = fileBytes;
        }
        /// <summary>
        /// The batch response is written entirely in DoRequest, so the base single-result rendering
        /// path is refused.
        /// </summary>
        protected override void RenderResult(HttpContext context, BaseHandlerModel model)
        {
            throw new NotSupportedException();
        }
    }
}
