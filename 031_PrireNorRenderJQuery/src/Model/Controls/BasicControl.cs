/*
 * Builds a control's runtime model from a deserialized ControlDefinition. The constructor turns
 * each property definition into a ControlProperty held both in a list and in a name-keyed
 * dictionary. It indexes form definitions by name and fills the search forms, either by asking the
 * form service for every search form of an entity or by loading listed ids through
 * MetadataService. Lookups by name, type, XPath and form role read these collections. Clone
 * rebuilds the property collections so the copies point at the new control.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs.Validations;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Trace;
using Prirenor.Injection;
using Prirenor.Metadata.Forms;
using Prirenor.MD.Services.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// Class that represents a basic control 
    /// </summary>
    [Serializable]
    public class BasicControl : ICloneable
    {
        /// <summary>
        /// Keeps properties in definition order, while _propertiesHash indexes the same instances
        /// by name. ProcessDefinition, AddProperty and Clone always update both together, so any
        /// new code that adds properties must do the same.
        /// </summary>
        private List<ControlProperty> _properties = new List<ControlProperty>();
        private Dictionary<String, ControlProperty> _propertiesHash = new Dictionary<String, ControlProperty>();
        /// <summary>
        /// Keyed by each form definition's Name. GetFormByRole reads these keys as roles.
        /// </summary>
        private Dictionary<String, ControlFormDefinition> _formHash = new Dictionary<String, ControlFormDefinition>();
        List<SearchForm> _searchForms = new List<SearchForm>();
        private BasicControl _parentControl = null;
        /// <summary>
        /// Set once by the constructor and may be null; a null definition leaves the control with
        /// no properties, forms or search forms.
        /// </summary>
        private readonly ControlDefinition _xmlDefinition = null;
        static RenderTrace _log = new RenderTrace(typeof(BasicControl));
        private string _asyncXpathContainer;

        /// <summary>
        /// Gets the Control Definition Metadata readed from Business Entities
        /// </summary>
        public ControlDefinition XmlDefinition
        {
            get
            {
                return _xmlDefinition;
            }
        }

        /// <summary>
        /// Gets all the control properties
        /// </summary>
        public IReadOnlyList<ControlProperty> Properties
        {
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// Gets all the control Search forms
        /// </summary>
        public IReadOnlyList<SearchForm> SearchForms
        {
            get { return _searchForms; }
        }

        public string AsyncXpathContainer
        {
            get
            {
                return _asyncXpathContainer;
            }
            set
            {
                _asyncXpathContainer = value;
            }
        }

        /// <summary>
        /// ProcessDefinition sets this to true when the definition has a property named exactly
        /// "features".
        /// </summary>
        public bool IsSmart { get; set; }

        public string SmartFeatures { get; set; }

        /// <summary>
        /// ProcessDefinition runs inside the constructor, so all collections are complete before
        /// the caller gets the object.
        /// </summary>
        public BasicControl(ControlDefinition xmlDefinition)
        {
            _xmlDefinition = xmlDefinition;
            ProcessDefinition();
        }

        #region Private Methods

        /// <summary>
        /// Process the control Definition to be used
        /// </summary>
        private void ProcessDefinition()
        {
            _log.LogParameters("ProcessDefinition");

            if (_xmlDefinition != null && _xmlDefinition.Properties != null)
            {
                //Get the control's properties
                foreach (ControlPropertyDefinition propDef in _xmlDefinition.Properties)
                {
                    // Dictionary.Add throws ArgumentException when two property definitions share
                    // a name, so names must be unique within a definition.
                    var param = new ControlProperty(this, propDef);
                    _properties.Add(param);
                    _propertiesHash.Add(param.Name, param);

                    // Is smart
                    if ("features".Equals(propDef.Name))
                    {
                        SmartFeatures = propDef.MetaValue;
                        IsSmart = true;
                    }
                }
                // Get the control's forms
                foreach (var formDef in _xmlDefinition.Forms)
                {
                    // Form names must be unique here too, or Add throws.
                    _formHash.Add(formDef.Name, formDef);
                }

                // Process Search Forms
                processSearchForms();
            }
        }

        /// <summary>
        /// Add the Search Forms
        /// </summary>
        private void processSearchForms()
        {
            // Validate if search forms is not null
            if (_xmlDefinition.SearchForms == null)
            {
                // With no search forms section, _searchForms stays empty.
                return;
            }

            // Validate all entity searches
            if (_xmlDefinition.SearchForms.AllEntitySearches)
            {
                // Get metadata
                var searchForms = ServiceLocator.GlobalLazyComponentForLegacyCode<IFormFacade>.Service.GetSearchFormsByParentId(Guid.Parse(_xmlDefinition.SearchForms.Entity));

                // Add all search forms
                foreach (Prirenor.MD.BusinessEntities.Forms.SearchForm searchForm in searchForms)
                {
                    SearchForm item = MetadataService.GetSearchFormControl(searchForm);

                    // Set as default (only if definition for that control is the same then definition) 
                    // otherwise the first search form will be the defualt
                    if (item.GuidSearchForm.Equals(_xmlDefinition.SearchForms.DefaultSearchForm))
                    {
                        item.DefaultSearchForm = true;
                    }
                    _searchForms.Add(item);
                }
            }
            else
            {
                // Get the specific search form
                foreach (var idSearchForm in _xmlDefinition.SearchForms.Forms)
                {
                    // Explicitly listed forms are loaded one by one and added in the order of the
                    // Forms list.
                    var searchForm = MetadataService.GetSearchFormById(idSearchForm);

                    if (idSearchForm.Equals(_xmlDefinition.SearchForms.DefaultSearchForm))
                    {
                        searchForm.DefaultSearchForm = true;
                    }
                    _searchForms.Add(searchForm);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the control property value
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>control property value or null if the property not exists</returns>
        public object GetPropertyValue(string propertyName)
        {
            _log.LogParameters("getPropertyValue", propertyName);
            // Returns null both for an unknown name and for a property whose Value is null; call
            // GetControlProperty to tell the two apart.
            object returnValue = null;

            ControlProperty property = GetControlProperty(propertyName);
            if (property != null)
            {
                returnValue = property.Value;
            }

            _log.LogReturnValue("getPropertyValue", returnValue);
            return returnValue;
        }

        /// <summary>
        /// Gets the control property 
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Control Property or null if the property is not found</returns>
        public ControlProperty GetControlProperty(string propertyName)
        {
            ControlProperty controlProperty = null;
            // The dictionary uses the default ordinal, case-sensitive comparer, so "XPath" and
            // "xpath" are different keys; a null name makes ContainsKey throw
            // ArgumentNullException.
            if (_propertiesHash.ContainsKey(propertyName))
            {
                controlProperty = _propertiesHash[propertyName];
            }
            return controlProperty;
        }

        /// <summary>
        /// Gets the control property by type
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Control Property</returns>
        public List<ControlProperty> GetControlProperty(MetadataPropertyType type)
        {
            // Linear scan in definition order; returns an empty list, never null, when nothing
            // matches.
            var result = new List<ControlProperty>();
            foreach (var property in _properties)
            {
                if (property.Type == type)
                    result.Add(property);
            }
            return result;
        }

        /// <summary>
        /// Gets the properties that contains an XPath
        /// </summary>
        /// <returns></returns>
        public List<ControlProperty> GetXPathProperties()
        {
            var result = new List<ControlProperty>();
            foreach (string propertyName in _propertiesHash.Keys)
            {
                var property = GetControlProperty(propertyName);
                // A property counts if its type is XPATH, or if its name equals "xpath" in any
                // letter case whatever its type.
                if (property.Type == MetadataPropertyType.XPATH || property.Name.Equals(ControlDefinitions.XPATH_PROPERTYNAME, StringComparison.OrdinalIgnoreCase))
                    result.Add(property);
            }
            return result;
        }


        public ControlFormDefinition GetFormByRole(string formRole)
        {
            // An unknown role throws instead of returning null, so callers must only ask for roles
            // the definition declares.
            if (_formHash.ContainsKey(formRole))
            {
                return _formHash[formRole];
            }
            else
            {
                throw new Exception("Illegal form role for the current control");
            }
        }

        /// <summary>
        /// Gets or sets the parent control
        /// </summary>
        public BasicControl ParentControl
        {
            get { return _parentControl; }
            set
            {
                _parentControl = value;
            }
        }

        /// <summary>
        /// Gets the form hash (role->form )
        /// </summary>
        public Dictionary<string, ControlFormDefinition> FormHash
        {
            get
            {
                return _formHash;
            }
        }
        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            // MemberwiseClone copies every field by reference, so the clone shares _formHash,
            // _xmlDefinition and the flags. The property list and dictionary are then rebuilt with
            // copies owned by the clone.
            var control = (BasicControl)this.MemberwiseClone();

            control._propertiesHash = new Dictionary<string, ControlProperty>();
            List<ControlProperty> props = new List<ControlProperty>();
            foreach (var prop in Properties)
            {
                // ControlProperty.Clone(control) sets the copy's parent to the new control and
                // resets its Value to null, so the clone starts with no values.
                var newProp = prop.Clone(control);
                props.Add(newProp);
                control._propertiesHash.Add(newProp.Name, newProp);
            }
            control._properties = new List<ControlProperty>(props);
            // The clone and the original use the same search form list instance.
            control._searchForms = _searchForms;
            return control;
        }

        #endregion ICloneable Members

        /// <summary>
        /// Adds a property after the definition-based ones and keeps list and dictionary in step; a
        /// name already present makes the dictionary Add throw. This overload leaves IsAsynch
        /// false.
        /// </summary>
        internal ControlProperty AddProperty(string name, PrireNor.Defs.Validations.MetadataPropertyType type, String definition)
        {
            var property = new ControlProperty(this, name, type, definition);
            _properties.Add(property);
            _propertiesHash.Add(property.Name, property);
            return property;
        }

        internal ControlProperty AddProperty(string name, PrireNor.Defs.Validations.MetadataPropertyType type, String definition, bool asynch)
        {
            var property = new ControlProperty(this, name, type, definition, asynch);
            _properties.Add(property);
            _propertiesHash.Add(property.Name, property);
            return property;
        }
    }
}
