/*
 * Turns a log entry into one space-separated text line, and builds a header block that describes
 * the process environment. Format splits the entry's trace key into module and submodule, forces
 * each to a fixed width, maps the trace level to a short tag and fills a positional template. The
 * template's column order matches the header's Fields line, and the space in the date format
 * yields separate date and time columns. IndentLevel is instance state that puts spaces before the
 * message, so a caller sets it before calling Format.
 */
using System;
using System.Diagnostics;
using System.Text;
namespace Vision.Trace.Formatters
{
    internal class TextFormatter : IFormatter
    {
        private const string m_sIndentString = " ";
        /// <summary>
        /// NoneTrace is a constant, so this is 20 even though it is declared further down; module
        /// and submodule columns are padded or cut to this width.
        /// </summary>
        static readonly int m_iMaxTraceNameLength = NoneTrace.Length;

        /// <summary>
        /// Arguments are numbered in Format's argument order: {1} timestamp, {12} session, {13}
        /// level tag, {0} module and submodule, {14} indent, {2} message; the indent is joined
        /// directly to the message with no separator.
        /// </summary>
        static readonly string[] m_asFormatMessage = new string[] {
			"{1} {12} {13} {0} {14}{2}"
		};

        static string[] m_asHeader = new string[] {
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

        private const string NoneTrace = "--------------------";
        private const char PadTrace = '-';

        private const string ERRR = "ERROR";
        private const string INFO = "INFO";
        private const string WARN = "WARN";
        private const string NONE = "NONE";
        private const string VERB = "VERB";

        private int m_iIndentLevel;

        public string Format(LogEntry Entry)
        {
            // Only the first two dot-separated parts are used, so "A.B.C" drops C; a key without a
            // dot keeps the dash placeholder as submodule, and an empty key becomes an all-dash
            // module.
            string[] asTraceType = Entry.ETrace.Split(".".ToCharArray());
            string sModuleName = NoneTrace;
            string sSubModuleName = NoneTrace;

            if (asTraceType.Length > 1) {
                sModuleName = asTraceType[0];
                sSubModuleName = asTraceType[1];
            } else {
                sModuleName = Entry.ETrace;
            }

            PadModuleName(ref sModuleName);
            PadModuleName(ref sSubModuleName);

            string sFormat = string.Join(System.Environment.NewLine, m_asFormatMessage);

            return string.Format(sFormat,
                sModuleName.ToUpper() + " " + sSubModuleName.ToUpper(), // Aggregate of module - submodule
                Entry.Date.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                Entry.Message,
                Entry.ELevelTrace,
                Entry.OSVersion,
                Entry.MachineName,
                Entry.ProcessorCount,
                Entry.ProcessName,
                Entry.ThreadId,
                Entry.UserName,
                Entry.UserDomainName,
                Entry.Version,
                Entry.SessionName,
                GetFormattedLevel(Entry.ETraceMessage), // type of message info, error
                getIndent()); // Indent the message		
        }

        /// <summary>
        /// Example: "Db" becomes "Db" followed by 18 dashes; a 25-character name is cut to its
        /// first 20 characters; a 20-character name is left as it is.
        /// </summary>
        private static void PadModuleName(ref string sName)
        {
            if (sName.Length != m_iMaxTraceNameLength) {
                int iIndex = sName.Length - m_iMaxTraceNameLength;

                sName = iIndex > 0 ? sName.Substring(0, m_iMaxTraceNameLength) : sName.PadRight(m_iMaxTraceNameLength, PadTrace);
            }
        }


        /// <summary>
        /// Off, and any value not tested below, yields NONE; the tests exclude each other, so their
        /// order does not matter.
        /// </summary>
        private string GetFormattedLevel(TraceLevel eLevel)
        {
            // TraceLevel contains: Off => 0, Error => 1, Warning => 2, Info => 3 and Verbose => 4

            string sLevel = NONE;
            if (eLevel == TraceLevel.Error) {
                sLevel = ERRR;
            }
            if (eLevel == TraceLevel.Info) {
                sLevel = INFO;
            }
            if (eLevel == TraceLevel.Verbose) {
                sLevel = VERB;
            }
            if (eLevel == TraceLevel.Warning) {
                sLevel = WARN;
            }

            return sLevel;
        }

        /// <summary>
        /// Fills {0} to {8} from fixed strings, an application setting and System.Environment
        /// values; the empty entry becomes a blank line before the Fields line.
        /// </summary>
        public string GetHeader()
        {
            string sHeader = string.Join(System.Environment.NewLine, m_asHeader);

            return string.Format(sHeader,
                "Prirenor",
                Vision.Settings.CAppSettings.PrireNorApplicationContext,
                "10.7.0.3158",
                "CLR " + System.Environment.Version,
                System.Environment.OSVersion,
                System.Environment.MachineName,
                System.Environment.ProcessorCount,
                System.Environment.UserName,
                System.Environment.UserDomainName);
        }

        public int IndentLevel
        {
            get { return m_iIndentLevel; }
            set { m_iIndentLevel = value; }
        }

        /// <summary>
        /// Adds one space per level, so level 3 puts three spaces before the message; zero or a
        /// negative level gives an empty string.
        /// </summary>
        private string getIndent()
        {
            StringBuilder oIndent = new StringBuilder();
            for (int i = 0; i < this.IndentLevel; i++) {
                oIndent.Append(m_sIndentString);
            }

            return oIndent.ToString();
        }
    }
}
