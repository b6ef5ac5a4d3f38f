using System;
using Vision.Defs;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Value object that contains the vocabulary data
    /// </summary>
    public class VocabularyData
    {
        /// <summary>
        /// Id.
        /// </summary>
        private Guid id;

        /// <summary>
        /// key. It can be the xPath expression associated
        /// with the vocabulary in the document
        /// </summary>
        private string key;

        /// <summary>
        /// The vocabulary value.
        /// </summary>
        private object value;

        /// <summary>
        /// Vocabulary specific data type.
        /// </summary>
        private EDataType dataType;

        /// <summary>
        /// Vocabulary data use as a Destination or an Argument
        /// </summary>
        private EDestinationUse use;

        /// <summary>
        /// Indicates if the value has been setted
        /// </summary>
        bool valueSetted;

        /// <summary>
        /// The vocabulary context
        /// </summary>
        protected VocabularyContext vocabularyContext;

        /// <summary>
        /// Constructor
        /// </summary>
        public VocabularyData(Guid id, string key, object value, EDataType dataType, EDestinationUse use ) 
        {
            this.id = id;
            this.key = key;
            // The value is kept as a plain object, and its type is not checked against dataType
            // here; that mismatch only shows up in getStringValue.
            this.value = value;
            this.dataType = dataType;
            this.use = use;
        }

        /// <summary>
        /// Identifier X/get.
        /// </summary>
        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// Key X/get.
        /// </summary>
        public string Key
        {
            get { return key; }
        }
        
        /// <summary>
        /// Value X/get.
        /// </summary>
        public object Value
        {
            get { return value; }
        } 

        /// <summary>
        /// Datatype X/get.
        /// </summary>
        public EDataType DataType
        {
            get { return dataType; }
        } 

        /// <summary>
        /// Use X/get.
        /// </summary>
        public EDestinationUse Use
        {
            get { return use; }
        }

        /// <summary>
        /// Sets the new vocabulary value.
        /// </summary>
        /// <param name="oValue"></param>
        public void setValue(object oValue)
        {
            // ValueSetted is not changed here, so callers must set it themselves when a value is
            // assigned.
            this.value = oValue;
        }

        /// <summary>
        /// ValueSetted X/set
        /// </summary>
        public bool ValueSetted
        {
            get { return valueSetted; }
            set { valueSetted = value; }
        }

        /// <summary>
        /// VocabularyContext X/set
        /// </summary>
        public VocabularyContext VocabularyContext
        {
            get { return vocabularyContext; }
            set { vocabularyContext = value; }
        }
        
        /// <summary>
        /// Obtains a string representation of the object
        /// </summary>
        /// <returns></returns>
        public string getStringValue()
        {
            // A null value gives an empty string for every data type.
            if (value == null)
            {
                return "";
            }
            else
            {
                // Values are converted with the current culture, so the same number or date can
                // render differently. For example, 1.5 renders as "1,5" under a culture that uses
                // a comma as the decimal separator.
                switch (dataType)
                {
                    case EDataType.Boolean:
                        return Convert.ToBoolean(value).ToString();
                    case EDataType.Real:
                    case EDataType.Float:
                    case EDataType.Money:
                    case EDataType.Numeric:
                        return Convert.ToDouble(value).ToString();
                    case EDataType.SmallDateTime:
                    case EDataType.DateTime:
                        return Convert.ToDateTime(value).ToString();
                    case EDataType.Int:
                    case EDataType.SmallInt:
                    case EDataType.TinyInt:
                        // Convert.ToInt32 throws OverflowException for values outside the Int32
                        // range, and rounds fractional values to the nearest even number, so 2.5
                        // gives "2".
                        return Convert.ToInt32(value).ToString(); 
                    case EDataType.BigInt:
                    //case EDataType.AUTOINCREMENT: (no such member in Vision.Defs.EDataType)
                        return Convert.ToInt64(value).ToString();
                    default:
                        // Unlisted types, such as text, use the value's own ToString.
                        return value.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Value object that contains the vocabulary data
    /// </summary>
    public class VirtualVocabularyData : VocabularyData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualVocabularyData(string xPathExpression, EDataType dataType, 
            EDestinationUse use, VocabularyContext vocabularyContext )
            : base(Guid.Empty, xPathExpression, null, dataType, use)
        {
            this.vocabularyContext = vocabularyContext;
        }
    }
}
