using System;

namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// One way of choosing the performers of a task (by Type): the condition the candidates meet, the
    /// method that picks among them, and the rule that must hold for the precondition to apply.
    /// </summary>
    public class Precondition
    {
        public PerformersType Type { get; set; }

        public AssignationMethod Method { get; set; }

        public Condition Condition { get; set; }

        public Guid? Rule { get; set; }
    }
}
