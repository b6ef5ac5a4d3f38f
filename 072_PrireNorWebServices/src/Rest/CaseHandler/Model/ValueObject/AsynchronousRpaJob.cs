/*
 * Flat value object for one asynchronous RPA job row: its identity, scheduling and processing
 * fields, the linked case and work item, and display names for the task and process. Every member
 * is a plain auto-property with no logic, so it serializes as-is. The non-nullable DateTime fields
 * hold DateTime.MinValue until they are set, and no field is validated here.
 */
namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Value object that describes a single AsynchronousRpaJob .
    /// </summary>
    public class AsynchronousRpaJob
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Type { get; set; }
        public DateTime CreationDate { get; set; }
        public bool Enabled { get; set; }
        public long IdCreatorUser { get; set; }
        public DateTime NextRunTime { get; set; }
        public long WorkItem { get; set; }
        public int Case { get; set; }
        public bool Deleted { get; set; }
        public int Processing { get; set; }
        public DateTime LastProccesingTime { get; set; }
        public int Priority { get; set; }
        public long BackgroundJobId { get; set; }
        public DateTime ExecutionDate { get; set; }
        public string RadNumber { get; set; }
        public string TaskName { get; set; }
        public string ProcessName { get; set; }
        public DateTime LastProccessDate { get; set; }
        public int IdWfClass { get; set; }
        public int IdTask { get; set; }
        public int Count { get; set; }
    }

}
