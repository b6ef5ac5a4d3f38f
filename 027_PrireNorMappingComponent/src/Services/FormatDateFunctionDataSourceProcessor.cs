/*
 * Turns a FormatDate function node into a date conversion expression. When the context's first
 * data source is a PrirenorModel it uses tostringdate or tostringdatewithjsonmvcformat; when it is
 * an ExternSystem it uses todate or todatewithjsonmvcformat. Process finds the node's parameter
 * element and renders the upstream element linked to it through the processor
 * DataSourceProcessorMapService selects. It then builds the expression from a pipe-separated
 * parameter string stored on that same element. The format pattern is either given explicitly,
 * taken from a standard .NET format letter, or assembled from pieces chosen against the culture
 * named by the GlobalCulture setting.
 */
using System;
using System.Globalization;
using System.Linq;
using PrireNor.MappingComponent.Model;
using Prirenor.Settings;

namespace PrireNor.MappingComponent.Services
{
    internal class FormatDateFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "FormatDate";
        private readonly IDataSourceProcessorFactory _sourceProcessorFactory;
        private ProcessorFactoryDataContext _context;
        /// <summary>
        /// Set from context.FirstDataSourceType at the start of each Process call, before the input
        /// is rendered, and then used to choose the direction of the conversion.
        /// </summary>
        private DataSourceTypes _firstDataSourceType;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatDateFunctionDataSourceProcessor"/> class.
        /// </summary>
        /// <param name="sourceProcessorFactory">The source processor factory.</param>
        public FormatDateFunctionDataSourceProcessor(IDataSourceProcessorFactory sourceProcessorFactory)
        {
            _sourceProcessorFactory = sourceProcessorFactory;
        }

        /// <summary>
        /// Processes the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">element</exception>
        /// <exception cref="System.InvalidOperationException"> Data source must be a Function type or Data source must be a FormatDate Function</exception>
        public string Process(DataSourceElement element, ProcessorFactoryDataContext context)
        {
            _firstDataSourceType = context.FirstDataSourceType;
            string dsProccesResult = null;

            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (!element.Parent.Type.Equals(DataSourceTypes.Function))
            {
                throw new InvalidOperationException("Data source must be a Function type");
            }

            if (!element.Parent.Name.StartsWith(FUNCTION_NAME))
            {
                throw new InvalidOperationException("Data source must be a FormatDate Function");
            }

            // The parameter element is the first element of the node whose literal value contains
            // a pipe. It also serves as the date input, because its link supplies the value.
            DataSourceElement firstChildElement = GetDataSourceElement(element.Parent);

            if (firstChildElement != null)
            {
                DataSourceElement child1Element = firstChildElement.PortFromElement;

                string firstChildProccesResult = child1Element == null
                                                     ? null
                                                     : _sourceProcessorFactory.GetInstance(
                                                         DataSourceProcessorMapService.GetProcessor(
                                                             child1Element.Parent)).Process(child1Element, context);

                // The same element's literal holds the pipe-separated parameters that
                // GenerateToStringDateFunctionString decodes.
                var functionsParamsElement = firstChildElement.Field as DataSourceElementFieldLiteralXpath;

                // Only PrirenorModel and ExternSystem first sources produce an expression; any
                // other first source type, or an input that is unlinked or renders to null, leaves
                // the result null.
                if (firstChildProccesResult != null && _firstDataSourceType == DataSourceTypes.PrirenorModel)
                {
                    dsProccesResult = GenerateToStringDateFunctionString(firstChildProccesResult,
                                                                         functionsParamsElement.Value);

                }
                else if (firstChildProccesResult != null && _firstDataSourceType == DataSourceTypes.ExternSystem)
                {
                    // Passing true selects the todate forms instead of tostringdate.
                    dsProccesResult = GenerateToStringDateFunctionString(firstChildProccesResult,
                                                                         functionsParamsElement.Value, true);
                }
            }

            // Cleared because a nested input may have set it, and a date expression is not a
            // number.
            context.IsNumberNegative = false;
            return dsProccesResult;
        }

        /// <summary>
        /// Gets the data source element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private DataSourceElement GetDataSourceElement(DataSource element)
        {
            // Every element's field is read as a literal xpath here, and the pipe in the value is
            // what marks the parameter element; null comes back when no element's value contains
            // one.
            return element.Elements.FirstOrDefault(x => ((DataSourceElementFieldLiteralXpath)x.Field).Value.Contains("|"));
        }

