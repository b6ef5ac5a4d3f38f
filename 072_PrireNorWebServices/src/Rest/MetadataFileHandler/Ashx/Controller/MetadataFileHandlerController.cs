/*
 * Serves ECM file content through an HTTP handler. DoRequest validates the action parameter,
 * builds request info from query values with the user's credential and UI culture, wraps it in a
 * model, and passes it to a facade built from the current CSite page. ProcessRequest stores the
 * facade's file content on the model, and Render writes it out as a binary response with MIME type
 * and Content-Disposition headers. Only the viewECMFile action is accepted; any other value ends
 * in an exception before a facade is created.
 */
using System;
using System.Text;
using System.Globalization;
using System.Web;
using PrireNor.Web.Services.Rest.Base;

using PrireNor.UI.WFBiz;
using PrireNor.UI.WFBase;

using PrireNor.Web.Services.Rest.MetadataFileHandler.Facade;
using PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Model;
using PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Model.Request;
using PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Model.Response;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.MetadataHandler.Model.ValueObject;
using CSite = PrireNor.UI.WFBiz.CSite;

namespace PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Controller
{
    /// <summary>
    /// Controller to attend Metadata File Handler Requests
    /// </summary>
    public class MetadataFileHandlerController :BaseHandlerController
    {
        /// <summary>
        /// Replaced by DoRequest on every request; Render reads it back through the model passed to
        /// RenderResult.
        /// </summary>
        private MetadataFileHandlerModel _model;
        /// <summary>
        /// Property to set and get the model.
        /// </summary>
        public MetadataFileHandlerModel Model
        {
            get { return _model; }
            set { _model = value; }
        } // Model


        /// <summary>
        /// Empty constructor
        /// </summary>
        public MetadataFileHandlerController()
        {

        } // MetadataFileHandlerController

        /// <summary>
        /// Constructor
        /// </summary>
        public MetadataFileHandlerController(HttpContext context) : base(context)
        {

        } // MetadataFileHandlerController

        #region Method/Operations

        /// <summary>
        /// Method to execute the metadata requests 
        /// </summary>
        /// <param name="context">Current context</param>
        public override void DoRequest(HttpContext context)
        {
            // A missing or empty action yields a 400 BaseHandlerException.
            if (string.IsNullOrEmpty(context.Request["action"]))
            {
                throw new BaseHandlerException(400, "Unknown action");
            }

            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not an
            // enum member, not the 400 above; a numeric string parses to that value and then falls
            // to the 400 below.
            var action = (MetadataFileHandlerActions)Enum.Parse(typeof(MetadataFileHandlerActions), context.Request["action"]);
            var requestInfo = new MetadataFileHandlerRequestInfo(context, this.oUser.Credential, CultureInfo.CurrentUICulture, action);
            switch (action)
            {
                case MetadataFileHandlerActions.viewECMFile:
                    // SetParameters must run before the model is built, because ProcessRequest
                    // reads ECMMetadataInfo from this request info.
                    SetParameters(context, requestInfo as MetadataFileHandlerRequestInfo);
                    break;
                default:
                    throw new BaseHandlerException(400, "Invalid Metadata Operation");
            }

            //Setting model and execute action
            _model = new MetadataFileHandlerModel(requestInfo, context, action);
            MetadataFileHandlerFacade facade = GetModelFacade(_model);
            // ProcessRequest must finish before rendering, since Render reads ResponseInfo from
            // the model.
            _model.ResponseInfo = ProcessRequest(facade, _model);
            RenderResult(_context, _model);

        } // DoRequest

        /// <summary>
        /// Method to attend the specific request
        /// </summary>
        /// <param name="metadataHandlerFacade"></param>
        /// <param name="model"></param>
        private IResponseInfo ProcessRequest(MetadataFileHandlerFacade metadataHandlerFacade, MetadataFileHandlerModel model)
        {
            //Set configuration
            metadataHandlerFacade.Context = model.HandlerContext;

            //Execute request
            IResponseInfo response;
            // The default branch returns null; DoRequest has already rejected every other action,
            // so it is not reached from there.
            switch (model.Action)
            {
                case MetadataFileHandlerActions.viewECMFile:
                    response = new MetadataFileResponseInfo();
                    (response as MetadataFileResponseInfo).ECMFileContent = metadataHandlerFacade.ViewFile((model.RequestInfo as MetadataFileHandlerRequestInfo).ECMMetadataInfo);
                    break;
                default:
                    return null;
            }// switch

            return response;
        } // ProccessRequest

