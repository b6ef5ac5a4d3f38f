using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// The code of a rule: conditions joined by an operator, and the statements run when they hold
    /// or not.
    /// </summary>
    public class RuleCode
    {
        public int Operator { get; set; }

        public List<Condition> Conditions { get; set; }

        public List<ExecutionStatement> ExecutionStatements { get; set; }

        public List<ExecutionStatement> ElseExecutionStatements { get; set; }
    }
}
