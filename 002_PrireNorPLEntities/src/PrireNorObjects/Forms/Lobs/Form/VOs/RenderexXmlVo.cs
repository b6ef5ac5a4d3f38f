/*
 * Holds the settings of an extended render: layout sizes, grid and dropdown options, date and
 * number formats, linked forms, rules and XPaths. The class only stores values. Nothing here
 * validates them or keeps related settings in step, and the constructor sets no field, so null
 * means a setting was never given. Rule, form and attribute references are marked to be persisted
 * by Id with ReferenceRelationUsed(false). RenderexXmlVoWrapper, declared below, ties the object
 * to its RenderExtended through RenderExXmlManagerVo and uses a string as the stored form.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs
{
    /// <summary>
    /// Represents a render extended object in Xml format
    /// </summary>
    public class RenderexXmlVo : IValueObject
    {
        #region Fields

        /// <summary>
        /// Layout numbers are nullable so that an absent width or span can be told apart from zero.
        /// </summary>
        private int? _colspan;

        private int? _labelWidth;

        private int? _valueWidth;

        /// <summary>
        /// These flags are tri-state: null is unset, which is distinct from an explicit false.
        /// </summary>
        private bool? _allowDelete;

        /// <summary>
        /// These flags are stored apart from AddForm and EditForm, and setting them neither creates
        /// nor clears a form item.
        /// </summary>
        private bool? _addFormCreatedHere;

        private bool? _displayFormCreatedHere;

        private bool? _allowGridFilter;

        /// <summary>
        /// FormAsReadOnly and the later ReadOnly are two separate fields, and neither one updates
        /// the other.
        /// </summary>
        private bool? _formAsReadOnly;

        /// <summary>
        /// Holds either a RenderExFormCompositionItem or a RenderExFormReferenceItem. The
        /// persistence attributes sit on the item's Form property, not on these fields.
        /// </summary>
        private IRenderExFormItem _addForm;

        private IRenderExFormItem _editForm;

        /// <summary>
        /// These Rule objects are held directly, and their properties below mark them to be
        /// persisted by Id.
        /// </summary>
        private Rule _addFormValidRule;

        private Rule _editFormValidRule;
        
        /// <summary>
        /// The add, edit and delete labels are separate strings; a null label stays unset.
        /// </summary>
        private string _jgAddLabel;

        private string _jgEditLabel;

        private string _jgDeleteLabel;

        /// <summary>
        /// Free text whose column list format is not split or checked in this class.
        /// </summary>
        private string _totalizeColumns;

        /// <summary>
        /// The column index and the column name are stored separately, and setting one does not
        /// change the other.
        /// </summary>
        private int? _groupByColumn;

        private string _groupByColumnName;
        
        /// <summary>
        /// The row count is kept apart from RowSize and TopNRecords, and none of them limits the
        /// others.
        /// </summary>
        private int? _numRows;

        private string _searchType;

        private string _rangeType;

        /// <summary>
        /// Eight XPath wrappers cover the left and right sides, and a ninth, _fact, comes further
        /// down. None of their properties carries a persistence attribute.
        /// </summary>
        private XPathComplexWrapper _leftXPath;

        private XPathComplexWrapper _rightXPath;

        private XPathComplexWrapper _leftFact;

        private XPathComplexWrapper _rightFact;

        private XPathComplexWrapper _leftAttribute;

        private XPathComplexWrapper _additionalLeftAttribute;

        private XPathComplexWrapper _rightAttribute;

        private XPathComplexWrapper _additionalRightAttribute;

        private string _leftLabel;

        private string _rightLabel;

        /// <summary>
        /// Holds a typed value such as a SimpleValue or a RuleValue; its Type tells a reader how to
        /// treat its string Value.
        /// </summary>
        private IRenderExValue _defaultValue;

        private string _buttonTitle;

        /// <summary>
        /// Kept as a nullable int rather than a Rule, so unlike ValidationRule it has no reference
        /// attributes on its property.
        /// </summary>
        private int? _onButtonErrorRule;

        private int? _size;
        
        /// <summary>
        /// An entity Attribute whose property marks it to be referenced by Id.
        /// </summary>
        private PrireNorObjects.Entities.Attribute _additionalDisplayAttrib;

        private bool? _displayAsList;

        private int? _comboListSize;

        /// <summary>
        /// The two bounds are independent IRenderExValue objects, and nothing checks that MinValue
        /// is below MaxValue or that both have the same Type.
        /// </summary>
        private IRenderExValue _minValue;

        private IRenderExValue _maxValue;

        /// <summary>
        /// Date and time formats are stored as given and are neither applied nor validated here.
        /// </summary>
        private string _dateFormat;

        private string _shortDateSeparator;

        private string _timeFormat;

        private bool? _horizontal;

        private string _internalName;

        /// <summary>
        /// Kept apart from _defaultValue, so setting one leaves the other unchanged.
        /// </summary>
        private string _defaultValueName;

        private bool? _isHidden;

        private bool? _allowFullLike;

        private int? _topNRecords;

        /// <summary>
        /// Separate from FormAsReadOnly, so both flags must be set when both are meant.
        /// </summary>
        private bool? _readOnly;

        private bool? _allowNew;

        private int? _minCharsForSearch;

        /// <summary>
        /// The pad settings are independent, and because PadChar is a string, its length is not
        /// limited to one character here.
        /// </summary>
        private int? _padLength;

        private string _padChar;

        private bool? _showLetterOnLoad;

        private bool? _validateFormBeforeLetter;

        /// <summary>
        /// These forms are referenced by Id directly, unlike AddForm and EditForm, which go through
        /// an IRenderExFormItem.
        /// </summary>
        private PrireNorObjects.Forms.Form _allowNewForm;

        private bool? _allowClear;

        private bool? _reType;

        private bool? _generateAlways;

        private Rule _validationRule;

        private int? _decimals;

        private bool? _reversedControls;

        /// <summary>
        /// Column size is stored separately from Colspan and Size, and each is set on its own.
        /// </summary>
        private int? _colSize;

        private string _regExp;

        /// <summary>
        /// SendDocsButton, MaxFiles and ValidExtensions are separate settings; none of them is
        /// checked against the others.
        /// </summary>
        private bool? _sendDocsButton;

        private int? _maxFiles;

        private string _validExtensions;

        private string _uFParameters;

        private PrireNorObjects.Forms.Form _joinSearchForm;

        private Rule _filterRule;

        /// <summary>
        /// A single XPath that is separate from the left and right fact pair.
        /// </summary>
        private XPathComplexWrapper _fact;

        private string _jgOrderByDirection;

        private string _selectValuesFrom;

        private int? _rowSize;

        private bool? _autoSelect;
        
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public RenderexXmlVo()
        {
        }

        #region Properties

        /// <summary>
        /// Stored as one string, and any parameter format is left to whatever reads it.
        /// </summary>
        public string UFParameters
        {
            get
            {
                return _uFParameters;
            }
            set
            {
                _uFParameters = value;
            }
        }

        public string ValidExtensions
        {
            get
            {
                return _validExtensions;
            }
            set
            {
                _validExtensions = value;
            }
        }


        /// <summary>
        /// Any nullable count is accepted, including zero and negative numbers.
        /// </summary>
        public int? MaxFiles
        {
            get
            {
                return _maxFiles;
            }
            set
            {
                _maxFiles = value;
            }
        }


        public bool? SendDocsButton
        {
            get
            {
                return _sendDocsButton;
            }
            set
            {
                _sendDocsButton = value;
            }
        }

        /// <summary>
        /// Kept as the raw pattern text; it is not compiled or checked when set.
        /// </summary>
        public string RegExp
        {
            get
            {
                return _regExp;
            }
            set
            {
                _regExp = value;
            }
        }

        public int? ColSize
        {
            get
            {
                return _colSize;
            }
            set
            {
                _colSize = value;
            }
        }

        public bool? ReversedControls
        {
            get
            {
                return _reversedControls;
            }
            set
            {
                _reversedControls = value;
            }
        }

        public int? Decimals
        {
            get
            {
                return _decimals;
            }
            set
            {
                _decimals = value;
            }
        }

        /// <summary>
        /// Marked to be referenced by Id, with ReferenceRelationUsed set to false. The same pair
        /// appears on every Rule, Form and Attribute property in this class.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Rule ValidationRule
        {
            get
            {
                return _validationRule;
            }
            set
            {
                _validationRule = value;
            }
        }

        public bool? GenerateAlways
        {
            get
            {
                return _generateAlways;
            }
            set
            {
                _generateAlways = value;
            }
        }

        public bool? ReType
        {
            get
            {
                return _reType;
            }
            set
            {
                _reType = value;
            }
        }

        public bool? AllowClear
        {
            get
            {
                return _allowClear;
            }
            set
            {
                _allowClear = value;
            }
        }

        /// <summary>
        /// Carries the same Id reference marking as ValidationRule, with the two attributes listed
        /// in the other order.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public PrireNorObjects.Forms.Form AllowNewForm
        {
            get
            {
                return _allowNewForm;
            }
            set
            {
                _allowNewForm = value;
            }
        }

        public bool? Horizontal
        {
            get
            {
                return _horizontal;
            }
            set
            {
                _horizontal = value;
            }
        }

        public string TimeFormat
        {
            get
            {
                return _timeFormat;
            }
            set
            {
                _timeFormat = value;
            }
        }

        /// <summary>
        /// Stored as a string, so a separator longer than one character is accepted.
        /// </summary>
        public string ShortDateSeparator
        {
            get
            {
                return _shortDateSeparator;
            }
            set
            {
                _shortDateSeparator = value;
            }
        }

        public string DateFormat
        {
            get
            {
                return _dateFormat;
            }
            set
            {
                _dateFormat = value;
            }
        }

        /// <summary>
        /// Can be replaced without touching MinValue, so a caller changing a range must set both
        /// bounds.
        /// </summary>
        public IRenderExValue MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
            }
        }

        public IRenderExValue MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
            }
        }

        /// <summary>
        /// Set on its own, and DisplayAsList does not reset or require it.
        /// </summary>
        public int? ComboListSize
        {
            get
            {
                return _comboListSize;
            }
            set
            {
                _comboListSize = value;
            }
        }

        public bool? DisplayAsList
        {
            get { return _displayAsList; }
            set { _displayAsList = value; }
        }

        /// <summary>
        /// Assigning null clears the attribute reference held by this object.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public PrireNorObjects.Entities.Attribute AdditionalDisplayAttrib
        {
            get
            {
                return _additionalDisplayAttrib;
            }
            set
            {
                _additionalDisplayAttrib = value;
            }
        }

        public int? Size
        {
            get
            { return _size; }
            set
            {
                _size = value;
            }
        }

        public string ButtonTitle
        {
            get
            {
                return _buttonTitle;
            }
            set
            {
                _buttonTitle = value;
            }
        }

        public int? OnButtonErrorRule
        {
            get
            {
                return _onButtonErrorRule;
            }
            set
            {
                _onButtonErrorRule = value;
            }
        }

        /// <summary>
        /// For example, a default set to new SimpleValue(true) reports Type Boolean and Value
        /// "True", while a RuleValue reports Type Rule and the rule's name.
        /// </summary>
        public IRenderExValue DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
            }
        }

        public string RightLabel
        {
            get
            {
                return _rightLabel;
            }
            set
            {
                _rightLabel = value;
            }
        }

        /// <summary>
        /// Set separately from RightAttribute, so either one may be null while the other is set.
        /// </summary>
        public XPathComplexWrapper AdditionalRightAttribute
        {
            get
            {
                return _additionalRightAttribute;
            }
            set
            {
                _additionalRightAttribute = value;
            }
        }

        public XPathComplexWrapper RightAttribute
        {
            get
            {
                return _rightAttribute;
            }
            set
            {
                _rightAttribute = value;
            }
        }

        public string LeftLabel
        {
            get
            {
                return _leftLabel;
            }
            set
            {
                _leftLabel = value;
            }
        }

        public XPathComplexWrapper AdditionalLeftAttribute
        {
            get
            {
                return _additionalLeftAttribute;
            }
            set
            {
                _additionalLeftAttribute = value;
            }
        }

        public XPathComplexWrapper LeftAttribute
        {
            get
            {
                return _leftAttribute;
            }
            set
            {
                _leftAttribute = value;
            }
        }

        public XPathComplexWrapper RightFact
        {
            get
            {
                return _rightFact;
            }
            set
            {
                _rightFact = value;
            }
        }

        public XPathComplexWrapper LeftFact
        {
            get
            {
                return _leftFact;
            }
            set
            {
                _leftFact = value;
            }
        }

        /// <summary>
        /// The left and right XPaths are separate wrappers, and nothing here requires both to be
        /// set together.
        /// </summary>
        public XPathComplexWrapper RightXPath
        {
            get
            {
                return _rightXPath;
            }
            set
            {
                _rightXPath = value;
            }
        }

        public XPathComplexWrapper LeftXPath
        {
            get
            {
                return _leftXPath;
            }
            set
            {
                _leftXPath = value;
            }
        }

        /// <summary>
        /// RangeType and SearchType are free text, and this class does not enforce which values
        /// they may take.
        /// </summary>
        public string RangeType
        {
            get
            {
                return _rangeType;
            }
            set
            {
                _rangeType = value;
            }
        }

        public string SearchType
        {
            get
            {
                return _searchType;
            }
            set
            {
                _searchType = value;
            }
        }

        public int? ValueWidth
        {
            get
            {
                return _valueWidth;
            }
            set
            {
                _valueWidth = value;
            }
        }

        public int? LabelWidth
        {
            get
            {
                return _labelWidth;
            }
            set
            {
                _labelWidth = value;
            }
        }

        public int? Colspan
        {
            get
            {
                return _colspan;
            }
            set
            {
                _colspan = value;
            }
        }
        
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Rule EditFormValidRule
        {
            get
            {
                return _editFormValidRule;
            }
            set
            {
                _editFormValidRule = value;
            }
        }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Rule AddFormValidRule
        {
            get
            {
                return _addFormValidRule;
            }
            set
            {
                _addFormValidRule = value;
            }
        }

        /// <summary>
        /// Nullable; null leaves the row count unset rather than zero.
        /// </summary>
        public int? NumRows
        {
            get
            {
                return _numRows;
            }

            set
            {
                _numRows = value;
            }
        }

        /// <summary>
        /// Not derived from GroupByColumn, so the two can disagree if only one of them is updated.
        /// </summary>
        public string GroupByColumnName
        {
            get
            {
                return _groupByColumnName;
            }
            set
            {
                _groupByColumnName = value;
            }
        }

        public int? GroupByColumn
        {
            get
            {
                return _groupByColumn;
            }
            set
            {
                _groupByColumn = value;
            }
        }

        /// <summary>
        /// The whole column list is held as one string, and no splitting into columns happens in
        /// this class.
        /// </summary>
        public string TotalizeColumns
        {
            get
            {
                return _totalizeColumns;
            }
            set
            {
                _totalizeColumns = value;
            }
        }

        public bool? FormAsReadOnly
        {
            get
            {
                return _formAsReadOnly;
            }
            set
            {
                _formAsReadOnly = value;
            }
        }

        public bool? AllowGridFilter
        {
            get
            {
                return _allowGridFilter;
            }
            set
            {
                _allowGridFilter = value;
            }
        }

        /// <summary>
        /// Independent of AddForm, so setting this flag does not create or clear the form item.
        /// </summary>
        public bool? AddFormCreatedHere
        {
            get
            {
                return _addFormCreatedHere;
            }
            set
            {
                _addFormCreatedHere = value;
            }
        }

        public string JgDeleteLabel
        {
            get
            {
                return _jgDeleteLabel;
            }
            set
            {
                _jgDeleteLabel = value;
            }
        }

        public string JgEditLabel
        {
            get
            {
                return _jgEditLabel;
            }
            set
            {
                _jgEditLabel = value;
            }
        }

        public string JgAddLabel
        {
            get
            {
                return _jgAddLabel;
            }
            set
            {
                _jgAddLabel = value;
            }
        }


        /// <summary>
        /// To swap between a composition item and a reference item, assign a new item here; the
        /// field simply takes the new item.
        /// </summary>
        public IRenderExFormItem AddForm
        {
            get
            {
                return _addForm;
            }
            set
            {
                _addForm = value;
            }
        }

        /// <summary>
        /// Kept separate from AddForm, so the add form and the edit form can be of different kinds.
        /// </summary>
        public IRenderExFormItem EditForm
        {
            get
            {
                return _editForm;
            }
            set
            {
                _editForm = value;
            }
        }

        public bool? DisplayFormCreatedHere
        {
            get
            {
                return _displayFormCreatedHere;
            }
            set
            {
                _displayFormCreatedHere = value;
            }
        }

        public bool? AllowDelete
        {
            get
            {
                return _allowDelete;
            }
            set
            {
                _allowDelete = value;
            }
        }
        /// <summary>
        /// The ordering direction is free text, with no check on its value.
        /// </summary>
        public string JgOrderByDirection
        {
            get
            {
                return _jgOrderByDirection;
            }
            set
            {
                _jgOrderByDirection = value;
            }
        }

        public string InternalName
        {
            get
            {
                return _internalName;
            }
            set
            {
                _internalName = value;
            }
        }

        public string DefaultValueName
        {
            get
            {
                return _defaultValueName;
            }
            set
            {
                _defaultValueName = value;
            }
        }

        public bool? IsHidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                _isHidden = value;
            }
        }

        public bool? AllowFullLike
        {
            get
            {
                return _allowFullLike;
            }
            set
            {
                _allowFullLike = value;
            }
        }

        public bool? ShowLetterOnLoad
        {
            get
            {
                return _showLetterOnLoad;
            }
            set
            {
                _showLetterOnLoad = value;
            }
        }

        /// <summary>
        /// param for dropdowns
        /// </summary>
        public bool? ValidateFormBeforeLetter
        {
            get
            {
                return _validateFormBeforeLetter;
            }
            set
            {
                _validateFormBeforeLetter = value;
            }
        }

        /// <summary>
        /// Nullable threshold: null is distinct from zero, and negative numbers are accepted.
        /// </summary>
        public int? MinCharsForSearch
        {
            get
            {
                return _minCharsForSearch;
            }
            set
            {
                _minCharsForSearch = value;
            }
        }

        /// <summary>
        /// Independent of PadChar, so a length without a character, or a character without a
        /// length, is accepted.
        /// </summary>
        public int? PadLength
        {
            get
            {
                return _padLength;
            }
            set
            {
                _padLength = value;
            }
        }

        public string PadChar
        {
            get
            {
                return _padChar;
            }
            set
            {
                _padChar = value;
            }
        }

        /// <summary>
        /// Nullable record limit; zero and negative values are not rejected here.
        /// </summary>
        public int? TopNRecords
        {
            get
            {
                return _topNRecords;
            }
            set
            {
                _topNRecords = value;
            }
        }

        public bool? ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
            }
        }

        /// <summary>
        /// Kept apart from AllowNewForm, so a form can be set while this flag is false or null.
        /// </summary>
        public bool? AllowNew
        {
            get
            {
                return _allowNew;
            }
            set
            {
                _allowNew = value;
            }
        }

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public PrireNorObjects.Forms.Form JoinSearchForm
        {
            get
            {
                return _joinSearchForm;
            }
            set
            {
                _joinSearchForm = value;
            }
        }

        public XPathComplexWrapper Fact
        {
            get
            {
                return _fact;
            }
            set
            {
                _fact = value;
            }
        }

        /// <summary>
        /// A rule that computes the filter to be applied in a populated dropdown
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public PrireNorObjects.Rules.Rule FilterRule
        {
            get
            {
                return _filterRule;
            }
            set
            {
                _filterRule = value;
            }
        }

        /// <summary>
        /// The path where the render gets it values
        /// </summary>
        public string SelectValuesFrom
        {
            get
            {
                return _selectValuesFrom;
            }
            set
            {
                _selectValuesFrom = value;
            }
        }

        /// <summary>
        /// The size of the row
        /// </summary>
        public int? RowSize
        {
            get
            {
                return _rowSize;
            }
            set
            {
                _rowSize = value;
            }
        }

        /// <summary>
        /// Param for the framework
        /// </summary>
        public bool? AutoSelect
        {
            get
            {
                return _autoSelect;

            }
            set
            {
                _autoSelect = value;
            }
        }
        /// <summary>
        /// Auto-implemented, so unlike the other settings it has no field in the Fields region, but
        /// it still starts as null.
        /// </summary>
        public bool? OpenAsPopUp
        {
            get;
            set;
        }
        #endregion
 
    }

    /// <summary>
    /// The string type argument is the stored form that the first constructor receives. Both
    /// constructors only forward their arguments to ValueObjectWrapper, which is given
    /// RenderExXmlManagerVo as the manager.
    /// </summary>
    public class RenderexXmlVoWrapper : ValueObjectWrapper<RenderExtended, RenderexXmlVo, RenderExXmlManagerVo, string>
    {
        #region Constructors

        /// <summary>
        /// Deserializes a value associated with a given business entity
        /// </summary>
        public RenderexXmlVoWrapper(RenderExtended bussinessEntity, string formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Associates the value with a given business entity
        /// </summary>
        public RenderexXmlVoWrapper(RenderExtended bussinessEntity, RenderexXmlVo valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
        #endregion
    }
}
