/*
 * Maps each operator type to the SQL text that the expression classes write between or after their
 * operands. Name looks up that text for the current Type. NotEqualsOrNull and NotInOrNull share
 * their text with NotEquals and NotIn; for NotInOrNull, InExpression adds the "or column is null"
 * part itself.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// This class represent Operator of expressions
    /// </summary>
    internal class Operator
    {
        /// <summary>
        /// Operator strings for sql TSQL representation
        /// </summary>
        private static readonly Dictionary<EOperatorType, string> OperatorNames = new Dictionary<EOperatorType, string>
        {
            { EOperatorType.And, "AND" },
            { EOperatorType.Or, "OR" },
            { EOperatorType.Like, "LIKE" },
            { EOperatorType.NotLike, "NOT LIKE" },
            { EOperatorType.Between, "BETWEEN"},
            { EOperatorType.NotBetween, "NOT BETWEEN"},
            { EOperatorType.GreaterThan, ">" },
            { EOperatorType.GreaterOrEqualsThan, ">=" },
            { EOperatorType.LowerThan, "<" },
            { EOperatorType.LowerOrEqualsThan, "<=" },
            { EOperatorType.Equals, "=" },
            { EOperatorType.NotEquals, "<>" },
            { EOperatorType.NotEqualsOrNull, "<>" },
            { EOperatorType.In, "IN" },
            { EOperatorType.NotIn, "NOT IN" },
            { EOperatorType.NotInOrNull, "NOT IN" },
            { EOperatorType.Not, "NOT" },
            { EOperatorType.IsNull, "IS NULL" },
            { EOperatorType.IsNotNull, "IS NOT NULL"}

        };

        /// <summary>
        /// Gets the Operator Name
        /// </summary>
        public string Name
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException for a Type with no entry; for
                // example, Type GreaterOrEqualsThan gives ">=".
                return OperatorNames[this.Type];
            }
        }

        /// <summary>
        /// The type of operator
        /// </summary>
        public EOperatorType Type;
    }
}
