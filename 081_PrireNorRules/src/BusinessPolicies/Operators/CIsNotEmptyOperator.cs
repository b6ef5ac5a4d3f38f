/*
 * Unary operator that returns the negation of UtilCommons.IsEmpty for the first resolved argument;
 * any other arguments are ignored.
 */
using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.UtilCommon;

namespace PrireNor.Rules.BusinessPolicies.Operators
{
    public class CIsNotEmptyOperator : COperator
    {
        public CIsNotEmptyOperator(OperatorVO oOperator) : base(oOperator) { }

        public override bool resolve(ArrayList resolvedArguments)
        {
            return !UtilCommons.IsEmpty(resolvedArguments[0]);
        }
    }
}
