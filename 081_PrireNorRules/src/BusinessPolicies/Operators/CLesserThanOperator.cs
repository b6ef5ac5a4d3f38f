/*
 * Strict less-than test on the first two resolved arguments. Numbers are compared as doubles and
 * DateTimes by date; other combinations raise OPERATOR_NOT_IMPLEMENTED.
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
    public class CLesserThanOperator : COperator
    {
        public CLesserThanOperator(OperatorVO oOperator) : base(oOperator) { }

        public override bool resolve(ArrayList resolvedArguments)
        {
            object argument1 = resolvedArguments[0];
            object argument2 = resolvedArguments[1];

            // Null operands are replaced first. For example, with argument1 null and argument2
            // -4.0, argument1 becomes 0.0 and the result of 0.0 < -4.0 is false.
            checkNullArgument(ref argument1, ref argument2);

            if (CBusinessPoliciesHelper.isNumericType(argument1) && CBusinessPoliciesHelper.isNumericType(argument2))
            {
                return Convert.ToDouble(argument1) < Convert.ToDouble(argument2);
            }
            if (argument1 is DateTime && argument2 is DateTime)
            {
                return Convert.ToDateTime(argument1) < Convert.ToDateTime(argument2);
            }
            // Reached when the operands are neither both numeric nor both DateTime, such as two
            // strings.
            throw new RuleException(BaseApplicationException.ENumberError.OPERATOR_NOT_IMPLEMENTED, "The operator " + oOperator.Expression + "is not implemented for the operands " + argument1.GetType().ToString() + " and " + argument2.GetType().ToString());
        }
    }
}
