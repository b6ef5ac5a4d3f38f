/*
 * Turns a policy function value object into an executable function. It also implements the
 * library-call and arithmetic functions. Library rules go to CLibraryFunction; otherwise the exact
 * function name chooses the class, and an unknown name throws a RuleException. A library function
 * resolves its arguments, puts the work item API first, and runs the linked rule with timing logs.
 * The arithmetic functions convert both resolved arguments to double.
 */
using System;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Log;
using PrireNor.Log.Extended;
using PrireNor.Defs;
using PrireNor.ComponentLibrary;
using PrireNor.Rules.DynamicTracer;

namespace PrireNor.Rules.BusinessPolicies.Functions
{
    public class CFunctionFactory
    {
        public static CFunction getFunction(FunctionVO function) {
            // The library flag is checked before the name, so a library rule named sum still takes
            // the library path.
            if (function.IsLibraryRule) {
                return new CLibraryFunction(function);
            }

            // The match is exact and case-sensitive, so a name such as Sum falls through to the
            // exception.
            switch (function.Name) {
                case "sum":
                    return new CSumFunction(function);
                case "multiply":
                    return new CMultiplyFunction(function);
                case "substract":
                    return new CSubstractFunction(function);
                case "divide":
                    return new CDivideFunction(function);
                case "currentDate":
                    return new CCurrentDateFunction(function);
                case "currentDateTime":
                    return new CCurrentDateTimeFunction(function);
            }

            throw new PrireNor.Rules.ExceptionManagement.RuleException(BaseApplicationException.ENumberError.E_FUNCTION_NOT_FOUND,
                "Not function found for " + function.Name);
        }
    }

    public class CLibraryFunction : CFunction
    {
        public CLibraryFunction(FunctionVO function) : base(function)
        {
        }

        public override object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            //============================================
            // First parameer whe need to pass the workitem API.
            //============================================
            var parameters = new Object[function.NumberOfParameters + 1];
            // Slot 0 holds the work item API, so the array is one longer than the argument count.
            // For example, two parameters give [api, arg0, arg1].
            parameters[0] = vocabulary.APIWorkitem;

            logger.addEvent(string.Format("Evaluating Library Function {0} with the following parameters:", function.DisplayName));
            logger.addIndentation();

            // Parameter i reads argument i - 1, so arguments must hold at least NumberOfParameters
            // items. Logged parameter numbers start at 1.
            for (var i = 1; i < function.NumberOfParameters + 1; i++) {
                CArgument argument = arguments[i - 1];
                parameters[i] = argument.resolve(vocabulary, logger);
                logger.addEvent(string.Format("Parameter {0} --> [{1}] --> [{2}]", i, argument.getStringValue(), parameters[i] == null ? "NULL" : parameters[i]));
            }

            logger.removeIndentation();

            var rule = CRuleManager.getRule(function.Guid);

            try {
                // Two timers run: a shared Library Rule timer and one per function. Only the
                // shared timer's elapsed time is written to the log.
                logger.startChrono("Library Rule");
                logger.startChrono("Library Rule " + function.DisplayName);
                object ret = CRuleContext.evalLibraryRule(rule.RuleFamily, rule.Name, parameters);
                TimeSpan time = logger.endChrono("Library Rule");
                logger.endChrono("Library Rule " + function.DisplayName);
                logger.addEvent(string.Format("Library Rule {0} execution time : {1}", function.DisplayName, time.TotalMilliseconds));
                return ret;
            }
            catch (PrireNor.Defs.CValidationException)
            {
                // Validation exceptions pass through with their own type. Any other failure is
                // rethrown as a BusinessPolicyException carrying the rule display name and the
                // message.
                throw;
            }
            catch(Exception ex){
                throw new Prirenor.BusinessEntities.Rules.Policies.Exceptions.BusinessPolicyException(Prirenor.BusinessEntities.Rules.Policies.Exceptions.PoliciesBaseApplicationException.ENumberError.e331,
                        "Rule library invocation failed : " + rule.DisplayName + ", message: " + ex.Message);
                   
            }
        }
    }

    public class CMultiplyFunction : CFunction
    {
        public CMultiplyFunction(FunctionVO function) : base(function)
        {
        }

        public override object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            return Convert.ToDouble(arguments[0].resolve(vocabulary, logger)) * Convert.ToDouble(arguments[1].resolve(vocabulary, logger));
        }
    }

    public class CSubstractFunction : CFunction
    {
        public CSubstractFunction(FunctionVO function) : base(function)
        {
        }

        public override object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            // The order of the operands matters: the second argument is taken from the first, so
            // 10 and 4 give 6.
            return Convert.ToDouble(arguments[0].resolve(vocabulary, logger)) - Convert.ToDouble(arguments[1].resolve(vocabulary, logger));
        }
    }

    public class CSumFunction : CFunction
    {
        public CSumFunction(FunctionVO function) : base(function)
        {
        }

        public override object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            // The result is always a double, even for integer inputs; for example, 2 and 3 give
            // 5.0.
            return Convert.ToDouble(arguments[0].resolve(vocabulary, logger)) + Convert.ToDouble(arguments[1].resolve(vocabulary, logger));
        }
    }
}
