/*
 * Base for operators that turn a list of already-resolved argument values into a boolean. Each
 * subclass implements resolve over that list. The ordering operators first call checkNullArgument
 * so that a null operand can still be compared.
 */
using System;
using PrireNor.Rules.ExceptionManagement;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Rules.BusinessPolicies.Operators;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs;

namespace PrireNor.Rules.BusinessPolicies
{
    public abstract class COperator
    {
        protected OperatorVO oOperator; 

        public COperator(OperatorVO oOperator)
        {
            this.oOperator = oOperator;
        }

        /// <summary>
        /// Binary operators read indexes 0 and 1; unary ones read only index 0.
        /// </summary>
        public abstract bool resolve(System.Collections.ArrayList resolvedArguments);

        public string getStringValue()
        {
            return oOperator.getStringValue();
        }


        /// <summary>
        /// Rewrites the operands in place only when UtilCommons.IsNull reports one or both as null.
        /// </summary>
        protected void checkNullArgument(ref object argument1, ref object argument2)
        {
            if (!UtilCommons.IsNull(argument1) && !UtilCommons.IsNull(argument2))
            {
                return;
            }

            object nullObjectFound = (UtilCommons.IsNull(argument1)) ? argument1 : argument2;
            object notNullObjectFound = (UtilCommons.IsNull(argument1)) ? argument2 : argument1;
            // The null side takes the zero of the other side's type. For example, argument1 null
            // and argument2 2.5 gives argument1 = 0.0; against a DateTime the null side becomes
            // DateTime.MinValue. For an unlisted type the null side is kept.
            if (notNullObjectFound is int)
            {
                nullObjectFound = 0;
            }
            else if (notNullObjectFound is Double)
            {
                nullObjectFound = 0.0;
            }
            else if (notNullObjectFound is Decimal)
            {
                nullObjectFound = Decimal.Zero;
            }
            else if (notNullObjectFound is Int64)
            {
                nullObjectFound = 0L;
            }
            else if (notNullObjectFound is DateTime)
            {
                nullObjectFound = DateTime.MinValue;
            }

            // When both are null, both become int 0.
            if (UtilCommons.IsNull(notNullObjectFound))
            {
                argument1 = 0;
                argument2 = 0;
            }
            else if (UtilCommons.IsNull(argument1))
            {
                argument1 = nullObjectFound;
            }
            else
            {
                argument2 = nullObjectFound;
            }
        }
    }
}
