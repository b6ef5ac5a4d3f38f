/*
 * Turns a message template into finished text and sends it as mail. ResolveXPathRTF first expands
 * format-date function calls. It then scans the text for angle-bracket tags and replaces each with
 * one of three things: a value read from the workitem by path, a grid from DynamicGridResolver, or
 * the result of a named rule. File values are collected as mail attachments. Replaced values get
 * RTF escaping, because the text is RTF. SendMailTool takes the resolved body and subject, turns
 * an RTF body into HTML with inline images, builds recipients from the arguments and settings, and
 * sends through an SMTP client chosen by settings. The only instance state is the culture stored
 * by ResolveXPathRTF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using PrireNor.Authentication.Service;
using PrireNor.Commons.Clients.SMTP;
using PrireNor.Commons.Culture;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.Globalization.TimeZone;
using PrireNor.PAL.Util;
using PrireNor.UI.Util;
using System.Net.Mime;
using PrireNor.Web.Interfaces.BL;
using PrireNor.Web.Interfaces.MessageTemplate;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Web.Interfaces.Integration.Messaging;


using PrireNor.PAL;
using Prirenor.Metadata.MessageTemplate;
using Prirenor.Settings;

namespace PrireNor.Rules.Templates.Utils
{
    internal class MessageTemplateUtils
    {
        #region Properties

        /// <summary>
        /// Matches one tag in angle brackets. The tag may hold a dotted path whose segments can
        /// carry a bracketed part, such as &lt;Fact.Attr&gt; or &lt;Fact[x].Attr&gt;. It may also
        /// hold an optional word:digits prefix and name="..." attribute pairs.
        /// </summary>
        private const string BASIC_PATTERN = "<(\\w+((\\[.+\\])?\\.\\w+)*)?(\\w+\\:\\d*\\s*|\\n)?(\\w)*(\\w+=\\\"(\\w|:|;|\\s|,|<|>|.)*?\\\"\\s*)*>";
        /// <summary>
        /// Tags starting with this prefix are routed to grid rendering instead of a path lookup.
        /// </summary>
        private const string GRID_PATTERN = "<Grid";
        /// <summary>
        /// Tags starting with this prefix are routed to rule evaluation; the rest of the tag, up to
        /// '&gt;', is the rule name.
        /// </summary>
        private const string RULE_PATTERN = "<Rule:";
        private const string UNICODE_PATTERN = @"\\\\u+[\d\w]{4}";
        /// <summary>
        /// Matches a function call written as a tag, such as
        /// &lt;format-date(&lt;Fact.Date&gt;,"dd/MM/yyyy")&gt;. The lazy body runs to the first
        /// ")&gt;", so a tag nested in the arguments stays inside the match.
        /// </summary>
        private const string FUNCTION_PATTERN = "<([\\w-]+\\(.*?)\\)>";
        /// <summary>
        /// Captures from '&lt;' up to the first '(', which gives "&lt;format-date(" for the example
        /// above.
        /// </summary>
        private const string FUNCTION_NAME_PATTERN = "<(.+?)\\(";
        /// <summary>
        /// Group 1 is the first argument, up to a comma. Each later comma-separated item is either
        /// one character or a double-quoted string, and group 2 keeps the last item. For
        /// (&lt;Fact.Date&gt;,"dd/MM/yyyy") this gives &lt;Fact.Date&gt; and "dd/MM/yyyy".
        /// </summary>
        private const string FUNCTION_VARIABLES_PATTERN = @"\(([^,]+)(?:\s*,\s*((?:[^"",]|""[^""]*"")))+\)";
        /// <summary>
        /// Set only when ResolveXPathRTF gets a non-empty culture, so an empty culture keeps the
        /// value from an earlier call on the same instance, or null. A null culture makes date
        /// formatting fall back to CCulture.CurrencyCulture.
        /// </summary>
        private CultureInfo cultureSpecific;
        #endregion

        #region Public Methods

        ///<summary>
        /// Resolves the expressions, functions, grids and rules of a template text
        /// 
        /// <param name="text">the original text</param>
        /// <param name="gridsData"></param>
        /// <param name="messageTemplateGuid"></param>
        /// <param name="apiWorkitem"></param>
        /// <param name="xPathRootFactMode"></param>
        /// <param name="culture"></param>
        /// <param name="isHtml"></param>
        /// <returns>the resolved text</returns> 
        /// </summary>
        public MessageFieldResult ResolveXPathRTF(string text, List<Prirenor.Metadata.MessageTemplate.GridMessageTemplate> gridsData, Guid messageTemplateGuid, IXPathable apiWorkitem, string xPathRootFactMode, string culture, bool isHtml = true, bool isSubject = true)
        {
            // Carries both the resolved text and any attachments gathered from file-valued tags.
            var messageField = new MessageFieldResult();
            if (!string.IsNullOrEmpty(culture))
             {
                // GetCultureInfo throws CultureNotFoundException for an unknown name. The culture
                // is set before the empty-text check, so it is stored even when the text is empty.
                cultureSpecific = CultureInfo.GetCultureInfo(culture);
             }

            // Empty or null text returns an empty result with no attachments.
            if (string.IsNullOrEmpty(text))
            {
                messageField.TextResult = string.Empty;
                return messageField;
            }

            // An empty time zone means no HTTP context or no credential, and date values are then
            // not localized.
            string userTimeZone = GetTimeZone();
            // Entity-encoded markup such as &lt;Fact.Attr&gt; must be decoded before the patterns
            // can match.
            text = HttpUtility.HtmlDecode(text);

            //Replace functions
            text = ProcessFunctions(text, apiWorkitem, userTimeZone, cultureSpecific);

            // Matches are taken once, from the function-expanded text, while replacements go into
            // returnStr. A replacement value that itself looks like a tag is therefore never
            // resolved.
            var sbmatches = Regex.Matches(text, BASIC_PATTERN);
            //Left section is the removed with tags
            //Right is the clean replace
            string returnStr = text;
            foreach (Match item in sbmatches)
            {
                string currentPattern = item.ToString();
                // A tag is decoded again here, so the string used for replacement is the same text
                // the checks below test.
                currentPattern = WebUtility.HtmlDecode(currentPattern);

                //Get only the matching patterns
                if (RegExpressions.match(currentPattern, BASIC_PATTERN, true) && !RegExpressions.match(currentPattern, RULE_PATTERN, true) && !RegExpressions.match(currentPattern, GRID_PATTERN, true))
                {
                    // Angle brackets are stripped to leave the path, for example <Fact.Amount>
                    // becomes Fact.Amount.
                    string currentXpath = currentPattern;
                    currentXpath = currentXpath.Replace("<", "").Replace(">", "");

                    // Keeps the path without the root prefix. The fallback lookup and the fallback
                    // rendering below use it.
                    string logXpath = currentXpath;

                    object valueReplace = null;
                    Exception xpathException = null;
                    try
                    {
                        // These four built-in tags are not workitem paths and are rendered
                        // directly by the expression resolver.
                        if (!string.IsNullOrEmpty(currentXpath) && (currentXpath == "TodayDate" || currentXpath == "CaseLink" || currentXpath == "CaseNumber" || currentXpath == "TaskName"))
                        {
                            valueReplace = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IExpressionResolver>.Service.RenderTag(apiWorkitem, currentXpath, userTimeZone);
                            // For plain output, a rendered anchor is cut down to its target. For
                            // example, <a href="target">Case</a> skips "href=" (five characters),
                            // stops at the first '>' to give "target" with its quotes, and then
                            // loses the quotes.
                            if (!isHtml && valueReplace.ToString().Contains("href"))
                            {
                                valueReplace = valueReplace.ToString().Substring(valueReplace.ToString().IndexOf("href") + 5);
                                valueReplace = valueReplace.ToString().Substring(0, valueReplace.ToString().IndexOf(">"));
                                valueReplace = valueReplace.ToString().Contains("\"") ? valueReplace.ToString().Replace("\"", string.Empty) : valueReplace;
                            }
                        }
                        else
                        {
                            //if the value comes without the root fact it will be added like in the render page. 
                            if (!string.IsNullOrEmpty(xPathRootFactMode))
                            {
                                // Prefixes the root fact, as the render page does. For example,
                                // root Case and path Amount become Case.Amount.
                                currentXpath = string.IsNullOrEmpty(xPathRootFactMode) ? currentXpath : xPathRootFactMode + "." + currentXpath; 
                            }

                            //Search according to the Xpath
                            try
                            {
                                // getXPath can throw for an unknown path. The exception is kept so
                                // that later steps can tell a failed lookup from a null value.
                                valueReplace = apiWorkitem.getXPath(currentXpath);
                            }
                            catch (Exception e)
                            {
                                // Falls back to the unprefixed path. A failure of this second
                                // lookup is ignored, and the first exception still decides the
                                // outcome.
                                xpathException = e;
                                try
                                {
                                    //If it not found searchs only according to the attribute
                                    valueReplace = apiWorkitem.getXPath(logXpath) ?? valueReplace;
                                }
                                catch
                                {
                                }
                            }
                            // The tag is abandoned only if both lookups failed. The outer catch
                            // logs this and leaves the tag unchanged in the text. A lookup that
                            // simply returns null instead removes the tag.
                            if (valueReplace == null && xpathException != null)
                            {
                                throw new Exception(string.Empty, xpathException);
                            }
                        }

                        // A single file is wrapped in a list, so one branch handles both single
                        // and multiple files.
                        if (valueReplace is FileUploadRecord)
                        {
                            valueReplace = new ArrayList { valueReplace };
                        }

                        //if the response is ArrayList, is an attachment
                        if (valueReplace is ArrayList)
                        {
                            // For list values the tag text is never replaced, so it stays in the
                            // output. Each file element becomes an attachment, and other elements
                            // are skipped.
                            var values = (ArrayList)valueReplace;
                            for (int i = 0; i < values.Count; i++)
                            {
                                if (!(values[i] is FileUploadRecord))
                                {
                                    continue;
                                }

                                var record = values[i] as FileUploadRecord;

                                // The bytes are copied into a new stream. The Attachment built on
                                // it is disposed by the finally block of SendMailTool once the
                                // mail is handled.
                                var stream = new MemoryStream(record.getData().Cast<byte>().ToArray());
                                var fileName = record.fileName;

                                var fileAttachment = new Attachment(stream, fileName);
                                messageField.Attachments.Add(fileAttachment);
                            }
                        }
                        else
                        {
                            //Evaluate format 
                            if (valueReplace != null)
                            {
                                // Only a path whose first lookup succeeded is rendered again with
                                // its display format, using the prefixed path.
                                if (xpathException == null)
                                {
                                    // If the xpath was found then renders it with its format
                                    valueReplace = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IExpressionResolver>.Service.RenderTag(apiWorkitem, currentXpath, userTimeZone);
                                }

                                // If the formatted rendering is empty, the tag is rendered again
                                // with the unprefixed path.
                                valueReplace = valueReplace != null && string.IsNullOrEmpty(valueReplace.ToString()) ?
                                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IExpressionResolver>.Service.RenderTag(apiWorkitem, logXpath, userTimeZone) : valueReplace;

                                string cleanTextValue = valueReplace.ToString();

                                // In bodies, braces become **[ and **], because raw braces would
                                // open or close RTF groups. Subjects keep their braces.
                                if (!isSubject)
                                {
                                    cleanTextValue = cleanTextValue.Replace("{", "**[").Replace("}", "**]");
                                }
                                // Backslashes are doubled for RTF, and newlines become \par
                                // paragraph breaks. The next step then turns any resulting \\'
                                // back into \', so that a hex escape such as \'e9 survives the
                                // doubling.
                                cleanTextValue = cleanTextValue.Replace("\\", @"\\");
                                cleanTextValue = cleanTextValue.Replace("\n", @"\par ");
                                cleanTextValue = cleanTextValue.Replace("\\\\'", @"\'");

                                // The text is left as is when the value equals the tag's inner
                                // text. For example, a value "Fact.Attr" for <Fact.Attr> keeps the
                                // tag.
                                if (cleanTextValue != currentPattern.Substring(1, currentPattern.Length - 2))
                                {
                                    returnStr = CommonUtil.replaceAll(returnStr, currentPattern, cleanTextValue);
                                }
                            }
                            else
                            {
                                //Remove the value
                                returnStr = CommonUtil.replaceAll(returnStr, currentPattern, string.Empty);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors for one tag are logged and do not stop the loop. That tag keeps
                        // its original text.
                        var ExceptionInnerMessage = ex.InnerException == null ? string.Empty : ex.InnerException.Message;
                        Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("PrireNor",
                            "Error in template replace expressions: " + ex.Message + ". " + ExceptionInnerMessage + ". StackTrace: " + ex.StackTrace);
                    }
                }

                //Grids Replace
                if (RegExpressions.match(currentPattern, GRID_PATTERN, true))
                {
                    // The grid resolver gets the template's grid data, its GUID, the time zone and
                    // the culture. It returns the text that replaces the whole grid tag.
                    DynamicGridResolver grid = new DynamicGridResolver();
                    String gridres = grid.GetGridFormat(currentPattern, apiWorkitem, xPathRootFactMode, gridsData, messageTemplateGuid, userTimeZone, cultureSpecific);
                    returnStr = CommonUtil.replaceAll(returnStr, currentPattern, gridres);
                }

                //Rules Replace
                if (RegExpressions.match(currentPattern, RULE_PATTERN, true))
                {
                    // The rule name is the tag minus its prefix and '>', so <Rule:Discount> gives
                    // Discount. The workflow id comes from reflection and is null when it cannot
                    // be read.
                    IRule rule = CRuleManager.getRule(currentPattern.Replace(RULE_PATTERN, "").Replace(">", ""), getIdWorkFlowByReflection(apiWorkitem));
                    // A null root mode is passed to the rule engine as an empty string.
                    string ruleCondition = string.IsNullOrEmpty(xPathRootFactMode) ? "" : xPathRootFactMode;
                    string ruleResult = CRuleEngine.processRule(rule.RuleContent, ruleCondition, null, false, apiWorkitem).ToString();
                    // Rule output only has its newlines turned into \par. Unlike path values, it
                    // gets no escaping of backslashes or braces.
                    returnStr = CommonUtil.replaceAll(returnStr, currentPattern, EscapeNewLine(ruleResult));
                }
            }
            // Runs once, after all replacements, so doubled unicode escapes from inserted values
            // are also fixed.
            returnStr = ReplaceUnicodeCharacters(returnStr);
            messageField.TextResult = returnStr;
            return messageField;
        }

        /// <summary>
        /// Each newline becomes an RTF paragraph break, "\par " with a trailing space.
        /// </summary>
        private static string EscapeNewLine(string ruleResult)
        {
            return ruleResult.Replace("\n", "\\par ");
        }

        /// <summary>
        /// Returns the current user's time zone. It returns an empty string when there is no HTTP
        /// context or no credential is found.
        /// </summary>
        private static string GetTimeZone()
        {
            if (IsSchedulerExecution(HttpContext.Current))
            {
                return string.Empty;
            }

            var credential = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(HttpContext.Current);

            if (IsSOAExecution(credential))
            {
                return string.Empty;
            }

            return credential.TimeZone;
        }

        /// <summary>
        /// A missing credential counts as a service-call execution.
        /// </summary>
        private static bool IsSOAExecution(object credential)
        {
            return credential == null;
        }

        /// <summary>
        /// No HTTP context counts as a scheduler execution.
        /// </summary>
        private static bool IsSchedulerExecution(HttpContext current)
        {
            return current == null;
        }

        /// <summary>
        /// Expands function tags in place. Only format-date is recognized, and other function tags
        /// are left in the text unchanged. This runs before the tag scan, so a tag nested in a call
        /// is replaced together with the call and is not resolved by itself.
        /// </summary>
        private static string ProcessFunctions(string text, IXPathable apiWorkitem, string userTimeZone, CultureInfo cultureSpecific)
        {
            var matches = Regex.Matches(text, FUNCTION_PATTERN);

            foreach (Match match in matches)
            {
                var matchValue = match.Value;
                matchValue = WebUtility.HtmlDecode(matchValue);
                var funcionName = new Regex(FUNCTION_NAME_PATTERN, RegexOptions.IgnoreCase);
                // The name is the captured text without '<' and '(', for example format-date.
                var functionName = funcionName.Match(matchValue).Value.Replace("<", "").Replace("(", "");
                switch (functionName)
                {
                    case "format-date":
                        {
                            var parameterXpath = String.Empty;
                            var parameterFormat = String.Empty;

                            ExtractParameters(matchValue, ref parameterXpath, ref parameterFormat);

                            DateTime date;
                            bool success;

                            ProcessFunctionFormatDate(apiWorkitem, parameterXpath, out date, out success, userTimeZone);

                            // A failed date gives an empty string, so the whole call disappears
                            // from the text. The culture falls back to CCulture.CurrencyCulture
                            // when none was set.
                            var value = (success ? date.ToString(parameterFormat, cultureSpecific ?? CCulture.CurrencyCulture) : string.Empty);

                            // Replaces every occurrence of the decoded call text. The input text
                            // was already decoded, so identical calls are all replaced in one
                            // pass.
                            text = CommonUtil.replaceAll(text, matchValue, value);
                            break;
                        }
                }
            }
            return text;
        }

        /// <summary>
        /// success starts as true and becomes false only in the catch block. Every failure,
        /// including a thrown exception from getXPath, is logged and reported through success
        /// rather than thrown.
        /// </summary>
        private static void ProcessFunctionFormatDate(IXPathable apiWorkitem, string parameterXpath, out DateTime date, out bool success, string userTimeZone)
        {
            date = default(DateTime);
            success = true;
            try
            {
                // A tag argument is resolved from the workitem. Anything else is read as a literal
                // date by DateTime.Parse, using the current thread culture. An empty argument is
                // not a tag, fails to parse, and so yields an empty result.
                if (RegExpressions.match(parameterXpath, BASIC_PATTERN, true))
                {
                    parameterXpath = parameterXpath.Replace("<", "").Replace(">", "");
                    object valueReplace = null;

                    switch (parameterXpath)
                    {
                        case "TodayDate":
                            {
                                // Today's date is the server time converted to the user's zone
                                // through CTimeZoneManager, not through LocalizeDate.
                                var clientDateUser = new CTimeZoneManager(userTimeZone, string.Empty);
                                date = clientDateUser.ServerDateToClientDate(DateTime.Now);
                                break;
                            }
                        // These tags are not dates and always fail. TaskName is not listed, so it
                        // falls to the path lookup below.
                        case "CaseLink":
                        case "CaseNumber":
                            {
                                throw new Exception("Cannot convert the date");
                            }
                        default:
                            {
                                //Search according to the Xpath
                                valueReplace = apiWorkitem.getXPath(parameterXpath);
                                //If found, converts the date
                                if (valueReplace is DateTime)
                                {
                                    // A DateTime value is used directly and a string must parse.
                                    // Any other type, including null, fails.
                                    date = (DateTime)valueReplace;
                                }
                                else if (valueReplace is String)
                                {
                                    if (!DateTime.TryParse((String)valueReplace, out date))
                                    {
                                        throw new Exception("Cannot convert the date");
                                    }
                                }
                                else
                                {
                                    throw new Exception("The attribute is not a Date Time or String ");
                                }
                                //Client date
                                if (!string.IsNullOrEmpty(userTimeZone))
                                {
                                    // Only values read from the workitem are localized, and only
                                    // when a time zone is known. Literal dates keep their parsed
                                    // value.
                                    date = LocalizeDate(date, userTimeZone); ;
                                }
                                break;
                            }
                    }
                   
                }
                else
                {
                    date = DateTime.Parse(parameterXpath);
                }

                
            }
            catch (Exception ex)
            {
                var exceptionInnerMessage = ex.InnerException == null ? string.Empty : ex.InnerException.Message;
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("PrireNor",
                    "Error in template replace expressions: " + ex.Message + ". " + exceptionInnerMessage + ". StackTrace: " + ex.StackTrace);

                success = false;
            }
        }

        /// <summary>
        /// Converts a server time to the user's time zone through the globalization service.
        /// </summary>
        private static DateTime LocalizeDate(DateTime date, string userTimeZone)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IGlobalization>.Service.ServerDateToClientDateWithCulture(date, userTimeZone);
        }

        /// <summary>
        /// When the pattern matches more than once, the last match wins. With no match both
        /// parameters stay empty, the xpath then fails to parse, and the call renders as an empty
        /// string.
        /// </summary>
        private static void ExtractParameters(string xpath, ref string parameterXpath, ref string parameterFormat)
        {
            //match more of one match
            var matches = Regex.Matches(xpath, FUNCTION_VARIABLES_PATTERN, RegexOptions.IgnoreCase);

            foreach (Match match in matches)
            {
                parameterXpath = match.Groups[1].Value;
                parameterFormat = match.Groups[2].Value;
                parameterXpath = CleanParameter(parameterXpath);
                parameterFormat = CleanParameter(parameterFormat);
            }
        }

        /// <summary>
        /// Removes every parenthesis and every single or double quote anywhere in the value,
        /// including quotes inside a format string.
        /// </summary>
        private static string CleanParameter(string parameter)
        {
            parameter = parameter.Replace("(", "").Replace(")", "").Replace("'", "").Replace("\"", "");
            return parameter;
        }

        /// <summary>
        /// Builds a URL only when there are exactly four parts. It drops the first seven characters
        /// of the third part and appends the user name and domain of the loaded credential. In
        /// every other case it returns an empty string.
        /// </summary>
        private static string GetMobileUrl(string[] splittedUrl)
        {
            string userMobileUrl = string.Empty;
            if (splittedUrl.Count() == 4)
            {
                userMobileUrl = splittedUrl[2];
                userMobileUrl = "prirenor://?serverUrl=" + userMobileUrl.Substring(7);
            }

            if (userMobileUrl != string.Empty)
            {
                var userCredential = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential();
                userMobileUrl = userMobileUrl + "&userName=" + userCredential.UserName + "&domain=" + userCredential.Domain;
            }

            return userMobileUrl;
        }

        /// <summary>
        /// Builds and sends one message. Settings decide the fallback sender, the extra CC and BCC
        /// lists, the client type, the server and whether sending happens at all. Send failures are
        /// rethrown as MailerException.
        /// </summary>
        public void SendMailTool(string sRecipients, string sCC, string sBCC, string from, MessageFieldResult body, MessageFieldResult subject, List<IBodyFormater> bodyFormaters)
        {
            MailMessage mailObj = new MailMessage();
            // The subject is resolved RTF, converted here to plain HTML code.
            mailObj.Subject = new RTFTanslator("").HTMLCode(subject.TextResult);

            if (!string.IsNullOrEmpty(from) && from.Trim() != string.Empty)
            {
                // An invalid from address throws FormatException here, before the try block, so it
                // is not wrapped in MailerException.
                mailObj.From = new MailAddress(from);
            }
            else
            {
                //Anonimous SMTP client support
                string sender = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailer.example";
                mailObj.From = new MailAddress(sender);
            }

            if (!string.IsNullOrEmpty(sCC) && sCC.Trim() != string.Empty)
            {
                // MailAddressCollection.Add accepts a comma-separated list, so several CC
                // addresses can be passed in one string.
                mailObj.CC.Add(sCC);
            }

            //Add BCC support
            if (!string.IsNullOrEmpty(sBCC) && sBCC.Trim() != string.Empty)
            {
                mailObj.Bcc.Add(sBCC);
            }

            mailObj.Body = body.TextResult;
            // A body counts as RTF only when "rtf1" appears at index 1 or later. For example, a
            // body starting with {\rtf1 has it at index 2.
            if (mailObj.Body.IndexOf(@"rtf1", StringComparison.Ordinal) >= 1)
            {
                //Set mark as rtf format
                RTFTanslator rtfTranslator = new RTFTanslator(mailObj.Body);
                mailObj.Body = rtfTranslator.GetHTML();

                if (bodyFormaters != null)
                {
                    foreach (var bodyFormater in bodyFormaters)
                    {
                        // Formatters run in list order, and each one gets the previous output. The
                        // subject passed to them has apostrophes encoded as &#39;.
                        mailObj.Body = bodyFormater.Format(mailObj.Subject.Replace("'", "&#39;"), mailObj.Body);
                    }
                }

                // The view copies the body string now, so the <br> and euro replacements below
                // change only Body and not this view. The images are linked with IDs counted from
                // 1 and zero-padded to seven digits, so the third image gets 0000003.
                var plainView = AlternateView.CreateAlternateViewFromString(mailObj.Body, null, "text/html");
                for (int i = 0; i < rtfTranslator.ImageStreams.Count; i++)
                {
                    var linkedResource = new LinkedResource(rtfTranslator.ImageStreams[i], translateImageExtesionToContentType(rtfTranslator.ImageFileExtesion[i]))
                                             {
                                                 TransferEncoding = TransferEncoding.Base64,
                                                 ContentId = (i + 1).ToString().PadLeft(7, '0')
                                             };

                    plainView.LinkedResources.Add(linkedResource);
                }

                mailObj.AlternateViews.Add(plainView);
            }

            mailObj.IsBodyHtml = true;
            // Both the literal two-character text \n and real newlines become <br>.
            mailObj.Body = mailObj.Body.Replace("\\n", "<br>");
            mailObj.Body = mailObj.Body.Replace("\n", "<br>");
            mailObj.Body = mailObj.Body.Replace("€", "&euro;");

            //Add attachs
            foreach (var attachment in body.Attachments)
            {
                // Only the body's attachments are sent. The same Attachment objects are disposed
                // in the finally block, so they cannot be sent again.
                mailObj.Attachments.Add(attachment);
            }

            StringBuilder destEmail = new StringBuilder();
            string wrgDestEmail = String.Empty;
            try
            {
                // Semicolons and commas both separate recipients. For example, "a@x;b@y" is
                // rejoined as "a@x,b@y".
                foreach (string email in new List<string>(sRecipients.Replace(';', ',').Split(',')))
                {
                    destEmail.AppendFormat("{0},", email);
                }

                if (destEmail.Length > 0)
                {
                    destEmail.Remove(destEmail.Length - 1, 1);
                }

                if (destEmail.ToString() != string.Empty)
                {
                    // Invalid addresses are only collected here. They are added to the error
                    // message if the send later fails.
                    foreach (var email in destEmail.ToString().Split(','))
                    {
                        if (!validateEmail(email))
                        {
                            wrgDestEmail = (wrgDestEmail == string.Empty) ? email : string.Format("{0},{1}", wrgDestEmail, email);
                        }
                    }
                }

                // The whole joined list is added in one call. An address that fails to parse
                // throws and goes to the catch block.
                mailObj.To.Add(destEmail.ToString());

                //Add aditional mails
                if (!string.IsNullOrEmpty(CSettingsFactory.Settings["SendEmailCopyTo"]))
                {
                    // The extra copy lists from settings are separated by semicolons, and empty
                    // entries are skipped.
                    foreach (var email in CSettingsFactory.Settings["SendEmailCopyTo"].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        mailObj.CC.Add(email);
                    }
                }

                //Add email bcc
                if (!string.IsNullOrEmpty(CSettingsFactory.Settings["SendEmailBCCTo"]))
                {
                    foreach (var email in CSettingsFactory.Settings["SendEmailBCCTo"].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        mailObj.Bcc.Add(email);
                    }
                }

                //Support to skip recipient
                CMessageExtension.SkipRecipients(mailObj);

                //Usar encoding UTF8 para los caracteres especiales (Ej. á,é,í,ó,ú, ñ)
                mailObj.BodyEncoding = Encoding.UTF8;
                mailObj.SubjectEncoding = System.Text.Encoding.UTF8;

                // The type defaults to SMTPRelay. Only the exact value SMTPAuth selects the
                // authenticating client.
                var sSend = CSettingsFactory.GetValue<string>("smtpType", "SMTPRelay");              

                const string defaultSMTPServer = "LOCALHOST";
                var smtpServer = CSettingsFactory.Settings["SMTPServer"] ?? defaultSMTPServer;
                var smtpPassword = CSettingsFactory.Settings["smtpPassword"];
                var smtpAccount = CSettingsFactory.Settings["smtpAccount"];
                // This sender setting is read separately from the fallback sender used above. It
                // is applied only by the SMTPAuth branch below.
                var smtpSenderAcc = CSettingsFactory.Settings["smtpSenderAcc"];
                var smtpEnableSsl = CSettingsFactory.GetBoolean("smtpEnableSsl", false);

                IMailClient mailClient;
                if (sSend.Equals("SMTPAuth"))
                {
                    mailClient = new SMTPClientAuth();
                    if (!smtpServer.Contains("smtp.sendgrid.net"))
                    {
                        // Under authenticated SMTP the From address is replaced by the configured
                        // sender, unless the server name contains the one host this check
                        // excludes.
                        mailObj.From = new MailAddress(smtpSenderAcc);
                    }
                }
                else
                {
                    mailClient = new SMTPClient();
                }

                // When EnableEmail is false or missing, nothing is sent and no error is raised,
                // but the finally block still disposes the attachments.
                if (CSettingsFactory.GetBoolean("EnableEmail", false))
                {
                    var smtpClient = mailClient.getClientSMTP(smtpServer, smtpAccount, smtpPassword, smtpEnableSsl);
                    smtpClient.Send(mailObj);
                    smtpClient.Dispose();
                }

            }
            catch (Exception ex)
            {
                // Collects the messages of the whole inner-exception chain into one text.
                StringBuilder errMessage = new StringBuilder();

                Exception currentException = ex;
                while (currentException != null)
                {
                    errMessage.Append(currentException.Message);
                    currentException = currentException.InnerException;
                }

                Exception exThrown = ex;

                if (wrgDestEmail != String.Empty)
                {
                    // When invalid addresses were seen, the exception is rebuilt as the same type
                    // with those addresses appended to its message. The original exception is kept
                    // as its inner exception.
                    exThrown = (Exception)Activator.CreateInstance(ex.GetType(),
                        new object[] { ex.Message + " (" + wrgDestEmail + ")", ex });
                }

                // The resource text is formatted with the destination list and the collected
                // messages. The rebuilt or original exception is attached as the inner exception.
                throw new MailerException(BaseApplicationException.ENumberError.MAILER_UNKNOW_SEND,
                        string.Format(CResources.GetResourceString("CMessage_NotSend", "Could not send message to: {0} - Reason: {1}"), destEmail, errMessage), exThrown);
            }
            finally
            {
                // Dispose all the attached files
                foreach (Attachment attachment in mailObj.Attachments)
                {
                    // Runs whether sending succeeded, failed or was skipped, and closes the
                    // streams created for file attachments.
                    attachment.Dispose();
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// This method fix the replacement of some unicode characters in RTF code.
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        private string ReplaceUnicodeCharacters(string sText)
        {
            string replaceText = sText;
            var unicode = new Regex(UNICODE_PATTERN);    
            var unicodeMatches = unicode.Matches(sText);

            foreach (Match unicodeMatch in unicodeMatches)
            {
                //modifying the unicode characters enconding to the format of RTF shown in the PrireNor form Designer. Ex: Replacing \\u to \u
                replaceText = replaceText.Replace(unicodeMatch.Value, unicodeMatch.Value.Replace(@"\\u", @"\u"));
            }

            return replaceText;
        }

        /// <summary>
        /// translates image extesion to content type header
        /// </summary>
        /// <param name="partialExtension">image extension</param>
        /// <returns>content type header string</returns>
        private string translateImageExtesionToContentType(string partialExtension)
        {
            // An empty extension or "jpeg" maps to image/jpeg. An extension starting with "j" gets
            // a "g" appended, so "jp" gives image/jpg. One starting with \p loses the backslash
            // and gains a "g", so "\pn" gives image/png. Anything else gives an empty string.
            string result = string.Empty;
            if (partialExtension == string.Empty || partialExtension == "jpeg") { result = "image/jpeg"; }
            else if (partialExtension.StartsWith("j")) { result = "image/" + partialExtension + "g"; }
            else if (partialExtension.StartsWith(@"\p")) { result = "image/" + partialExtension.Substring(1) + "g"; }
            return result;
        }

        private bool validateEmail(string email)
        {
            try
            {
                // An address is valid if the MailAddress constructor accepts it. Any exception
                // counts as invalid.
                new MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method that system get id work by reflection for not ref prirenor sdk and not break dependencies in all projects
        /// </summary>
        /// <param name="apiWorkitem">Object Workitem</param>
        /// <returns>Id work</returns>
        private int? getIdWorkFlowByReflection(IXPathable apiWorkitem)
        {
            // Any failure along the chain, such as a missing property, assembly, type or method,
            // returns null instead of throwing.
            int? idWorkFlow = null;
            try
            {
                // Get id task of property "Task" (PrireNorWorkItem, required for this rule component)
                var taskWorkItem = apiWorkitem.GetType().GetProperty("Task").GetValue(apiWorkitem); // object with properties "ID", "Level", etc...
                // The task id is read through ToString and int.Parse, so any value whose text is
                // an integer is accepted.
                var idtaskInt = int.Parse(taskWorkItem.GetType().GetProperty("Id").GetValue(taskWorkItem).ToString());

                var assembly = Assembly.Load("PrireNor.WFES");
                var cProcessDefinitionManager = assembly.GetType("PrireNor.WFES.CProcessDefinitionManager");

                // Get process definition from task 
                var getprocessDefinition = cProcessDefinitionManager.GetMethod("getProcessDefinitionFromTask", BindingFlags.Public | BindingFlags.Static);
                
                object[] objectsRequerio = new object[] { idtaskInt }; // id task
                var processDefinition = getprocessDefinition.Invoke(null, objectsRequerio); // there is not a instance
                // The boxed Id of the process definition is unboxed into a nullable int.
                idWorkFlow = (int?)processDefinition.GetType().GetProperty("Id").GetValue(processDefinition, new object[] { });
                return idWorkFlow;
            }
            catch
            {
            }
            return idWorkFlow;
        }
        #endregion
    }
}
