/*
 * Plain holder for the outcome of one action fired by a data trigger on an entity record; the
 * trigger id may be null.
 */
using System;

namespace Prirenor.Interfaces.Jobs
{
    public class DataTriggerActionLog
    {
        public Guid IdEntity { get; set; }
        public long EntitySurrogateKey { get; set; }
        public Guid? IdDataTrigger { get; set; }
        public Guid IdAction { get; set; }
        public int EventType { get; set; }
        public bool ExecutionResult { get; set; }
        public string ExecutionMessage { get; set; }
    }
}
