/*
 * Rule logic: a list of Conditions, two lists of execution statements and a string Operator. Each
 * list is created on first read, so readers can iterate without a null check. Setting a list to
 * null makes the next read create a fresh empty list.
 */
using System.Collections.Generic;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class RuleCode
    {
        private List<Condition> _conditions;
        private List<ExecutionStatement> _executionStatements;
        /// <summary>
        /// The else statements are a plain list of ExecutionStatement, not the
        /// ElseExecutionStatement wrapper class.
        /// </summary>
        private List<ExecutionStatement> _elseExecutionStatements;
        public List<Condition> Conditions
        {
            get
            {
                if (_conditions == null)
		        {
			        _conditions = new List<Condition>();
		        }
		        return _conditions;
            }
            set
            {
                _conditions = value;
            }
        }
        public List<ExecutionStatement> ExecutionStatements
        {
            get
            {
                if (_executionStatements == null)
		        {
			        _executionStatements = new List<ExecutionStatement>();
		        }
		        return _executionStatements;
            }
            set
            {
                _executionStatements = value;
            }
        }
        public List<ExecutionStatement> ElseExecutionStatements 
        {
            get
            {
                if (_elseExecutionStatements == null)
		        {
			        _elseExecutionStatements = new List<ExecutionStatement>();
		        }
		        return _elseExecutionStatements;
            }
            set
            {
                _elseExecutionStatements = value;
            }
        }
        /// <summary>
        /// A plain string, whereas each Condition holds an Operator object.
        /// </summary>
        public string Operator { get; set; }
    }
}
