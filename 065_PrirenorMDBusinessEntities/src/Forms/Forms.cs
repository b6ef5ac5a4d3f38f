/*
 * Defines the form metadata objects. The base Form holds display text, a JSON payload, a string
 * dictionary of properties that is created on demand, and a reference to its FormClass. Two Form
 * subclasses only change the catalog type they report, and one of them also deploys with its
 * parent. FormClass holds JSON and a display name. QueryForm is marked obsolete and points to
 * another form by Guid. Each type's Type property tells the catalog which object kind it is.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Forms
{
    /// <summary>
    /// Form subclass that reports the OfflineForm catalog type. Unlike its base, each of its three
    /// constructors sets DeployOnParent to true.
    /// </summary>
    public class OfflineForm : Form
    {
        /// <summary>
        /// Passes no id or name on, relying on the implicit call to Form's parameterless
        /// constructor.
        /// </summary>
        public OfflineForm()
        {
            this.DeployOnParent = true;
        }

        public OfflineForm(Guid id, string name)
           : base(id, name)
        {
            this.DeployOnParent = true;
        }

        public OfflineForm(Guid id, string name, string displayName)
            : base(id, name, displayName)
        {
            this.DeployOnParent = true;
        }

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.OfflineForm; }
        }
    }

    /// <summary>
    /// Form subclass that differs from Form only in the catalog type it reports; DeployOnParent is
    /// not touched here.
    /// </summary>
    public class SearchForm : Form
    {
        public SearchForm()
        {

        }

        public SearchForm(Guid id, string name)
           : base(id, name)
        {

        }

        public SearchForm(Guid id, string name, string displayName)
            : base(id, name, displayName)
        {
        }

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.SearchForm; }
        }
    }

    /// <summary>
    /// Definición de FormClass
    /// </summary>
    public class FormClass : MetadataObject
    {

        /// <summary>
        /// The only FormClass constructor that passes no id or name to the base class.
        /// </summary>
        public FormClass()
        {
        }

        public FormClass(Guid id, string name) : base(id, name)
        {


        }

        public FormClass(Guid id, string name, string displayName)
            : base(id, name)
        {
            this.DisplayName = displayName;
        }

        #region Properties

        /// <summary>
        /// Raw JSON content of the form class; it is neither parsed nor checked here.
        /// </summary>
        public string Json { get; set; }

        public string DisplayName { get; set; }
        #endregion

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.FormClass; }
        }
    }

    /// <summary>
    /// Form Business entity
    /// </summary>
    public class Form : MetadataObject
    {
        public Form()
        {
        }

        public Form(Guid id, string name)
            : base(id, name)
        {            
        }

        /// <summary>
        /// DisplayName is set only by this constructor and the four-argument one; the shorter
        /// constructors leave it null.
        /// </summary>
        public Form(Guid id, string name, string displayName)
            : base(id, name)
        {
            this.DisplayName = displayName;
        }

        public Form(Guid id, string name, string displayName, string description)
            : base(id, name)
        {
            this.DisplayName = displayName;
            // Description is set only by this constructor.
            this.Description = description;
        }

        #region Properties

        /// <summary>
        /// Raw JSON payload of the form, stored as given.
        /// </summary>
        public string Json { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Backing field for Properties; it stays null until the getter or setter first touches it.
        /// </summary>
        private Dictionary<String, String> _properties;
        #endregion

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.Form; }
        }

        public Dictionary<string, string> Properties
        {
            get
            {
                // Creates the dictionary on first read, so callers can add entries without a null
                // check; for a new Form, Properties.Count is 0.
                if (_properties == null) _properties = new Dictionary<string, string>();
                return _properties;
            }
            set
            {
                // Accepts null; the next read then replaces it with a new empty dictionary.
                _properties = value;
            }
        }

        /// <summary>
        /// Holds the whole FormClass object, not only its id; it is null unless set.
        /// </summary>
        public FormClass FormClass { get; set; }
    }

    /// <summary>
    /// Form Business entity
    /// </summary>
    [Obsolete("QueryForm is deprecated, please use Prirenor.MD.BusinessEntities.QueryForms instead.")]
    public class QueryForm : MetadataObject
    {
        public QueryForm()
        {
        }

        public QueryForm(Guid id, string name)
            : base(id, name)
        {
        }

        public QueryForm(Guid id, string name, string displayName)
            : base(id, name)
        {
            this.DisplayName = displayName;
        }

        /// <summary>
        /// Only this constructor sets GuidForm; with the others it stays Guid.Empty.
        /// </summary>
        public QueryForm(Guid id, string name, string displayName, Guid guidForm)
            : base(id, name)
        {
            this.DisplayName = displayName;
            this.GuidForm = guidForm;
        }

        #region Properties

        public string DisplayName { get; set; }

        public Guid GuidForm { get; set; }
        #endregion

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.QueryForm; }
        }
    }
}
