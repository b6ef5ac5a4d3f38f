namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    /// Posible values to represent OnEndStep
    /// </summary>
    public enum OnEndStepDefinition
    {
        /// <summary>
        /// default(OnEndStepDefinition) is 0, which names no step outcome.
        /// </summary>
        Next_Step = 1,
        Quit_Success = 2,
        Quit_Failure = 3
    }
}
