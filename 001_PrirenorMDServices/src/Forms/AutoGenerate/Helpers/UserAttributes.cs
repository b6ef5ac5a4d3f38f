/*
 * Holds one user property for form generation: the Attribute plus its id, display order, required
 * flag, display name and guid. One constructor also sets an editable flag, the other a fact guid
 * and name, and whatever the chosen constructor skips keeps its default (Editable false, FactGuid
 * Guid.Empty, FactName null). Id, Order, Required, DisplayName and FactGuid can only be set by a
 * constructor; the parameterless one leaves everything at defaults and Attribute null.
 */
using System;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Helpers
{
    public class UserAttributes
    {
        private readonly int _id;
        private readonly int _order;
        private readonly bool _required;
        private bool _editable;
        private readonly string _displayName;

        private readonly Guid _factGuid;
        private string _factName;
        private Guid _guidUserProperty;

        public UserAttributes()
        {            
        }

        /// <summary>
        /// For rows whose editability the caller decides; FactGuid stays Guid.Empty here.
        /// </summary>
        public UserAttributes(Attribute attribute, int id, int order, bool required, string displayName, bool editable, Guid guidUserProperty)
        {
            _id = id;
            _order = order;
            _required = required;
            _displayName = displayName;

            Attribute = attribute;
            _editable = editable;
            this._guidUserProperty = guidUserProperty;
        }

        /// <summary>
        /// Carries the fact entity that GenerateUserAdminForm turns into RelatedEntity for complex
        /// attributes; Editable stays false.
        /// </summary>
        public UserAttributes(Attribute attribute, int id, int order, bool required, string displayName, Guid factGuid, string factName, Guid guidUserProperty)
        {
            _id = id;
            _order = order;
            _required = required;
            _displayName = displayName;

            Attribute = attribute;
            _factGuid = factGuid;
            _factName = factName;
            this._guidUserProperty = guidUserProperty;
        }

        public Attribute Attribute { get; set; }
        public int Id
        {
            get { return _id; }
        }

        public int Order
        {
            get { return _order; }
        }

        public bool Required
        {
            get { return _required; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public Guid FactGuid
        {
            get { return _factGuid; }
        }

        public string FactName
        {
            get { return _factName; }
            set { _factName = value; }
        }

        public bool Editable
        {
            get
            {
                return _editable;
            }
            set
            {
                _editable = value;
            }
        }

        /// <summary>
        /// Used in multilanguage mode to build the "&lt;guid&gt;:DisplayName" label key.
        /// </summary>
        public Guid GuidUserProperty
        {
            get
            {
                return _guidUserProperty;
            }

            set
            {
                _guidUserProperty = value;
            }
        }
    }
}
