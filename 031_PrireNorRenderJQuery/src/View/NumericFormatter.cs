/*
 * Converts numeric values between typed objects and strings by EDataType. Format renders a value
 * as text and normalises Currency first. ValueOf parses invariant-culture text and narrows it to
 * the CLR type each numeric data type expects.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;
    using System.Globalization;
    using Prirenor.DA.Defs;

    public class NumericFormatter
    {
        public static string Format(EDataType dataType, object value)
        {
            string result;
            if (value == null)
            {
                result = string.Empty;
            }
            else
            {
                // Null gives an empty string. Numeric types use ToString and Currency is
                // normalised first; any other type throws ArgumentException.
                switch (dataType)
                {
                    case EDataType.Int:
                    case EDataType.SmallInt:
                    case EDataType.Int32:
                    case EDataType.BigInt:
                    case EDataType.Float:
                    case EDataType.Double:
                    case EDataType.Decimal:
                    case EDataType.Real:
                        result = value.ToString();
                        break;

                    case EDataType.Currency:
                        result = FormatCurrencyToString(value);
                        break;

                    default:
                        throw new ArgumentException("DataType not supported. DataType: " + dataType);
                }
            }

            return result;
        }

        public static object ValueOf(EDataType dataType, string value)
        {
            try
            {
                // Empty text or the literal "null" mean no value for every data type.
                if (string.IsNullOrEmpty(value) || value.Equals("null"))
                {
                    return null;
                }

                object result = null;

                // Real is parsed as double and every other type as decimal, both with the
                // invariant culture, so the dot is always the decimal separator whatever the
                // user's culture.
                if (dataType == EDataType.Real)
                {
                    result = Double.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    result = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                }

                // Int maps to Int64 like BigInt. Conversion rounds half to even, so "2.5" as Int32
                // gives 2 and "3.5" gives 4. Out-of-range values throw OverflowException. Currency
                // and unlisted types keep the parsed decimal.
                switch (dataType)
                {
                    case EDataType.Int:
                        result = Convert.ToInt64(result);
                        break;

                    case EDataType.Float:
                    case EDataType.Double:
                    case EDataType.Real:
                        result = Convert.ToDouble(result);
                        break;

                    case EDataType.Decimal:
                        result = Convert.ToDecimal(result);
                        break;

                    case EDataType.Int32:
                        result = Convert.ToInt32(result);
                        break;

                    case EDataType.SmallInt:
                        result = Convert.ToInt16(result);
                        break;

                    case EDataType.BigInt:
                        result = Convert.ToInt64(result);
                        break;
                }

                return result;
            }
            catch (InvalidCastException ex)
            {
                // Only InvalidCastException is rewrapped; a FormatException from unparseable text
                // passes through unchanged.
                throw new Exception(ex.Message + " DataType: " + dataType + " value: " + value);
            }
        }

        private static string FormatCurrencyToString(object value)
        {
            var currency = value as string;

            if (currency != null)
            {
                // Blank or whitespace-only text counts as "0". Other text is parsed with the
                // current culture and rendered again through double.ToString, and non-string
                // values simply use ToString.
                currency = currency.Trim().Length > 0 ? currency : "0";
                value = double.Parse(currency);
            }

            return value.ToString();
        }
    }
}
