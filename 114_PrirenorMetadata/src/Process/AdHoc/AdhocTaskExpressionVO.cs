using System;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The expression of a transition of a live process task, as the modeler sends it.
    /// </summary>
    public class AdhocTaskExpressionVO
    {
        public Guid ProcessId { get; set; }

        public Guid TaskId { get; set; }

        public Guid SuccessorTaskId { get; set; }

        public Expression Expression { get; set; }
    }
}
