/*
 * Wraps a list of execution statements.
 */
using System.Collections.Generic;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class ElseExecutionStatement
    {
        private List<ExecutionStatement> _executionStatement;
        public List<ExecutionStatement> ExecutionStatement
        {
            get
            {
                // Created on first read, so the getter never returns null. Setting null resets it,
                // and the next read creates a fresh list.
                if (_executionStatement == null)
		        {
			        _executionStatement = new List<ExecutionStatement>();
		        }
		        return _executionStatement;
            }
            set
            {
                _executionStatement = value;
            }
        }
    }
}
