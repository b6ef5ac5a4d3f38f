/*
 * Holds a method's name and return type as plain strings, as stored by ValidatorResponse.
 */
namespace Prirenor.RulesAnalysis.Validator
{
    public class MethodInfoComponentLibrary
    {
        public string Name { get; set; }
        public string ReturnType { get; set; }
    }
}
