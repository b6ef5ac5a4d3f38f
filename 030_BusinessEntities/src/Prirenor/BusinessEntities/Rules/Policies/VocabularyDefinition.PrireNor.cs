/*
 * Holds one vocabulary definition for the business rules: either an XPath expression or a typed
 * constant, with its display text, its use, and integer and Guid links to a vocabulary, a related
 * entity, a context and an entity context. Constructors take the constant as text, and
 * getConstantValue turns it into a typed object chosen by dataType, so definitionType and dataType
 * must be assigned before that call. FormattedConstantValue turns the stored object back into text
 * in the current thread's UI culture. CompareTo orders definitions by DisplayName, so a list of
 * them can be sorted.
 */
namespace PrireNor.BusinessEntities.Rules.Policies
{
    using System;
    using System.Threading;
    using Vision.Defs;

    #region VocabularyDefinition class

    /// <summary>
    /// Vocabulary definition
    /// </summary>
    public class VocabularyDefinition : IComparable
    {
        #region Fields

        private int id;
        private int idVocabulary;
        private EDefinitionType definitionType;
        private string name;
        private string displayName;
        private string description;
        private string xPathExpression;
        /// <summary>
        /// Typed result of getConstantValue: null for XPath definitions and blank input, otherwise
        /// a bool, a double, a long, a string, or whatever deserializeDateTimeValue returns for
        /// date kinds.
        /// </summary>
        private object constantValue;
        private EDataType dataType;
        private EDestinationUse use;
        private int idRelatedEntity;
        private int idVocabularyContext;
        /// <summary>
        /// Only the fourteen-argument constructor sets this; the other constructors leave it 0.
        /// </summary>
        private int idScopeDef;
        /// <summary>
        /// Kept apart from idVocabularyContext; setting one does not change the other.
        /// </summary>
        private VocabularyContext vocabularyContext = null;
        /// <summary>
        /// No constructor sets the Guid fields, so they stay Guid.Empty, and _guidVocabulary stays
        /// null, until their properties are assigned.
        /// </summary>
        private Guid _guid;
        private Guid? _guidVocabulary;
        private Guid _guidEntity;
        private Guid _guidVocabularyContext;
        private bool _inOverride = false;
        /// <summary>
        /// The XPath-only constructor does not assign this, so it stays 0 there.
        /// </summary>
        private int idEntityContext;
        #endregion

        #region IComparable Members

