/*
 * Chains a render and a multi-action batch on one request. The second step's h_secondaction and
 * h_secondactions are read from the form and removed, and then RenderAshxHandler runs on what
 * remains. If the render succeeds, the form is rewritten so h_action and h_actions carry the
 * second step, with the render's page cache id put into each action. MultiActionAshxHandler then
 * processes it. The form is read-only, so it is unlocked and relocked through reflection.
 */
using System.Reflection;
using System.Web;
using System.Web.UI;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.CustomAttributes;
using PrireNor.Render.JQuery.View;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Services.AshxRedirection.MultiAction;
using PrireNor.Web.Services.AshxRedirection.Render;

namespace PrireNor.Web.Services.AshxRedirection.QuickAction
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("QuickAction")]
    public class QuickActionRedirection : IAshxHandler
    {

        /// <summary>
        /// These fields carry the second step from the first form edit to the second, so an
        /// instance serves one request.
        /// </summary>
        private string secondAction;
        private string secondActions;

        private string guidPageCache;
        public void HandleRequest(HttpContext context)
        {
            ModificatedRequestForRender(context);
            guidPageCache = ExecuteRenderAndGetPageCache(context, out bool renderFailed);
            // On a failed render the response keeps only the render's output.
            if (renderFailed)
                return;
            ModificatedRequestForMultiAction(context, guidPageCache);
            ExecuteMultiAction(context);
        }

        private void ModificatedRequestForMultiAction(HttpContext context, string guidPageCache)
        {
            MethodInfo miMakeReadWrite = FormMethod(context, "MakeReadWrite", "Unprotect");
            MethodInfo miMakeReadonly = FormMethod(context, "MakeReadOnly", "Protect");
            FieldInfo formBackUpField = FormField(context);
            // Unlocks, edits, stores the collection back into the request's form field, and
            // relocks, in that order.
            miMakeReadWrite.Invoke(context.Request.Form, null);
            SetNextRequest(context,guidPageCache);
            formBackUpField.SetValue(context.Request, context.Request.Form);
            miMakeReadonly.Invoke(context.Request.Form, null);
        }

        /// <summary>
        /// The form's unlocking (locking) method: .NET's HttpValueCollection has it under the first
        /// name, Mono's WebROCollection under the second.
        /// </summary>
        private static MethodInfo FormMethod(HttpContext context, string name, string monoName)
        {
            System.Type form = context.Request.Form.GetType();
            return form.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                ?? form.GetMethod(monoName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        /// <summary>The request's form field: "_form" on .NET, "form" on Mono.</summary>
        private static FieldInfo FormField(HttpContext context)
        {
            return context.Request.GetType().GetField("_form", BindingFlags.Instance | BindingFlags.NonPublic)
                ?? context.Request.GetType().GetField("form", BindingFlags.Instance | BindingFlags.NonPublic);
        }

        private void SetNextRequest(HttpContext context, string guidPageCache)
        {
            context.Request.Form["h_action"] = secondAction;
            context.Request.Form["h_actions"] = RepaceTagGuidRender(guidPageCache);
        }

        private string RepaceTagGuidRender(string guidPageCache)
        {
            // Inserts the cache id before every "h_action" key, so [{"h_action":"save"}] becomes
            // [{"h_pageCacheId": "g", "h_action":"save"}] for id g. Objects without that key get
            // none, and a missing h_secondactions throws here.
            return secondActions.Replace("\"h_action\"", "\"h_pageCacheId\": \"" + guidPageCache + "\", \"h_action\"");
        }

        private void ExecuteMultiAction(HttpContext context)
        {
            Page page = new MultiActionAshxHandler();
            page.ProcessRequest(context);
        }

        private void ModificatedRequestForRender(HttpContext context)
        {
            MethodInfo miMakeReadWrite = FormMethod(context, "MakeReadWrite", "Unprotect");
            MethodInfo miMakeReadonly = FormMethod(context, "MakeReadOnly", "Protect");
            FieldInfo formBackUpField = FormField(context);
            miMakeReadWrite.Invoke(context.Request.Form, null);
            SaveNextRequest(context);
            CleanNextRequest(context);
            formBackUpField.SetValue(context.Request, context.Request.Form);
            miMakeReadonly.Invoke(context.Request.Form, null);
        }

        private static void CleanNextRequest(HttpContext context)
        {
            // Removed so the render step does not see the second step's parameters.
            context.Request.Form.Remove("h_secondaction");
            context.Request.Form.Remove("h_secondactions");
        }
        private void SaveNextRequest(HttpContext context)
        {
            secondAction = context.Request.Form["h_secondaction"];
            secondActions = context.Request.Form["h_secondactions"];
        }

        private static string ExecuteRenderAndGetPageCache(HttpContext context, out bool renderFailed)
        {
            RenderAshxHandler pageRender = new RenderAshxHandler();
            pageRender.ProcessRequest(context);
            renderFailed = pageRender.Failed;
            // Failed and GuidPageCache are read after the render has finished processing.
            return pageRender.GuidPageCache;
        }
    }
}
