/*
 * Lays out a line as session name, level tag, padded modules, then indent and message, with no
 * date.
 */
namespace Prirenor.Trace.Formatters
{
    public class CloudTextFormatter : TextFormatter
    {
        protected override string FormatLine(LogEntry entry, string formattedLevel, string formattedModules, string ident)
        {
            return $"{entry.SessionName} {formattedLevel} {formattedModules} {ident}{entry.Message}";
        }
    }
}
