using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prirenor.Catalog;
using Prirenor.Metadata;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.MD.Services.Forms;
using PrireNor.Defs.Render;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Metadata
{
    /// <summary>
    /// The forms the render strategies ask IFormsMetadataFacade for beyond GetByParentId: forms stored under an id are read
    /// through the forms metadata manager (as MetadataStrategy.GetFormById), forms stored under a parent (entity, form,
    /// activity) through the facade's GetByParentId, and the live process global form is built from its data schema.
    /// </summary>
    internal static class FormsMetadataFacadeExtensions
    {
        private static Form GetFormById(Guid formId)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IFormsMetadataManager>.Service.GetForm<Form>(formId, "FCMt");
        }

        private static Form GetFormByParent(IFormsMetadataFacade facade, Guid parentId, Objects type)
        {
            return facade.GetByParentId(parentId, type, LoadType.FullLoad).FirstOrDefault();
        }

        /// <summary>The form generated for an entity (an entity form under the entity)</summary>
        public static Form GetFormByEntity(this IFormsMetadataFacade facade, Guid guidEntity)
        {
            return GetFormByParent(facade, guidEntity, Objects.EntityForm);
        }

        /// <summary>The offline form of a form (an offline form under the form)</summary>
        public static Form GenerateOfflineForm(this IFormsMetadataFacade facade, Guid formId)
        {
            return GetFormByParent(facade, formId, Objects.OfflineForm);
        }

        /// <summary>The form of a plan activity (a form under the activity)</summary>
        public static Form GetPlanForm(this IFormsMetadataFacade facade, Guid activityId, Guid parentId, bool allowEdition, string description)
        {
            return GetFormByParent(facade, activityId, Objects.Form);
        }

        /// <summary>The query form stored under its id</summary>
        public static Form GetQueryForm(this IFormsMetadataFacade facade, Guid key)
        {
            return GetFormById(key);
        }

        /// <summary>The user administration form stored under its id</summary>
        public static Form GetUserAdminForm(this IFormsMetadataFacade facade, Guid key, bool editable, string optionForm, EAuthenticationType authenticationType)
        {
            return GetFormById(key);
        }

        /// <summary>The user preferences form stored under its id</summary>
        public static Form GetUserPreferencesForm(this IFormsMetadataFacade facade, Guid key, bool hasRelatedStakeholder)
        {
            return GetFormById(key);
        }

        /// <summary>
        /// The global (summary/print) form of a live process: one element per data schema property, its type the
        /// property type in lower case, bound to the property name and showing its display name.
        /// </summary>
        public static Form GetAdhocGlobalForm(this IFormsMetadataFacade facade, List<AdhocDataSchemaProperty> properties)
        {
            var elements = new JArray();
            foreach (var property in properties ?? new List<AdhocDataSchemaProperty>())
            {
                elements.Add(new JObject(
                    new JProperty("type", (property.Type ?? AdhocPropertyType.Text).ToString().ToLowerInvariant()),
                    new JProperty("guid", Guid.NewGuid().ToString()),
                    new JProperty("properties", new JObject(
                        new JProperty("xpath", new JObject(new JProperty("xpath", new JObject(new JProperty("baxpath",
                            new JObject(new JProperty("xpath", property.Name))))))),
                        new JProperty("fixedDisplayName", property.DisplayName)))));
            }
            var json = new JObject(
                new JProperty("type", "form"),
                new JProperty("guid", Guid.NewGuid().ToString()),
                new JProperty("properties", new JObject()),
                new JProperty("elements", elements));
            return new Form { Id = Guid.NewGuid(), Json = json.ToString() };
        }
    }
}
