/*
 * Equality test on the first two resolved arguments. Two nulls are equal, and a null never equals
 * a value. Two numeric values of any listed types are compared as doubles. Anything else uses
 * Object.Equals, so the string "5" does not equal the int 5.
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
    public class CEqualOperator : COperator
    {
        public CEqualOperator(OperatorVO oOperator) : base(oOperator) { }

        public override bool resolve(ArrayList resolvedArguments)
        {
            object argument1 = resolvedArguments[0];
            object argument2 = resolvedArguments[1];

            if (UtilCommons.IsNull(argument1))
            {
                if (UtilCommons.IsNull(argument2))
                {
                    return true;
                }
                return false;
            }
            if (UtilCommons.IsNull(argument2))
            {
                if (UtilCommons.IsNull(argument1))
                {
                    return true;
                }
                return false;
            }
            if (CBusinessPoliciesHelper.isNumericType(argument1) && CBusinessPoliciesHelper.isNumericType(argument2))
            {
                // Converting both values to double makes mixed numeric types comparable, so long 3
                // and 3.0m are equal.
                return Convert.ToDouble(argument1) == Convert.ToDouble(argument2);
            }
            return argument1.Equals(argument2);
        }
    }
}
