/*
 * Inequality test on the first two resolved arguments. Two nulls are not unequal, and a null
 * differs from any value. Numeric values are compared as doubles, and everything else uses the
 * negation of Object.Equals.
 */
using System;
using System.Collections;
using PrireNor.Rules.ExceptionManagement;
using PrireNor.Rules.BusinessPolicies.Helper;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.UI.Util;
using PrireNor.Defs;

namespace PrireNor.Rules.BusinessPolicies.Operators
{
    public class CNotEqualOperator : COperator
    {
        public CNotEqualOperator(OperatorVO oOperator) : base(oOperator) { }

        public override bool resolve(ArrayList resolvedArguments)
        {
            object argument1 = resolvedArguments[0];
            object argument2 = resolvedArguments[1];

            if (UtilCommons.IsNull(argument1))
            {
                if (UtilCommons.IsNull(argument2))
                {
                    return false;
                }
                return true;
            }
            if (UtilCommons.IsNull(argument2))
            {
                if (UtilCommons.IsNull(argument1))
                {
                    return false;
                }
                return true;
            }
            if (CBusinessPoliciesHelper.isNumericType(argument1) && CBusinessPoliciesHelper.isNumericType(argument2))
            {
                // Because mixed numeric types are converted first, int 2 and double 2.0 count as
                // equal, so the result is false.
                return Convert.ToDouble(argument1) != Convert.ToDouble(argument2);
            }
            return !argument1.Equals(argument2);
        }
    }
}
