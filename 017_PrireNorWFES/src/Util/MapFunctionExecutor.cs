using System;
using System.Collections.Generic;
using System.Threading;

using Prirenor.UtilCommon;

using PrireNor.EntityManager.Entities;

using PrireNor.WFES;
using PrireNor.Authentication;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.BL;
using Prirenor.Injection;
using Prirenor.Settings;
using PrireNor.Resources;
using System.Globalization;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.WFES.Util
{
    /// <summary>
    /// Map functions executor class.
    /// </summary>
    internal class MapFunctionExecutor
    {
        private int functionId;
        public int FunctionId
        {
            get { return functionId; }
        }

        private string functionName;
        public string FunctionName
        {
            get { return functionName; }
        }

        private object ExecutionResult;

        private Dictionary<string, object> arguments = new Dictionary<string, object>();

        private CProcess process;
        private CCredential _credential;
        private CultureInfo _culture;
        private PrirenorArrayList _prirenorArrayList;
        private bool bUICultureSeted;
        private bool _mapInSpecificLanguage;

        /// <summary>
        /// Initializes the map functions executor.
        /// </summary>
        /// <param name="functionId">The id of the map function.</param>
        /// <param name="functionName">The name of the map function.</param>
        /// <param name="process">The case the function is applied to.</param>
        /// <param name="culture">The culture used for formatting.</param>
        /// <param name="mapInSpecificLanguaje">Whether the given culture is used as is.</param>
        /// <param name="credential">The user credential requesting the data.</param>
        public MapFunctionExecutor(int functionId, string functionName, CProcess process, CultureInfo culture, bool mapInSpecificLanguaje, CCredential credential=null)
        {
            this.functionId = functionId;
            this.functionName = functionName;

            this.process = process;
            _credential = credential;
            _culture = culture;
            _mapInSpecificLanguage = mapInSpecificLanguaje;
        }

        #region Apply Methods
        /// <summary>
        /// Applies the sort function.
        /// </summary>
        /// <returns>The result value from the sort action.</returns>
        public PrirenorArrayList ApplySort()
        {
            if (this._prirenorArrayList != null && this._prirenorArrayList.Count > 0){

                // Gets sort variables
                List<string> sortSequenceList = (List<string>)arguments["param"];

                // Sort List
                this._prirenorArrayList.Sort(new NewFactCompare(sortSequenceList));
            }

            return this._prirenorArrayList;
        }

        /// <summary>
        /// Add only one list to be sorted by multi column.
        /// </summary>
        /// <param name="prirenorArrayList">The list to be sorted.</param>
        public void AddListToBeSorted(Object prirenorArrayList)
        {
            PrirenorArrayList aux = prirenorArrayList as PrirenorArrayList;
            if (aux != null)
            {
                this._prirenorArrayList = aux;
            }
        }

        /// <summary>
        /// Adds an argument required to run a function from a map definition.
        /// </summary>
        /// <param name="arg">The argument key.</param>
        /// <param name="value">The argument value</param>
        public void AddArgument(string arg, object value)
        {
            arguments.Add(arg, value);
        }

        /// <summary>
        /// Applies a concatenation function.
        /// </summary>
        /// <returns>The result value from the concatenation.</returns>
        public String ApplyConcat()
        {
            // Arguments are joined in the numeric order of their "paramN" keys, not insertion
            // order, so param2 comes before param10. Null arguments add nothing because
            // Convert.ToString turns them into an empty string.
            return Convert.ToString(ApplyCommonFunction(new CommonFunctionOperator(DoConcat)));
        }

        /// <summary>
        /// Applies the substring function.
        /// </summary>
        /// <returns>The result value from the substring action.</returns>
        public String ApplySubstring()
        {
            String ResponseValue = "";
            int initialPosition = 0;
            int lenght = 0;

            // Any key other than "string" or "start" is read as the length, so a third argument
            // under any name sets it. Missing keys leave start and length at zero, which returns
            // an empty string.
            foreach (var item in arguments.Keys)
            {
                if (item.Equals("string"))
                {
                    ResponseValue = Convert.ToString(arguments[item]);
                }
                else if (item.Equals("start"))
                {
                    initialPosition = Convert.ToInt32(arguments[item]);
                }
                else
                {
                    lenght = Convert.ToInt32(arguments[item]);
                }
            }


            if (string.IsNullOrEmpty(ResponseValue))
            {
                return ResponseValue;
            }

            // Start and length are not clamped, so a start or length past the end of the text
            // throws ArgumentOutOfRangeException.
            return ResponseValue.Substring(initialPosition, lenght);
        }

        /// <summary>
        /// Applies the extra info function.
        /// </summary>
        /// <returns>The result value from the extra info function.</returns>
        public String ApplyCaseInfo()
        {
            String ResponseValue = "";

            // These functions keep their single argument under the empty-string key.
            String requestedInfo = Convert.ToString(arguments[string.Empty]);

            ResponseValue = GetRequestedCaseInfo(requestedInfo);

            return ResponseValue;
        }

        /// <summary>
        /// Applies the today date function.
        /// </summary>
        /// <returns>The result value from the today date function.</returns>
        public String ApplyTodayDate()
        {
            String Value = Convert.ToString(arguments[string.Empty]);
            // The format arrives with placeholders for quote and dot, and they are put back before
            // the date is formatted.
            Value = Convert.ToString(Value).Replace("[{quote}]", "'");
            Value = Convert.ToString(Value).Replace("[{dot}]", ".");

            //Get current date
            CultureInfo culture = GetCultureInfo();
            // The server time is shifted to the user's time zone when a credential is given; with
            // no credential, a null zone name is passed on.
            String ResponseValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IGlobalization>.Service.ServerDateToClientStringDateWithCulture(DateTime.Now, _credential?.TimeZoneName, culture, Value);

            return ResponseValue;
        }

        /// <summary>
        /// Applies the constant value function.
        /// </summary>
        /// <returns>The result value from the constant valur function.</returns>
        public String ApplyConstant()
        {
            //Get current value 
            String ResponseValue = Convert.ToString(arguments[string.Empty]);

            // All double quotes are removed, not only the outer ones, so a"b becomes ab.
            if (ResponseValue.Contains("\""))
            {
                ResponseValue = ResponseValue.Replace("\"", "");
            }

            return ResponseValue;
        }

        /// <summary>
        /// Applies the FormatNumber function.
        /// </summary>
        /// <returns>The formated number.</returns>
        public String ApplyFormatNumber()
        {
            // Only "format" is checked here; a missing "value" key throws KeyNotFoundException on
            // the next lines.
            if (!arguments.ContainsKey("format"))
            {
                throw new KeyNotFoundException("Incomplete mapping found");
            }

            var strFormat = Convert.ToString(arguments["format"]);
            var value = arguments["value"] != null ? Convert.ToDouble(arguments["value"]) : 0d;
            // The format reads "digits|decimal separator|thousands separator[|custom .NET
            // format]". For example, "2|,|." turns 1234.5 into "1.234,50".
            var strFormatParts = strFormat.Split('|');
            var numberOfDecimalDigits = 0;

            if (strFormatParts.Length < 3)
            {
                throw new ApplicationException("Incorrect mapping found");
            }

            var decimalDigitsParam = strFormatParts[0];
            var decimalSeparatorParam = strFormatParts[1];
            var thousandsSeparatorParam = strFormatParts[2];
            var customFormat = strFormatParts.Length > 3 ? strFormatParts[3] : string.Empty;

            // This is a new writable copy of the thread culture, so the overrides below do not
            // change the thread's own culture.
            var culture = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);

            // If the digits part is not a number, the culture default is kept. An empty separator
            // part also keeps the default.
            if (int.TryParse(decimalDigitsParam, out numberOfDecimalDigits))
            {
                culture.NumberFormat.NumberDecimalDigits = numberOfDecimalDigits;
                culture.NumberFormat.CurrencyDecimalDigits = numberOfDecimalDigits;
            }

            if (!string.IsNullOrEmpty(decimalSeparatorParam))
            {
                culture.NumberFormat.NumberDecimalSeparator = decimalSeparatorParam;
                culture.NumberFormat.CurrencyDecimalSeparator = decimalSeparatorParam;
            }

            if (!string.IsNullOrEmpty(thousandsSeparatorParam))
            {
                culture.NumberFormat.NumberGroupSeparator = thousandsSeparatorParam;
                culture.NumberFormat.CurrencyGroupSeparator = thousandsSeparatorParam;
            }

            // The currency symbol is cleared, so a custom format such as "C" prints the amount
            // with no symbol.
            culture.NumberFormat.CurrencySymbol = string.Empty;
            // The digit count applies to the "N" format. A custom format decides its own decimals.
            return customFormat.Length > 0 ? value.ToString(customFormat, culture) : value.ToString("N", culture);
        }
        #endregion

        #region Common Functions
        /// <summary>
        /// Defines a common function delegate, used in common functions.
        /// </summary>
        /// <param name="value">The argument to be processed.</param>
        private delegate void CommonFunctionOperator(Object value);

        /// <summary>
        /// Executes a common function using the specified function delegate, over every argument in the executor.
        /// </summary>
        /// <param name="functionPointer">The function delegate to be used.</param>
        /// <returns>The result of the function.</returns>
        private Object ApplyCommonFunction(CommonFunctionOperator functionPointer)
        {
            // Every argument key must contain "paramN", or the parse inside throws
            // FormatException.
            List<int> paramNumbers = GetParamNumbersSorted();

            foreach (int number in paramNumbers)
            {
                functionPointer(arguments["param" + number.ToString()]);
            }

            return ExecutionResult;
        }

        /// <summary>
        /// Concatenates the specified value to the current execution result.
        /// </summary>
        /// <param name="value">The value to be concatenated.</param>
        private void DoConcat(Object value)
        {
            String concatValue = Convert.ToString(value);

            // ExecutionResult starts as null and is never reset, so a second call on the same
            // executor appends to the earlier result.
            ExecutionResult = ExecutionResult + concatValue;
        }

        /// <summary>
        /// Gets the requested case info.
        /// </summary>
        /// <param name="requestedInfo">The requested informartion.</param>
        private String GetRequestedCaseInfo(String requestedInfo)
        {
            if (process == null)
            {
                throw new Exception("For the GetRequestedCaseInfo the process should not be null");
            }

            String response;
            // Matching is case-insensitive. An unknown key returns a readable message instead of
            // throwing.
            String aux = requestedInfo.ToUpper();

            switch (aux)
            {
                case "CASEID":

                    response = Convert.ToString(process.Id);
                    break;

                case "CASENUMBER":

                    response = Convert.ToString(process.RadicationNumber);
                    break;

                default:
                    response = string.Format("Case data '{0}' could not be resolved", requestedInfo);
                    break;
            }

            return response;
        }

        /// <summary>
        /// Gets the parameter numbers sorted.
        /// </summary>
        /// <returns>Returns the list of params.</returns>
        private List<int> GetParamNumbersSorted()
        {
            List<int> paramNumber = new List<int>();

            foreach (String key in arguments.Keys)
            {
                // Only the text after the first "param" is parsed. For example, "param12" gives
                // 12.
                int number = Convert.ToInt32(key.Substring(key.IndexOf(@"param") + 5));
                paramNumber.Add(number);
            }

            paramNumber.Sort();

            return paramNumber;
        }
        #endregion

        /// <summary>
        /// Reads the client culture from the user properties or the settings, this process has important impact in the date conversions on mapper executor calling
        /// </summary>
        private void LoadUICulture()
        {
            // The culture is resolved at most once. A failed attempt leaves the flag false, so the
            // next call tries again.
            if (!bUICultureSeted)
            {
                string cultureClient = string.Empty;

                // Trying to read the culture from the current settings
                object lang = null;
                try
                {
                    if (_credential != null)
                        lang = _credential.UserProperties["language"];

                    if (!UtilCommons.IsNull(lang))
                    {
                        int languageId = Convert.ToInt32(_credential.UserProperties["language"].ToString());
                        cultureClient = new CLanguageManager().GetLanguage(languageId).CultureName;
                    }
                    else
                    {
                        cultureClient = CSettingsFactory.Settings["GlobalCulture"];
                        if (string.IsNullOrEmpty(cultureClient))
                            cultureClient = "en";
                    }
                }
                catch
                {
                    // Any failure reading the language leaves _culture unchanged.
                    cultureClient = "";
                }

                // Tries to create a specific culture to ensure the culture compatiblity on .net framework
                if (!string.IsNullOrEmpty(cultureClient))
                {
                    try
                    {
                        // A specific culture is used because a neutral one, such as "en", cannot
                        // format dates and numbers.
                        _culture = CultureInfo.CreateSpecificCulture(cultureClient);
                        bUICultureSeted = true;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Formats a date argument. The format holds seven fields split by '|': preset index,
        /// custom pattern, date flag, date option, date preset, time flag and time preset. Any
        /// parse or format error gives a fixed message instead of throwing.
        /// </summary>
        internal string ApplyFormatDate()
        {
            try
            {
                CultureInfo culture = GetCultureInfo();
                var response = string.Empty;
                // A null value returns an empty string, but a missing key throws and ends up as
                // the error message.
                if (arguments["value"] == null)
                {
                    return response;
                }

                var value = Convert.ToDateTime(arguments["value"]);
                var formatArgs = Convert.ToString(arguments["format"]).Split('|');
                var customFormatIndex = Convert.ToInt32(formatArgs[0]);
                // A flag counts as set only when it is exactly "1".
                var isOutputDate = formatArgs[2].Equals("1");
                var outputDateOption = Convert.ToInt32(formatArgs[3]);
                var outputDateFormatIndex = Convert.ToInt32(formatArgs[4]);
                var isOutputTime = formatArgs[5].Equals("1");
                var outputTimeFormatIndex = Convert.ToInt32(formatArgs[6]);
                var customFormat = formatArgs[1];

                customFormat = this.ProcessCustomFormat(culture, customFormatIndex, isOutputDate, outputDateOption, outputDateFormatIndex, isOutputTime, outputTimeFormatIndex, customFormat);

                return value.ToString(customFormat, culture);
            }
            catch (Exception)
            {
                return "Value or format is not supported";
            }
        }

        private CultureInfo GetCultureInfo()
        {
            var culture = _culture;
            // Unless a specific language was asked for, the user's UI culture from the credential
            // is used when a credential is given, and the culture passed in is ignored. The one
            // exception is "es-US", which is swapped for CCulture.CurrencyCulture. This path needs
            // _culture to be non-null; with no credential, the culture passed in is kept.
            if (!_mapInSpecificLanguage)
            {
                //Validates if the culture is Spanish US and parse to  Esp. Mexico of the application is in Spanish US 
                if (culture.Name == "es-US")
                    culture = CCulture.CurrencyCulture;
                else if (_credential != null)
                    culture = _credential.CurrentUiCulture;
            }
            return culture;
        }

        private string ProcessCustomFormat(CultureInfo culture, int customFormatIndex, bool isOutputDate, int outputDateOption, int outputDateFormatIndex, bool isOutputTime, int outputTimeFormatIndex, string customFormat)
        {
            // A custom pattern, or a preset index other than -1, overrides all the date and time
            // options. An index outside 0 to 7 with no custom pattern returns an empty pattern,
            // which .NET formats as the general "G" pattern.
            if (!string.IsNullOrEmpty(customFormat) || customFormatIndex != -1)
            {
                if (string.IsNullOrEmpty(customFormat))
                {
                    switch (customFormatIndex)
                    {
                        case 0:
                            customFormat = "d";
                            break;
                        case 1:
                            customFormat = "D";
                            break;
                        case 2:
                            customFormat = "f";
                            break;
                        case 3:
                            customFormat = "F";
                            break;
                        case 4:
                            customFormat = "M d";
                            break;
                        case 5:
                            customFormat = "M y";
                            break;
                        case 6:
                            customFormat = "r";
                            break;
                        case 7:
                            customFormat = "o";
                            break;
                    }
                }

                return customFormat;
            }

            // Option 0 uses the culture's short date and option 1 its long date; any other option
            // uses the fixed presets.
            if (isOutputDate)
            {
                if (outputDateOption == 0)
                {
                    customFormat = culture.DateTimeFormat.ShortDatePattern;
                }
                else if (outputDateOption == 1)
                {
                    customFormat = culture.DateTimeFormat.LongDatePattern;
                }
                else
                {
                    switch (outputDateFormatIndex)
                    {
                        case 1:
                            customFormat = "dddd, MMMM dd, yyyy";
                            break;
                        case 2:
                            customFormat = "M/yy";
                            break;
                        case 3:
                            customFormat = "d/M/y";
                            break;
                        case 4:
                            customFormat = "dd/MM/yy";
                            break;
                        case 5:
                            customFormat = "d-MMM";
                            break;
                        case 6:
                            customFormat = "dd-MMM-yy";
                            break;
                        default:
                            customFormat = culture.DateTimeFormat.ShortDatePattern;
                            break;
                    }
                }
            }

            // The time part is appended after a space. If no date was chosen, the result starts
            // with a space, for example " HH:mm".
            if (isOutputTime)
            {
                switch (outputTimeFormatIndex)
                {
                    case 1:
                        customFormat = customFormat + " " + "HH:mm";
                        break;
                    case 2:
                        customFormat = customFormat + " " + "hh:mm tt";
                        break;
                    case 3:
                        customFormat = customFormat + " " + "HH:mm:ss";
                        break;
                    case 4:
                        customFormat = customFormat + " " + "hh:mm:ss tt";
                        break;
                    default:
                        customFormat = customFormat + " " + culture.DateTimeFormat.ShortTimePattern;
                        break;
                }
            }

            return customFormat;
        }
    }
}
