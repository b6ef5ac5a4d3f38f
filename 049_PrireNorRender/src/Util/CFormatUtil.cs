/*
 * Converts between UI strings and typed values using two cultures. CurrencyCulture handles
 * floating, decimal and money parsing, the BigInt fallback and all number and currency display.
 * CurrentUICulture handles the integer fallbacks and dates. FormatValue maps a string to a value
 * by EDataType and returns DBNull for empty input. Static helpers escape text for HTML inputs and
 * attributes. The formatting methods change decimal digits on a clone of CurrencyCulture, so the
 * stored culture is never modified.
 */
using System;
using System.Globalization;
using System.Web;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using PrireNor.Util;

using EDataTypes = Prirenor.DA.Defs.EDataType;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Encapsulates validating and parsing functions.
	/// </summary>
	public class CFormatUtil 
	{
		CultureInfo CurrencyCulture;
        CultureInfo CurrentUICulture;

        public CFormatUtil(CultureInfo CurrencyCulture, CultureInfo CurrentUICulture)
		{
			this.CurrencyCulture = CurrencyCulture;
            this.CurrentUICulture = CurrentUICulture;
		}

        public CultureInfo getCurrentUICulture()
        {
            return this.CurrentUICulture;
        }

        public object FormatValue(string sValue, EDataTypes eDataType)
		{
			/* 
			 * This function formats a value of tyoe string as defined by UI,
			 * into the data adapter representation of that value. 
			 */
			
			object oValue = null;
			// None is parsed as Int.
			if (eDataType == EDataTypes.None)
			{
				eDataType = EDataTypes.Int;
			}
			switch (eDataType)
			{
				case EDataTypes.Float: 
				case EDataTypes.Real:
					if (!IsEmpty(sValue))
					{
						oValue = Convert.ToDouble(sValue,this.CurrencyCulture);
					}
					else 
					{
						oValue = System.DBNull.Value;
					}
					break;
				case EDataTypes.Decimal:
				case EDataTypes.Money:
					if (!IsEmpty(sValue))
					{
						oValue = Convert.ToDecimal(sValue,this.CurrencyCulture);
					}
					else 
					{
						oValue = System.DBNull.Value;
					}
					break;
				case EDataTypes.Boolean:
					// The checks ignore case: TRUE and ON become "1", and FALSE becomes "0". After
					// that only "1" is true, so "yes" or "2" become false.
					if (sValue.ToUpper() == "TRUE") sValue = "1";
					if (sValue.ToUpper() == "FALSE") sValue = "0";
					if (sValue.ToUpper() == "ON") sValue = "1";
					if (!IsEmpty(sValue))
					{
						oValue = (sValue.Equals("1")?1:0) == 1;
					}
					else
					{
						oValue = System.DBNull.Value;
					}
					break;
				case EDataTypes.SmallInt:
				case EDataTypes.TinyInt:
					if (!IsEmpty(sValue)) {
						short i;
						// Text outside Int16 range or with a fraction falls back to a decimal read
						// with CurrentUICulture, so "40000" yields 40000m rather than a short.
						// Text that cannot be parsed yields DBNull.
						if (Int16.TryParse(sValue, out i))
						{
							oValue = i;
						}
						else {
							try
							{
								oValue = Convert.ToDecimal(sValue,CurrentUICulture);
							}
							catch { oValue = System.DBNull.Value; }
						}
					} else
					{
						oValue = System.DBNull.Value;
					}
					break;
				case EDataTypes.Int:
					if (!IsEmpty(sValue)) {
						int i;
						// Same fallback as SmallInt. In a culture with "." as decimal separator,
						// "3.5" yields 3.5m, and unreadable text yields DBNull.
						if (Int32.TryParse(sValue, out i))
						{
							oValue = i;
						}
						else {
							try
							{
								oValue = Convert.ToDecimal(sValue,CurrentUICulture);
							}
							catch { oValue = System.DBNull.Value; }
						}
					} else
					{
						oValue = System.DBNull.Value;
					}
					break;
				case EDataTypes.BigInt:
					if (!IsEmpty(sValue)) {
						try
						{
							// If this conversion fails, the text is read as a decimal in
							// CurrencyCulture and then converted. Fractions are rounded to even,
							// so "2.5" becomes 2 and "3.5" becomes 4. Non-numeric text throws from
							// the second conversion instead of yielding DBNull.
							oValue = Convert.ToInt64(sValue);                            
						}
						catch
						{
							oValue = Convert.ToDecimal(sValue,CurrencyCulture);
							oValue = Convert.ToInt64(oValue);
						}
					} else
					{
						oValue = System.DBNull.Value;
					}
					break;
				case EDataTypes.DateTime:
					if (!IsEmpty(sValue)) {
						bool success = false;
						DateTime placeHolder = DateTime.MinValue;

						//try parsing with the culture's standard short date, short time and long date formats
						if(!success) success = DateTime.TryParseExact(sValue, "d", CurrentUICulture, DateTimeStyles.None, out placeHolder);
						if(!success) success = DateTime.TryParseExact(sValue, "t", CurrentUICulture, DateTimeStyles.None, out placeHolder);
						if(!success) success = DateTime.TryParseExact(sValue, "D", CurrentUICulture, DateTimeStyles.None, out placeHolder);

                        //try parsing with culture as date-only
						if(!success) success = DateTime.TryParseExact(sValue,CurrentUICulture.DateTimeFormat.ShortDatePattern, CurrentUICulture, DateTimeStyles.None, out placeHolder);
 
                        //try parsing with culture to long full date
						if(!success) success = DateTime.TryParseExact(sValue,CurrentUICulture.DateTimeFormat.LongDatePattern, CurrentUICulture, DateTimeStyles.None, out placeHolder);
                        
                        //try parsing with culture to date and time
                        if (!success) success = DateTime.TryParseExact(sValue, CurrentUICulture.DateTimeFormat.ShortDatePattern  + " " + CurrentUICulture.DateTimeFormat.ShortTimePattern , CurrentUICulture, DateTimeStyles.None, out placeHolder);

						//try universal parsing with 12/24 hour support
						if(!success) { 
							// Throws FormatException for text no attempt could read. A time-only
							// string matched by one of the TryParseExact attempts gets today's
							// date. Here NoCurrentDateDefault gives it the minimum date instead.
							placeHolder = DateTime.Parse(sValue,CurrentUICulture, DateTimeStyles.NoCurrentDateDefault); 

						}

						oValue = placeHolder;
					} else
					{
						oValue = System.DBNull.Value;
					}
					break;
				default:
					if (!IsEmpty(sValue))
					{
						oValue = sValue;
					}
					else
					{
						oValue = System.DBNull.Value;
					}
					break;
			}
			return oValue;
		}

        /// <summary>
        /// True for values CHelper.IsNull reports as null and for values whose string form is "";
        /// whitespace counts as not empty.
        /// </summary>
        public static bool IsEmpty(object sValue)
        {
            if (IsNull(sValue))
            {
                return true;
            }
            if (sValue.ToString() == "")
            {
                return true;
            }
            return false;
        }

        public static bool IsNull(object oValue)
        {
            return CHelper.IsNull(oValue);
        }
        /// <summary>
        /// Returns a html encoded textbox-compliant string
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string Encode(object oValue)
        {
            //if value is null or dbnull, this will encode an empty string
            string sValue = string.Empty;
            
            //if there is a value, go to format
            if (oValue != null && oValue != System.DBNull.Value) {
                sValue = oValue.ToString();
            }
            // HTML-encoding happens before the comma replacement, so the "&#44;" inserted next is
            // not encoded a second time.
            sValue = HttpUtility.HtmlEncode(sValue);

            //Replace  Comma for &#44; -->  HTML Code for Comma
            sValue = sValue.Replace(",", "&#44;");
            return sValue;
        }

        /// <summary> Decodes a textbox-formatted html string
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string Decode(string sValue)
        {
            sValue = HttpUtility.HtmlDecode(sValue);
            //Replace &#44; -->  HTML Code for Comma, for Comma
            sValue = sValue.Replace("&#44;", ",");
            return sValue;
        }

        public string GetFormattedNumericValue(object oValue)
        {
            return GetFormattedNumericValue(oValue, -1);
        }

        /// <summary>
        /// An iDecimals of -1 keeps the culture's digit setting. Empty values give "", and values
        /// Convert.ToDecimal cannot read throw.
        /// </summary>
        public string GetFormattedNumericValue(object oValue, int iDecimals)
        {
            if (!UtilCommons.IsEmpty(oValue))
            {
                CultureInfo moCulture = (CultureInfo)this.CurrencyCulture.Clone();
                if (iDecimals > -1)
                {
                    moCulture.NumberFormat.NumberDecimalDigits = iDecimals;
                }
                return Convert.ToDecimal(oValue).ToString(moCulture);
            }
            else
            {
                return string.Empty;
            }
        }

        public virtual string GetFormattedCurrencyValue(object oValue, bool bAddCurrencySymbol)
        {
            return GetFormattedCurrencyValue(oValue, bAddCurrencySymbol, -1);
        }

        /// <summary>
        /// Values that are not numbers are returned as plain text instead of throwing. Without the
        /// symbol, the symbol and all minus signs are removed and one leading minus is restored. If
        /// the culture formats -5 as "-$5.00", the result is "-5.00". Parentheses used for
        /// negatives are kept, since only a leading "-" takes the sign branch.
        /// </summary>
        public virtual string GetFormattedCurrencyValue(object oValue, bool bAddCurrencySymbol, int iDecimals)
        {
            if (!UtilCommons.IsEmpty(oValue))
            {
                // validating that is a number
                bool bIsNumber = false;
                try { Convert.ToDecimal(oValue); bIsNumber = true; }
                catch { bIsNumber = false; }

                if (bIsNumber)
                {

                    CultureInfo moCulture = (CultureInfo)this.CurrencyCulture.Clone();
                    if (iDecimals > -1)
                    {
                        // CurrencyDecimalDigits sets the "C" precision, so 0 gives "$5" and 2
                        // gives "$5.00" for a value of 5.
                        moCulture.NumberFormat.CurrencyDecimalDigits = iDecimals;
                    }

                    string sResult = Convert.ToDecimal(oValue).ToString("C", moCulture);
                    if (bAddCurrencySymbol)
                    {
                        return sResult;
                    }

                    if (sResult.StartsWith("-"))
                    {
                        sResult = "-" + sResult.Replace("-", string.Empty).Replace(moCulture.NumberFormat.CurrencySymbol, string.Empty).Trim();
                    }
                    else
                    {
                        sResult = sResult.Replace(moCulture.NumberFormat.CurrencySymbol, string.Empty).Trim();
                    }
                    return sResult;
                }
                else
                {
                    return oValue.ToString();
                }
            }
            else
            {
                return string.Empty;
            }
        }

        public static string ReplaceSpecialCharactersToHTML(string sValue)
        {
            // "&" is replaced first, so the entities added by the later steps are not escaped
            // again. Double quotes are left unchanged.
            sValue = sValue.Replace("&", "&amp;");
            sValue = sValue.Replace("#", "&#35;");
            sValue = sValue.Replace("$", "&#36;");
            sValue = sValue.Replace("<", "&lt;");
            sValue = sValue.Replace(">", "&gt;");
            sValue = sValue.Replace("'", "&#39;");
            return sValue;
        }

        public static string getHTMLEncondedName(string text) {            
            // Single quotes get a backslash and double quotes become &quot;. Other characters pass
            // through unchanged.
            text = text.Replace("'","\\'");                    
            text = text.Replace("\"","&quot;");
            return text;
        }

        public string LongDate(object oDate, bool bHour)
        {
            string sFormat = "";
            // The UI culture's long date pattern, with its short time pattern appended after a
            // space when bHour is true. Values Convert.ToDateTime cannot convert throw.
            sFormat = CurrentUICulture.DateTimeFormat.LongDatePattern;

            if (bHour)
            {
                sFormat = sFormat + " " + CurrentUICulture.DateTimeFormat.ShortTimePattern;
            }
            

            return Convert.ToDateTime(oDate).ToString(sFormat, CurrentUICulture);
        }
        
	}
}
