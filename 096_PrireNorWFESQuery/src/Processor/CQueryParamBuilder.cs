/*
 * Converts raw string query values into typed comparable values and loads them into CQueryParam
 * objects as simple values, ranges, or sort and output settings. AddParamValues is the entry
 * point: it types each value through GetTypedValue, then passes DateTime values to
 * ApplyTimeZoneToDateTime, which moves them from the user's time zone to server time and reports
 * whether they fell exactly on midnight so they can become whole-day ranges. The FROM and TO
 * halves of a range arrive in separate calls. The first half is kept in m_htRangeValues and the
 * second call pairs with it, so both halves must go through the same instance. Dates are parsed by
 * FormatInvariantDate, which tries JSON formats unless a cached flag selects culture parsing.
 */
#region Using Directives

using System;
using System.Collections;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Globalization.TimeZone;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs.OracleSpecific;
using System.Collections.Generic;
using Prirenor.UtilCommon;
using D = PrireNor.WFES.Query;
using E = Prirenor.DA.Defs;
using System.Web;


#endregion Using Directives

namespace PrireNor.WFES.Query.Processor
{
    /// <summary>
    /// Builds typed values, ranges and sort settings for query parameters.
    /// </summary>
    internal class CQueryParamBuilder
    {
        /// <summary>
        /// Raw string arrays for range halves already seen, keyed "FROM__" or "TO__" plus the
        /// attribute path. Entries are added by AddParamValues and nothing in this class removes
        /// them, so they last as long as the instance.
        /// </summary>
        protected Hashtable m_htRangeValues = new Hashtable();

        /// <summary>The current culture.</summary>
        private CultureInformation _culture;

        /// <summary>
        /// DateTime internal field list
        /// </summary>
        private static readonly IList<string> VALID_INTERNAL_FIELDS_FOR_TIMEZONE =
            new List<string>
            {
                "CREATIONDATE",
                "SOLUTIONDATE",
                "TASKCREATIONDATE",
                "WISOLUTIONDATE"
            };

        /// <summary>Time Zone Manager</summary>
        private readonly CTimeZoneManager _timeZoneManager;

