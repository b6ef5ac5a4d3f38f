/*
 * Maps an operator's expression string to a newly built operator object on each call. The six
 * comparison symbols and the four null and empty tests are recognised; any other expression throws
 * EXPRESSION_NOT_SUPPORTED.
 */
using PrireNor.Rules.ExceptionManagement;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.UI.Util;
using PrireNor.Defs;

namespace PrireNor.Rules.BusinessPolicies.Operators
{
    public class COperatorFactory
    {
        
        public static COperator getOperator(OperatorVO oOperator)
        {
            // Matching is exact and case-sensitive, so "ISNULL" or "!=" fall through to the
            // exception below.
            switch (oOperator.Expression)
            {
                case "=": return new CEqualOperator(oOperator);
                case "<>": return new CNotEqualOperator(oOperator);
                case ">": return new CGreaterThanOperator(oOperator);
                case ">=": return new CGreaterOrEqualThanOperator(oOperator);
                case "<": return new CLesserThanOperator(oOperator);
                case "<=": return new CLesserOrEqualThanOperator(oOperator);

                case "isnull": return new CIsNullOperator(oOperator);
                case "isempty": return new CIsEmptyOperator(oOperator);

                case "isnotnull": return new CIsNotNullOperator(oOperator);
                case "isnotempty": return new CIsNotEmptyOperator(oOperator);
            }
            throw new RuleException(BaseApplicationException.ENumberError.EXPRESSION_NOT_SUPPORTED, "Not operator found for " + oOperator.Expression);
        }
    }
}
