/*
 * Maps one RENDER row with LINQ to SQL attributes: each private field backs one property, and the
 * attribute on that property ties it either to a column or to a related entity. Scalar properties
 * carry the row's own values. The nullable int and Guid properties are optional links, and null
 * means there is no related row. The association properties at the end join on those keys.
 * Actions, Behaviours, Validations, RenderEx and LocalizationResources match a key on the other
 * type to this Id. Tab, Group, DisplayForm, ScopeItemDefinition and Form match a key here to the
 * other type's Id. The class holds no logic, so keeping key values and navigation objects in step
 * is up to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Globalization;
using Prirenor.BusinessEntities.Scopes;

namespace Prirenor.BusinessEntities.Forms
{
    /// <summary>
    /// Represents an Attribute element in a interface
    /// </summary>
    [TableAttribute(Name = "RENDER")]
    public class Render
    {
        /// <summary>
        /// The key comes from the database on insert, so code should not depend on a value placed
        /// here before the row is saved.
        /// </summary>
        private int _id;
        private int _idForm;
        /// <summary>
        /// The int? keys here and below (attribute, fact, display form, tab, group, display and
        /// order-by attributes, scope item definition) are optional, and null stores a database
        /// NULL, meaning no link.
        /// </summary>
        private int? _idAttrib;
        private int? _idFact;
        private string _displayName;
        private string _description;
        private string _helpText;
        private int _order;
        private RenderType _renderType;
        private int? _idDisplayForm;
        /// <summary>
        /// Required, Editable and Visible hold Guids rather than flags, and this class reads and
        /// writes them without interpreting them.
        /// </summary>
        private Guid _required;
        private Guid _editable;
        private Guid _visible;
        private DisplayType _displayType;
        private int _lineBreak;
        private int? _submitOnChange;
        private int? _idRenderTab;
        private int? _idRenderGroup;
        private int? _idDisplayAttrib;
        private int? _idOrderByAttrib;
        private string _filter;
        /// <summary>
        /// A second identity beside the generated int Id; nothing in this class assigns it, so
        /// callers must set it before saving.
        /// </summary>
        private Guid _guid;
        private DisplayAlign _labelAlign;
        private DisplayAlign _valueAlign;
        private Guid? _idButtonRule;
        private int? _idScopeItemDefinition;
        private Guid? _guidBaScopeItemDef;
        private string _xPath;
        private Guid? _idButtonInterface;
        private MetadataState _deploymentState;
        /// <summary>
        /// The collection and navigation fields have no initializer, so on a newly constructed
        /// Render they are null until a loader or caller assigns them.
        /// </summary>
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

        /// <summary>
        /// IsDbGenerated tells LINQ to SQL that the database supplies this key, so after an insert
        /// the generated value is read back into Id.
        /// </summary>
        [ColumnAttribute(Name = "idRender", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Non-nullable, so every Render row names its owning Form; the Form association below
        /// joins on this value.
        /// </summary>
        [ColumnAttribute(Name = "idForm")]
        public int IdForm
        {
            get { return _idForm; }
            set { _idForm = value; }
        }

        [ColumnAttribute(Name = "idAttrib")]
        public int? IdAttrib
        {
            get { return _idAttrib; }
            set { _idAttrib = value; }
        }

        [ColumnAttribute(Name = "idFact")]
        public int? IdFact
        {
            get { return _idFact; }
            set { _idFact = value; }
        }

        /// <summary>
        /// Property names differ from column names (DisplayName is rdrDisplayName, Order is
        /// rdrDisplayOrder); queries use the property name and the mapping translates it to the
        /// column in SQL.
        /// </summary>
        [ColumnAttribute(Name = "rdrDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [ColumnAttribute(Name = "rdrDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ColumnAttribute(Name = "rdrHelpText")]
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

        [ColumnAttribute(Name = "rdrDisplayOrder")]
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// An enum-typed column: the stored value is converted to RenderType when read and back
        /// when written, as are DisplayType and the two DisplayAlign properties below.
        /// </summary>
        [ColumnAttribute(Name = "rdrType")]
        public RenderType RenderType
        {
            get { return _renderType; }
            set { _renderType = value; }
        }

        [ColumnAttribute(Name = "idDisplayForm")]
        public int? IdDisplayForm
        {
            get { return _idDisplayForm; }
            set { _idDisplayForm = value; }
        }

        [ColumnAttribute(Name = "guidRdrRequired")]
        public Guid Required
        {
            get { return _required; }
            set { _required = value; }
        }

        [ColumnAttribute(Name = "guidRdrEditable")]
        public Guid Editable
        {
            get { return _editable; }
            set { _editable = value; }
        }

        [ColumnAttribute(Name = "guidRdrVisible")]
        public Guid Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        [ColumnAttribute(Name = "rdrTypeDisplayField")]
        public DisplayType DisplayType
        {
            get { return _displayType; }
            set { _displayType = value; }
        }

        [ColumnAttribute(Name = "rdrLineBreak")]
        public int LineBreak
        {
            get { return _lineBreak; }
            set { _lineBreak = value; }
        }

        /// <summary>
        /// LineBreak above is a plain int, while SubmitOnChange is int? and may be NULL, so code
        /// reading it must handle the missing case.
        /// </summary>
        [ColumnAttribute(Name = "rdrSubmitOnChange")]
        public int? SubmitOnChange
        {
            get { return _submitOnChange; }
            set { _submitOnChange = value; }
        }

        [ColumnAttribute(Name = "idRenderTab")]
        public int? IdRenderTab
        {
            get { return _idRenderTab; }
            set { _idRenderTab = value; }
        }

        [ColumnAttribute(Name = "idRenderGroup")]
        public int? IdRenderGroup
        {
            get { return _idRenderGroup; }
            set { _idRenderGroup = value; }
        }

        [ColumnAttribute(Name = "idDisplayAttrib")]
        public int? IdDisplayAttrib
        {
            get { return _idDisplayAttrib; }
            set { _idDisplayAttrib = value; }
        }

        [ColumnAttribute(Name = "idOrderByAttrib")]
        public int? IdOrderByAttrib
        {
            get { return _idOrderByAttrib; }
            set { _idOrderByAttrib = value; }
        }

        [ColumnAttribute(Name = "filterAttrib")]
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        [ColumnAttribute(Name = "guidRender")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [ColumnAttribute(Name = "rdrLabelAlign")]
        public DisplayAlign LabelAlign
        {
            get { return _labelAlign; }
            set { _labelAlign = value; }
        }

        [ColumnAttribute(Name = "rdrValueAlign")]
        public DisplayAlign ValueAlign
        {
            get { return _valueAlign; }
            set { _valueAlign = value; }
        }

        /// <summary>
        /// Despite the Id prefix, IdButtonRule and IdButtonInterface are Guid? values mapped to
        /// guid columns, not int keys, and no association is declared on either.
        /// </summary>
        [ColumnAttribute(Name = "guidButtonRule")]
        public Guid? IdButtonRule
        {
            get { return _idButtonRule; }
            set { _idButtonRule = value; }
        }

        [ColumnAttribute(Name = "idScopeItemDef")]
        public int? IdScopeItemDefinition
        {
            get { return _idScopeItemDefinition; }
            set { _idScopeItemDefinition = value; }
        }

        [ColumnAttribute(Name = "guidBaScopeItemDef")]
        public Guid? GuidBaScopeItemDef
        {
            get { return _guidBaScopeItemDef; }
            set { _guidBaScopeItemDef = value; }
        }

        /// <summary>
        /// A free-form string; the mapping declares no length or null constraint for it.
        /// </summary>
        [ColumnAttribute(Name = "XPATH")]
        public string XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        /// <summary>
        /// Instance of the button control
        /// </summary>
        [ColumnAttribute(Name = "guidInterfaceInstance")]
        public Guid? IdButtonInterface
        {
            get { return _idButtonInterface; }
            set { _idButtonInterface = value; }
        }

        /// <summary>
        /// RenderAction, RenderActionTarget, RenderBehaviour and RenderEx carry the same property,
        /// each bound to its own column.
        /// </summary>
        [ColumnAttribute(Name = "dplyRender")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// ThisKey is omitted, so LINQ to SQL joins the other side's IdRender to this entity's
        /// primary key, Id; Behaviours and Validations below work the same way.
        /// </summary>
        [AssociationAttribute(OtherKey = "IdRender")]
        public List<RenderAction> Actions
        {
            get { return _actions; }
            set { _actions = value; }
        }

        [AssociationAttribute(OtherKey = "IdRender")]
        public List<RenderBehaviour> Behaviours
        {
            get { return _behaviours; }
            set { _behaviours = value; }
        }

        /// <summary>
        /// ThisKey names Id, the primary key of Render, joined against RenderEx.IdRender.
        /// </summary>
        [AssociationAttribute(ThisKey = "Id", OtherKey = "IdRender")]
        public RenderEx RenderEx
        {
            get { return _renderEx; }
            set { _renderEx = value; }
        }

        [AssociationAttribute(OtherKey = "IdRender")]
        public List<RenderValidation> Validations
        {
            get { return _validations; }
            set { _validations = value; }
        }

        /// <summary>
        /// ThisKey points at a nullable key, so when IdRenderTab is null no RenderTab row matches;
        /// Group behaves the same through IdRenderGroup.
        /// </summary>
        [AssociationAttribute(ThisKey = "IdRenderTab", OtherKey = "Id")]
        public RenderTab Tab
        {
            get { return _tab; }
            set { _tab = value; }
        }

        [AssociationAttribute(ThisKey = "IdRenderGroup", OtherKey = "Id")]
        public RenderGroup Group
        {
            get { return _group; }
            set { _group = value; }
        }

        /// <summary>
        /// DisplayForm and Form both join to Form.Id but through different keys: DisplayForm uses
        /// the optional IdDisplayForm and Form uses the required IdForm, so the two can name the
        /// same form or different ones.
        /// </summary>
        [AssociationAttribute(ThisKey = "IdDisplayForm", OtherKey = "Id")]
        public Form DisplayForm
        {
            get { return _displayForm; }
            set { _displayForm = value; }
        }

        /// <summary>
        /// Joined through IdScopeItemDefinition; GuidBaScopeItemDef is a separate Guid column with
        /// no association of its own.
        /// </summary>
        [AssociationAttribute(ThisKey = "IdScopeItemDefinition", OtherKey = "Id")]
        public ScopeItemDefinition ScopeItemDefinition
        {
            get { return _scopeItemDefinition; }
            set { _scopeItemDefinition = value; }
        }

        [AssociationAttribute(ThisKey = "IdForm", OtherKey = "Id")]
        public Form Form
        {
            get { return _form; }
            set { _form = value; }
        }

        /// <summary>
        /// ThisKey names the Id property; joins to
        /// LocalizationResourceMDData on idSurrogateKey.
        /// </summary>
        [AssociationAttribute(ThisKey = "Id", OtherKey = "idSurrogateKey")]
        public List<LocalizationResourceMDData> LocalizationResources
        {
            get { return _localizationresources; }
            set { _localizationresources = value; }
        }
    }
}
