/*
 * Categories a reference can belong to, grouped as grammar, data object references, and script
 * functions and variables.
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    public enum ReferenceType
    {
        Grammar,

        XPath,
        AdditiveXPath,
        Entity,
        Attrib,
        Process,
        Sequence,
        Vocabulary,
        Library,
        LibraryFamily,
        LibraryRule,
        Task,

        Function,
        Variable
    }
}
