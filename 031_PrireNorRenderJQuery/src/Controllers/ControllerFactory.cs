/*
 * Chooses and builds the controller for one request. GetController traces its inputs, switches on
 * the action and creates a new controller bound to the caller's credential. The long list of form,
 * navigation, save and relation actions share the general Controller, while file, rule, interface,
 * pipeline, SAP, connector, refresh and page-cache actions each get their own subclass. Any action
 * not listed raises ApplicationException. GetRenderFileController skips the switch and builds a
 * RenderFileController on every call.
 */
using System;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Controllers;

namespace PrireNor.Render.JQuery.Controllers
{
    public class ControllerFactory
    {
        #region Properties
        /// <summary>
        /// One static trace instance serves both factory methods for tracing parameters and return
        /// values.
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(ControllerFactory));


        #endregion

        /// <summary>
        /// Factory method return the controller depencing of the Action
        /// </summary>
        /// <param name="credential">Credential info</param>
        /// <param name="action">Action to be executed</param>
        /// <returns>Controller</returns>
        public static BaseController GetController(CCredential credential, Actions action)
        {
            _log.LogParameters("GetController", credential, action);
            // Starts null, but every path through the switch either assigns it or throws, so a
            // null is never returned from here.
            BaseController controller = null;

            switch (action)
            {
                // Deleting a user image gets DeleteFileController, whose post-processing step is
                // empty.
                case Actions.DELETEUSERIMAGE:
                    controller = new DeleteFileController(credential);
                    break;
                case Actions.NEXT:
                case Actions.SAVE:
                case Actions.BACK:
                case Actions.LOADFORM:
                case Actions.ADDRELATION:
                case Actions.ADDRELATIONWITHDATA:
                case Actions.REMOVERELATION:
                case Actions.SAVERELATION:
                case Actions.ROLLBACK:
                case Actions.EDITRELATION:
                case Actions.SEARCHFORM:
                case Actions.SUBMITONCHANGE:
                case Actions.SAVEUSER:
                case Actions.SUBMITDATA:
                case Actions.LOADFORMOFFLINE:
                case Actions.LOADENTITYFORM:
                case Actions.QUERYFORM:
                case Actions.LOADUSERADMINFORM:
                case Actions.LOADUSERPREFERENCESFORM:
                case Actions.LOADSTARTFORM:
                case Actions.CREATENEWCASE:
                case Actions.LOADTEMPLATE:
                case Actions.SAVEFORMLINKRELATION:
                case Actions.COMMIT:
                case Actions.CHECKPOINT:
                case Actions.SAVEUSERPREFERENCES:
                case Actions.NEXTWITHOUTVALIDATIONS:
                case Actions.TRYSAVE:
                case Actions.TRYNEXT:
                    // All these actions share one controller type, and the action itself is not
                    // passed to the constructor.
                    controller = new Controller(credential);
                    break;
                case Actions.PROCESSPROPERTYVALUE:
                    controller = new ProcessPropertyController(credential);
                    break;
                case Actions.ADDFILE:
                    controller = new UploadFileController(credential);
                    break;
                case Actions.SAVEFILE:
                // Saving a general file and saving a user image share SaveFileController, which
                // adds extension and content checks only when the posted xpath is userPicture.
                case Actions.SAVEUSERIMAGE:
                    controller = new SaveFileController(credential);
                    break;
                case Actions.UPDATELETTER:
                    controller = new UpdateLetterController(credential);
                    break;
                case Actions.REFRESH:
                    controller = new RefreshControlController(credential);
                    break;
                case Actions.EXECUTERULE:
                    controller = new ExecuteRuleController(credential);
                    break;
                case Actions.EXECUTEINTERFACE:
                    controller = new ExecuteInterfaceController(credential);
                    break;
                case Actions.EXECUTEPIPELINE:
                    controller = new ExecutePipelineController(credential);
                    break;
                case Actions.EXECUTESAP:
                    controller = new ExecuteSapController(credential);
                    break;
                case Actions.EXECUTESAPCLOUD:
                    controller = new ExecuteSapCloudController(credential);
                    break;
                case Actions.EXECUTECONNECTOR:
                    controller = new ExecuteConnectorController(credential);
                    break;
                case Actions.REFRESHGRIDCELL:
                    controller = new RefreshGridControlController(credential);
                    break;
                case Actions.INVALIDATEPAGECACHE:
                    // The only controller built without the credential; it just releases the
                    // previous page cache.
                    controller = new InvalidatePageCacheController();
                    break;
                default:
                    // The enum name is appended directly after the text, with no separator.
                    throw new ApplicationException("Invalid controller action" + action);
            }

            _log.LogReturnValue("GetController", controller);
            return controller;
        }

        /// <summary>
        /// Factory method return the controller to render a file
        /// </summary>
        /// <param name="credential"></param>
        /// <returns>Controller</returns>
        public static BaseController GetRenderFileController(CCredential credential)
        {
            _log.LogParameters("GetRenderFileController", credential);

            BaseController controller = null;
            // A new instance on every call, whatever the request.
            controller = new RenderFileController(credential);
            _log.LogReturnValue("GetRenderFileController", controller);
            return controller;
        }
    }
}
