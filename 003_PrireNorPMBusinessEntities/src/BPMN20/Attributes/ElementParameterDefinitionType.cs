using System;

namespace PrireNor.PM.BusinessEntities.BPMN20.Attributes
{
    /// <summary>
    /// The simulation parameters an element may carry, one flag per parameter. Each name is the
    /// name of the BPSim parameter property it stands for (callers match them by name), in the
    /// order of ElementParameters: time, control, resource, priority and cost parameters.
    /// </summary>
    [Flags]
    public enum ElementParameterDefinitionType : long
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
        UnitCost = 1 << 18,

        // Added: the parameter kinds the element parameters editor of PrireNor.PM.UI.Controls names (its page matches them by name).
        AssignmentPriority = 1L << 19,
        AvailabilityParameter = 1L << 20,
        ConditionParameter = 1L << 21,
        ConditionProbability = 1L << 22,
        Cost = 1L << 23,
        DestinationProbability = 1L << 24,
        Duration = 1L << 25,
        FixedCostParameter = 1L << 26,
        FlowCondition = 1L << 27,
        InterTriggerTimerParameter = 1L << 28,
        InterruptibleParameter = 1L << 29,
        NotSet = 1L << 30,
        PriorityParameter = 1L << 31,
        ProbabilityParameter = 1L << 32,
        Processing = 1L << 33,
        ProcessingAndQueueTime = 1L << 34,
        ProcessingTimeParameter = 1L << 35,
        QuantityParameter = 1L << 36,
        QueueTimeParameter = 1L << 37,
        ResultSetLimit = 1L << 38,
        ReworkTimeParameter = 1L << 39,
        SelectionExpression = 1L << 40,
        SelectionParameter = 1L << 41,
        SetUpTimeParameter = 1L << 42,
        TransferTimeParameter = 1L << 43,
        TriggerCountParameter = 1L << 44,
        UnitCostParameter = 1L << 45,
        ValidationTimeParameter = 1L << 46,
        WaitTimeParameter = 1L << 47
    }
}
