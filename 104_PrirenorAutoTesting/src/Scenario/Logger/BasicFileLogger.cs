/*
 * Writes log entries as separator-joined text lines into per-log files through IFileWriter. Info,
 * Message and Error each return early when logging is disabled, read the
 * LoggeableBehaviorAttribute on the entry's type for a descriptor and a target, build one line and
 * hand it to Write. Write checks whether the file exists before writing. For a new file it adds a
 * header with environment details and a legend of the three log model types' properties. Entry
 * properties are written in SortProperties order; lists are expanded item by item and dictionaries
 * are written as key:value pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Prirenor.AutoTesting.Contracts.Logger;
using Prirenor.AutoTesting.Contracts.Model;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    internal class BasicFileLogger : LoggerBase, ILog
    {
        /// <summary>
        /// Closes both the header and the property legend.
        /// </summary>
        private const string Line = "-----------------------------------------------------------";

        /// <summary>
        /// Three spaces and a tab. It follows the leading level, the descriptor and every
        /// attributed field.
        /// </summary>
        private const string Separator = "   \t";

        private readonly IFileWriter _fileWriter;

        /// <summary>
        /// CreateHeader fills placeholders {0} to {10} in argument order. Once the entries are
        /// joined with new lines, the two empty entries end the {10} line and leave one blank line
        /// before the legend.
        /// </summary>
        private readonly string[] _header = new[]
        {
            "#Software: {0} {1}",
            "#Version: {2}",
            "#Platform: {3}",
            "#OSVersion: {4}",
            "#Machine: {5}",
            "#ProcessorCount: {6}",
            "#User Name: {7}",
            "#Domain: {8}",
            "#Date: {9:u}",
            "{10}",
            "",
            ""
        };

        public BasicFileLogger(IFileWriter fileWriter)
        {
            _fileWriter = fileWriter;
        }

        public void Info(string logName, LoggeableBase info)
        {
            if (!Enabled)
                return;
            var loggerAttribute = GetAttribute<LoggeableBehaviorAttribute>(info.GetType());
            var description = loggerAttribute != null ? loggerAttribute.Descriptor : string.Empty;
            var target = GetTargetString(loggerAttribute, info);
            var fileName = logName + FileExtension;
            var message = CreateMessage("INFO", description, info);
            Write(target, fileName, message);
        }

        public void Message(string logName, LoggeableBase info)
        {
            if (!Enabled)
                return;
            var loggerAttribute = GetAttribute<LoggeableBehaviorAttribute>(info.GetType());
            var description = loggerAttribute != null ? loggerAttribute.Descriptor : string.Empty;
            var target = GetTargetString(loggerAttribute, info);
            var fileName = logName + FileExtension;
            // Works like Info, except that the entry's Context, not "INFO", becomes the first
            // field.
            var message = CreateMessage(info.Context, description, info);
            Write(target, fileName, message);
        }

        public void Error(string logName, LoggeableBase info, Exception exception)
        {
            if (!Enabled)
                return;
            // info may be null; the description then stays "ERROR". An entry type without the
            // attribute gives an empty description. Only the exception text is logged, not the
            // entry's properties.
            var description = "ERROR";
            LoggeableBehaviorAttribute loggerAttribute = null;
            if (info != null)
            {
                loggerAttribute = GetAttribute<LoggeableBehaviorAttribute>(info.GetType());
                description = loggerAttribute != null ? loggerAttribute.Descriptor : string.Empty;
            }
            var target = GetTargetString(loggerAttribute, info);
            var fileName = logName + FileExtension;
            var message = CreateErrorMessage(description, exception);
            Write(target, fileName, message);
        }

        private string CreateMessage(string description, string descriptor, ILoggeable info)
        {
            var message = new StringBuilder();
            // With description "INFO" and descriptor "Request" this produces "INFO:" + Separator +
            // "Request" + Separator, and the properties follow.
            message.AppendFormat(CultureInfo.InvariantCulture, "{0}:{2}{1}{2}", description, descriptor, Separator);
            LogObjectProperties(info, message);
            return message.ToString();
        }

        private string CreateErrorMessage(string descriptor, Exception ex)
        {
            var message = new StringBuilder();
            var errorMessage = Utils.CreateErrorMessage(ex);
            // Gives "ERROR:" + Separator + descriptor + Separator + the text that Utils builds
            // from the exception.
            message.AppendFormat(CultureInfo.InvariantCulture, "ERROR:{2}{0}{2}{1}", descriptor, errorMessage, Separator);
            return message.ToString();
        }

        private void LogObjectProperties(object info, StringBuilder message)
        {
            // Also called for each list item. For an item that is not ILoggeable, GetPropertyValue
            // returns the item itself for every property of its type, so the item's text is
            // appended once per public property.
            var properties = info.GetType().GetProperties();
            properties = SortProperties(properties);
            foreach (var property in properties)
            {
                var value = GetPropertyValue(property, info);
                if (value is IList)
                {
                    // Lists and dictionaries pass an empty string, so only an attributed property
                    // with IncludeFieldName writes its name before the expanded elements.
                    AppendValues(message, property, string.Empty);
                    IterateList(message, value);
                }
                else if (value is IDictionary)
                {
                    AppendValues(message, property, string.Empty);
                    IterateDictionary(message, value);
                }
                else
                {
                    AppendValues(message, property, value);
                }
            }
        }

        private object GetPropertyValue(System.Reflection.PropertyInfo property, object parentObject)
        {
            if ((parentObject as ILoggeable) != null)
            {
                return property.GetValue(parentObject, null);
            }

            return parentObject;
        }

        private void AppendValues(StringBuilder info, System.Reflection.MemberInfo property, object value)
        {
            // Null values are skipped and get no separator. Without LogPropertyAttribute the
            // format is "{0}" and no separator follows. With IncludeFieldName and Format
            // "{0:000}", a Count of 7 gives "Count : 007" plus Separator.
            if (value != null)
            {
                var format = "{0}";
                var logPropertyAttribute = GetAttribute<LogPropertyAttribute>(property);
                if (logPropertyAttribute != null)
                {
                    if (!string.IsNullOrEmpty(logPropertyAttribute.Format))
                        format = logPropertyAttribute.Format;

                    format = logPropertyAttribute.IncludeFieldName ? "{1} : " + format + "{2}" : format + "{2}";
                }
                info.AppendFormat(CultureInfo.InvariantCulture, format, value, property.Name, Separator);
            }
        }

        private void AppendValues(StringBuilder info, string key, object value, bool includeFieldName)
        {
            if (value != null)
            {
                // Neither format uses the Separator argument, so dictionary entries end with a
                // single space, as in "key:value ".
                var format = includeFieldName ? "{0}:{1} " : "{1} ";
                info.AppendFormat(CultureInfo.InvariantCulture, format, key, value, Separator);
            }
        }

        private void IterateList(StringBuilder info, object list)
        {
            var cList = (IList)list;
            foreach (var item in cList)
            {
                LogObjectProperties(item, info);
            }
        }

        private void IterateDictionary(StringBuilder sb, object dictionary)
        {
            // Only IDictionary<string, string> works here; any other kind throws
            // InvalidCastException.
            var dic = (IDictionary<string, string>)dictionary;
            foreach (var item in dic)
            {
                AppendValues(sb, item.Key, item.Value, true);
            }
        }

        private void Write(string target, string fileName, string message)
        {
            // The existence check comes before the write, so header and legend go only in front of
            // a file's first message.
            if (!_fileWriter.ExistsFile(target, fileName))
            {
                var header = CreateHeader();
                var desc = GetLoggeablesInterfaceDescription();
                message = header + desc + message;
            }
            _fileWriter.WriteFile(target, fileName, message);
        }

        private string CreateHeader()
        {
            var headerText = string.Join(Environment.NewLine, _header);
            // {9} is the current local time in the "u" pattern and {10} is the dashed Line.
            return string.Format(headerText, "Prirenor", Vision.Settings.CAppSettings.PrireNorApplicationContext, "10.7.0.3158", "CLR " + Environment.Version, Environment.OSVersion, Environment.MachineName, Environment.ProcessorCount, Environment.UserName, Environment.UserDomainName, DateTime.Now, Line);
        }

        private string GetLoggeablesInterfaceDescription()
        {
            var sb = new StringBuilder();
            // Legend rows use SortProperties, the same order LogObjectProperties uses for entry
            // fields.
            var properties = typeof(Model.Log.TestLogModel).GetProperties();
            sb.AppendFormat("DETAIL: TESTRUN {0}", "\t");
            GetPropertiesDescription(sb, properties);
            properties = typeof(Model.Log.ScenarioLogModel).GetProperties();
            sb.AppendFormat("DETAIL: SCENARIO{0}", "\t");
            GetPropertiesDescription(sb, properties);
            properties = typeof(Model.Log.RequestLogModel).GetProperties();
            sb.AppendFormat("DETAIL: REQUEST {0}", "\t");
            GetPropertiesDescription(sb, properties);
            sb.AppendLine(Line);
            sb.AppendLine();
            return sb.ToString();
        }

        private void GetPropertiesDescription(StringBuilder info, System.Reflection.PropertyInfo[] properties)
        {
            properties = SortProperties(properties);
            foreach (var property in properties)
            {
                info.AppendFormat("[{0}]", property.Name);
                // Pads each column to 20 characters, so "[Name]" gets 14 spaces. A name longer
                // than 18 characters makes the count negative, and Append throws
                // ArgumentOutOfRangeException.
                info.Append(' ', 20 - property.Name.Length - 2);
            }
            info.AppendLine();
        }
    }
}
