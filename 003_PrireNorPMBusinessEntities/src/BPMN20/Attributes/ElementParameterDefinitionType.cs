using System;

namespace PrireNor.PM.BusinessEntities.BPMN20.Attributes
{
    /// <summary>
    /// The simulation parameters an element may carry, one flag per parameter. Each name is the
    /// name of the BPSim parameter property it stands for (callers match them by name), in the
    /// order of ElementParameters: time, control, resource, priority and cost parameters.
    /// </summary>
    [Flags]
    public enum ElementParameterDefinitionType
    {
        None = 0,
        TransferTime = 1 << 0,
        QueueTime = 1 << 1,
        WaitTime = 1 << 2,
        SetUpTime = 1 << 3,
        ProcessingTime = 1 << 4,
        ValidationTime = 1 << 5,
        ReworkTime = 1 << 6,
        InterTriggerTimer = 1 << 7,
        TriggerCount = 1 << 8,
        Probability = 1 << 9,
        Condition = 1 << 10,
        Availability = 1 << 11,
        Quantity = 1 << 12,
        Selection = 1 << 13,
        Role = 1 << 14,
        Interruptible = 1 << 15,
        Priority = 1 << 16,
        FixedCost = 1 << 17,
        UnitCost = 1 << 18
    }
}
