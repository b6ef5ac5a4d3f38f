/*
 * Severity of an analysis result, in ascending order: Info, Warning, Error.
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    public enum ResultLevel
    {
        Info,
        Warning,
        Error
    }
}
