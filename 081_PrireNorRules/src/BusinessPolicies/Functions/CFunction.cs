/*
 * Base for policy functions. The constructor wraps each argument value object in a CArgument,
 * keeping their order, in an array sized by NumberOfParameters; resolve is left to subclasses.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DataServices.Rules.Policies;

namespace PrireNor.Rules.BusinessPolicies.Functions
{
    public abstract class CFunction
    {
        protected FunctionVO function;
        protected CArgument[] arguments;

        public abstract object resolve(CVocabulary vocabulary, PolicyLogger logger);

        public CFunction(FunctionVO function)
        {
            this.function = function;
            this.arguments = new CArgument[function.NumberOfParameters];
            int i = 0;
            foreach (ArgumentVO argument in function.Arguments)
            {
                this.arguments[i] = new CArgument(argument);
                i++;
            }
        }
    }
}
