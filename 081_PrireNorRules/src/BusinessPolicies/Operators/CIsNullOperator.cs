/*
 * Unary operator that returns true when UtilCommons.IsNull reports the first resolved argument as
 * null; any other arguments are ignored.
 */
using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.UtilCommon;

namespace PrireNor.Rules.BusinessPolicies.Operators
{
    public class CIsNullOperator : COperator
    {
        public CIsNullOperator(OperatorVO oOperator) : base(oOperator) { }

        public override bool resolve(ArrayList resolvedArguments)
        {
            return UtilCommons.IsNull(resolvedArguments[0]);
        }
    }
}
