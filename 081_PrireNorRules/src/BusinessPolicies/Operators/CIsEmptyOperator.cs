/*
 * Unary operator that returns true when UtilCommons.IsEmpty reports the first resolved argument as
 * empty; any other arguments are ignored.
 */
using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.UtilCommon;

namespace PrireNor.Rules.BusinessPolicies.Operators
{
    public class CIsEmptyOperator : COperator
    {
        public CIsEmptyOperator(OperatorVO oOperator) : base(oOperator) { }

        public override bool resolve(ArrayList resolvedArguments)
        {
            return UtilCommons.IsEmpty(resolvedArguments[0]);
        }
    }
}
