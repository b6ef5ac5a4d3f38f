/*
 * Writes log entries as delimited rows whose columns come from one shared, growing list of
 * property names. The constructor registers LoggeableBase. When a file is new, its first entry's
 * type is also added, and then a header row and an environment info row are written. Every row has
 * one field per known column, left empty where the entry lacks that property. Strings are escaped,
 * enums are written by name, and ListWriter and DictionaryWriter flatten lists and dictionaries.
 * An error becomes an overview row and a stack trace row per exception, following InnerException
 * with a rising number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Prirenor.AutoTesting.Contracts.Logger;
using Prirenor.AutoTesting.Contracts.Model;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CsvLogger : LoggerBase, ILog
    {
        private readonly IFileWriter _fileWriter;

        /// <summary>
        /// Names are kept in the order they were first registered and are never removed. A column
        /// added after a file's header was written shows up in that file's later rows but not in
        /// its header.
        /// </summary>
        private readonly IList<string> _columns;

        public CsvLogger.Options CsvOptions { get; set; }

        public CsvLogger(IFileWriter fileWriter)
        {
            _fileWriter = fileWriter;
            _columns = new List<string>();
            RegisterType<LoggeableBase>();
            // This is the shared Options.Default instance itself, so changing FieldSeparator
            // through one logger changes it for every logger still using the default.
            CsvOptions = CsvLogger.Options.Default;
        }

        public void Info(string logName, LoggeableBase info)
        {
            LogWithLevel(LogLevel.Info, logName, info);
        }

        public void Message(string logName, LoggeableBase info)
        {
            LogWithLevel(LogLevel.Message, logName, info);
        }

        public void Error(string logName, LoggeableBase info, Exception error)
        {
            LogWithLevel(LogLevel.Error, logName, info, error);
        }

        public void RegisterType<T>()
        {
            AddHeaders(typeof (T));
        }

        private void LogWithLevel(LogLevel level, string logName, LoggeableBase info, Exception error = null)
        {
            if (!Enabled)
                return;
            // Level and Element are set on the caller's entry object, so the caller sees them
            // changed after the call.
            info.Level = level;
            var loggerAttribute = GetAttribute<LoggeableBehaviorAttribute>(info.GetType());
            var target = GetTargetString(loggerAttribute, info);
            info.Element = GetElementString(loggerAttribute, info, level);
            var fileName = logName + FileExtension;
            Write(target, fileName, info, error);
        }

        private void Write(string target, string fileName, LoggeableBase info, Exception error = null)
        {
            // Must run before the entry is written so that a new file starts with the header and
            // environment rows.
            EditFileHeader(target, fileName, info);
            if (error != null)
            {
                // Resets Context to "0" so that WriteError can parse it as the starting number of
                // the exception chain; the entry's earlier Context is not kept.
                info.Context = "0";
                WriteError(target, fileName, info, error);
                return;
            }
            var message = CreateMessage(info);
            _fileWriter.WriteFile(target, fileName, message);
        }

        /// <summary>
        /// For an exception with one inner exception, the rows are Exception Overview::0, Exception
        /// Stack Trace::0, Exception Overview::1 and Exception Stack Trace::1. The entry's own
        /// Description appears only in the first overview, as "desc=&gt;Type: message"; inner
        /// overviews carry just "Type: message".
        /// </summary>
        private void WriteError(string target, string fileName, LoggeableBase info, Exception error)
        {
            var context = Convert.ToInt32(info.Context);
            var infoDes = info.Description;
            info.Context = "Exception Overview::" + context;
            info.Description = (!string.IsNullOrEmpty(infoDes) ? infoDes + "=>" : "") + error.GetType().Name + ": " +
                               error.Message;
            var message = CreateMessage(info);
            _fileWriter.WriteFile(target, fileName, message);
            // The stack trace row is a separate GenericLogModel, so the columns it lacks stay
            // empty.
            var model = new GenericLogModel
            {
                Level = LogLevel.Error,
                Context = "Exception Stack Trace::" + context,
                Element = "ERROR",
                Description = error.StackTrace
            };
            message = CreateMessage(model);
            _fileWriter.WriteFile(target, fileName, message);
            if (error.InnerException != null)
            {
                info.Context = (context + 1).ToString();
                info.Description = "";
                WriteError(target, fileName, info, error.InnerException);
            }
        }

        private string CreateMessage(ILoggeable info)
        {
            var builder = new StringBuilder();
            LogObjectProperties(info, builder);
            return builder.ToString();
        }

        private void EditFileHeader(string target, string fileName, ILoggeable info)
        {
            if (_fileWriter.ExistsFile(target, fileName))
                return;
            // The entry's own properties are added before the header is built, so the header
            // covers them.
            AddHeaders(info.GetType());
            var message = GetHeaderString();
            _fileWriter.WriteFile(target, fileName, message);
            WriteEnvironmentInfo(target, fileName);
        }

        private void WriteEnvironmentInfo(string target, string fileName)
        {
            var message = CreateMessage(new GenericLogModel
            {
                Level = LogLevel.Info,
                Context = "Environment Info",
                Element = "ENVIRONMENT",
                Description = GetEnvironmentInfoForLog()
            });
            _fileWriter.WriteFile(target, fileName, message);
        }

        private void AddHeaders(Type type)
        {
            var properties = type.GetProperties();
            properties = SortProperties(properties);
            foreach (var property in properties)
            {
                if (_columns.Contains(property.Name))
                    continue;
                _columns.Add(property.Name);
            }
        }

        private string GetHeaderString()
        {
            var header = new StringBuilder();
            // Each escaped name is followed by the separator, and the last separator is cut off,
            // so columns Level and Context give "Level;Context".
            _columns.Aggregate(header,
                (sb, cn) =>
                {
                    sb.Append(Utils.EscapeString(cn) + CsvOptions.FieldSeparator);
                    return sb;
                },
                sb =>
                {
                    if (sb.Length > CsvOptions.FieldSeparator.Length)
                        sb.Length -= CsvOptions.FieldSeparator.Length;
                    return sb;
                });
            return header.ToString();
        }

        private void LogObjectProperties(object info, StringBuilder builder)
        {
            var properties = info.GetType().GetProperties()
                .ToDictionary(p => p.Name, p => p);
            foreach (var column in _columns)
            {
                // The columns decide both the order and the number of fields, so rows keep the
                // header layout even when the entry type lacks a column.
                if (!properties.ContainsKey(column))
                {
                    builder.Append(CsvOptions.FieldSeparator);
                }
                else
                {
                    var property = properties[column];
                    var value = GetPropertyValue(property, info);
                    AppendValues(builder, value);
                    builder.Append(CsvOptions.FieldSeparator);
                }
            }
            // Cuts off the separator after the last field, as the header row does.
            if (builder.Length > CsvOptions.FieldSeparator.Length)
                builder.Length -= CsvOptions.FieldSeparator.Length;
        }

        private void AppendValues(StringBuilder stringBuilder, object value)
        {
            // A null value leaves its field empty.
            if (value == null)
                return;
            stringBuilder.AppendFormat("{0}", FormatValue(value));
        }

        private string FormatValue(object value)
        {
            // Only strings are escaped here. DictionaryWriter and ListWriter escape their own text
            // inside ToString, and other values are formatted with the invariant culture.
            var s = value as string;
            if (s == null)
                return string.Format(CultureInfo.InvariantCulture, "{0}", value);
            return Utils.EscapeString(s);
        }

        private object GetPropertyValue(PropertyInfo property, object parentObject)
        {
            if ((parentObject as ILoggeable) != null)
            {
                var value = property.GetValue(parentObject, null);
                if (property.PropertyType.IsEnum)
                {
                    // Enum values become their names, and FormatValue then escapes them as
                    // strings.
                    return string.Format("{0}", value);
                }
                // A value that is both an IDictionary and an IList is treated as a dictionary,
                // since that test comes first.
                var dic = value as IDictionary;
                if (dic != null)
                    return GetValuesFromDictionary(dic);
                var list = value as IList;
                if (list != null)
                    return GetValuesFromList(list);
                return value;
            }
            return parentObject;
        }

        private object GetValuesFromDictionary(IDictionary dic)
        {
            return new DictionaryWriter(dic);
        }

        private object GetValuesFromList(IList list)
        {
            return new ListWriter(list);
        }

        public class Options
        {
            /// <summary>
            /// Created once by the static constructor and shared by every CsvLogger that keeps its
            /// default options.
            /// </summary>
            public static CsvLogger.Options Default { get; private set; }

            public string FieldSeparator { get; set; }

            static Options()
            {
                CsvLogger.Options.Default = new CsvLogger.Options{FieldSeparator = ";"};
            }
        }
    }
}
