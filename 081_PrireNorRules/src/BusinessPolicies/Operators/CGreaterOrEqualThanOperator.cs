/*
 * Tests whether the first resolved argument is greater than or equal to the second. Numbers of any
 * listed numeric type are compared as doubles and DateTimes by date. Any other pairing throws
 * OPERATOR_NOT_IMPLEMENTED.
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
    public class CGreaterOrEqualThanOperator : COperator
    {
        public CGreaterOrEqualThanOperator(OperatorVO oOperator) : base(oOperator) { }

        public override bool resolve(ArrayList resolvedArguments)
        {
            object argument1 = resolvedArguments[0];
            object argument2 = resolvedArguments[1];

            // A null operand is first replaced by the zero of the other's type. For example, null
            // >= 3 becomes 0 >= 3, which is false, and two nulls become 0 >= 0, which is true.
            checkNullArgument(ref argument1, ref argument2);

            if (CBusinessPoliciesHelper.isNumericType(argument1) && CBusinessPoliciesHelper.isNumericType(argument2))
            {
                return Convert.ToDouble(argument1) >= Convert.ToDouble(argument2);
            }
            if (argument1 is DateTime && argument2 is DateTime)
            {
                return Convert.ToDateTime(argument1) >= Convert.ToDateTime(argument2);
            }
            // Reached for mixed kinds, such as a number against a DateTime, and for strings.
            throw new RuleException(BaseApplicationException.ENumberError.OPERATOR_NOT_IMPLEMENTED, "The operator " + oOperator.Expression + "is not implemented for the operands " + argument1.GetType().ToString() + " and " + argument2.GetType().ToString());
        }
    }
}
