using System;
using System.Diagnostics;

namespace Vision.Trace.Formatters
{
    /// <summary>
    /// Format and header of the XML formatter; the arguments follow TextFormatter.Format.
    /// </summary>
    internal partial class XMLFormatter
    {
        public string Format(LogEntry Entry)
        {
            string sFormat = string.Join(System.Environment.NewLine, m_asFormat);

            return string.Format(sFormat,
                Entry.ETrace,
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
                Entry.ETraceMessage);
        }

        /// <summary>
        /// XML entries carry no file header.
        /// </summary>
        public string GetHeader()
        {
            return string.Empty;
        }
    }
}
