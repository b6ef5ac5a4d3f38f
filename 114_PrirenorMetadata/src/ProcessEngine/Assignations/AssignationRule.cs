using System;
using System.Collections.Generic;
using Prirenor.Metadata.MetadataManager;

namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// A rule of an assignation condition: the users, groups, user property, stakeholder, expression
    /// or variable it compares (by Type) with Operator against Value or the DataBinding xpath.
    /// </summary>
    public class AssignationRule
    {
        public AssignationRuleType? Type { get; set; }

        public RuleOperator Operator { get; set; }

        /// <summary>The user property the rule compares.</summary>
        public Guid? Property { get; set; }

        public Guid? Value { get; set; }

        /// <summary>The rule (expression) whose result the rule compares.</summary>
        public Guid? Expression { get; set; }

        public Guid? Stakeholder { get; set; }

        public BaXpath DataBinding { get; set; }

        /// <summary>User ids.</summary>
        public List<int> Users { get; set; }

        /// <summary>User group ids.</summary>
        public List<Guid> Groups { get; set; }
    }
}
