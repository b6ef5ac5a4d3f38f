/*
 * Expected parameter kinds for known methods; most of them match the reference kinds handled by
 * the solvers.
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods
{
    internal enum KnownParameterType
    {
        Entity,
        Attrib,
        XPath,
        Sequence,
        Process,
        Task,
        Vocabulary,
        Variable,
        String
    }
}
