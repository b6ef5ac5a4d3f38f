/*
 * Holds one Set statement of a policy rule: the definition that receives a value and the argument
 * that supplies it. Both start as empty items, so loaders and parsers can fill or read them
 * without null checks.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    [Serializable]
    public class SetExecutionStatementItem : IExecutionStatementItem
    {
        DefinitionItem definition;

        ArgumentItem argument;

        public DefinitionItem Definition
        {
            get { return definition; }
            set { definition = value; }
        }

        public ArgumentItem Argument
        {
            get { return argument; }
            set { argument = value; }
        }

        public EExecutionStatementType TypeExecutionStatementValue
        {
            // This value is constant, so the parser factory picks the Set parser for every
            // instance of this class.
            get { return EExecutionStatementType.Set; }
        }

        public SetExecutionStatementItem()
        {
            definition = new DefinitionItem();
            argument = new ArgumentItem();
        }
    }
}
