/*
 * Keeps a fixed, process-wide list of ten comparison operators used in boolean expressions and
 * looks them up by id or by name. The list is built on the first lookup of either kind and then
 * reused. Both lookups scan it in insertion order and return null when nothing matches.
 */
using System.Collections.Generic;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs
{
    public static class OperatorManager
    {
        private static List<OperatorVO> _operators;

        private static void Initialize()
        {
            _operators = new List<OperatorVO>();
            // Ids 1 to 6 use EConditionType.Normal and ids 7 to 10 use
            // EConditionType.OneParameter. Name and DisplayName are the same text, and Expression
            // holds the symbol or keyword, such as "<>" or "isnull".
            OperatorVO operatorVO = new OperatorVO(1, "is equal to", "=", "is equal to", EConditionType.Normal);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(2, "is different to", "<>", "is different to", EConditionType.Normal);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(3, "is greater than", ">", "is greater than", EConditionType.Normal);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(4, "is greater or equal than", ">=", "is greater or equal than", EConditionType.Normal);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(5, "is lesser than", "<", "is lesser than", EConditionType.Normal);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(6, "is lesser or equal than", "<=", "is lesser or equal than", EConditionType.Normal);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(7, "is null", "isnull", "is null", EConditionType.OneParameter);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(8, "is empty", "isempty", "is empty", EConditionType.OneParameter);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(9, "is not null", "isnotnull", "is not null", EConditionType.OneParameter);
            _operators.Add(operatorVO);
            operatorVO = new OperatorVO(10, "is not empty", "isnotempty", "is not empty", EConditionType.OneParameter);
            _operators.Add(operatorVO);
        }

        public static OperatorVO GetOperatorById(int id)
        {
            // Either lookup builds the list when it is still null, so no separate setup call is
            // needed.
            if (_operators == null)
                Initialize();

            foreach (OperatorVO op in _operators)
            {
                // Ids are unique in the list, so the first match is the only one. An id outside 1
                // to 10 gives null.
                if (op.Id == id)
                    return op;
            }

            return null;
        }

        public static OperatorVO GetOperatorByName(string name)
        {
            if (_operators == null)
                Initialize();

            foreach (OperatorVO op in _operators)
            {
                // Ordinal, case-sensitive match on Name. For example, "is equal to" returns id 1,
                // while "Is equal to" or the symbol "=" returns null.
                if (op.Name == name)
                    return op;
            }

            return null;
        }
    }
}
