/*
 * Captures a loaded Model's conditions, operator and statement lists in a value object, which
 * PolicyRuleParser turns back into XML. The constructor copies the list references, not the items,
 * so the value object and the model share the same lists. The else list stays null when the model
 * had none.
 */
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.VOs
{
    public class CPolicyRuleDepVO:Interfaces.IValueObject
    {
        private List<IConditionItem> _conditions;

        private List<IExecutionStatementItem> executionStatements;
        private List<IExecutionStatementItem> elseExecutionStatements;
        private int conditionsOperator;

        public List<IConditionItem> Conditions
        {
            get { return _conditions; }
        }

        public List<IExecutionStatementItem> ExecutionStatements
        {
            get { return executionStatements; }
        }

        public List<IExecutionStatementItem> ElseExecutionStatements
        {
            get { return elseExecutionStatements; }
        }

        public int ConditionsOperator { get { return conditionsOperator; } }

        /// <summary>
        /// Build this only after the model's LoadRule has run; before that, every list is null and
        /// the operator is 0.
        /// </summary>
        public CPolicyRuleDepVO(PolicyRuleItem.Model model)
        {
            _conditions = model.Conditions;
            executionStatements = model.ExecutionStatements;
            elseExecutionStatements = model.ElseExecutionStatements;
            conditionsOperator = model.ConditionsOperator;
        }
    }
}
