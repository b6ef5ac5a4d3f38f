/*
 * Validates a component library class, or one of its methods, against a parameter count;
 * ReferenceCache chooses the overload based on whether the method name is null.
 */
namespace Prirenor.RulesAnalysis.Validator
{
    public interface IComponentLibraryValidator
    {
        ValidatorResponse Validate(string className, int ParameterCount);
        ValidatorResponse Validate(string className, string methodName, int ParameterCount);
    }
}
