/*
 * Defines one vocabulary term, read either through an XPath or from a constant, with its data
 * type, destination use and related ids. A constant arrives as a string and is parsed into a typed
 * object by getConstantValue, both in the constructors and in the ConstantValue setter.
 * FormattedConstantValue turns it back into text using the current UI culture, or the fixed date
 * format for date types. Parsing switches on definitionType and dataType, so both must be assigned
 * before the constant is parsed. CompareTo makes definitions sortable by display name.
 */
using Prirenor.DA.Defs;
using System;
using System.Threading;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    public class VocabularyDefinition : IComparable
    {
        /// <summary>
        /// Date-time format with a numeric UTC offset (zzz) at the end, used when date constants
        /// are turned back into text.
        /// </summary>
        public const string DATE_FORMAT_UTC = "yyyy-MM-ddTHH:mm:sszzz";

        private int id;
        private int idVocabulary;
        private EDefinitionType definitionType;
        private string name;
        private string displayName;
        private string description;
        private string xPathExpression;
        private object constantValue;
        private EDataType dataType;
        private EDestinationUse use;
        private int idRelatedEntity;
        private int idVocabularyContext;
        private int idScopeDef;
        private VocabularyContext vocabularyContext;
        private Guid _guid;
        private Guid? _guidVocabulary;
        private Guid _guidEntity;
        private Guid _guidVocabularyContext;

        /// <summary>
        /// Orders by DisplayName with culture-sensitive string comparison. Any other object,
        /// including null, throws ArgumentException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj is VocabularyDefinition)
            {
                VocabularyDefinition other = (VocabularyDefinition)obj;

                return this.DisplayName.CompareTo(other.DisplayName);
            }
            else
            {
                throw new ArgumentException("object is not a VocabularyDefinition");
            }
        }

        /// <summary>
        /// dataType is assigned before getConstantValue because the parser switches on it.
        /// idScopeDef is left at 0 in this form.
        /// </summary>
        public VocabularyDefinition(int id, int idVocabulary, EDefinitionType definitionType, string name, string displayName, string description, string xPathExpression, string constantValue,
            EDataType dataType, EDestinationUse use, int idRelatedEntity, int idVocabularyContext,int idEntityContext)
        {
            this.id = id;
            this.idVocabulary = idVocabulary;
            this.definitionType = definitionType;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.xPathExpression = xPathExpression;
            this.dataType = dataType;
            this.constantValue = getConstantValue(constantValue);
            this.idRelatedEntity = idRelatedEntity;
            this.use = use;
            this.idVocabularyContext = idVocabularyContext;
            this.idEntityContext = idEntityContext;
        }

        /// <summary>
        /// Same as the previous constructor, but also stores the scope definition id.
        /// </summary>
        public VocabularyDefinition(int id, int idVocabulary, EDefinitionType definitionType, string name, string displayName, string description, string xPathExpression, string constantValue,
            EDataType dataType, EDestinationUse use, int idRelatedEntity, int idVocabularyContext, int idEntityContext, int idScopDef)
        {
            this.id = id;
            this.idVocabulary = idVocabulary;
            this.definitionType = definitionType;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.xPathExpression = xPathExpression;
            this.dataType = dataType;
            this.constantValue = getConstantValue(constantValue);
            this.idRelatedEntity = idRelatedEntity;
            this.use = use;
            this.idVocabularyContext = idVocabularyContext;
            this.idEntityContext = idEntityContext;
            this.idScopeDef = idScopDef;
        }

        /// <summary>
        /// Constructor to load vocabulary defintion in runing
        /// </summary>
        /// <param name="xPathExpression"></param>
        /// <param name="dataType"></param>
        public VocabularyDefinition(string xPathExpression, EDataType dataType)
        {
            // Uses id -1 and an XPath definition type. constantValue is set to an empty string
            // directly, bypassing getConstantValue, so FormattedConstantValue returns "" for it.
            // idEntityContext stays 0.
            this.id = -1;
            this.idVocabulary = 0;
            this.definitionType = EDefinitionType.XPath;
            this.name = "";
            this.displayName = "";
            this.description = "";
            this.xPathExpression = xPathExpression;
            this.dataType = dataType;
            this.constantValue = "";
            this.idRelatedEntity = 0;
            this.use = EDestinationUse.Get;
            this.idVocabularyContext = 0;
        }

        /// <summary>
        /// The GUID properties are not set by any constructor and start at their defaults until
        /// assigned.
        /// </summary>
        public Guid GuidVocabularyContext
        {
            get { return _guidVocabularyContext; }
            set { _guidVocabularyContext = value; }
        }
        public Guid GuidEntity
        {
            get { return _guidEntity; }
            set { _guidEntity = value; }
        }

        public Guid? GuidVocabulary
        {
            get { return _guidVocabulary; }
            set { _guidVocabulary = value; }
        }

        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        #region Properties

        public int Id
        {
            get { return id; }
        }

        public int IdVocabulary
        {
            get { return idVocabulary; }
        }

        public int IdScopeDef
        {
            get { return idScopeDef; }
        }

        public EDefinitionType DefinitionType
        {
            get { return definitionType; }
        }

        public string Name
        {
            get { return name; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public string Description
        {
            get { return description; }
        }

        public string XPathExpression
        {
            get { return xPathExpression; }
            set { xPathExpression = value; }
        }

        public object ConstantValue
        {
            get { return constantValue; }
            set
            {
                // The incoming object is turned into text and re-parsed, so a null value throws
                // NullReferenceException. For example, setting "12" on an Int definition stores
                // the long 12, and on an XPath definition it stores null.
                constantValue = getConstantValue(value.ToString());
            }
        }

        public EDataType DataType
        {
            get { return dataType; }
        }

        public EDestinationUse Use
        {
            get { return use; }
        }

        public int IdRelatedEntity
        {
            get { return idRelatedEntity; }
            set { idRelatedEntity = value; }
        }

        public int IdVocabularyContext
        {
            get { return idVocabularyContext; }
            set { idVocabularyContext = value; }
        }

        public VocabularyContext VocabularyContext
        {
            get { return vocabularyContext; }
            set { vocabularyContext = value; }
        }

        /// <summary>
        /// Gets the formatted constant value.
        /// </summary>
        /// <value>The formatted constant value.</value>
        public string FormattedConstantValue
        {
            get { return getFormattedConstantValue(); }
        }

        /// <summary>
        /// Default false and changed only through InOverride.
        /// </summary>
        private bool _inOverride;
        private int idEntityContext;

        public bool InOverride
        {
            get { return _inOverride; }
            set { _inOverride = value; }
        }

        public int IdEntityContext
        {
            get { return idEntityContext; }
            set { idEntityContext = value; }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the constant value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private object getConstantValue(String value)
        {
            // XPath definitions never hold a constant, whatever text is supplied.
            if (definitionType == EDefinitionType.XPath)
                return null;

            // Null, empty and whitespace-only input all give null rather than a typed default.
            if (value == null) return null;
            if (value.Length == 0) return null;
            if (value.Trim().Length == 0) return null;

            switch (dataType)
            {
                case EDataType.Boolean:
                    // Accepts only "True" or "False", in any case and with surrounding spaces;
                    // other text throws FormatException.
                    return Convert.ToBoolean(value);

                case EDataType.SmallDateTime:
                    // Date constants go through unquoteString and then deserializeDateTimeValue;
                    // the same path is used for both date types.
                    return BusinessRulesUtil.deserializeDateTimeValue(BusinessRulesUtil.unquoteString(value));

                case EDataType.DateTime:
                    return BusinessRulesUtil.deserializeDateTimeValue(BusinessRulesUtil.unquoteString(value));

                case EDataType.Decimal:
                case EDataType.Real:
                case EDataType.Float:
                case EDataType.Money:
                    // The text is first passed through deserializeDecimalValue and then parsed
                    // with the current UI culture, the same culture getFormattedConstantValue uses
                    // to write it back. The result is stored as double for all four types.
                    value = BusinessRulesUtil.deserializeDecimalValue(value);
                    return Convert.ToDouble(value, Thread.CurrentThread.CurrentUICulture);

                case EDataType.Char:
                case EDataType.Int:
                case EDataType.BigInt:
                //case EDataType.LongInt: (no such member in Prirenor.DA.Defs.EDataType; Long is BigInt)
                case EDataType.SmallInt:
                    // Every integer-like type, including Char, is stored as a long. For example, "
                    // 42 " becomes 42L; non-numeric text throws FormatException, and values beyond
                    // the long range throw OverflowException.
                    return value.Trim() != string.Empty ? Convert.ToInt64(value.Trim()) : 0L;

                case EDataType.Text:
                case EDataType.Binary:
                case EDataType.VarBinary:
                case EDataType.VarChar:
                //case EDataType.File: (no such member in Prirenor.DA.Defs.EDataType)
                case EDataType.None:
                    // Text-like types and None are stored as a string after unquoteString.
                    return BusinessRulesUtil.unquoteString(value);

                default:
                    // Any other type keeps the raw input string unchanged.
                    return value;
            }
        }

        /// <summary>
        /// Gets the formatted constant value.
        /// </summary>
        /// <returns></returns>
        private string getFormattedConstantValue()
        {
            // A null or empty-string constant formats as "", which also covers XPath definitions
            // and the runtime constructor.
            if (constantValue == null || "".Equals(constantValue)) return "";
            switch (dataType)
            {
                case EDataType.Boolean:
                    // Boolean text is always "True" or "False"; the culture argument does not
                    // change it.
                    return Convert.ToBoolean(constantValue).ToString(Thread.CurrentThread.CurrentUICulture);

                case EDataType.SmallDateTime:
                case EDataType.DateTime:
                    // Uses the fixed format with offset rather than the culture's format, so the
                    // output does not depend on the machine's locale.
                    return Convert.ToDateTime(constantValue).ToString(DATE_FORMAT_UTC);

                case EDataType.Decimal:
                case EDataType.Real:
                case EDataType.Float:
                case EDataType.Money:
                    // The result depends on the UI culture; for example, 1.5 is written "1,5"
                    // under a culture whose decimal separator is a comma.
                    return Convert.ToDouble(constantValue).ToString(Thread.CurrentThread.CurrentUICulture);

                case EDataType.Char:
                case EDataType.Int:
                case EDataType.BigInt:
                //case EDataType.LongInt: (no such member in Prirenor.DA.Defs.EDataType; Long is BigInt)
                case EDataType.SmallInt:
                    // Integers are written through long with the UI culture, which for a plain
                    // long adds no group separators.
                    return Convert.ToInt64(constantValue).ToString(Thread.CurrentThread.CurrentUICulture);

                case EDataType.Text:
                case EDataType.Binary:
                case EDataType.VarBinary:
                case EDataType.VarChar:
                //case EDataType.File: (no such member in Prirenor.DA.Defs.EDataType)
                case EDataType.None:
                    return constantValue.ToString();

                default:
                    // Unlisted types format as "", even though getConstantValue keeps a raw string
                    // for them.
                    return "";
            }
        }
        #endregion
    }
}
