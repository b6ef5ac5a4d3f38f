/*
 * An execution statement of a policy rule that runs one action, described by a FunctionItem. A new
 * statement starts with an empty FunctionItem rather than null, and its statement type always
 * reports Action.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPolicyRuleDep.PolicyRuleItem
{
    public class ActionExecutionStatement : IExecutionStatementItem
    {
        private FunctionItem _function;
        public FunctionItem Function
        {
            get { return _function; }
            set { _function = value; }
        }

        public ActionExecutionStatement():base()
        {
            _function = new FunctionItem();
        }

        public EExecutionStatementType TypeExecutionStatementValue 
        { 
            get
            {
                return EExecutionStatementType.Action;
            }
        }
    }
}