        /// <summary>
        /// Initializes a new instance of <see cref="CQueryParamBuilder"/> class.
        /// </summary>
        /// <param name="culture">Culture Information</param>
        public CQueryParamBuilder(CultureInformation culture) : this(culture, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CQueryParamBuilder"/> class.
        /// </summary>
        /// <param name="culture">Culture Information</param>
        /// <param name="credential">Credential Object</param>
        public CQueryParamBuilder(CultureInformation culture, ICredential credential)
        {
            _culture = culture;
            // With no credential, an empty time zone string is passed to the manager, and the
            // one-argument constructor always takes this path.
            _timeZoneManager = new CTimeZoneManager(credential?.TimeZone ?? string.Empty, string.Empty);
        }

        /// <summary>
        /// Gets a typed value for a given param
        /// </summary>
        /// <param name="oParam">Param</param>
        /// <param name="sValue">Value</param>
        /// <param name="sRangeType">Range Type</param>
        /// <returns>Object value</returns>
        public IComparable GetTypedValue(CQueryParam oParam, string sValue, string sRangeType)
        {
			// A '%' anywhere in the value switches the param's own DataType to VarChar, so "AB%"
			// comes back as a string and later values for the same param are also treated as text.
			if (sValue != null && sValue.Contains("%")) { oParam.DataType = E.EDataType.VarChar; }

            // Null, empty or whitespace-only input skips all parsing and returns null through the
            // else branch.
            if (sValue != null && sValue.Trim().Length > 0)
            {
                try
                {
                    // "NULL" and "NOT NULL", in any case, are returned unchanged before type
                    // conversion, so number and date parsing never sees them; AddParamValues
                    // relies on this to set NullValue for EXACT searches.
                    if (sValue.ToUpper() == "NULL" ||
                        sValue.ToUpper() == "NOT NULL")
                    {
                        return sValue;
                    }

                    // For most numeric and date types, "NONE" returns the parsed value and "FROM"
                    // or "TO" returns null, which gives an open bound. Any other range type breaks
                    // out and reaches the final return null. Parsing still happens first, so bad
                    // input throws even when null would be returned.
                    switch (oParam.DataType)
                    {
                        case E.EDataType.DateTime:
                            {
                                sValue = sValue.Replace("%2f", "/");
                                DateTime dtAux = FormatInvariantDate(sValue);

                                switch (sRangeType)
                                {
                                    case "NONE": return dtAux;

                                    case "FROM":
                                    case "TO": return null;
                                }

                                break;
                            }

                        case E.EDataType.BigInt:
                            {
                                var lAux = Convert.ToInt64(sValue);

                                switch (sRangeType)
                                {
                                    case "NONE": return lAux;

                                    case "FROM":
                                    case "TO": return null;
                                }

                                break;
                            }

                        case E.EDataType.Int:
                            // Everything from the first comma on is dropped, so "12,5" becomes
                            // "12", and ",5" becomes empty and yields null.
                            if (sValue.IndexOf(",") >= 0)
                            {
                                sValue = sValue.Substring(0, sValue.IndexOf(","));
                            }

                            if (sValue.Length == 0)
                            {
                                return null;
                            }

                            {
                                // This overload converts the string directly, so a value such as
                                // "12.5" fails to parse and ends up as a CWIQueryException from
                                // the catch block.
                                int iAux = Convert.ToInt32(sValue);

                                switch (sRangeType)
                                {
                                    case "NONE": return iAux;

                                    case "FROM":
                                    case "TO": return null;
                                }

                                break;
                            }

                        case E.EDataType.SmallInt:
                            {
                                short iAux = Convert.ToInt16(sValue);

                                switch (sRangeType)
                                {
                                    case "NONE": return iAux;

                                    case "FROM":
                                    case "TO": return null;
                                }

                                break;
                            }

                        case E.EDataType.TinyInt:
                            {
                                byte btAux = Convert.ToByte(sValue);

                                switch (sRangeType)
                                {
                                    case "NONE": return btAux;
                                    // TinyInt is the only type that gives closed bounds: the
                                    // missing side of a range becomes 0 for FROM and 255 for TO
                                    // instead of null.
                                    case "FROM": return new byte();
                                    case "TO": return byte.MaxValue;
                                }

                                break;
                            }

                        case E.EDataType.Decimal:
                        case E.EDataType.Money:
                        case E.EDataType.Currency:
                            {
                                // The invariant culture reads a dot as the decimal point; commas
                                // are not turned into dots here as they are for Float.
                                decimal decAux = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);

                                switch (sRangeType)
                                {
                                    case "NONE": return decAux;

                                    case "FROM":
                                    case "TO": return null;
                                }

                                break;
                            }

                        case E.EDataType.Float:
                            {
                                // A comma is turned into a dot before parsing, and double.Parse
                                // uses the invariant culture.
                                sValue = sValue.Replace(",", ".");
                                var dblAux = double.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);

                                switch (sRangeType)
                                {
                                    case "NONE": return dblAux;

                                    case "FROM":
                                    case "TO": return null;
                                }

                                break;
                            }

                        case E.EDataType.Boolean:
                            // "0" maps to false, and "1" or "-1" to true. Anything else goes to
                            // Convert.ToBoolean, which accepts "true" or "false" in any case and
                            // throws for other text.
                            switch (sValue)
                            {
                                case "0": return false;

                                case "1":
                                case "-1": return true;
                            }

                            return Convert.ToBoolean(sValue);

                        case E.EDataType.VarChar:
                        case E.EDataType.Text:
                        case E.EDataType.Image:
                            return sValue;

                        case E.EDataType.Numeric:
                            return OracleNumberConverter.FromString(sValue);

                        default: // Unsupported data type
                            // This exception is thrown inside the try, so the catch below wraps it
                            // as the inner exception of a CWIQueryException.
                            throw new CEntityManagerException(
                                BaseApplicationException.ENumberError.InvalidArgumentException,
                                $"GetTypedValue - Data Type not supported: {oParam.DataType}",
                                BaseApplicationException.EPrefix.EntityManager);
                    }

                    // Reached only when a typed case broke out because the range type was not
                    // NONE, FROM or TO.
                    return null;
                }
                catch (Exception ex)
                {
                    // The offending value is HTML-encoded before it is placed in the message,
                    // together with the attribute path and data type.
                    string msg = string.Format(
                        CResources.GetResourceString("ErrMsgIncorrectParamValue", ex.Message),
                        HttpUtility.HtmlEncode(sValue), oParam.AttributePath, oParam.DataType);

                    throw new CWIQueryException(BaseApplicationException.ENumberError.GeneralException, msg, ex);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Adds the param values.
        /// </summary>
        /// <param name="oParam">The o param.</param>
        /// <param name="arrsValues">The arrs values.</param>
        /// <param name="stParamInfo">The st param info.</param>
        /// <param name="iParamOutputOrder"> </param>
        /// <param name="sParamSort">The sort to apply to param</param>
        /// <param name="outSorted">Returns true if order is applied</param>
        public void AddParamValues(CQueryParam oParam, string[] arrsValues, D.QueryParamInfo stParamInfo, short iParamOutputOrder, string sParamSort, ref bool outSorted)
        {
            IComparable oValue, oFrom, oTo;

            // Values are loaded only when the param has no output order and no sort. Otherwise
            // arrsValues is ignored and only sort or output settings are applied.
            if (iParamOutputOrder == 0 && sParamSort == MagicFormDefs.SortNone)
            {
                switch (stParamInfo.sRangeType)
                {
                    // Each value is typed on its own. A DateTime whose time of day was exactly
                    // midnight before any time zone shift becomes a range from that instant to
                    // 23:59:59 later. For example, a date at 00:00:00 yields 00:00:00 through
                    // 23:59:59 of that span.
                    case "NONE":

                        //Set param property
                        oParam.ParameterType = EParamType.Simple;

                        //Get typed param value
                        foreach (string sValue in arrsValues)
                        {
                            oValue = GetTypedValue(oParam, sValue, "NONE");
                            if (oValue != null)
                            {
                                var isDayFull = ApplyTimeZoneToDateTime(stParamInfo, ref oValue);

                                if (oValue is DateTime && isDayFull)
                                {
                                    var dateTime = (DateTime) oValue;
                                    var endDateTime = (DateTime) oValue;

                                    endDateTime = endDateTime.AddHours(23);
                                    endDateTime = endDateTime.AddMinutes(59);
                                    endDateTime = endDateTime.AddSeconds(59);
                                    
                                    // The whole param becomes a Range as soon as one full-day date
                                    // is seen, while other values from the same loop are still
                                    // added as plain values.
                                    oParam.ParameterType = EParamType.Range;
                                    oParam.Add(new CFilterRange(dateTime, endDateTime));
                                }
                                else
                                {
                                    oParam.Add(oValue);
                                }
                            }
                        }

                        switch (stParamInfo.sSearchType)
                        {
                            case "NULLOREXACT":
                                oParam.SearchType = ESearchType.NullOrExact;
                                break;

                            case "EXACT":
                                oParam.SearchType = ESearchType.Exact;
                                // NullValue is set only when exactly one value was given and it is
                                // the untouched "NULL" or "NOT NULL" string from GetTypedValue.
                                if (oParam.Values.Count == 1 &&
                                    (oParam.Values[0].ToString().ToUpper() == "NULL" || oParam.Values[0].ToString().ToUpper() == "NOT NULL"))
                                {
                                    //Set null value = true
                                    oParam.NullValue = true;
                                }
                                break;

                            case "APPROX":
                                oParam.SearchType = ESearchType.Approx;
                                break;

                            case "WILDCARD":
                                // WILDCARD is stored as a begins-with search.
                                oParam.SearchType = ESearchType.BeginsWith;
                                break;

                            case "NOTEXACT":
                                oParam.SearchType = ESearchType.NotExact;
                                break;

                            case "NOTEXACTORNULL":
                                oParam.SearchType = ESearchType.NotExactOrNull;
                                break;

                            // An unrecognized search type leaves the param's existing SearchType
                            // unchanged.
                            default:
                                // Do nothing
                                break;
                        }
                        break;

                    // Covers FROM, TO and any other range type. Clearing the param first means the
                    // second half's call replaces whatever the first half added with the paired
                    // ranges.
                    default:

                        //Set param property
                        oParam.ParameterType = EParamType.Range;
                        //Clean parameters
                        oParam.Clear();

                        // A "FROM" call looks for the stored "TO" half, and any other range type
                        // looks for "FROM". For example, path AMOUNT arriving as FROM after TO
                        // looks up "TO__AMOUNT".
                        string[] arrsoOpositeValues = (string[])m_htRangeValues[(stParamInfo.sRangeType == "FROM" ? "TO" : "FROM") + "__" + oParam.AttributePath];

                        // The other half is already stored, so each value is paired with the
                        // stored raw value at the same index, and both are typed as NONE. A stored
                        // array shorter than arrsValues makes the indexing throw.
                        if (arrsoOpositeValues != null)
                        {
                            IComparable oOppositeValue;

                            //Get typed param value
                            for (int i = 0; i < arrsValues.Length; i++)
                            {
                                //Get value
                                oValue = GetTypedValue(oParam, arrsValues[i], "NONE");

                                oOppositeValue = GetTypedValue(oParam, arrsoOpositeValues[i], "NONE");

                                // The argument order keeps the FROM value as the lower bound
                                // whichever half arrives second. Null values are not filtered
                                // here, so an empty side becomes an open bound.
                                if (stParamInfo.sRangeType == "FROM")
                                {
                                    ApplyTimeZoneToDateTimeAndCreateRange(stParamInfo, ref oValue, ref oOppositeValue);
                                    oParam.Add(new CFilterRange(oValue, oOppositeValue));
                                }
                                else
                                {
                                    ApplyTimeZoneToDateTimeAndCreateRange(stParamInfo, ref oOppositeValue, ref oValue);
                                    oParam.Add(new CFilterRange(oOppositeValue, oValue));
                                }
                            }
                        }
                        else
                        {
                            //Get typed param value
                            for (int i = 0; i < arrsValues.Length; i++)
                            {
                                // No partner has been stored yet, so this call's own value is
                                // typed as NONE and the missing side is requested as FROM or TO.
                                // With an Int TO of "100" this gives oFrom null and oTo 100, so
                                // the range is (null, 100).
                                oFrom = GetTypedValue(oParam, arrsValues[i], stParamInfo.sRangeType == "FROM" ? "NONE" : "FROM");
                                oTo = GetTypedValue(oParam, arrsValues[i], stParamInfo.sRangeType == "TO" ? "NONE" : "TO");

                                // Pairs where both sides are null, such as an empty input value,
                                // add no range.
                                if (oFrom != null || oTo != null)
                                {
                                    ApplyTimeZoneToDateTimeAndCreateRange(stParamInfo, ref oFrom, ref oTo);
                                    oParam.Add(new CFilterRange(oFrom, oTo));
                                }
                            }
                            // The raw strings are stored so the later opposite half can pair with
                            // them. Hashtable.Add throws if the same range type and path was
                            // already stored by an earlier unpaired call.
                            m_htRangeValues.Add(stParamInfo.sRangeType + "__" + oParam.AttributePath, arrsValues);
                        }

                        break;
                }
            }
            else
            {
                // Sort takes precedence over output order. The order number becomes SortOrder, and
                // the sort is ascending unless it is SortDescending. outSorted is only ever set to
                // true, so the caller's flag accumulates across params.
                if (sParamSort != MagicFormDefs.SortNone)
                {
                    oParam.SortOrder = iParamOutputOrder;
                    oParam.SortAscending = sParamSort != MagicFormDefs.SortDescending;
                    outSorted = true;
                }
                else
                {
                    oParam.OutputOrder = iParamOutputOrder;
                }
            }
        }

        /// <summary>
        /// Runs only when at least one bound is a DateTime, and converts both bounds. If both were
        /// exactly midnight before conversion, To is pushed to the last second of its day. For
        /// example, To at 00:00:00 becomes that day's 23:59:59, which is added after the time zone
        /// shift. A null From counts as not full-day, so no extension happens.
        /// </summary>
        private void ApplyTimeZoneToDateTimeAndCreateRange(D.QueryParamInfo stParamInfo, ref IComparable oFrom, ref IComparable oTo)
        {
            if ((oFrom is DateTime || oTo is DateTime))
            {
                var fromIsDayFull = ApplyTimeZoneToDateTime(stParamInfo, ref oFrom);
                var toIsDayFull = ApplyTimeZoneToDateTime(stParamInfo, ref oTo);

                if (fromIsDayFull && toIsDayFull)
                {
                    oTo = ((DateTime)oTo).AddDays(1).AddSeconds(-1);
                }
            }


        }

        /// <summary>
        /// Returns whether the value was exactly midnight before any conversion. The original
        /// millisecond component is captured first and added back onto the converted value.
        /// </summary>
        private bool ApplyTimeZoneToDateTime(QueryParamInfo stParamInfo, ref IComparable dateTime)
        {
            var milliseconds = 0;
            if (dateTime is DateTime)
            {
                milliseconds = ((DateTime)dateTime).Millisecond;
            }

            bool isDayFull;
            if (dateTime is DateTime)
            {
                isDayFull = ((DateTime) dateTime).TimeOfDay.TotalSeconds == 0;
            }
            else
            {
                isDayFull = false;
            }
            

            // The path is upper-cased before lookup, so the match ignores case. Listed fields are
            // always converted, including midnight values, while other DateTime fields are
            // converted only when they carry a time part, so plain dates stay as entered.
            if (VALID_INTERNAL_FIELDS_FOR_TIMEZONE.Contains(stParamInfo.sPath.ToUpper()) && (dateTime is DateTime))
            {
                dateTime = _timeZoneManager.UserDateToServerDate((DateTime)dateTime);
                dateTime = ((DateTime) dateTime).AddMilliseconds(milliseconds);
                
            }
            else if (dateTime is DateTime)
            {
                if (((DateTime) dateTime).TimeOfDay.TotalSeconds > 0)
                {
                    dateTime = _timeZoneManager.UserDateToServerDate((DateTime) dateTime);
                    dateTime = ((DateTime) dateTime).AddMilliseconds(milliseconds);
                }
            }
            return isDayFull;
        }

        /// <summary>
        /// Gets a typed value for a given param
        /// </summary>
        /// <param name="oParam">Param</param>
        /// <param name="sValue">Value</param>
        /// <returns>Object value</returns>
        public IComparable GetTypedValue(CQueryParam oParam, string sValue)
        {
			if (sValue != null && sValue.Contains("%")) { oParam.DataType = E.EDataType.VarChar; }

            if (sValue != null && sValue.Trim().Length > 0)
            {
                try
                {
                    if (sValue.ToUpper() == "NULL" ||
                        sValue.ToUpper() == "NOT NULL")
                    {
                        return sValue;
                    }

                    switch (oParam.DataType)
                    {
                        case E.EDataType.DateTime:
                            // When the param's search type is NullValue, the date text is returned
                            // unparsed.
                            if (oParam.SearchType == ESearchType.NullValue)
                            {
                                return sValue;
                            }
                            else
                            {
                                sValue = sValue.Replace("%2f", "/");
                                return FormatInvariantDate(sValue);
                            }
                            
                        case E.EDataType.BigInt:
                            return Convert.ToInt64(decimal.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture));

                        case E.EDataType.Int:
                            // The comma is cut before the decimal parse, so "12,9" becomes 12, not
                            // 13.
                            if (sValue.IndexOf(",") >= 0)
                            {
                                sValue = sValue.Substring(0, sValue.IndexOf(","));
                            }
                            if (sValue.Length == 0)
                                return null;
                            return Convert.ToInt32(decimal.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture));

                        case E.EDataType.SmallInt:
                        case E.EDataType.TinyInt:
                            return Convert.ToInt16(decimal.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture));

                        case E.EDataType.Decimal:
                        case E.EDataType.Money:
                        case E.EDataType.Currency:
                            return Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);

                        case E.EDataType.Float:
                            sValue = sValue.Replace(",", ".");
                            return double.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);

                        case E.EDataType.Boolean:
                            switch (sValue)
                            {
                                case "0": return false;

                                case "1":
                                case "-1": return true;
                            }

                            return Convert.ToBoolean(sValue);

                        case E.EDataType.VarChar:
                        case E.EDataType.Text:
                        case E.EDataType.Image:
                            return sValue;

                        case E.EDataType.Numeric:
                            return OracleNumberConverter.FromString(sValue);

                        default: // Unsupported data type
                            throw new CEntityManagerException(BaseApplicationException.ENumberError.InvalidArgumentException,
                                string.Format("GetTypedValue - Data Type not supported: {0}", oParam.DataType), BaseApplicationException.EPrefix.EntityManager);
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format(
                        CResources.GetResourceString("ErrMsgIncorrectParamValue", ex.Message),
                        HttpUtility.HtmlEncode(sValue), oParam.AttributePath, oParam.DataType);

                    throw new CWIQueryException(BaseApplicationException.ENumberError.GeneralException, msg, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a DateTime parsing de date with invariant culture or other culture.
        /// </summary>
        /// <param name="date">string representing a date</param>
        /// <returns>date</returns>
        private DateTime FormatInvariantDate(string date)
        {
            DateTime dateResult;
            // The cached "isOldQueryForm" entry under "QINF" chooses the path. Unless it converts
            // to true, the strict JSON formats are tried first.
            if (!UtilCommons.NullToBool(
                CCacheManager.OperationCache.GetData("QINF", "isOldQueryForm"), false))
            {
                // Both JSON attempts use exact formats with invariant culture, trying the full
                // date-time format before the date-only one.
                if (!DateTime.TryParseExact(date,
                    DateTimeDefinitions.jsonDateTimeFormat,
                    System.Globalization.DateTimeFormatInfo.InvariantInfo,
                    System.Globalization.DateTimeStyles.None,
                    out dateResult))
                {
                    if (!DateTime.TryParseExact(date,
                        DateTimeDefinitions.jsonDateFormat,
                        System.Globalization.DateTimeFormatInfo.InvariantInfo,
                        System.Globalization.DateTimeStyles.None,
                        out dateResult))
                    {
                        // As a last resort the text is parsed with the current UI culture. A
                        // failure here throws, and the calling GetTypedValue wraps it as a
                        // CWIQueryException.
                        dateResult = DateTime.Parse(date, _culture.CurrentUiCulture);
                    }
                }
            }
            else
            {
                // With the old-form flag set, JSON formats are skipped and only culture-based
                // parsing is used.
                dateResult = DateTime.Parse(date, _culture.CurrentUiCulture);
            }
            return dateResult;
        }
    }
}
