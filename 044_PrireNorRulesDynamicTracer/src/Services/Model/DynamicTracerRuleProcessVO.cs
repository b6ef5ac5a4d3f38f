using System;

namespace PrireNor.Rules.DynamicTracer.Services.Model
{
    /// <summary>
    /// GetProcess fills only GuidProcess, ProcessName, DisplayName and Disabled. IdProcess and
    /// Description stay at their defaults.
    /// </summary>
    public class DynamicTracerRuleProcessVO
    {
        //
        // Summary:
        //     Guid Process
        public Guid? GuidProcess { get; set; }

        //
        // Summary:
        //     Int Process
        public int IdProcess { get; set; }
        //
        // Summary:
        //     Process Name
        public string ProcessName { get; set; }

        //
        // Summary:
        //     Display Name
        public string DisplayName { get; set; }

        //
        // Summary:
        //     Description
        public string Description { get; set; }

        //
        // Summary:
        //     Disabled
        public bool Disabled { get; set; }
    }
}
