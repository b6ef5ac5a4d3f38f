#region "Imports"

using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Globalization;
using PrireNor.BusinessEntities.Scopes;
using Vision.Defs;
using Form = Prirenor.BusinessEntities.Forms.Form;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Forms
{
    /// <summary>
    /// Render entity
    /// </summary>
    [Table(Name = "RENDER")]
    public class Render
    {
        #region "Private Fields"

        //Primary key
        private int _id;

        /// <summary>
        /// Every render belongs to a form, so this key is a plain int. The optional links below are
        /// nullable ints, where null means no link.
        /// </summary>
        private int _idForm;
        /// <summary>
        /// Null when the render is not bound to an attribute.
        /// </summary>
        private int? _idAttrib;
        private int? _idFact;
        private string _displayName;
        private string _description;
        private string _helpText;
        private int _order;

        /// <summary>
        /// Stored in the rdrType column through the RenderType enum, so existing rows depend on the
        /// enum's numeric values staying the same.
        /// </summary>
        private RenderType _renderType;
        private int? _idDisplayForm;
        /// <summary>
        /// Required, Editable and Visible are stored as int columns, not bool. Callers must agree
        /// on which numbers mean on and off.
        /// </summary>
        private int _required;
        private int _editable;
        private int _visible;

        /// <summary>
        /// Stored through the DisplayType enum. Renumbering its members would change how saved rows
        /// read back.
        /// </summary>
        private DisplayType _displayType;
        /// <summary>
        /// Int flag column; unlike SubmitOnChange it is not nullable, so it always holds a value.
        /// </summary>
        private int _lineBreak;
        /// <summary>
        /// Nullable, so a stored null is a separate state from any number.
        /// </summary>
        private int? _submitOnChange;
        /// <summary>
        /// When null, the Tab association has no key to join on and stays unset.
        /// </summary>
        private int? _idRenderTab;
        /// <summary>
        /// When null, the Group association has no key to join on and stays unset.
        /// </summary>
        private int? _idRenderGroup;
        private int? _idDisplayAttrib;
        private int? _idOrderByAttrib;
        /// <summary>
        /// Free text from the filterAttrib column. Nothing here checks its format.
        /// </summary>
        private string _filter;
        /// <summary>
        /// Guid is a value type, so a new instance holds Guid.Empty until one is assigned.
        /// </summary>
        private System.Guid _guid;

        /// <summary>
        /// Label and value alignment share the DisplayAlign enum but are stored in separate
        /// columns.
        /// </summary>
        private DisplayAlign _labelAlign;

        private DisplayAlign _valueAlign;

        private int? _idButtonRule;
        private int? _idScopeItemDefinition;
        private string _xPath;
        private int? _idButtonInterface;

        /// <summary>
        /// Every entity in this set carries its own deployment state column of the same enum type.
        /// </summary>
        private MetadataDeploymentState _deploymentState;

        //Associations
        private List<RenderAction> _actions;

        private List<RenderBehaviour> _behaviours;
        private RenderEx _renderEx;
        private List<RenderValidation> _validations;
        private RenderTab _tab;
        private RenderGroup _group;
        private Form _displayForm;
        private ScopeItemDefinition _scopeItemDefinition;
        private Form _form;
        private List<LocalizationResourceMDData> _localizationresources;

        #endregion "Private Fields"

        #region "Properties"

        /// <summary>
        /// Gets or sets the primary key.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column(Name = "idRender", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            // All properties are plain pass-throughs with no checks. Values are whatever LINQ to
            // SQL loaded or the caller set.
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Gets or sets the id form.
        /// </summary>
        /// <value>
        /// The id form.
        /// </value>
        [Column(Name = "idForm")]
        public int IdForm
        {
            get { return this._idForm; }
            set { this._idForm = value; }
        }

        /// <summary>
        /// Gets or sets the id attrib.
        /// </summary>
        /// <value>
        /// The id attrib.
        /// </value>
        [Column(Name = "idAttrib")]
        public int? IdAttrib
        {
            get { return this._idAttrib; }
            set { this._idAttrib = value; }
        }

        /// <summary>
        /// Gets or sets the id fact.
        /// </summary>
        /// <value>
        /// The id fact.
        /// </value>
        [Column(Name = "idFact")]
        public int? IdFact
        {
            get { return this._idFact; }
            set { this._idFact = value; }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        [Column(Name = "rdrDisplayName")]
        public string DisplayName
        {
            get { return this._displayName; }
            set { this._displayName = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [Column(Name = "rdrDescription")]
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Gets or sets the help text.
        /// </summary>
        /// <value>
        /// The help text.
        /// </value>
        [Column(Name = "rdrHelpText")]
        public string HelpText
        {
            get { return this._helpText; }
            set { this._helpText = value; }
        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        [Column(Name = "rdrDisplayOrder")]
        public int Order
        {
            get { return this._order; }
            set { this._order = value; }
        }

        /// <summary>
        /// Gets or sets the type of the render.
        /// </summary>
        /// <value>
        /// The type of the render.
        /// </value>
        [Column(Name = "rdrType")]
        public RenderType RenderType
        {
            get { return this._renderType; }
            set { this._renderType = value; }
        }

        /// <summary>
        /// Gets or sets the id display form.
        /// </summary>
        /// <value>
        /// The id display form.
        /// </value>
        [Column(Name = "idDisplayForm")]
        public int? IdDisplayForm
        {
            get { return this._idDisplayForm; }
            set { this._idDisplayForm = value; }
        }

        /// <summary>
        /// Gets or sets the required.
        /// </summary>
        /// <value>
        /// The required.
        /// </value>
        [Column(Name = "rdrRequired")]
        public int Required
        {
            get { return this._required; }
            set { this._required = value; }
        }

        /// <summary>
        /// Gets or sets the editable.
        /// </summary>
        /// <value>
        /// The editable.
        /// </value>
        [Column(Name = "rdrEditable")]
        public int Editable
        {
            get { return this._editable; }
            set { this._editable = value; }
        }

        /// <summary>
        /// Gets or sets the visible.
        /// </summary>
        /// <value>
        /// The visible.
        /// </value>
        [Column(Name = "rdrVisible")]
        public int Visible
        {
            get { return this._visible; }
            set { this._visible = value; }
        }

        /// <summary>
        /// Gets or sets the type of the display.
        /// </summary>
        /// <value>
        /// The type of the display.
        /// </value>
        [Column(Name = "rdrTypeDisplayField")]
        public DisplayType DisplayType
        {
            get { return this._displayType; }
            set { this._displayType = value; }
        }

        /// <summary>
        /// Gets or sets the line break.
        /// </summary>
        /// <value>
        /// The line break.
        /// </value>
        [Column(Name = "rdrLineBreak")]
        public int LineBreak
        {
            get { return this._lineBreak; }
            set { this._lineBreak = value; }
        }

        /// <summary>
        /// Gets or sets the submit on change.
        /// </summary>
        /// <value>
        /// The submit on change.
        /// </value>
        [Column(Name = "rdrSubmitOnChange")]
        public int? SubmitOnChange
        {
            get { return this._submitOnChange; }
            set { this._submitOnChange = value; }
        }

        /// <summary>
        /// Gets or sets the id render tab.
        /// </summary>
        /// <value>
        /// The id render tab.
        /// </value>
        [Column(Name = "idRenderTab")]
        public int? IdRenderTab
        {
            get { return this._idRenderTab; }
            set { this._idRenderTab = value; }
        }

        /// <summary>
        /// Gets or sets the id render group.
        /// </summary>
        /// <value>
        /// The id render group.
        /// </value>
        [Column(Name = "idRenderGroup")]
        public int? IdRenderGroup
        {
            get { return this._idRenderGroup; }
            set { this._idRenderGroup = value; }
        }

        /// <summary>
        /// Gets or sets the id display attrib.
        /// </summary>
        /// <value>
        /// The id display attrib.
        /// </value>
        [Column(Name = "idDisplayAttrib")]
        public int? IdDisplayAttrib
        {
            get { return this._idDisplayAttrib; }
            set { this._idDisplayAttrib = value; }
        }

        /// <summary>
        /// Gets or sets the id order by attrib.
        /// </summary>
        /// <value>
        /// The id order by attrib.
        /// </value>
        [Column(Name = "idOrderByAttrib")]
        public int? IdOrderByAttrib
        {
            get { return this._idOrderByAttrib; }
            set { this._idOrderByAttrib = value; }
        }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        [Column(Name = "filterAttrib")]
        public string Filter
        {
            get { return this._filter; }
            set { this._filter = value; }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column(Name = "guidRender")]
        public System.Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets the label align.
        /// </summary>
        /// <value>
        /// The label align.
        /// </value>
        [Column(Name = "rdrLabelAlign")]
        public DisplayAlign LabelAlign
        {
            get { return this._labelAlign; }
            set { this._labelAlign = value; }
        }

        /// <summary>
        /// Gets or sets the value align.
        /// </summary>
        /// <value>
        /// The value align.
        /// </value>
        [Column(Name = "rdrValueAlign")]
        public DisplayAlign ValueAlign
        {
            get { return this._valueAlign; }
            set { this._valueAlign = value; }
        }

        /// <summary>
        /// Gets or sets the id button rule.
        /// </summary>
        /// <value>
        /// The id button rule.
        /// </value>
        [Column(Name = "idButtonRule")]
        public int? IdButtonRule
        {
            get { return this._idButtonRule; }
            set { this._idButtonRule = value; }
        }

        /// <summary>
        /// Gets or sets the id scope item definition.
        /// </summary>
        /// <value>
        /// The id scope item definition.
        /// </value>
        [Column(Name = "idScopeItemDef")]
        public int? IdScopeItemDefinition
        {
            get { return this._idScopeItemDefinition; }
            set { this._idScopeItemDefinition = value; }
        }

        /// <summary>
        /// Gets or sets the x path.
        /// </summary>
        /// <value>
        /// The x path.
        /// </value>
        [Column(Name = "XPATH")]
        public string XPath
        {
            get { return this._xPath; }
            set { this._xPath = value; }
        }

        /// <summary>
        /// Gets or sets the id button interface.
        /// </summary>
        /// <value>
        /// The id button interface.
        /// </value>
        [Column(Name = "idButtonInterface")]
        public int? IdButtonInterface
        {
            get { return this._idButtonInterface; }
            set { this._idButtonInterface = value; }
        }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column(Name = "dplyRender")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the action's
        /// </summary>
        /// <value>
        /// The action's.
        /// </value>
        [Association(OtherKey = "IdRender")]
        public List<RenderAction> Actions
        {
            // Joined on RenderAction.IdRender to this render's primary key. The list is null until
            // something fills it.
            get { return this._actions; }
            set { this._actions = value; }
        }

        /// <summary>
        /// Gets or sets the behaviour's
        /// </summary>
        /// <value>
        /// The behaviour's.
        /// </value>
        [Association(OtherKey = "IdRender")]
        public List<RenderBehaviour> Behaviours
        {
            // Joined on RenderBehaviour.IdRender to this render's primary key.
            get { return this._behaviours; }
            set { this._behaviours = value; }
        }

        /// <summary>
        /// Gets or sets the render ex.
        /// </summary>
        /// <value>
        /// The render ex.
        /// </value>
        [Association(ThisKey = "Id", OtherKey = "IdRender")]
        public RenderEx RenderEx
        {
            get { return this._renderEx; }
            set { this._renderEx = value; }
        }

        /// <summary>
        ///  Gets or sets the validation's
        /// </summary>
        /// <value>
        /// The validation's.
        /// </value>
        [Association(OtherKey = "IdRender")]
        public List<RenderValidation> Validations
        {
            // Joined on RenderValidation.IdRender to this render's primary key.
            get { return this._validations; }
            set { this._validations = value; }
        }

        /// <summary>
        /// Gets or sets the tab.
        /// </summary>
        /// <value>
        /// The tab.
        /// </value>
        [Association(ThisKey = "IdRenderTab", OtherKey = "Id")]
        public RenderTab Tab
        {
            // Follows IdRenderTab to RenderTab.Id. Keep this key and IdRenderTab in step when
            // reassigning a tab.
            get { return this._tab; }
            set { this._tab = value; }
        }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        [Association(ThisKey = "IdRenderGroup", OtherKey = "Id")]
        public RenderGroup Group
        {
            // Follows IdRenderGroup to RenderGroup.Id. Keep it in step with IdRenderGroup.
            get { return this._group; }
            set { this._group = value; }
        }

        /// <summary>
        /// Gets or sets the display form.
        /// </summary>
        /// <value>
        /// The display form.
        /// </value>
        [Association(ThisKey = "IdDisplayForm", OtherKey = "Id")]
        public Form DisplayForm
        {
            // Follows IdDisplayForm to another Form. This is separate from Form, which follows
            // IdForm to the owning form.
            get { return this._displayForm; }
            set { this._displayForm = value; }
        }

        /// <summary>
        /// Gets or sets the scope item definition.
        /// </summary>
        /// <value>
        /// The scope item definition.
        /// </value>
        [Association(ThisKey = "IdScopeItemDefinition", OtherKey = "Id")]
        public ScopeItemDefinition ScopeItemDefinition
        {
            get { return this._scopeItemDefinition; }
            set { this._scopeItemDefinition = value; }
        }

        /// <summary>
        /// Gets or sets the form.
        /// </summary>
        /// <value>
        /// The form.
        /// </value>
        [Association(ThisKey = "IdForm", OtherKey = "Id")]
        public Form Form
        {
            // Follows IdForm to the form that owns this render.
            get { return _form; }
            set { _form = value; }
        }

        /// <summary>
        /// Gets or sets the localization resources.
        /// </summary>
        /// <value>
        /// The localization resources.
        /// </value>
        [Association(ThisKey = "Id", OtherKey = "idSurrogateKey")]
        public List<LocalizationResourceMDData> LocalizationResources
        {
            get { return _localizationresources; }
            set { _localizationresources = value; }
        }

        #endregion "Properties"
    }
}
