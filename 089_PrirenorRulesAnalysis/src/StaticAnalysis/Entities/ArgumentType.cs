/*
 * Categories of call argument that the static analysis tells apart.
 */
namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    internal enum ArgumentType
    {
        Expression,
        MethodCall,
        Variable,
        String,
        Number,
        Additive,
        List
    }
}