        /// <summary>
        /// Generates to dateString date function.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="functionsParams">The function parameters.</param>
        /// <returns></returns>
        private string GenerateToStringDateFunctionString(string value, string functionsParams, bool isToPrirenor = false)
        {
            // The culture is loaded on every call, although only the calendar -1 branch reads it,
            // for the short date, long date and short time patterns.
            CultureInfo culture = LoadCulture();
            string format = string.Empty;

            // Get function params
            string[] parameters = functionsParams.Split('|');

            // The parameter string needs at least seven pipe-separated fields: 0 calendar code, 1
            // explicit pattern, 2 show-date flag, 3 date formatter kind, 4 date format code, 5
            // show-time flag, 6 time format code. Fields 0, 3, 4 and 6 go through Convert.ToInt32
            // before any branching, so they must be integers even when unused; a flag is on only
            // when it equals "1".
            var calendar = Convert.ToInt32(parameters[0]);

            // Date
            bool showDate = parameters[2].Equals("1");
            var dateFormatters = Convert.ToInt32(parameters[3]);
            var dateFormat = Convert.ToInt32(parameters[4]);

            // Time
            bool showTime = parameters[5].Equals("1");
            var timeFormat = Convert.ToInt32(parameters[6]);
            
            // A non-empty explicit pattern wins and skips every code below; it is only trimmed and
            // quote-encoded.
            string pattern = parameters[1];

            if (string.IsNullOrEmpty(pattern))
            {
                // Calendar 8 produces a one-argument function with no pattern, so format is set
                // here and the final string.Format is skipped.
                if (calendar == 8)
                {
                    format = string.Format("{0}({1})", isToPrirenor ? "todatewithjsonmvcformat" : "tostringdatewithjsonmvcformat", value);
                }
                else
                {
                    // Codes 0 to 7 map to fixed format strings. Any other code except -1 leaves
                    // the pattern empty, which puts an empty quoted pattern in the result.
                    if (calendar != -1)
                    {
                    // Resolve input pattern
                    switch (calendar)
                    {
                        case 0:
                            pattern = "d"; //short date pattern
                            break;
                        case 1:
                            pattern = "D"; // long date pattern
                            break;
                        case 2:
                            pattern = "f"; // full date time pattern (short time)
                            break;
                        case 3:
                            pattern = "F"; // full date time pattern (long time)
                            break;
                        case 4:
                            pattern = "M d"; // MonthDay pattern
                            break;
                        case 5:
                            pattern = "M y"; // year month date time pattern
                            break;
                        case 6:
                            pattern = "r"; // rfc 1123 pattern
                            break;
                        case 7:
                            pattern = "o"; // round trip round trip date/time pattern
                            break;
                    }
                }
                    else
                    {
                    //Dates
                    if (showDate)
                    {
                        // Formatter 0 takes the culture's short date pattern and 1 its long one.
                        // Any other value uses the fixed dateFormat table, where unknown codes
                        // also fall back to the short date pattern.
                        if (dateFormatters == 0)
                        {
                            pattern = culture.DateTimeFormat.ShortDatePattern;
                        }
                        else if (dateFormatters == 1)
                        {
                            pattern = culture.DateTimeFormat.LongDatePattern;
                        }
                        else
                        {
                            switch (dateFormat)
                            {
                                case 1:
                                    pattern = "dddd, MMMM dd, yyyy";
                                    break;
                                case 2:
                                    pattern = "M/yy";
                                    break;
                                case 3:
                                    pattern = "d/M/y";
                                    break;
                                case 4:
                                    pattern = "dd/MM/yy";
                                    break;
                                case 5:
                                    pattern = "d-MMM";
                                    break;
                                case 6:
                                    pattern = "dd-MMM-yy";
                                    break;
                                default:
                                    pattern = culture.DateTimeFormat.ShortDatePattern;
                                    break;
                            }
                        }
                    }

                    // Time
                    if (showTime)
                    {
                        // Each time choice is appended after a space. When the date part is off,
                        // the pattern starts with that space, which the Trim below removes.
                        // Example: show-time on with code 3 and show-date off gives " HH:mm:ss",
                        // then HH:mm:ss.
                        switch (timeFormat)
                        {
                            case 1:
                                pattern += " HH:mm";
                                break;
                            case 2:
                                pattern += " hh:mm tt";
                                break;
                            case 3:
                                pattern += " HH:mm:ss";
                                break;
                            case 4:
                                pattern += " hh:mm:ss tt";
                                break;
                            default:
                                pattern = pattern + " " + culture.DateTimeFormat.ShortTimePattern;
                                break;
                        }
                    }
                    }
                }
            }

            // Apostrophes in the pattern, such as quoted literal text, become the [{quote}] token,
            // the same token the constant-number processor decodes back to an apostrophe.
            string stringFormat = pattern.Trim().Replace("'", "[{quote}]");

            // Worked example: parameters -1||1|2|4|1|1 give calendar -1 with no explicit pattern,
            // date formatter 2 with code 4 for dd/MM/yy, and time code 1 adding HH:mm. For a
            // PrirenorModel first source and input 'Birth', the result is tostringdate('Birth',
            // "dd/MM/yy HH:mm").
            if (string.IsNullOrEmpty(format))
                format = string.Format("{0}({1}, \"{2}\")", isToPrirenor ? "todate" : "tostringdate", value, stringFormat);

            return format;
        }

        /// <summary>
        /// Loads the culture.
        /// </summary>
        /// <returns></returns>
        private static CultureInfo LoadCulture()
        {
            CultureInfo culture;
            // An empty or null GlobalCulture value means en, which CreateSpecificCulture turns
            // into the en-US specific culture.
            string settingsCulture = CSettingsFactory.Settings["GlobalCulture"];

            if (string.IsNullOrEmpty(settingsCulture))
            {
                settingsCulture = "en";
            }

            try
            {
                // CreateSpecificCulture throws for names it does not know, and the catch then
                // falls back to the neutral en culture.
                culture = CultureInfo.CreateSpecificCulture(settingsCulture);
            }
            catch
            {
                culture = new CultureInfo("en");
            }

            return culture;
        }
    }
}
