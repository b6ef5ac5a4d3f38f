/*
 * Renders a form for a workitem as a web page, and answers later Ajax requests for single control
 * properties. ProcessRequest reads the case, workitem and form ids from the request and checks
 * that the signed-in user may access the case. It then builds the form through RenderManager,
 * using a PageCache kept in the session under "pageCache". ProcessAjaxCall depends on an earlier
 * ProcessRequest in the same session, because it takes the case and workitem ids from that cache.
 * Both methods register an operation cache at the start and unregister it in a finally block.
 */
using System;

using PrireNor.PAL.Util;
using PrireNor.Cache;

using PrireNor.Render.Old.Metadata;
using PrireNor.WFES;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;

namespace PrireNor.Render.Old
{
    /// <summary>
    /// Summary description for RenderController.
    /// </summary>
    public class RenderController : System.Web.UI.Page
    {
             
        protected void Page_Load(object sender, System.EventArgs e)
        {           
        }

        public void ProcessRequest() {

            // Paired with the unregister in the finally block, so the operation cache is released
            // even when parsing, the access check or rendering throws.
            CCacheManager.RegisterOperationCache();
            
            try {

                //Parse the parameters
                System.Web.HttpRequest request = this.Request;

                // Convert.ToInt32 turns a missing (null) parameter into 0 and throws
                // FormatException on non-numeric text; the same holds for the other two ids.
                int idCase = System.Convert.ToInt32(request["idCase"]);
                long idWorkitem = System.Convert.ToInt64(request["idWorkitem"]);
                int idForm = System.Convert.ToInt32(request["idForm"]);

                //Find Workitem, of a case the signed-in user has access to
                CCredential credential = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(this.Context) as CCredential;
                CProcess process = CWorkflowManager.WfManager.getProcessInstance(credential, idCase);
                // Access is refused when no CCredential is available or the case access service
                // denies the case; the message text comes from the resource manager.
                if (credential == null || !Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseAccessServices>.Service.IsAccessGranted(idCase, credential))
                {
                    throw new System.UnauthorizedAccessException(PrireNor.Render.Util.CResourceManager.RM.GetString("CaseSecurity_YouDontHaveAccessToViewThisCase"));
                }
                CWorkItem workitem = process.getWorkItemById(idWorkitem);

                //See if exist a cache for this workitem and case
                PageCache cache = (PageCache)this.Session["pageCache"];

                // The cache is created once per session and reused, and its ids are overwritten on
                // every full render, so Ajax calls work against the most recently rendered
                // workitem.
                if (cache == null)
                {
                    cache = new PageCache();
                    this.Session.Add("pageCache", cache);
                }
                cache.IdCase = idCase;
                cache.IdWorkitem = idWorkitem;

                //Proccess message
                RenderManager manager = new RenderManager();
                // Cleared before rendering so that controls from an earlier form cannot be reached
                // by render id.
                cache.Clear();
                Container container = manager.getForm(idForm, workitem.Scope, cache);
                this.Response.Write(container.ToString());
            } finally {
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Ajax control property processor
        /// </summary>
        public void ProcessAjaxCall()
        {
            CCacheManager.RegisterOperationCache();
            
            try
            {
                //See if a valid cache exist
                PageCache cache = (PageCache)this.Session["pageCache"];

                if (cache == null)
                {
                    // Without an earlier full render there are no ids or controls to resolve, so
                    // the call is rejected.
                    throw (new System.ApplicationException());
                }

                //Parse the parameters
                System.Web.HttpRequest request = this.Request;

                // The case and workitem come from the session rather than the request, so an Ajax
                // call only sends the render id and the property name.
                int idCase = cache.IdCase;
                long idWorkitem = cache.IdWorkitem;
                int idRender = System.Convert.ToInt32(request["idRender"]);
                string propertyName = request["propertyName"];

                CCredential credential = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(this.Context) as CCredential;
                CWorkItem workitem = CWorkflowManager.WfManager.getProcessInstance(credential, idCase).getWorkItemById(idWorkitem);
                
                //Proccess message                                
                RenderManager manager = new RenderManager();
                // The control is looked up by render id in the session cache that the last getForm
                // call received.
                Control control = cache.GetControl(idRender);
                ControlProperty property = manager.processProperty(workitem.Scope, control, propertyName);
                
                //Write response
                this.Response.Write(property.toJSONValue().ToString());
            }
            finally
            {
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }           

        }
    }
}
