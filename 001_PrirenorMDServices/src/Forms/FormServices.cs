/*
 * Manages stored forms of three kinds (plain, search and offline forms), passing storage, queries
 * and transactions to the inherited _metadataServices and linking forms to their form classes
 * through IFormClassServices. Save picks update or add by checking whether the id exists for the
 * form's own kind. Lookups by id also attach the parent form class. Versioning and duplication
 * rewrite the form's JSON text: a new version moves the top-level "version" past the highest
 * sibling version, and a duplicate gets a new name, a cloned form class and, if a setting asks for
 * it, fresh control guids.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Catalog;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Services.Forms.AutoGenerate;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using Newtonsoft.Json.Linq;
using Prirenor.UtilCommon.JSON;

namespace Prirenor.MD.Services.Forms
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FormServices : ServiceBase<Form>, IFormServices
    {
        #region Private members

        /// <summary>
        /// Used by GetById to attach a parent form class and by duplication to store the cloned
        /// class.
        /// </summary>
        private IFormClassServices _formClassServices;
        /// <summary>
        /// Supplies the generator logic for each on-the-fly form kind.
        /// </summary>
        private IGenerateFormFactory _generateFormFactory;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public FormServices(ICatalogServices catalog, IFormClassServices formClassServices, IGenerateFormFactory generateFormFactory)
            : base(catalog)
        {
            _formClassServices = formClassServices;
            _generateFormFactory = generateFormFactory;
        }
        #endregion

        #region ICrudServices implementation

        /// <summary>
        /// Saves or updates a form
        /// </summary>
        public void Save(Form form)
        {
            // The existence check looks only in the storage for the form's own Type. A Type other
            // than the three listed leaves result false, so such a form is always added.
            bool result = false;

            switch (form.Type)
            {
                case Objects.Form:
                    result = _metadataServices.ExistsById<Form>(form.Id);
                    break;
                case Objects.SearchForm:
                    result = _metadataServices.ExistsById<SearchForm>(form.Id);
                    break;
                case Objects.OfflineForm:
                    result = _metadataServices.ExistsById<OfflineForm>(form.Id);
                    break;
            }

            if (result)
                Update(form);
            else
                Add(form);
        }

        /// <summary>
        /// Gets all forms
        /// </summary>
        public List<Form> GetForms(Guid idParent)
        {
            return _metadataServices.LoadByParentId<Form>(idParent);
        }

        /// <summary>
        /// Gets all search forms
        /// </summary>
        public List<SearchForm> GetSearchForms(Guid formClassId)
        {
            return _metadataServices.LoadByParentId<SearchForm>(formClassId);
        }

        public List<OfflineForm> GetOfflineForms(Guid idParent)
        {
            return _metadataServices.LoadByParentId<OfflineForm>(idParent);
        }

        /// <summary>
        /// Gets the an especified Form
        /// </summary>
        public new Form GetById(Guid id)
        {
            Form oResult = base.GetById(id);
            // If the loaded form has no form class but its parent id names an existing form class,
            // that class is loaded and attached, so DuplicateForm sees it.
            if (oResult.FormClass == null)
            {
                if (oResult.ParentId != null)
                    if (_formClassServices.ExistsById(oResult.ParentId.Value))
                        oResult.FormClass = _formClassServices.GetById(oResult.ParentId.Value);
            }

            return oResult;
        }

        /// <summary>
        /// Generates a new version for a form
        /// </summary>
        public Form GenerateFormVersion(Guid idForm)
        {
            // The version bump persists the changed form, and the form is then loaded again so the
            // returned object carries the new JSON.
            ChangeFormVersion(idForm);
            return GetById(idForm);
        }

        /// <summary>
        /// Create a new form based on an existing  
        /// </summary>
        public Guid DuplicateForm(Guid idForm)
        {

            // The steps run in this order: load with the form class, assign a new id, swap the old
            // id for the new one in the JSON, rename and clone the form class, optionally
            // regenerate control guids, then add.
            Form newForm = GetById(idForm);
            newForm.Id = Guid.NewGuid();
            // This is plain text replacement, so every place in the JSON that contains the source
            // id now holds the copy's id, not only the top-level guid.
            newForm.Json = newForm.Json.Replace(idForm.ToString(), newForm.Id.ToString());
            ChangeFormDisplayName(newForm);
            // Control guids are regenerated only when this setting reads exactly "1".
            bool changeGuid = Vision.Settings.CSettingsFactory.Settings["ChangeControlsGuid"] == "1";

            if (changeGuid)
            {
                newForm.Json = ChangeControlsGuid(newForm.Json);
            }

            // The copy is added as a new form record under its own id, and that id is returned.
            Add(newForm);
            return newForm.Id;
        }

        /// <summary>
        /// Gets a search form by id
        /// </summary>
        public SearchForm GetSearchFormById(Guid idSearchForm)
        {
            return _metadataServices.Load<SearchForm>(idSearchForm, EMetadataItem.ContextAndData);
        }

        public List<SearchForm> GetSearchFormByParentId(Guid parentId)
        {
            return _metadataServices.LoadByParentId<SearchForm>(parentId);
        }

        /// <summary>
        /// Gets an offline form by id
        /// </summary>
        public OfflineForm GetOfflineFormById(Guid idOfflineForm)
        {
            return _metadataServices.Load<OfflineForm>(idOfflineForm, EMetadataItem.ContextAndData);
        }

        public List<OfflineForm> GetOfflineFormByParentId(Guid parentId)
        {
            return _metadataServices.LoadByParentId<OfflineForm>(parentId);
        }

        public Form ShallowLoadById(Guid idForm)
        {
            return _metadataServices.ShallowLoad<Form>(idForm);
        }

        public List<Form> GetForms(string patternName)
        {
            // Three passes fill one list. The first two add forms and then search forms whose
            // display name contains the pattern. The third does a case-insensitive match on the
            // name of every form. Only the third pass checks ids, so a form it matches is skipped
            // if an earlier pass already returned it.
            StringValue valueOp = new StringValue(patternName);
            List<Form> result = new List<Form>();
            //Query for form
            List<Form> forms = _metadataServices.Query<Form>("DisplayNameValue", Operator.Contains, valueOp);
            result.AddRange(forms);

            //Query for search form
            List<SearchForm> searchForms = _metadataServices.Query<SearchForm>("DisplayNameValue", Operator.Contains, valueOp);
            result.AddRange(searchForms);

            //Query by name
            List<Form> allForms = _metadataServices.Load<Form>(EMetadataItem.ContextAndData);

            foreach (Form form in allForms)
            {
                // Both sides are upper-cased, so the pattern "abc" matches a form named
                // "MyABCForm".
                if (form.Name.ToUpper().Contains(patternName.ToUpper()))
                {
                    if (!result.Exists(f => f.Id == form.Id))
                        result.Add(form);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets a generate form
        /// </summary>
        public Form GetFormByEntity(Guid idEntity)
        {
            // Each generated form gets a fresh random id and the name "OnTheFly". This method does
            // not store it; it only fills the JSON from the factory logic for the given kind.
            var tmpForm = new Form(Guid.NewGuid(), "OnTheFly");
            
            var logic = _generateFormFactory.GetInstance(EGenerateFormType.Entity);
            tmpForm.Json = logic.Generate(idEntity, false, "edit", EAuthenticationType.None);

            return tmpForm;
        }

        /// <summary>
        /// Gets a generate form
        /// </summary>
        public Form GetUserAdminForm(Guid entityGuid, bool editable, string optionForm, EAuthenticationType authenticationType)
        {
            var tmpForm = new Form(Guid.NewGuid(), "OnTheFly");
            
            var logic = _generateFormFactory.GetInstance(EGenerateFormType.AdminUser);
            tmpForm.Json = logic.Generate(entityGuid, editable, optionForm, authenticationType);

            return tmpForm;
        }

        /// <summary>
        /// Gets a generate form user preferences form
        /// </summary>
        public Form GetUserPreferencesForm()
        {
            var tmpForm = new Form(Guid.NewGuid(), "OnTheFly");
            var logic = _generateFormFactory.GetInstance(EGenerateFormType.UserPreferences);

            // The preferences generator receives a newly created guid as its entity id.
            tmpForm.Json = logic.Generate(Guid.NewGuid(), false, "edit", EAuthenticationType.None);

            return tmpForm;

        }

        public StringBuilder GetJsonBuilder(string displayName, Guid guidContextEnt, Guid guidScopeDef, Guid id, string typeForm)
        {

            // Only double quotes are escaped. The escaped text then fills both the name and the
            // displayName default.
            displayName = displayName.Replace("\"", "\\\"");
            StringBuilder sbJson = new StringBuilder();
            sbJson.Append("{");
            sbJson.Append("\"type\": \"{type}\",");
            sbJson.Append("\"guid\": \"{guid}\",");
            sbJson.Append("\"contextentity\":{ \"baref\": { \"ref\": \"{contextentity}\"}},");
            sbJson.Append("\"scopedefinition\": { \"baref\": { \"ref\": \"{scopedefinition}\"}},");
            sbJson.Append("\"version\": \"1.0\",");
            sbJson.Append("\"properties\":");
            sbJson.Append("{");
            sbJson.Append("\"name\":\"{name}\",");
            sbJson.Append("\"displayName\":{\"i18n\":{\"uri\": \"{guid}:displayName\", \"default\":\"{displayName}\",\"languages\":{}}}");
            sbJson.Append("},");
            sbJson.Append("\"elements\": []");
            sbJson.Append("}");

            // StringBuilder.Replace swaps every occurrence of a placeholder, so {guid} fills both
            // the top-level guid and the i18n uri, which becomes "<id>:displayName".
            sbJson.Replace("{type}", typeForm);
            sbJson.Replace("{guid}", id.ToString());
            sbJson.Replace("{name}", displayName);
            sbJson.Replace("{displayName}", displayName);
            sbJson.Replace("{contextentity}", guidContextEnt.ToString());
            sbJson.Replace("{scopedefinition}", guidScopeDef.ToString());

            return sbJson;
        }

        /// <summary>
        /// Existence
        /// </summary>
        public bool ExistsById(Guid id)
        {
            // Returns true if the id exists as any of the three kinds, and stops checking at the
            // first match.
            return _metadataServices.ExistsById<Form>(id) ||
                _metadataServices.ExistsById<SearchForm>(id) ||
                _metadataServices.ExistsById<OfflineForm>(id);
        }

        #endregion

        #region Transactional members

        public void BeginTransaction()
        {
            // These calls go straight to the metadata service, so they begin, commit or roll back
            // the same transaction that its own operations use.
            _metadataServices.BeginTransaction();
        }

        public void Commit()
        {
            _metadataServices.Commit();
        }

        public void Rollback()
        {
            _metadataServices.Rollback();
        }

        public bool IsInTransaction
        {
            get { return _metadataServices.IsInTransaction; }
        }
        #endregion

        #region Private members

        private void ChangeFormVersion(Guid newIdForm)
        {
            // The kind is found by checking search forms first, then offline forms. Anything else
            // is loaded as a plain form.
            bool isSearchForm = _metadataServices.ExistsById<SearchForm>(newIdForm);
            Form form;
            if (isSearchForm)
            {
                form = GetSearchFormById(newIdForm);
            }
            else
            {
                bool isOfflineForm = _metadataServices.ExistsById<OfflineForm>(newIdForm);
                if (isOfflineForm)
                {
                    form = GetOfflineFormById(newIdForm);
                }
                else
                {
                    form = GetById(newIdForm);
                }
            }

            JObject json = JObject.Parse(form.Json);
            JToken value = json.SelectToken("version");
            // If the JSON has no top-level "version", nothing changes and nothing is saved.
            if (value != null)
            {
                // With no parent the counter stays 1 and the result is "2.0". With a parent, the
                // highest major number among the siblings is used instead: siblings at "1.0" and
                // "3.0" give 3, so the result is "4.0". If no sibling has a "Version" property,
                // the maximum is 0.0.0 and the result is "1.0".
                int lastedVersion = 1;
                if (form.ParentId != null)
                {
                    List<Form> children = null;
                    // Siblings are loaded with the lister that matches the form's Type and cast up
                    // to Form. Any other Type throws ArgumentException.
                    if (form.Type == Objects.Form)
                        children = GetForms(form.ParentId.Value);
                    else if (form.Type == Objects.SearchForm)
                    {
                        children = new List<Form>();
                        List<SearchForm> _children = GetSearchForms(form.ParentId.Value);
                        foreach (SearchForm child in _children)
                            children.Add(child as Form);
                    }
                    else if (form.Type == Objects.OfflineForm)
                    {
                        children = new List<Form>();
                        List<OfflineForm> _children = GetOfflineForms(form.ParentId.Value);
                        foreach (OfflineForm child in _children)
                            children.Add(child as Form);
                    }
                    else
                        throw new ArgumentException("formType");

                    Version version = GetLastedVersion(children);
                    lastedVersion = version.Major;
                }
                lastedVersion++;
                JValue newValue = new JValue(String.Format("{0}.0", lastedVersion));
                value.Replace(newValue);
                // The JSON is written back in compact form and then persisted through Update.
                form.Json = json.ToString(Newtonsoft.Json.Formatting.None);
                Update(form);
            }
        }

        private void ChangeFormDisplayName(Form newForm)
        {
            // Prefixes the default display name found at properties.displayName.i18n.default with
            // "copy of ", so "Orders" becomes "copy of Orders". If that default is missing,
            // neither the JSON nor the form class is changed.
            JObject json = JObject.Parse(newForm.Json);
            JToken value = json.SelectToken("properties");

            value = value.SelectToken("displayName.i18n.default");

            if (value != null)
            {
                string name = value.ToString();
                JValue newValue = new JValue(String.Format("copy of {0}", name));
                value.Replace(newValue);
                newForm.Json = json.ToString(Newtonsoft.Json.Formatting.None);

                if (newForm.FormClass != null)
                {
                    // The attached form class object gets a new id and name, is added as a new
                    // class, and the copy is re-parented to it.
                    FormClass formClass = newForm.FormClass;
                    formClass.Id = Guid.NewGuid();
                    // Names longer than 46 characters are cut to 45. The first four characters of
                    // the new id are then appended, so a 10-character name becomes 14 characters.
                    if (formClass.Name.Length > 46)
                        formClass.Name = formClass.Name.Substring(0, 45);
                    formClass.Name += formClass.Id.ToString().Substring(0, 4);

                    _formClassServices.Add(formClass);

                    newForm.ParentId = formClass.Id;
                }
            }
        }

        private Version GetLastedVersion(List<Form> children)
        {
            // Starts from 0.0.0 and keeps the greatest "Version" property among the children, each
            // parsed with System.Version. A value that System.Version cannot parse throws.
            Version lastedVersion = new Version(0, 0, 0);

            foreach (Form form in children)
            {
                if (form.Properties.ContainsKey("Version"))
                {
                    Version version = new Version(form.Properties["Version"]);
                    if (version > lastedVersion)
                        lastedVersion = version;
                }
            }

            return lastedVersion;
        }

        private string ChangeControlsGuid(string formJson)
        {
            // Builds a map from each old guid in the elements tree to a new one. Then it replaces
            // those guids throughout the serialized JSON, so references to a control elsewhere in
            // the form follow its new guid.
            Dictionary<string, string> _mapGuids = new Dictionary<string, string>();

            var json = new JSONObject(formJson);
            var elements = json.getJSONArray("elements");

            RecursiveProcess(elements, _mapGuids);

            return ReplaceRelatedGuids(json.ToString(), _mapGuids);
        }

        private string ReplaceRelatedGuids(string formJson, Dictionary<string, string> _mapGuids)
        {
            string json = formJson;
            foreach (KeyValuePair<string, string> kvp in _mapGuids)
            {
                // Each pair is a plain text replacement over the whole string, applied in the
                // dictionary's enumeration order.
                json = json.Replace(kvp.Key, kvp.Value);
            }
            return json;
        }

        private void ExtractGuid(JSONObject jsonObject, Dictionary<string, string> _mapGuids)
        {
            if (jsonObject.has("guid"))
            {
                string guid = Guid.NewGuid().ToString();
                // Dictionary.Add throws ArgumentException if the same old guid appears twice, so
                // every control guid in the tree must be unique.
                _mapGuids.Add(jsonObject.getString("guid"), guid);
            }
        }

        private void RecursiveProcess(JSONArray elements, Dictionary<string, string> _mapGuids)
        {
            // Nested arrays are walked directly. Each object adds its own guid and then its child
            // "elements" array is walked, so controls at any depth are reached.
            for (int i = 0; i < elements.length(); i++)
            {
                if (elements.get(i) is JSONArray)
                {
                    RecursiveProcess((JSONArray)elements.get(i), _mapGuids);
                    continue;
                }

                JSONObject jElem = elements.getJSONObject(i);

                ExtractGuid(jElem, _mapGuids);

                if (elements.getJSONObject(i).has("elements"))
                    RecursiveProcess(elements.getJSONObject(i).getJSONArray("elements"), _mapGuids);
            }
        }

        #endregion

    }
}
