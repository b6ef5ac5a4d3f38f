using System;
using System.Threading.Tasks;
using PrireNor.Defs;

namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    /// <summary>
    /// GetTaskByProcess sets only GuidTask and TaskName. IdTask and TaskType stay at their
    /// defaults.
    /// </summary>
    public class DynamicTracerRuleTaskVO
    {
        //
        // Summary:
        //     Int Task
        public int IdTask { get; set; }

        //
        // Summary:
        //     Guid Task
        public Guid? GuidTask { get; set; }

        //
        // Summary:
        //     TaskName
        public string TaskName { get; set; }

        //
        // Summary:
        //     Type Task
        public ETaskType? TaskType { get; set; }
    }
}
