/*
 * One vocabulary item with key, value, data type, destination use and the context it belongs to.
 * The value can be replaced through setValue, and getStringValue turns it into text according to
 * DataType. ValueSetted is a separate flag that setValue does not change, so callers that track
 * assignment must set it themselves.
 */
using System;
using Prirenor.DA.Defs;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    public class VocabularyData : IVocabularyData
    {
        #region Implementation

        private Guid id;
        private string key;
        private object value;
        private EDataType dataType;
        private EDestinationUse use;
        /// <summary>
        /// Starts false and is changed only through the ValueSetted setter.
        /// </summary>
        private bool valueSetted;
        protected VocabularyContext vocabularyContext;

        public VocabularyData(Guid id, string key, object value, EDataType dataType, EDestinationUse use)
        {
            this.id = id;
            this.key = key;
            this.value = value;
            this.dataType = dataType;
            this.use = use;
        }

        /// <summary>
        /// Copies five fields from the source but not ValueSetted or VocabularyContext, so the copy
        /// starts with ValueSetted false and a null context unless a subclass sets it.
        /// </summary>
        public VocabularyData(IVocabularyData data)
        {
            this.id = data.Id;
            this.key = data.Key;
            this.value = data.Value;
            this.dataType = data.DataType;
            this.use = data.Use;
        }
        #endregion

        #region Properties

        public Guid Id
        {
            get { return id; }
        }

        public string Key
        {
            get { return key; }
        }

        public object Value
        {
            get { return value; }
        }

        public EDataType DataType
        {
            get { return dataType; }
        }

        public EDestinationUse Use
        {
            get { return use; }
        }

        #region IVocabularyData Members

        public void setValue(object oValue)
        {
            // Stored as given, with no conversion or check against DataType; the conversion
            // happens later in getStringValue.
            this.value = oValue;
        }

        #endregion

        public bool ValueSetted
        {
            get { return valueSetted; }
            set { valueSetted = value; }
        }

        public VocabularyContext VocabularyContext
        {
            get { return vocabularyContext; }
            set { vocabularyContext = value; }
        }

        /// <summary>
        /// Gets the string value of this vocabulary.
        /// </summary>
        /// <returns></returns>
        public string getStringValue()
        {
            // A null value gives an empty string. Any other value is converted to the CLR type
            // matching DataType and then formatted, so a value that does not fit the type makes
            // the Convert call throw.
            if (this.value != null)
            {
                switch (dataType)
                {
                    case EDataType.Boolean:
                        // A string "true" becomes "True", because bool.ToString capitalises.
                        return Convert.ToBoolean(value).ToString();

                    case EDataType.Decimal:
                    case EDataType.Real:
                    case EDataType.Float:
                    case EDataType.Money:
                        // All four fractional types go through double; for example, a decimal 2.50
                        // renders as "2.5", using the current culture's separator.
                        return Convert.ToDouble(value).ToString();

                    case EDataType.SmallDateTime:
                    case EDataType.DateTime:
                        // Uses the default DateTime format of the current culture, not the fixed
                        // format that VocabularyDefinition uses.
                        return Convert.ToDateTime(value).ToString();

                    case EDataType.Int:
                    case EDataType.Char:
                    case EDataType.SmallInt:
                        // A string "42" renders as "42". Char is rendered through Convert.ToInt32,
                        // so it becomes a number rather than a character.
                        return Convert.ToInt32(value).ToString();

                    case EDataType.BigInt:
                    //case EDataType.LongInt: (no such member in Prirenor.DA.Defs.EDataType; Long is BigInt)
                        return Convert.ToInt64(value).ToString();

                    default:
                        // Types not listed above fall back to the value's own ToString.
                        return value.ToString();
                }
            }
            else
            {
                // Empty text, not null, is what callers get for an unset value.
                return "";
            }
        }

        #endregion
    }
}