        /// <summary>
        ///  Renders the retreived information for every request
        /// </summary>
        /// <param name="context"></param>
        /// <param name="model"></param>
        protected override void RenderResult(HttpContext context, BaseHandlerModel model)
        {
            Render(model, context);
        } // RenderResult


        /// <summary>
        /// Renders the file Content
        /// </summary>
        /// <param name="model"></param>
        private void Render(BaseHandlerModel model, HttpContext context)
        {
            // The JSON content type and fallback message apply only to actions other than the file
            // view.
            context.Response.ContentType = "application/json";
            string fullResponse = "{'message':'Undefined action'}";
            var currentModel = model as MetadataFileHandlerModel;
            IResponseInfo currentReponse = currentModel.ResponseInfo;
            switch (currentModel.Action)
            {
                case MetadataFileHandlerActions.viewECMFile:
                    var eCMFileContent = (currentReponse as MetadataFileResponseInfo).ECMFileContent;
                    // Clearing the response and its headers drops everything set earlier,
                    // including the JSON content type, before the file bytes are written.
                    context.Response.Clear();
                    context.Response.ClearHeaders();
                    context.Response.ContentType = eCMFileContent.FileContent.getMimeType();
                    // For example, a disposition method of attachment and a file name of
                    // report.pdf produce the header value attachment; filename=report.pdf.
                    context.Response.AddHeader("Content-Disposition", eCMFileContent.ContentDispositionMethod +"; filename=" + eCMFileContent.FileName);
                    context.Response.BinaryWrite(eCMFileContent.FileContent.getContent());
                    break;
            }
            if (currentModel.Action != MetadataFileHandlerActions.viewECMFile)
            {
                context.Response.Write(BaseHandlerView.RemoveNewLineCharacter(fullResponse));
            }
        } // Render

        /// <summary>
        /// Method that set parameters includes in handler request
        /// </summary>
        /// <param name="context"></param>
        /// <param name="requestInfo"></param>
        private void SetParameters(HttpContext context, MetadataFileHandlerRequestInfo requestInfo)
        {
            //Get standard parameters
            var idFileUpload = GetInteger(context, "idFileUpload", false);
            var idWorkItem = GetLong(context, "idWorkItem", false);
            // xPath is the only value read with the third argument set to true.
            var xPath = this.GetString(context, "xPath", true);
            var idAttrib = GetInteger(context, "idAttrib", false);
            var fileName = GetString(context, "fileName", false);
            // Set parameters default value
            int idTask = 0;
            // Task, node and case ids default to 0 and the entity id to an empty string; none of
            // them is read from the request.
            long idNode = 0;
            string xpathContext = GetString(context, "xpathContext", false);
            int idCase = 0;
            string idEntity = "";
            requestInfo.ECMMetadataInfo = new ECMMetadataRequestInfo(idFileUpload, idWorkItem, xPath, idAttrib, idNode, idTask, xpathContext, idCase, fileName, idEntity);
            // An idWorkItem of -1 flags the request as coming from a summary form; any other
            // value, including 0, leaves the flag at its default.
            if (idWorkItem == -1)
            {
                requestInfo.ECMMetadataInfo.IsSummaryForm = true;
            }
            
        } // SetParameters

        /// <summary>
        /// Gets the facade
        /// </summary><returns> 
        /// Facade definition
        /// </returns>
        /// <param name="model"></param>
        private MetadataFileHandlerFacade GetModelFacade(MetadataFileHandlerModel model)
        {
            // The current handler must be a CSite page, or the cast throws InvalidCastException;
            // its content manager and settings facade, plus the request credential, build the
            // facade.
            var handler = (CSite)model.RequestInfo.Context.CurrentHandler;
            return new MetadataFileHandlerFacade(model.RequestInfo.Credential, handler.oBLContentManager, handler.ApplicationSettingsFacade);
        } // GetModelFacade

        #endregion Method/Operations

    } // MetadataFileHandlerController
}
