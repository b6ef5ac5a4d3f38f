using System;
using Vision.Defs;
using System.Collections;
using System.Threading;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Represents Argument instances
    /// </summary>
    [Serializable]
    public class ArgumentVO
    {
        #region Attributes
        private string sValue ;
        private EDataType dataType ;
        private string visibleValue;
        
        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        private string displayName ;
        public string DisplayName 
        {
            get
            { return displayName; }
            set
            { displayName = value; }
        }

        public string Value
        {
            get
            {
                return sValue;
            }
            set
            {
                // Assigning a stored value converts it at once into the user's culture, so Value
                // reads back in display form, not in the stored form.
                sValue = value;
                // Conversion depends on the current data type, so set DataType (or
                // Definition/Function) before Value; assigning Value first leaves numbers and
                // dates unconverted.
                sValue = deserializeValue(sValue);
            }

        }

        public object TypedValue
        {
            get
            {
                // Rebuilt from the string on every read, so a malformed number or date throws here
                // rather than at assignment.
                return ConvertToOriginalFormat();
            }
        }

        public EDataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        public string VisibleValue
        {
            get { return visibleValue; }
            set { visibleValue = value; }
        }

        /// <summary>
        /// Related entity id
        /// </summary>
        private int idRelatedEntity;
        public int IdRelatedEntity
        {
            get { return idRelatedEntity; }
            set { idRelatedEntity = value; }
        }
        
        /// <summary>
        /// Definition instanced as argument
        /// </summary>
        private DefinitionVO definition;
        public DefinitionVO Definition
        {                
            get 
            { return definition; }
            set
            {
                definition = value;
                // A null definition leaves the previous data type in place.
                if(definition != null)
                {
                    // The argument takes its type from the definition, overriding any type set
                    // earlier.
                    this.dataType = definition.DataType;
                }
            }
        }

        /// <summary>
        /// Function invocation
        /// </summary>
        private FunctionVO function ;
        public FunctionVO Function
        {
            get 
            { return function; }
            set
            {
                function = value;
                if(function != null)
                {
                    // Same rule as Definition: the function's type replaces the argument's type.
                    dataType = function.DataType;
                }
            }
        }

        //Xml Path to use as value
        private string xPathExpression = "";
        public string XPathExpression
        {
            // Stored with "<" escaped as "&lt;" and unescaped on read, so callers always see plain
            // "<".
            get
            { return xPathExpression.Replace("&lt;", "<"); }
            // A null value throws here, since Replace is called on it.
            set
            { xPathExpression = value.Replace("<", "&lt;"); }
        }

        #endregion

       public ArgumentVO() : base()
        {
			sValue = "";
            dataType = EDataType.VarChar;
            visibleValue = "";
            displayName = "";
            // -1 marks an argument not tied to any related entity.
            idRelatedEntity = -1;
        }

        public ArgumentVO(string displayName, string sValue, EDataType dataType)
            : base()
        {
            this.displayName = displayName;
            this.sValue = sValue;
            this.dataType = dataType;
            // The raw value is shown as the visible value, before the conversion below changes
            // sValue.
            this.visibleValue = sValue;
            // dataType is already assigned above, so the conversion picks the right branch.
            this.sValue = deserializeValue(this.sValue);
        }

        public ArgumentVO(string displayName, string sValue, EDataType dataType, string visibleValue)
            : base()
        {
            this.displayName = displayName;
            this.sValue = sValue;
            this.dataType = dataType;
            this.visibleValue = visibleValue;
            this.sValue = deserializeValue(this.sValue);
        }

        #region Public members

        /// <summary>
        /// Returns the vocabulary data contained by the argument, no matter the type of argument used
        /// </summary>
        public Hashtable getVocabularyData()
        {
            // Priority is definition, then function, then XPath, then literal; only the first
            // source present contributes vocabulary.
            if (this.definition != null)
            {
                return this.definition.getVocabularyData();
            }
            else if (this.function != null)
            {
                return this.function.getVocabularyData();
            }
            else if (xPathExpression.Length > 0)
            {
                //Create a virtual vocabulary data to manage the Xml path
                Hashtable hshVocData = new Hashtable();
                // The unescaped XPath is used, so the key carries "<" rather than "&lt;".
                VirtualVocabularyData vocData = new VirtualVocabularyData(this.XPathExpression, this.dataType, EDestinationUse.Get, null);
                hshVocData.Add(vocData.Key, vocData);
                return hshVocData;
            }
            else
            {
                // A literal argument uses no vocabulary and yields an empty table, never null.
                return new Hashtable();
            }
        }

        #endregion

        #region ArgumentVO Members

        public string getStringValue()
        {
            // Same precedence as getVocabularyData; a literal falls back to the visible value, not
            // the stored one.
            if (definition != null)
            {
                return definition.getStringValue();
            }
            else if (function != null)
            {
                return function.getStringValue();
            }
            else if (xPathExpression.Length > 0)
            {
                return xPathExpression;
            }
            else
            {
                return this.visibleValue;
            }
        }
        #endregion

        #region Numeric, Boolean and DateTime Respresentation

        /// <summary>
        /// Deserialize Decimal number patterns 
        /// </summary>
        private string deserializeValue(string sSerializedValue)
        {
            if (!String.IsNullOrEmpty(sSerializedValue))
            {
                if (this.dataType == EDataType.Int
                 || this.dataType == EDataType.Float
                 || this.dataType == EDataType.Numeric
                 || this.dataType == EDataType.Decimal)
                {
                    return BusinessRulesUtil.deserializeDecimalValue(sSerializedValue);
                }
                else if (this.dataType == EDataType.DateTime
                      || this.dataType == EDataType.SmallDateTime)
                {
                    // "__/__/____" is treated as an empty date and left as is.
                    if (sSerializedValue != String.Empty && sSerializedValue != "__/__/____")
                    {
                        // Formatted with the UI culture's default pattern, which round-trips
                        // through serializeValue on the same culture.
                        return BusinessRulesUtil.deserializeDateTimeValue(sSerializedValue).ToString(Thread.CurrentThread.CurrentUICulture);
                    }
                }

            }
            return sSerializedValue;
        }

        /// <summary>
        /// Serializes a value in the numeric and date time format
        /// </summary>
        public string serializeValue(string sDeserializedValue)
        {
            // Unlike deserializeValue, there is no null or empty guard here; an empty number
            // becomes the "int:0,dec:0" form.
            if (this.dataType == EDataType.Int
                || this.dataType == EDataType.Float
                || this.dataType == EDataType.Numeric
                || this.dataType == EDataType.Decimal)
            {
                return BusinessRulesUtil.serializeDecimalValue(sDeserializedValue);
            }
            else if (this.dataType == EDataType.DateTime
                  || this.dataType == EDataType.SmallDateTime)
            {
                if (sDeserializedValue != String.Empty && sDeserializedValue != "__/__/____")
                {
                    return BusinessRulesUtil.serializeDateTimeValue(sDeserializedValue);
                }
            }
            return sDeserializedValue;
        }

        /// <summary>
        /// Converts the value to its original format, depending on its data type
        /// </summary>
        /// <returns>
        /// The value in its original format
        /// </returns>
        private object ConvertToOriginalFormat()
        {
            switch (this.dataType)
            {
                case EDataType.VarChar:
                case EDataType.Text:
                //case EDataType.TYPE_HTML: (no such member in Vision.Defs.EDataType)
                //case EDataType.TYPE_TEXT_SEARCH: (no such member in Vision.Defs.EDataType)
                //case EDataType.TYPE_FILE: (no such member in Vision.Defs.EDataType)
                //case EDataType.TYPE_ENTITY: (no such member in Vision.Defs.EDataType)
                    // Blank text becomes an empty string, never null.
                    return string.IsNullOrWhiteSpace(this.sValue) ? string.Empty : this.sValue;
                case EDataType.Boolean:
                    // Convert.ToBoolean accepts only "True"/"False" in any case, and throws on
                    // other text.
                    return string.IsNullOrWhiteSpace(this.sValue) ? false : Convert.ToBoolean(sValue);
                case EDataType.Decimal:
                case EDataType.Numeric:
                    // Blank values yield 0m; the switch returns boxed values whose runtime type
                    // differs per data type.
                    return !string.IsNullOrWhiteSpace(this.sValue) ? BusinessRulesUtil.DeserializeDecimalValue(sValue) : 0m;
                case EDataType.Int:
                case EDataType.Float:
                    // Integer and float types both come back as double, not int.
                    return !string.IsNullOrWhiteSpace(this.sValue) ? BusinessRulesUtil.DeserializeDoubleValue(sValue) : (double)0;
                case EDataType.SmallDateTime:
                case EDataType.DateTime:
                    return !string.IsNullOrWhiteSpace(this.sValue) ? BusinessRulesUtil.deserializeDateTimeValue(sValue) : DateTime.MinValue;
                //case EDataType.TYPE_GRID: (no such member in Vision.Defs.EDataType)
                //case EDataType.TYPE_ARRAY_LONG: (no such member in Vision.Defs.EDataType)
                //case EDataType.TYPE_MULTI_ENTITY: (no such member in Vision.Defs.EDataType)
                    // These types carry a single Int32 parsed in the UI culture; blank gives 0.
                    //return !string.IsNullOrWhiteSpace(this.sValue) ? Convert.ToInt32(sValue, Thread.CurrentThread.CurrentUICulture) : 0;
                case EDataType.BigInt:
                //case EDataType.TYPE_LARGE_INTEGER: (no such member in Vision.Defs.EDataType)
                    // Blank gives 0L so the boxed type stays Int64.
                    return !string.IsNullOrWhiteSpace(this.sValue) ? Convert.ToInt64(sValue, Thread.CurrentThread.CurrentUICulture) : 0L;
                    
            }

            // Types not listed fall through to the raw string, which may be null.
            return sValue;
        }
        #endregion
    }
}
