/*
 * Holds an assignee rule expression as an IExpressionType, or nothing at all. The parameterless
 * constructor gives the empty value, and IsEmptyValue is true whenever the held expression is
 * null, which Serialize turns into an empty string.
 */
using System;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs
{
    public class CAssigneeRuleDepExpressionVO : IValueObject
    {
        private readonly IExpressionType _expression;

        public CAssigneeRuleDepExpressionVO(IExpressionType expression)
        {
            _expression = expression;
        }

        public CAssigneeRuleDepExpressionVO()
        {
            _expression = null;
        }

        public Boolean IsEmptyValue
        {
            get
            {
                return _expression == null;
            }
        }

        public IExpressionType Expression
        {
            get
            {
                return _expression;
            }
        }
    }
}
