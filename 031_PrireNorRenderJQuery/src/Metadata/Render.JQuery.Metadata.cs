/*
 * Base for strategies that supply a form, with helpers for subclasses: load a form by its id,
 * replace a form's buttons with those of a task, and mark a JSON form as not editable. The button
 * merge works on the form's JSON text and writes the result back into the same form object.
 */
using System;
using System.Web;
using PrireNor.Defs.Render;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Web.Interfaces.Render;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Metadata.Forms;
using PrireNor.EntityManager;
using System.Web.Script.Serialization;
using Prirenor.Metadata.ProcessEngine;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Process.Catalog;
using Newtonsoft.Json.Linq;
using LanguageExt;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    public abstract class MetadataStrategy : IMetadataStrategy
    {
        public abstract Form GetForm();

        internal static Form GetFormById(Guid guidForm)
        {
            // Resources for the form id are loaded before the forms manager is asked for the form
            // itself.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LoadSpecificResources(guidForm);
            return
                ServiceLocator.GlobalLazyComponentForLegacyCode<IFormsMetadataManager>.Service.GetForm<Form>(
                    guidForm, "FCMt");
        }

        internal void MergeTaskButtonsIntoForm(Form form, Guid taskGuid)
        {
            TaskAction action = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetTaskActions(ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service, taskGuid);
            // With no action or empty content the form is left unchanged.
            if (action != null && !string.IsNullOrEmpty(action.Content))
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                dynamic formJson = serializer.Deserialize<dynamic>(form.Json);
                dynamic taskButtonsJson = serializer.Deserialize<dynamic>(action.Content);
                // Each task button's caption gets the action id as its translation object id.
                for (int i = 0; i < taskButtonsJson["buttons"].Length; i++ )
                {
                    taskButtonsJson["buttons"][i]["properties"]["caption"]["i18n"]["idObject"] = action.Id.Value.ToString();
                }

                // The task buttons replace any existing form buttons rather than being appended.
                formJson["properties"]["buttons"] = taskButtonsJson["buttons"];

                formJson["properties"]["usecustombuttons"] = true;
                
                // The caller's form is changed in place.
                form.Json = serializer.Serialize(formJson);
            }
        }

        internal JObject SetReadOnlyForm(JObject jsonForm)
        {
            ((JObject)jsonForm["properties"]).Add("editable", JObject.Parse("{\"fixedvalue\":\"false\"}"));
            return jsonForm;
        }
    }
}
