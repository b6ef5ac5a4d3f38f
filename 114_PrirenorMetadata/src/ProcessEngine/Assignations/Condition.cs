using System.Collections.Generic;

namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// A condition of an assignation precondition: its rules and nested conditions, joined by Operator.
    /// </summary>
    public class Condition
    {
        public Operator Operator { get; set; }

        public List<AssignationRule> Rules { get; set; }

        public List<Condition> Conditions { get; set; }
    }
}
