/*
 * Divides the first resolved argument by the second.
 */
using System;
using PrireNor.Rules.ExceptionManagement;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.UI.Util;
using PrireNor.Defs;

namespace PrireNor.Rules.BusinessPolicies.Functions
{
    public class CDivideFunction : CFunction
    {
        public CDivideFunction(FunctionVO function)
            : base(function)
        {
        }

        public override object resolve(CVocabulary vocabulary, PolicyLogger logger)
        {
            // Both values are converted to double, so 7 and 2 give 3.5. A zero divisor gives
            // Infinity or NaN instead of throwing.
            return Convert.ToDouble(arguments[0].resolve(vocabulary, logger)) / Convert.ToDouble(arguments[1].resolve(vocabulary, logger));
        }
    }
}
