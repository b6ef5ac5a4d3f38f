/*
 * Turns one smart-folder HTTP request into a JSON reply. DoRequest reads the required action
 * parameter and builds a request info and a SmartFolderHandlerModel, which parses the remaining
 * request values. It then wraps the current page handler's oBLWorkPortal in a facade.
 * ProcessRequest makes the single facade call that matches the action and stores its result in the
 * model's ResponseInfo. Render then serializes the field of that result that belongs to the same
 * action. Both switches must list the same actions, because an action handled in only one of them
 * ends with a null response or the default message.
 */
using System;
using System.Web;
using PrireNor.Defs;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Facade;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.Request;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.Response;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Serializer;
using System.Globalization;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Controller
{
    /// <summary>
    /// Handles the rest -requests for the Smart Folders handler
    /// </summary>
    public class SmartFolderHandlerController : BaseHandlerController
    {
        #region Properties

        /// <summary>
        /// Replaced on every DoRequest call, so it only ever describes the most recent request
        /// handled by this controller instance.
        /// </summary>
        private SmartFolderHandlerModel _model;
        public SmartFolderHandlerModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        #endregion Properties

        /// <summary>
        /// Constructs the controller.
        /// </summary>
        public SmartFolderHandlerController()
        {
        }

        /// <summary>
        /// Constructs the controller from the given http context.
        /// </summary>
        /// <param name="context"></param>
        public SmartFolderHandlerController(HttpContext context) : base(context)
        {
        }

        /// <summary>
        /// Resolves the request and process it according to the parameters given in the query.
        /// </summary>
        /// <param name="context">The current http context whose request().Query carries the parameters sent by the client.</param>
        public override void DoRequest(HttpContext context)
        {
            // A missing or empty action is rejected with a 400 before any parsing or facade work
            // starts.
            if (string.IsNullOrEmpty(context.Request["action"]))
            {
                throw new BaseHandlerException(400, "Unknown action");
            }

            // Enum.Parse is case-sensitive and throws ArgumentException for names that are not
            // members, so a misspelled action ends in that exception rather than the 400 above. A
            // numeric string such as "42" parses even when no member has that value, and then no
            // case in either switch matches.
            SmartFoldersHandlerActions action = (SmartFoldersHandlerActions)Enum.Parse(typeof(SmartFoldersHandlerActions), context.Request["action"]);

            // The credential comes from the base controller's oUser and the culture from the
            // current thread's UI culture, so both reflect the signed-in session rather than
            // anything in the query.
            BaseRequestInfo request = new SmartFoldersHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action);
            //Sets the model
            _model = new SmartFolderHandlerModel(request, context, action);
            
            // Must come after the model is built, because the facade is created from the handler
            // reachable through the model's RequestInfo.Context.
            SmartFoldersHandlerFacade facade = GetModelFacade(_model);

            // ResponseInfo has to be set before rendering, since Render reads only this property
            // to choose what to write.
            _model.ResponseInfo = ProcessRequest(facade, _model);

            //Renders the result
            RenderResult(_context, _model);
        }

        /// <summary>
        /// Processes the request according to the action of the model.
        /// </summary>
        /// <param name="smartFoldersHandlerFacade">The facade used to execute the action.</param>
        /// <param name="model">The model carrying the request data.</param>
        private static IResponseInfo ProcessRequest(SmartFoldersHandlerFacade smartFoldersHandlerFacade, SmartFolderHandlerModel model)
        {
            // Stays null when the action matches no case below, for example an undefined numeric
            // action.
            IResponseInfo response = null;

            switch (model.Action)
            {
                // A missing idFolder reaches the facade as -1, the model's default.
                case SmartFoldersHandlerActions.getUserFolder:

                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).UserSmartFolder =
                        smartFoldersHandlerFacade.GetUserFolders(model.RequestInfo.Credential, model.IdFolder);
                    break;
                case SmartFoldersHandlerActions.getUserFolderByCase:
                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).UserSmartFolder =
                        smartFoldersHandlerFacade.GetFoldersByCase(model.RequestInfo.Credential, model.IdCase, model.IdFolder);
                    break;
                case SmartFoldersHandlerActions.CreateUpdateFolder:
                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).OperationExecuted =
                        smartFoldersHandlerFacade.SaveUpdateCustomFolder(model.RequestInfo.Credential, model.IdFolder, model.IdParentFolder, model.FolderName);
                    break;
                // Unlike the folder reads and saves, this call passes no credential, only the
                // folder and case ids.
                case SmartFoldersHandlerActions.DeleteCaseFromFolder:
                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).OperationExecuted =
                        smartFoldersHandlerFacade.DeleteCaseFromFolder(model.IdFolder, model.IdCase);
                    break;
                // JsonDefinition is the raw text of the "definition" parameter, or an empty string
                // when it was not sent.
                case SmartFoldersHandlerActions.SaveSimpleSmartFolder:
                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).OperationExecuted =
                        smartFoldersHandlerFacade.SaveSimpleFolder(model.JsonDefinition);
                    break;
                case SmartFoldersHandlerActions.GetSimpleSmartFolder:
                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).SmartFolderDef =
                        smartFoldersHandlerFacade.GetSimpleSmartFolder(model.RequestInfo.Credential);
                    break;
                case SmartFoldersHandlerActions.DeleteSimpleSmartFolder:
                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).OperationExecuted =
                        smartFoldersHandlerFacade.DeleteSimpleFolder(model.IdSimpleSmartFolder);
                    break;
                case SmartFoldersHandlerActions.UpdateSimpleSmartFolder:
                    response = new SmartFoldersHandlerResponseInfo();
                    (response as SmartFoldersHandlerResponseInfo).OperationExecuted =
                        smartFoldersHandlerFacade.UpdateSimpleFolder(model.JsonDefinition);
                    break;
            }

            return response;
        }

        /// <summary>
        /// Returns the smart folder model faqade
        /// </summary>
        /// <param name="model">Data that will be used to invoke the facade</param>
        /// <returns>the model facade</returns>
        private SmartFoldersHandlerFacade GetModelFacade(SmartFolderHandlerModel model)
        {
            // The current handler must be a CSite, or the cast throws InvalidCastException before
            // any action runs.
            SmartFoldersHandlerFacade facade =
                new SmartFoldersHandlerFacade(((PrireNor.UI.WFBiz.CSite)(model.RequestInfo.Context.CurrentHandler)).oBLWorkPortal);

            return facade;
        }

        /// <summary>
        /// Renders the serialized model. Decides the representation to be sent to the user.
        /// </summary>
        /// <param name="context">The http context of this request.</param>
        /// <param name="model">The model to be sent to the user.</param>
        protected override void RenderResult(HttpContext context, BaseHandlerModel model)
        {
            IJsonSmartFoldersHandlerSerializer sfSerializer = new JsonSmartFoldersHandlerSerializer();
            Render(sfSerializer, model, context);
        }

        /// <summary>
        /// Serializes the model in a specific output type.
        /// </summary>
        /// <param name="serializer">The serializer to be used for serialization.</param>
        /// <param name="model">The model which wil be sent to the user.</param>
        /// <param name="context">The http context of this request.</param>
        private void Render(IJsonSmartFoldersHandlerSerializer serializer, BaseHandlerModel model, HttpContext context)
        {
            context.Response.ContentType = "application/json";
            // An expiry of -1 minutes marks the response as already expired, and together with the
            // no-cache header it keeps clients from reusing an old folder list.
            context.Response.Expires = -1;
            context.Response.AddHeader("Cache-Control", "no-cache");

            //Default json response
            JSONObject content = new JSONObject("{\"message\":\"Undefined action\"}");
            // A model that is not a SmartFolderHandlerModel becomes null here, and reading
            // ResponseInfo on the next line would then throw.
            SmartFolderHandlerModel smartFolderModel = model as SmartFolderHandlerModel;

            IResponseInfo response = smartFolderModel.ResponseInfo;
            // Any action not listed keeps the default "Undefined action" content.
            switch (smartFolderModel.Action)
            {
                case SmartFoldersHandlerActions.getUserFolder:
                case SmartFoldersHandlerActions.getUserFolderByCase:
                    {
                        // Both folder-reading actions fill UserSmartFolder, so they share one
                        // serializer overload.
                        content = serializer.Serialize((response as SmartFoldersHandlerResponseInfo).UserSmartFolder);
                        break;
                    }
                case SmartFoldersHandlerActions.CreateUpdateFolder:
                case SmartFoldersHandlerActions.DeleteCaseFromFolder:
                case SmartFoldersHandlerActions.SaveSimpleSmartFolder:
                case SmartFoldersHandlerActions.UpdateSimpleSmartFolder:
                case SmartFoldersHandlerActions.DeleteSimpleSmartFolder:
                    {
                        // Every write action reports only the boolean flag, which the serializer
                        // writes as "true" or "false".
                        content = serializer.Serialize((response as SmartFoldersHandlerResponseInfo).OperationExecuted);
                        break;
                    }
                case SmartFoldersHandlerActions.GetSimpleSmartFolder:
                    {
                        content = serializer.Serialize((response as SmartFoldersHandlerResponseInfo).SmartFolderDef);
                        break;
                    }
            }

            // The JSON text passes through BaseHandlerView.RemoveNewLineCharacter before it is
            // written to the response body.
            context.Response.Write(BaseHandlerView.RemoveNewLineCharacter(content.ToString()));
        }
    }
}