        /// <summary>
        /// Compare to an object
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Comparation value</returns>
        public int CompareTo(Object obj)
        {
            // A null argument also fails this test and ends in the ArgumentException below.
            if (obj is VocabularyDefinition)
            {
                VocabularyDefinition comparedVocabularyDefinition = (VocabularyDefinition)obj;
                // string.CompareTo is culture-sensitive. A null DisplayName on this instance
                // throws NullReferenceException, while a null on the other side sorts first,
                // because any string compares greater than null.
                return this.DisplayName.CompareTo(comparedVocabularyDefinition.DisplayName);
            }
            else
            {
                throw new ArgumentException("object is not a VocabularyDefinition");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="idVocabulary">idVocabulary</param>
        /// <param name="definitionType">definitionType</param>
        /// <param name="name">name</param>
        /// <param name="displayName">displayName</param>
        /// <param name="description">description</param>
        /// <param name="xPathExpression">xPathExpression</param>
        /// <param name="constantValue">constantValue</param>
        /// <param name="dataType">dataType</param>
        /// <param name="use">use</param>
        /// <param name="idRelatedEntity">idRelatedEntity</param>
        /// <param name="idVocabularyContext">idVocabularyContext</param>
        /// <param name="idEntityContext">idEntityContext</param>
        public VocabularyDefinition(int id, int idVocabulary, EDefinitionType definitionType, string name, string displayName, string description, string xPathExpression, string constantValue, EDataType dataType, EDestinationUse use, int idRelatedEntity, int idVocabularyContext, int idEntityContext)
        {
            this.id = id;
            this.idVocabulary = idVocabulary;
            this.definitionType = definitionType;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.xPathExpression = xPathExpression;
            this.dataType = dataType;
            // Must stay after the definitionType and dataType assignments, because
            // getConstantValue branches on both; called earlier, it would see their default enum
            // values.
            this.constantValue = this.getConstantValue(constantValue);
            this.idRelatedEntity = idRelatedEntity;
            this.use = use;
            this.idVocabularyContext = idVocabularyContext;
            this.idEntityContext = idEntityContext;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="idVocabulary">idVocabulary</param>
        /// <param name="definitionType">definitionType</param>
        /// <param name="name">name</param>
        /// <param name="displayName">displayName</param>
        /// <param name="description">description</param>
        /// <param name="xPathExpression">xPathExpression</param>
        /// <param name="constantValue">constantValue</param>
        /// <param name="dataType">dataType</param>
        /// <param name="use">use</param>
        /// <param name="idRelatedEntity">idRelatedEntity</param>
        /// <param name="idVocabularyContext">idVocabularyContext</param>
        /// <param name="idEntityContext">idEntityContext</param>
        /// <param name="idScopDef">idScopDef</param>
        public VocabularyDefinition(int id, int idVocabulary, EDefinitionType definitionType, string name, string displayName, string description, string xPathExpression, string constantValue, EDataType dataType, EDestinationUse use, int idRelatedEntity, int idVocabularyContext, int idEntityContext, int idScopDef)
        {
            this.id = id;
            this.idVocabulary = idVocabulary;
            this.definitionType = definitionType;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.xPathExpression = xPathExpression;
            this.dataType = dataType;
            // Same ordering requirement as in the first constructor: the type fields are already
            // set at this point.
            this.constantValue = this.getConstantValue(constantValue);
            this.idRelatedEntity = idRelatedEntity;
            this.use = use;
            this.idVocabularyContext = idVocabularyContext;
            this.idEntityContext = idEntityContext;
            // The only place idScopeDef gets a value; the parameter is spelled idScopDef.
            idScopeDef = idScopDef;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xPathExpression">xPathExpression</param>
        /// <param name="dataType">dataType</param>
        public VocabularyDefinition(string xPathExpression, EDataType dataType)
        {
            // Builds a bare XPath definition with no name or description, Use fixed to Get and
            // links at 0. idEntityContext and idScopeDef are not assigned, so they keep their
            // default 0.
            this.id = -1;
            this.idVocabulary = 0;
            this.definitionType = EDefinitionType.XPath;
            this.name = "";
            this.displayName = "";
            this.description = "";
            this.xPathExpression = xPathExpression;
            this.dataType = dataType;
            // This stores an empty string directly, bypassing getConstantValue, so ConstantValue
            // here is "" rather than the null that XPath definitions get from the other
            // constructors. FormattedConstantValue then returns "" for it.
            this.constantValue = "";
            this.idRelatedEntity = 0;
            this.use = EDestinationUse.Get;
            this.idVocabularyContext = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain read-write Guid links; unlike the integer ids, they are filled only through these
        /// setters.
        /// </summary>
        public Guid GuidVocabularyContext
        {
            get
            {
                return this._guidVocabularyContext;
            }
            set
            {
                this._guidVocabularyContext = value;
            }
        }
        public Guid GuidEntity
        {
            get
            {
                return this._guidEntity;
            }
            set
            {
                this._guidEntity = value;
            }
        }

        /// <summary>
        /// Nullable and null by default, so an unassigned vocabulary Guid is distinct from
        /// Guid.Empty.
        /// </summary>
        public Guid? GuidVocabulary
        {
            get
            {
                return this._guidVocabulary;
            }
            set
            {
                this._guidVocabulary = value;
            }
        }

        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Id and the other get-only properties are fixed by the constructor and cannot change
        /// afterwards.
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }
        }

        public int IdVocabulary
        {
            get
            {
                return this.idVocabulary;
            }
        }

        public int IdScopeDef
        {
            get
            {
                return this.idScopeDef;
            }
        }

        public EDefinitionType DefinitionType
        {
            get
            {
                return this.definitionType;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }

        /// <summary>
        /// Writable, but changing it does not touch DefinitionType or ConstantValue.
        /// </summary>
        public string XPathExpression
        {
            get
            {
                return this.xPathExpression;
            }
            set
            {
                this.xPathExpression = value;
            }
        }

        public object ConstantValue
        {
            get
            {
                return this.constantValue;
            }
            set
            {
                // The value is turned into text and parsed again by dataType, so the stored type
                // follows dataType rather than the type assigned: for an Int definition any
                // accepted value ends up as a double. For XPath definitions this always stores
                // null, and a null value throws NullReferenceException at ToString.
                this.constantValue = this.getConstantValue(value.ToString());
            }
        }

        public EDataType DataType
        {
            get
            {
                return this.dataType;
            }
        }

        public EDestinationUse Use
        {
            get
            {
                return this.use;
            }
        }

        public int IdRelatedEntity
        {
            get
            {
                return this.idRelatedEntity;
            }
            set
            {
                this.idRelatedEntity = value;
            }
        }

        public int IdVocabularyContext
        {
            get
            {
                return this.idVocabularyContext;
            }
            set
            {
                this.idVocabularyContext = value;
            }
        }

        public VocabularyContext VocabularyContext
        {
            get
            {
                return this.vocabularyContext;
            }
            set
            {
                this.vocabularyContext = value;
            }
        }

        public string FormattedConstantValue
        {
            get
            {
                // Recomputed on every read, so it follows the thread's UI culture at the time of
                // the call.
                return this.getFormattedConstantValue();
            }
        }

        /// <summary>
        /// Indicates if the vocabulary definition is override.
        /// </summary>
        public bool InOverride
        {
            get { return this._inOverride; }
            set { this._inOverride = value; }
        }

        /// <summary>
        /// id entity context
        /// </summary>
        public int IdEntityContext
        {
            get
            {
                return this.idEntityContext;
            }
            set
            {
                this.idEntityContext = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Get the object's constant value from a string
        /// </summary>
        /// <param name="value">String value</param>
        /// <returns>Value converted into a system predefined value</returns>
        private object getConstantValue(string value)
        {
            // XPath definitions never hold a constant, whatever text is passed.
            if (this.definitionType == EDefinitionType.XPath)
            {
                return null;
            }

            // Null, empty or whitespace-only text means no constant.
            if (value == null)
            {
                return null;
            }

            if (value.Length == 0)
            {
                return null;
            }

            if (value.Trim().Length == 0)
            {
                return null;
            }

            switch (this.dataType)
            {
                case EDataType.Boolean:
                    // Convert.ToBoolean accepts "True" or "False" in any letter case, ignoring
                    // surrounding spaces, and throws FormatException for anything else, such as
                    // "1".
                    return Convert.ToBoolean(value);

                case EDataType.SmallDateTime:
                case EDataType.DateTime:
                    // Quotes are removed before the date is deserialized;
                    // getFormattedConstantValue later casts the result to DateTime.
                    return BusinessRulesUtil.deserializeDateTimeValue(BusinessRulesUtil.unquoteString(value));

                case EDataType.Decimal:
                case EDataType.Float:
                case EDataType.Int:
                case EDataType.Real:
                    // All four numeric kinds, Int included, are stored as double. The text goes
                    // through deserializeDecimalValue and is then parsed with CurrentUICulture,
                    // not CurrentCulture, so the text that function returns must use the UI
                    // culture's separators.
                    value = BusinessRulesUtil.deserializeDecimalValue(value);
                    return Convert.ToDouble(value, Thread.CurrentThread.CurrentUICulture);

                case EDataType.BigInt:
                case EDataType.SmallInt:
                case EDataType.Char:
                case EDataType.TinyInt:
                //case EDataType.Aggregate: (no such member in Vision.Defs.EDataType)
                    // Blank text never reaches this point because of the earlier checks, so the 0
                    // branch is unreachable. Char and Byte are stored as Int64 and must hold
                    // digits; for example "65" gives 65L, while "A" throws.
                    return(value.Trim() != string.Empty) ? Convert.ToInt64(value.Trim()) : 0;

                case EDataType.Binary:
                //case EDataType.Filename: (no such member in Vision.Defs.EDataType)
                case EDataType.Image:
                case EDataType.Text:
                //case EDataType.Xml: (no such member in Vision.Defs.EDataType)
                //case EDataType.Address: (no such member in Vision.Defs.EDataType)
                //case EDataType.Attribute: (no such member in Vision.Defs.EDataType)
                    // Text-like kinds are stored with their surrounding quotes removed.
                    return BusinessRulesUtil.unquoteString(value);

                default:
                    // Any other data type keeps the raw text, untrimmed and with any quotes still
                    // in place.
                    return value;
            }
        }

        /// <summary>
        /// Get the contant value formatted
        /// </summary>
        /// <returns>Value formatted</returns>
        private string getFormattedConstantValue()
        {
            // Null and the empty string both format as empty, before any cast below could fail.
            if (this.constantValue == null || "".Equals(this.constantValue))
            {
                return "";
            }

            switch (this.dataType)
            {
                case EDataType.Boolean:
                    // bool.ToString ignores the format provider, so this gives "True" or "False"
                    // in every culture.
                    return Convert.ToBoolean(this.constantValue).ToString(Thread.CurrentThread.CurrentUICulture);

                case EDataType.SmallDateTime:
                case EDataType.DateTime:
                    // The time is shown unless it is exactly midnight. The cast assumes
                    // getConstantValue produced a DateTime.
                    if (((DateTime)this.constantValue).TimeOfDay != TimeSpan.Zero)
                    {
                        DateTime date = Convert.ToDateTime(this.constantValue);
                        // Joins the UI culture's short date and short time patterns with a space.
                        return date.ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern);
                    }
                    else
                    {
                        return Convert.ToDateTime(this.constantValue).ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);
                    }

                case EDataType.Decimal:
                case EDataType.Float:
                case EDataType.Int:
                case EDataType.Real:
                    // Formats the stored double in the UI culture, so 1.5 appears as "1,5" under a
                    // culture that uses a decimal comma.
                    return Convert.ToDouble(this.constantValue).ToString(Thread.CurrentThread.CurrentUICulture);

                // Values stored as long print with the general format, without group separators;
                // 1200 gives "1200".
                case EDataType.BigInt:
                case EDataType.SmallInt:
                case EDataType.Char:
                case EDataType.TinyInt:
                //case EDataType.Aggregate: (no such member in Vision.Defs.EDataType)
                    return Convert.ToInt64(this.constantValue).ToString(Thread.CurrentThread.CurrentUICulture);

                // Text-like kinds print the unquoted string that getConstantValue stored.
                case EDataType.Binary:
                //case EDataType.Filename: (no such member in Vision.Defs.EDataType)
                case EDataType.Image:
                case EDataType.Text:
                //case EDataType.Xml: (no such member in Vision.Defs.EDataType)
                //case EDataType.Address: (no such member in Vision.Defs.EDataType)
                //case EDataType.Attribute: (no such member in Vision.Defs.EDataType)
                    return this.constantValue.ToString();

                default:
                    // Types with no case here show nothing, even though getConstantValue kept
                    // their raw text.
                    return "";
            }
        }

        #endregion


    }

    #endregion
}
