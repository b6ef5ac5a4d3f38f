/*
 * Holds one operand of a business rule: a literal value, a reference to a definition or function,
 * or an XPath expression. Literal text is kept in display form. The constructors and the Value
 * setter pass it through deserializeValue, which turns the stored int:/dec: decimal form or a date
 * into text in the current UI culture. serializeValue converts that text back for storage, and
 * TypedValue parses it into a CLR value matching DataType. Assigning Definition or Function
 * overwrites DataType, and getVocabularyData and getStringValue look first at the definition, then
 * the function, then the XPath expression.
 */
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DA.Defs;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    /// <summary>
    ///   Summary description for ArgumentVO.
    /// </summary>
    [System.Serializable]
    public class ArgumentVO
    {
        #region fields

        // Logic
        private string sValue;
        /// <summary>
        /// Chooses how Value is converted in both directions, and it must hold the intended type
        /// before Value is set, because the conversion reads it at that moment.
        /// </summary>
        private EDataType dataType;
        private string visibleValue;
        private string displayName;
        /// <summary>
        /// Stored with each '&lt;' escaped as '&amp;lt;'; the XPathExpression property unescapes on
        /// read, and a non-empty value makes the argument an XPath operand when no definition or
        /// function is set.
        /// </summary>
        private string xPathExpression = "";
        /// <summary>
        /// The parameterless constructor sets this to -1; the other constructors leave it at 0.
        /// </summary>
        private int idRelatedEntity;
        private bool isBusnessKey;
        private ElementVO _element;
        /// <summary>
        /// When set, takes precedence over function and the XPath expression in getVocabularyData
        /// and getStringValue.
        /// </summary>
        private DefinitionVO definition;
        private FunctionVO function;
        private System.Guid? _guidRelatedEntity;

        #endregion

        #region constructors

        /// <summary>
        /// Starts as an empty Text literal with no related entity, and no conversion runs because
        /// the value is empty.
        /// </summary>
        public ArgumentVO()
        {
            sValue = "";
            dataType = EDataType.Text;
            visibleValue = "";
            displayName = "";
            idRelatedEntity = -1;
            _guidRelatedEntity = null;
        }

        /// <summary>
        /// dataType is assigned before deserializeValue runs because that method picks the
        /// conversion by type, while visibleValue keeps the text as passed. Example: with Decimal
        /// and "int:3,dec:5", sValue becomes "3.5" under a culture using '.', and visibleValue
        /// stays "int:3,dec:5".
        /// </summary>
        public ArgumentVO(string displayName, string sValue, EDataType dataType)
        {
            this.displayName = displayName;
            this.sValue = sValue;
            this.dataType = dataType;
            visibleValue = sValue;
            this.sValue = deserializeValue(this.sValue);
        }

        /// <summary>
        /// Same conversion as the three-argument form, but the visible text is supplied separately
        /// instead of being copied from the raw value.
        /// </summary>
        public ArgumentVO(string displayName, string sValue, EDataType dataType, string visibleValue)
        {
            this.displayName = displayName;
            this.sValue = sValue;
            this.dataType = dataType;
            this.visibleValue = visibleValue;
            this.sValue = deserializeValue(this.sValue);
        }

        #endregion

        #region attributes

        /// <summary>
        ///   Summary description for name.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string Value
        {
            get { return sValue; }
            // Converts on every assignment with the current DataType, so changing DataType
            // afterwards does not reconvert the stored text.
            set
            {
                sValue = value;
                sValue = deserializeValue(sValue);
            }
        }

        public object TypedValue
        {
            // Parsed on each read and not cached, so a malformed stored value throws here rather
            // than when it was assigned.
            get { return ConvertToOriginalFormat(); }
        }

        public EDataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }


        public EAttributeType AttributeType { get; set; }


        /// <summary>
        ///   Summary description for visible value.
        /// </summary>
        public string VisibleValue
        {
            get { return visibleValue; }
            set { visibleValue = value; }
        }

        /// <summary>
        ///   Summary description for idRelatedEntity.
        /// </summary>
        public int IdRelatedEntity
        {
            get { return idRelatedEntity; }
            set { idRelatedEntity = value; }
        }

        /// <summary>
        ///   Summary description for GuidRelatedEntity.
        /// </summary>
        public System.Guid? GuidRelatedEntity
        {
            get { return _guidRelatedEntity; }
            set { _guidRelatedEntity = value; }
        }

        public ElementVO Element
        {
            get { return _element; }
            set { _element = value; }
        }

        public DefinitionVO Definition
        {
            get { return definition; }
            set
            {
                definition = value;
                // A non-null definition overwrites DataType; assigning null keeps the previous
                // type.
                if (definition != null)
                {
                    dataType = definition.DataType;
                }
            }
        }

        public FunctionVO Function
        {
            get { return function; }
            set
            {
                function = value;
                // A non-null function overwrites DataType; assigning null keeps the previous type.
                if (function != null)
                {
                    dataType = function.DataType;
                }
            }
        }

        public string XPathExpression
        {
            get { return xPathExpression.Replace("&lt;", "<"); }
            // Setting null throws because Replace is called on the value. Example: setting "a<b"
            // stores "a&lt;b", and reading returns "a<b".
            set { xPathExpression = value.Replace("<", "&lt;"); }
        }

        public bool IsBusnessKey
        {
            get { return isBusnessKey; }
            set { isBusnessKey = value; }
        }
        #endregion

        #region methods

        public IReadOnlyDictionary<string, IVocabularyData> getVocabularyData()
        {
            if (definition != null)
            {
                return definition.getVocabularyData();
            }
            if (function != null)
            {
                return function.getVocabularyData();
            }
            // The XPath branch builds a single VirtualVocabularyData from the unescaped expression
            // for read use, under that data's own key.
            if (xPathExpression.Length > 0)
            {
                var myNewDict = new Dictionary<string, IVocabularyData>();

                VirtualVocabularyData data = new VirtualVocabularyData(XPathExpression, dataType, EDestinationUse.Get, null);
                myNewDict.Add(data.Key, data);
                return myNewDict;
            }
            // With nothing set, the result is a new empty dictionary, never null.
            return new Dictionary<string, IVocabularyData>();
        }

        /// <summary>
        /// Falls back in the same order as getVocabularyData. The XPath branch returns the stored
        /// field, so any '&lt;' appears as '&amp;lt;'. A plain literal yields visibleValue rather
        /// than the converted Value.
        /// </summary>
        public string getStringValue()
        {
            if (definition != null)
            {
                return definition.getStringValue();
            }
            if (function != null)
            {
                return function.getStringValue();
            }
            if (xPathExpression.Length > 0)
            {
                return xPathExpression;
            }
            return visibleValue;
        }

        /// <summary>
        ///   DeSerializes the string representation of the value
        /// </summary>
        /// <param name = "sSerializedValue">Serialized value</param>
        /// <returns>A string value to represent the serialized value, to be stored on our XML file</returns>
        private string deserializeValue(string sSerializedValue)
        {
            // Null or empty input is returned unchanged, without conversion.
            if (!string.IsNullOrEmpty(sSerializedValue))
            {
                // All four numeric types take the decimal path and come back as culture-formatted
                // text.
                if (dataType == EDataType.Float || dataType == EDataType.Real ||
                    dataType == EDataType.Money || dataType == EDataType.Decimal)
                {
                    return BusinessRulesUtil.deserializeDecimalValue(sSerializedValue);
                }

                if (dataType == EDataType.DateTime || dataType == EDataType.SmallDateTime)
                {
                    // The blank date mask is kept as is instead of being parsed.
                    if (sSerializedValue != string.Empty &&
                        sSerializedValue != "__/__/____")
                    {
                        // The parsed date is written out again in the current UI culture, so the
                        // stored text depends on the thread's culture at the time of assignment.
                        return BusinessRulesUtil.deserializeDateTimeValue(sSerializedValue).
                            ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
                    }
                }
            }
            return sSerializedValue;
        }

        /// <summary>
        ///   Serializes the string representation of the value  to this way: int:1234567890,dec:0  
        ///   and it may be used for internal purposes
        /// </summary>
        /// <returns>A serialized string of the value</returns>
        public string serializeValue(string sDeserializedValue)
        {
            // Decimal-family values become the int:/dec: form. Example, under a culture whose
            // separator is '.': "-0.5" gives "int:-0,dec:5", which keeps the sign when the integer
            // part is zero.
            if (dataType == EDataType.Float ||
                dataType == EDataType.Real ||
                dataType == EDataType.Money ||
                dataType == EDataType.Decimal)
            {
                return BusinessRulesUtil.serializeDecimalValue(sDeserializedValue);
            }

            if (dataType == EDataType.DateTime ||
                dataType == EDataType.SmallDateTime)
            {
                // Dates other than empty text or the blank mask are rewritten as
                // yyyy-MM-ddTHH:mm:sszzz.
                if (sDeserializedValue != string.Empty && sDeserializedValue != "__/__/____")
                {
                    return BusinessRulesUtil.serializeDateTimeValueToUTC(sDeserializedValue);
                }
            }
            return sDeserializedValue;
        }

        /// <summary>
        ///   Get the converted Value with OriginalDataType
        /// </summary>
        private object ConvertToOriginalFormat()
        {
            // Types not named in any case fall through and return the raw stored string.
            switch (dataType)
            {
                case EDataType.Char:
                case EDataType.Text:
                case EDataType.NText:
                //case EDataType.Entity: (no such member in Prirenor.DA.Defs.EDataType)
                //case EDataType.Grid: (no such member in Prirenor.DA.Defs.EDataType)
                case EDataType.Image:
                    // Whitespace-only text reads as empty; any other text has its escaped quotes
                    // turned back into plain quotes.
                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return BusinessRulesUtil.UnescapeQuotes(sValue);
                    }
                case EDataType.Boolean:
                    // Blank reads as false. Other text goes to Convert.ToBoolean, which accepts
                    // only true or false, ignoring case and surrounding whitespace, and throws on
                    // anything else.
                    return !string.IsNullOrWhiteSpace(sValue) ? System.Convert.ToBoolean(sValue) : false;
                case EDataType.Decimal:
                case EDataType.Money:
                    if (!string.IsNullOrWhiteSpace(sValue))
                    {
                        // Blank gives zero; otherwise the display text is normalized to the
                        // culture separator and parsed as a decimal.
                        return BusinessRulesUtil.DeserializeDecimalValue(sValue);
                    }
                    else return decimal.Zero;
                case EDataType.Float:
                case EDataType.Real:
                    if (!string.IsNullOrWhiteSpace(sValue))
                    {
                        // Blank gives 0; otherwise the text is normalized the same way and parsed
                        // as a double.
                        return BusinessRulesUtil.DeserializeDoubleValue(sValue);
                    }
                    else return 0d;
                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    if (!string.IsNullOrWhiteSpace(sValue))
                    {
                        // Blank gives DateTime.MinValue; otherwise the text is parsed with the
                        // current UI culture.
                        return BusinessRulesUtil.deserializeDateTimeValue(sValue);
                    }
                    else return System.DateTime.MinValue;
                case EDataType.Int:
                //case EDataType.DropDown: (no such member in Prirenor.DA.Defs.EDataType)
                //case EDataType.RadioButton: (no such member in Prirenor.DA.Defs.EDataType)
                    if (!string.IsNullOrWhiteSpace(sValue))
                    {
                        // Parsed with the current UI culture; a fractional or out-of-range string
                        // throws, and the BigInt case below behaves the same with Int64.
                        return System.Convert.ToInt32(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture);
                    }
                    else return 0;
                case EDataType.BigInt:
                //case EDataType.LogicalAction: (no such member in Prirenor.DA.Defs.EDataType)
                    if (!string.IsNullOrWhiteSpace(sValue))
                    {
                        return System.Convert.ToInt64(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture);
                    }
                    else return 0L;
            }
            return sValue;
        }

        #endregion
    }
}
