/*
 * Carries the columns of a workflow definition row, with its workflow id, a byte array file and
 * its check-out fields. Unlike the other relational types here, it implements no interface and has
 * no mapping method, so it is filled only by direct property assignment.
 */
using System;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    /// <summary>
    /// Workflow defnition info
    /// </summary>
    internal class WorkflowDefinitionRelational
    {
        public int idWorkFlowDefinition { get; set; }
        public int idWorkflow { get; set; }
        public byte[] wfdFile { get; set; }
        public bool wfdCheckOut { get; set; }
        public string wfdCheckOutUser { get; set; }
        public DateTime? wfdCheckOutDate { get; set; }
        public string wfdCheckOutFolder { get; set; }
        public string wfdCheckOutMachine { get; set; }
        public Guid guidWorkflowDefinition { get; set; }
        public short dplyWorkflowDefinition { get; set; }
    }
}
