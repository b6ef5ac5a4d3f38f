/*
 * Describes a whole form: a container of renders with its own name, description, entity, scope,
 * flags, actions, validations, server validations and buttons, read from a <form> element. Lists
 * are created on first use by AddAction and AddValidation or filled by the XML reader. This class
 * re-declares Actions, Validations, AddAction and AddValidation with the same signatures as
 * RenderDefinition, so these members hide the base ones and use separate fields. Code that holds a
 * form through a RenderDefinition or ContainerDefinition reference reads and writes the base lists
 * instead.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.Defs.Validations.Runtime;

namespace PrireNor.Defs.Metadata
{
    [XmlRootAttribute("form")]
    public class FormDefinition : ContainerDefinition
    {
        private string _name;
        private string _description;
        private string _entity;
        private string _scopeDefinition;
        private bool _isAdministrable;
        private bool _isReusable;

        private List<RuntimeAction> _actions;
        private List<RuntimeValidation> _validations;
        private List<RuntimeGridValidation> _serverValidations;

        private List<RenderDefinition> _buttons;

        // ../name
        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        // ../description
        [XmlAttribute("description")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        // ../entity
        [XmlAttribute("entity")]
        public string Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        // ../scopeDefinition
        [XmlAttribute("scopeDefinition")]
        public string ScopeDefinition
        {
            get { return _scopeDefinition; }
            set { _scopeDefinition = value; }
        }

        // ../isAdministrable
        [XmlAttribute("isAdministrable")]
        public bool IsAdministrable
        {
            get { return _isAdministrable; }
            set { _isAdministrable = value; }
        }

        // ../isReusable
        [XmlAttribute("isReusable")]
        public bool IsReusable
        {
            get { return _isReusable; }
            set { _isReusable = value; }
        }

        // ../actions
        [XmlArray("actions")]
        [XmlArrayItem("item", typeof(RuntimeAction))]
        public List<RuntimeAction> Actions
        {
            get { return _actions; }
            set { _actions = value; }
        }

        // ../validations
        [XmlArray("validations")]
        [XmlArrayItem("item", typeof(RuntimeValidation))]
        public List<RuntimeValidation> Validations
        {
            get { return _validations; }
            set { _validations = value; }
        }

        // ../serverValidations
        [XmlArray("serverValidations")]
        [XmlArrayItem("item", typeof(RuntimeGridValidation))]
        public List<RuntimeGridValidation> ServerValidations
        {
            get { return _serverValidations; }
            set { _serverValidations = value; }
        }

        // ../buttons/button
        [XmlArray("buttons")]
        [XmlArrayItem("button", typeof(RenderDefinition))]
        public List<RenderDefinition> Buttons
        {
            get { return _buttons; }
            set { _buttons = value; }
        }

        /// <summary>
        /// Callers that see a FormDefinition reach this method instead of the inherited AddAction.
        /// It creates this class's own list on first use and appends without checking for
        /// duplicates.
        /// </summary>
        public void AddAction(RuntimeAction action)
        {
            if (_actions == null)
            {
                _actions = new List<RuntimeAction>();
            }
            _actions.Add(action);
        }

        /// <summary>
        /// Works like AddAction: it fills this class's Validations list, not the one declared on
        /// RenderDefinition.
        /// </summary>
        public void AddValidation(RuntimeValidation validation)
        {
            if (_validations == null)
            {
                _validations = new List<RuntimeValidation>();
            }
            _validations.Add(validation);
        }
    }
}
