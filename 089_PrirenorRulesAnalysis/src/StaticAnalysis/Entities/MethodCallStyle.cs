/*
 * Styles of method call that the static analysis tells apart.
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    internal enum MethodCallStyle
    {
        Variable,
        CallChain,
        StaticCall
    }
}
