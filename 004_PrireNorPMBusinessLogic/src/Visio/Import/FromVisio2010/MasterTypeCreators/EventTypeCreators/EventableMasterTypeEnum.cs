namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.EventTypeCreators
{
    /// <summary>
    /// Positions in the BPMN event shape's BpmnEventType list of Visio 2010: Start; Start
    /// (Non-Interrupting); Intermediate; Intermediate (Non-Interrupting); Intermediate (Throwing); End.
    /// </summary>
    internal enum EventableMasterTypeEnum
    {
        Start = 0,
        StartNonInterrupting = 1,
        IntermediateCatch = 2,
        IntermediateNonInterrupting = 3,
        IntermediateThrow = 4,
        End = 5
    }
}
