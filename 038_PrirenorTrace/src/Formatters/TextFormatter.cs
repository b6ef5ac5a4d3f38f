/*
 * Turns a LogEntry into one text line and produces a file header. Format splits the entry's dotted
 * trace name into a module and a submodule, fits each to 20 characters, maps the trace level to a
 * short tag and builds an indent from IndentLevel. It then hands these values to the virtual
 * FormatLine, so a subclass can change only the layout. The indent level is per-instance state
 * that callers set through IndentLevel. GetMessagePartitions is a separate static helper that cuts
 * long messages into fixed-size pieces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Prirenor.Settings;

namespace Prirenor.Trace.Formatters
{
    public class TextFormatter : IFormatter
    {
        /// <summary>
        /// Indent string
        /// </summary>
        private const String m_sIndentString = " ";

        /// <summary>
        /// Fixed column width of 20, taken from the length of the dash placeholder used for missing
        /// module names.
        /// </summary>
        private static readonly int m_iMaxTraceNameLength = "--------------------".Length;

        /// <summary>
        /// Number of single-space units put before each message; set through IndentLevel and read
        /// by getIndent on every Format call.
        /// </summary>
        private int m_iIndentLevel;

        /// <summary>
        /// This template has a single entry, so the join in FormatLine adds no line breaks. It
        /// picks date, session name, level tag, padded modules, then the indent directly followed
        /// by the message: indices 1, 12, 13, 0, 14 and 2 of FormatLine's arguments.
        /// </summary>
        private static readonly string[] m_asFormatMessage = { "{1} " + "{12}" + " " + "{13}" + " {0} {14}" + "{2}" };

        /// <summary>
        /// Default Header Template
        /// </summary>
        private static String[] m_asHeader =
        {
            "#Software: {0} {1}",
            "#Version: {2}",
            "#Platform: {3}",
            "#OSVersion: {4}",
            "#Machine: {5}",
            "#ProcessorCount: {6}",
            "#User Name: {7}",
            "#Domain: {8}",
            "",
            "#Fields: date time session level module submodule message"
        };

        /// <summary>
        /// Already 20 characters long, so padding leaves this placeholder unchanged.
        /// </summary>
        private const string NoneTrace = "--------------------";

        private const char PadTrace = '-';

        private const string ERRR = "ERROR";

        private const string INFO = "INFO";

        private const string WARN = "WARN";

        private const string NONE = "NONE";

        private const string VERB = "VERB";

        /// <summary>
        /// Format a trace state with a TextFormatter
        /// </summary>
        /// <returns>Format Trace Data</returns>
        public String Format(LogEntry Entry)
        {
            //Trace property is in format (trace.subtrace.subtrace2)
            //Maximum split is 2
            string[] asModule;
            // Example: "Engine.Scheduler.Jobs" gives three parts; only the first two are used and
            // "Jobs" is dropped.
            asModule = Entry.ETrace.Split(".".ToCharArray());

            //Default Values
            var sModuleName = NoneTrace;
            var sSubModuleName = NoneTrace;

            if (asModule.Length > 1)
            {
                sModuleName = asModule[0];
                sSubModuleName = asModule[1];
            }
            else
            {
                // A name with no dot keeps the whole text as the module and the dash placeholder
                // as the submodule. An empty ETrace splits into one empty part and also ends up
                // here.
                sModuleName = Entry.ETrace;
            }

            //Format the output
            //pad module names as it is not possible in the format to specify different fixed field lengths

            PadModuleName(ref sModuleName);
            PadModuleName(ref sSubModuleName);

            var sLevel = GetFormattedLevel(Entry.ETraceMessage);
            // Upper-casing happens after padding, so each part stays 20 characters wide: "Engine"
            // becomes "ENGINE--------------".
            var sModulesToPrint = sModuleName.ToUpper() + " " + sSubModuleName.ToUpper();
            var sIdent = getIndent();
            return FormatLine(Entry, sLevel, sModulesToPrint, sIdent);
        }

        /// <summary>
        /// Arguments are passed by position and the template picks them by index, so reordering
        /// this list changes the output.
        /// </summary>
        protected virtual string FormatLine(LogEntry entry, string formattedLevel, string formattedModules, string ident)
        {
            return string.Format(string.Join(Environment.NewLine, m_asFormatMessage),
                formattedModules,
                entry.Date.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                entry.Message,
                entry.ELevelTrace,
                entry.OSVersion,
                entry.MachineName,
                entry.ProcessorCount,
                entry.ProcessName,
                entry.ThreadId,
                entry.UserName,
                entry.UserDomainName,
                entry.Version,
                entry.SessionName,
                formattedLevel,
                ident);
        }

        /// <summary>
        /// Method to be used by the text formatter to pad the module names
        /// that are shorter than 20 characters to 20 characters
        /// </summary>
        private static void PadModuleName(ref string sName)
        {
            if (sName.Length == m_iMaxTraceNameLength)
            {
                return;
            }

            // Example: a 25-character name is cut to its first 20 characters, while "Engine" (6
            // characters) gets 14 dashes appended.
            var iDifference = sName.Length - m_iMaxTraceNameLength;
            sName = iDifference > 0
                ? sName.Substring(0, m_iMaxTraceNameLength)
                // Pad to the right hand side with the pad character to the max name length
                : sName.PadRight(m_iMaxTraceNameLength, PadTrace);
        }

        private string GetFormattedLevel(TraceLevel eLevel)
        {
            // Starts as NONE, which TraceLevel.Off and any value not matched below produce. The
            // checks are independent, and at most one of them can match.
            var formattedLevel = NONE;
            if (eLevel == TraceLevel.Error)
            {
                formattedLevel = ERRR;
            }

            if (eLevel == TraceLevel.Info)
            {
                formattedLevel = INFO;
            }

            if (eLevel == TraceLevel.Verbose)
            {
                formattedLevel = VERB;
            }

            if (eLevel == TraceLevel.Warning)
            {
                formattedLevel = WARN;
            }

            return formattedLevel;
        }

        /// <summary>
        /// Format the header for the specific formatter
        /// </summary>
        public string GetHeader()
        {
            // The nine values fill the header placeholders 0 to 8 in order. The version text is
            // fixed, and the CLR line reports the runtime version.
            return string.Format(
                string.Join(Environment.NewLine, m_asHeader),
                "Prirenor",
                CAppSettings.PrireNorApplicationContext,
                "1.0.0.0",
                "CLR " + Environment.Version,
                Environment.OSVersion,
                Environment.MachineName,
                Environment.ProcessorCount,
                Environment.UserName,
                Environment.UserDomainName);
        }

        public Int32 IndentLevel
        {
            get
            {
                return (m_iIndentLevel);
            }
            set
            {
                m_iIndentLevel = value;
            }
        }

        /// <summary>
        /// Lazily yields consecutive pieces of at most lengthPartition characters, and the last
        /// piece may be shorter: "abcdefg" with 3 gives "abc", "def", "g". A null message makes the
        /// loop condition false at once, so nothing is yielded.
        /// </summary>
        public static IEnumerable<string> GetMessagePartitions(string message, int lengthPartition)
        {
            for (int index = 0; index < message?.Length; index += lengthPartition)
            {
                yield return message.Substring(index, Math.Min(lengthPartition, message.Length - index));
            }
        }

        /// <summary>
        /// Get the Indent for the trace
        /// </summary>
        /// <returns>Indent for the trace</returns>
        private String getIndent()
        {
            // One space per indent level; a level of zero or less gives an empty string.
            var sIdent = new StringBuilder();
            for (int index = 0; index < IndentLevel; index++)
            {
                sIdent.Append(m_sIndentString);
            }

            return sIdent.ToString();
        }
    }
}
