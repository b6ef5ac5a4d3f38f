/*
 * Creates an operator for an OperatorType with its operands already set, so callers only need to
 * call Eval.
 */
using Prirenor.oData.Core.Query.Actions.Evaluators.FilterOperators;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Operators
{
    internal class OperatorFactory
    {
        /// <summary>
        /// T serves only as a tag compared with Filter; no value of type T is used.
        /// </summary>
        public static Operator GetOperator<T>(OperatorType type, object argument1 = null, object argument2 = null)
        {
            // Comparison, in and arithmetic operators are available only when T is Filter; for any
            // other T those types fall through and produce null.
            if (typeof (T) == typeof (Filter))
            {
                switch (type)
                {
                    case OperatorType.EQUALS:
                        return new EqualsOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.IN:
                        return new InOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.NOTEQUALS:
                        return new NotEqualsOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.GREATERTHAN:
                        return new GreaterThanOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.GREATEREQUALS:
                        return new GreaterEqualsOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.LESSTHAN:
                        return new LessThanOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.LESSEQUALS:
                        return new LessEqualsOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.ADD:
                        return new AddOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.SUB:
                        return new SubstractOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.MUL:
                        return new MultiplyOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.DIV:
                        return new DivideOperator {Argument1 = argument1, Argument2 = argument2};
                    case OperatorType.MOD:
                        return new ModuleOperator {Argument1 = argument1, Argument2 = argument2};
                }
            }
            // Reached for every T, including Filter when the type matched none of the cases above.
            // NOT keeps only argument1 and ignores argument2.
            switch (type)
            {
                case OperatorType.NOT:
                    return new NotOperator {Argument = argument1};
                case OperatorType.AND:
                    return new AndOperator {Argument1 = argument1, Argument2 = argument2};
                case OperatorType.OR:
                    return new OrOperator {Argument1 = argument1, Argument2 = argument2};
            }
            // Any type not listed returns null rather than throwing, so a caller that calls Eval
            // on the result without checking it will fail there.
            return null;
        }
    }
}
