/*
 * Converts raw query parameter values into typed .NET values for a given data type, using the
 * caller's culture settings. ProcessValue first asks ParseObjectArray whether the input holds
 * several values: an array, JSON array text, or comma-separated text. It then converts either each
 * element or the single value through GetTypedValue. The words "NULL" and "NOT NULL", in any
 * letter case, become null instead of being converted. Any conversion failure surfaces as a
 * CWIQueryException whose message carries the HTML-encoded value, and the class keeps no state
 * between calls.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Web;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using Prirenor.DA.Defs.OracleSpecific;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Concrete implementation of QueryValuesParser
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryValuesParser : IQueryValuesParser
    {
        /// <summary>
        /// Selects whether GetTypedValue returns the converted value itself or a fixed lower or
        /// upper bound for the data type.
        /// </summary>
        private enum ETypeRange
        {
            CurrentValue,
            MinRange,
            MaxRange
        }

        /// <summary>
        /// Process the Culture information using the specified data type
        /// </summary>
        /// <param name="cultureInformation">Culture info</param>
        /// <param name="value">value to convert</param>
        /// <param name="dataType">data type</param>
        /// <returns>Converted object</returns>
        public object ProcessValue(CultureInformation cultureInformation, object value, EDataType dataType)
        {
            object[] tmpArray;
            // The result takes the shape of the input: a multi-valued input yields an object[] of
            // the same length, and a single value yields one converted value or null. For Int,
            // "3,4" returns {3, 4} while "3" returns 3.
            if (ParseObjectArray(value, dataType, out tmpArray))
                return ProcessObjectArray(cultureInformation, tmpArray, dataType);
            return ProcessObject(cultureInformation, value, dataType);
        }

        /// <summary>
        /// Process an array of values
        /// </summary>
        /// <param name="cultureInformation">culture information</param>
        /// <param name="values">array of values</param>
        /// <param name="dataType">type of the data</param>
        /// <returns></returns>
        private object[] ProcessObjectArray(CultureInformation cultureInformation, object[] values, EDataType dataType)
        {
            // Each output slot keeps its input position, so index i of the result always matches
            // index i of the input. A slot is null where the input element was null or a NULL
            // keyword.
            var resultList = new object[values.Length];
            var i = 0;
            foreach (var val in values)
            {
                if (val != null)
                {
                    object result;
                    var valStr = val.ToString();

                    // The keywords must match the whole string, so " NULL" with a leading space is
                    // not mapped to null and goes to GetTypedValue instead.
                    if (valStr.Equals("NULL", StringComparison.OrdinalIgnoreCase) ||
                        valStr.Equals("NOT NULL", StringComparison.OrdinalIgnoreCase))
                    {
                        result = null;
                    }
                    else
                    {
                        result = GetTypedValue(cultureInformation, dataType, val);
                    }
                    resultList[i++] = result;
                }
                else
                {
                    resultList[i++] = null;
                }
            }
            return resultList;
        }


        /// <summary>
        /// Process a value and convert it to the actual .net datatype
        /// </summary>
        /// <param name="cultureInformation">Culture info to use</param>
        /// <param name="value">value to convert</param>
        /// <param name="dataType">Actual datatype</param>
        /// <returns>Converted Object</returns>
        private object ProcessObject(CultureInformation cultureInformation, object value, EDataType dataType)
        {
            // Null, "NULL" and "NOT NULL" all give null here, which matches the per-element
            // handling in ProcessObjectArray.
            if (value == null) return null;
            var valStr = value.ToString();
            if (valStr.Equals("NULL", StringComparison.OrdinalIgnoreCase) ||
                valStr.Equals("NOT NULL", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return GetTypedValue(cultureInformation, dataType, value);
        }

        /// <summary>
        /// Tries to parses an array of objects from a generic object
        /// </summary>
        /// <param name="value">Value to parse</param>
        /// <param name="dataType">Actual data type</param>
        /// <param name="outValues">Parsed values</param>
        /// <returns>Returns true if the parsing was successful, false otherwise</returns>
        private bool ParseObjectArray(object value, EDataType dataType, out object[] outValues)
        {
            // The checks run from most specific to least specific. A real array wins over JSON
            // text, and JSON text wins over comma splitting.
            if (value == null)
            {
                outValues = null;
                return false;
            }

            //Check if the value is already an array
            if (value is object[])
            {
                // Arrays of reference types such as string[] also pass the object[] test through
                // array covariance. They are returned as the same instance, not copied.
                outValues = (object[])value;
                return true;
            }

            if (value.GetType().IsArray)
            {
                // Arrays of value types such as int[] are not object[], so their elements are
                // boxed into a new object[].
                outValues = ((IEnumerable)value).Cast<object>().ToArray();
                return true;
            }

            //Check if the value is actually a JSON array
            if (ValidateJsonArray(value, out outValues))
            {
                return true;
            }

            //Check if the value contains "," and the expected type is not a decimal or text type (their values may contain "," and are not arrays)
            if (dataType != EDataType.Real && dataType != EDataType.Currency && dataType != EDataType.Money && dataType != EDataType.Float && dataType != EDataType.Text && 
                value.ToString().IndexOf(",", StringComparison.Ordinal) != -1)
            {
                // Real, Currency, Money, Float and Text are kept whole; every other type,
                // including Decimal, LongText and NText, is split. The pieces are not trimmed, so
                // for Int "1, 2" gives "1" and " 2".
                outValues = value.ToString().Split(',').Cast<object>().ToArray();
                return true;
            }

            //It's an unique value
            return false;
        }


        /// <summary>
        /// Returns true only when the text starts with "[" and the whole string parses as a
        /// JSONArray; leading whitespace is not skipped. Any parse exception is swallowed and
        /// reported as false, so the caller goes on to the comma check.
        /// </summary>
        private bool ValidateJsonArray(object value, out object[] outValues)
        {
            outValues = null;

            if (value == null) return false;

            //Verify has the same form as a JSON array
            if (!value.ToString().StartsWith("[")) return false;

            //Compose an array with the parsed values
            try
            {
                // Elements are copied as JSONArray.get returns them, with no type conversion,
                // because GetTypedValue converts them later. "[]" yields an empty array, and
                // ProcessObjectArray then returns an empty object[].
                var jArray = new JSONArray(value.ToString());
                outValues = new object[jArray.length()];
                for (var i = 0; i < jArray.length(); i++)
                {
                    outValues[i] = jArray.get(i);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Turn the value to the corresponding type
        /// </summary>
        /// <param name="cultureInformation">Culture info to use</param>
        /// <param name="dataType">Actual datatype</param>
        /// <param name="value">Value to convert</param>
        /// <param name="typeRange">the range to apply in the filter case</param>
        /// <returns>The converted object</returns>
        private IComparable GetTypedValue(CultureInformation cultureInformation, EDataType dataType, object value, ETypeRange typeRange = ETypeRange.CurrentValue)
        {
            // Null, empty or whitespace-only input returns null without any conversion attempt.
            // For example, "  " for Int yields null rather than an error.
            if (value != null && value.ToString().Trim().Length > 0)
            {
                // Everything inside this try, including the unsupported-type exception from the
                // default branch, is caught below and rethrown as CWIQueryException.
                try
                {
                    switch (dataType)
                    {
                        case EDataType.DateTime:
                            // A value that is already a DateTime is used as is; only other values
                            // are parsed as text.
                            var propertyDate = value as DateTime?;
                            if (propertyDate == null)
                            {
                                var stringValue = value.ToString();

                                // UseInvariantCulture selects the fixed-format parser
                                // FormatInvariantDate. Otherwise DateTime.Parse uses the UI
                                // culture, and NoCurrentDateDefault makes a time-only string fall
                                // on 1 January of year 1 instead of today.
                                if (cultureInformation.UseInvariantCulture)
                                {
                                    propertyDate = FormatInvariantDate(stringValue); //Old format 6/13/2013 12:00:00 PM
                                }
                                else
                                {
                                    propertyDate = DateTime.Parse(stringValue, cultureInformation.CurrentUiCulture, DateTimeStyles.NoCurrentDateDefault); //Json ISO 8601 format 2013-06-14T14:02:43.852Z
                                }
                            }

                            switch (typeRange)
                            {
                                case ETypeRange.CurrentValue:
                                    return propertyDate.Value;
                                case ETypeRange.MinRange:
                                    // The date bounds are fixed at midnight of 1900-01-01 and
                                    // 2100-12-31, not DateTime.MinValue or MaxValue.
                                    return new DateTime(1900, 01, 01);
                                case ETypeRange.MaxRange:
                                    return new DateTime(2100, 12, 31);
                            }
                            break;
                        case EDataType.BigInt:
                            // Strings are parsed with Convert.ToInt64. Bounds requests return the
                            // Int64 limits, but only after the value itself has converted.
                            var intValue = Convert.ToInt64(value); //Parsing exception may occur

                            switch (typeRange)
                            {
                                case ETypeRange.CurrentValue:
                                    return intValue;
                                case ETypeRange.MinRange:
                                    return Int64.MinValue;
                                case ETypeRange.MaxRange:
                                    return Int64.MaxValue;
                            }
                            break;
                        case EDataType.Int:
                            var intStringValue = value.ToString();

                            //Fix entity query INT case (Search simple by RadicatedWithoutAnswerCase... multivalued cause)
                            if (intStringValue.IndexOf(",", StringComparison.Ordinal) >= 0)
                            {
                                // Only the text before the first comma is converted, so "12,34"
                                // becomes "12" and yields 12.
                                value = intStringValue.Substring(0, intStringValue.IndexOf(",", StringComparison.Ordinal));
                            }

                            if (intStringValue.Length == 0)
                            {
                                return null;
                            }

                            var intValueItem = Convert.ToInt32(value); //Parsing exception may occur
                            switch (typeRange)
                            {
                                case ETypeRange.CurrentValue:
                                    return intValueItem;
                                case ETypeRange.MinRange:
                                    return Int32.MinValue;
                                case ETypeRange.MaxRange:
                                    return Int32.MaxValue;
                            }
                            break;
                        case EDataType.SmallInt:
                            switch (typeRange)
                            {
                                case ETypeRange.CurrentValue:
                                    // The value is converted only for CurrentValue, so bounds
                                    // requests return -32768 or 32767 without reading it. A value
                                    // outside that range throws OverflowException, which is
                                    // wrapped below.
                                    return Convert.ToInt16(value); //Parsing exception may occur
                                case ETypeRange.MinRange:
                                    return (Int16)(-32768);
                                case ETypeRange.MaxRange:
                                    return (Int16)32767;
                            }
                            break;
                        case EDataType.Currency:
                        case EDataType.Money:
                        case EDataType.Decimal:
                            switch (typeRange)
                            {
                                case ETypeRange.CurrentValue:
                                    //Parsing exception may occur
                                    decimal decimalResult;
                                    // With UseInvariantCulture off, the value is read with the
                                    // separators of CurrencyCulture. Under a culture that uses
                                    // comma decimals, "1.234,5" gives 1234.5. Bounds requests skip
                                    // conversion entirely.
                                    if (cultureInformation.UseInvariantCulture)
                                    {
                                        decimalResult = Convert.ToDecimal(value);
                                    }
                                    else
                                    {
                                        decimalResult = Convert.ToDecimal(value, cultureInformation.CurrencyCulture);
                                    }
                                    return decimalResult;
                                case ETypeRange.MinRange:
                                    return Decimal.MinValue;
                                case ETypeRange.MaxRange:
                                    return Decimal.MaxValue;
                            }
                            break;
                        case EDataType.Real:
                        case EDataType.Float:
                            double doubleResult;
                            //Parsing exception may occur
                            if (cultureInformation.UseInvariantCulture)
                            {
                                doubleResult = Convert.ToDouble(value);
                            }
                            else
                            {
                                doubleResult = Convert.ToDouble(value, cultureInformation.CurrencyCulture);
                            }
                            switch (typeRange)
                            {
                                case ETypeRange.CurrentValue:
                                    return doubleResult;
                                case ETypeRange.MinRange:
                                    // The bounds are float's range widened to double, about
                                    // ±3.4e38, not double's own range.
                                    return (double)float.MinValue;
                                case ETypeRange.MaxRange:
                                    return (double)float.MaxValue;
                            }
                            break;
                        case EDataType.Boolean:
                            {
                                // A bool is kept as is. "0" maps to false, "1" and "-1" map to
                                // true, and other text goes to Convert.ToBoolean, which accepts
                                // "true" or "false" in any case and throws for anything else, such
                                // as "yes".
                                var binaryResult = value as bool?;
                                if (binaryResult != null)
                                {
                                    return binaryResult.Value;
                                }
                                else
                                {
                                    switch (value.ToString())
                                    {
                                        case "0":
                                            return false;
                                        case "-1":
                                        case "1":
                                            return true;
                                        default:
                                            return Convert.ToBoolean(value);
                                    }
                                }
                            }
                        case EDataType.Text:
                        case EDataType.LongText:
                        case EDataType.NText:
                            // Text types come back as ToString output, with no trimming and no
                            // case change.
                            return value.ToString();
                        case EDataType.OracleNumber:
                            // OracleNumber conversion is handed to
                            // OracleNumberConverter.FromString on the text form.
                            return OracleNumberConverter.FromString(value.ToString());
                        default:
                            // Guid, for one, lands here. The exception is caught by the handler
                            // below and rethrown as CWIQueryException.
                            throw new CEntityManagerException(BaseApplicationException.ENumberError.CannotConvertProperty, "GetTypedValue - Data Type not supported: " + dataType);
                    }
                    // Reached only when a case breaks out because typeRange matched none of its
                    // labels.
                    return null;
                }
                catch (Exception ex)
                {
                    // The message is the ErrMsgIncorrectParamValue resource, formatted with the
                    // HTML-encoded value, an empty string and the data type name.
                    var message = String.Format(CResources.GetResourceString("ErrMsgIncorrectParamValue", ex.Message),
                        HttpUtility.HtmlEncode(value), "", dataType.ToString());

                    throw new CWIQueryException(BaseApplicationException.ENumberError.QueryException, message);
                }
            }
            return null;
        }

        /// <summary>
        /// Formats are tried in a fixed order: first jsonDateTimeFormat, then a whole number read
        /// as ticks for DateConverter.ToServerDate, then dateTimeFormat, and finally
        /// jsonDateFormat. All text formats use the invariant format info.
        /// </summary>
        private DateTime FormatInvariantDate(string date)
        {
            DateTime dateTimeValue;

            if (!DateTime.TryParseExact(date, DateTimeDefinitions.jsonDateTimeFormat, DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.None, out dateTimeValue))
            {
                //Unix Date format in C# is expressed as ticks since 1 January, 1970
                long serverDateTicks;
                if (long.TryParse(date, out serverDateTicks))
                {
                    dateTimeValue = PrireNor.Web.Interfaces.Rest.Util.DateConverter.ToServerDate(serverDateTicks);
                }
                else
                {
                    if (!DateTime.TryParseExact(date, DateTimeDefinitions.dateTimeFormat, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None,
                        out dateTimeValue))
                    {
                        // This last attempt uses ParseExact, so text that matches none of the
                        // formats throws FormatException, which GetTypedValue wraps.
                        dateTimeValue = DateTime.ParseExact(date, DateTimeDefinitions.jsonDateFormat, DateTimeFormatInfo.InvariantInfo);
                    }
                }
            }

            return dateTimeValue;
        }

    }
}
