namespace Prirenor.MD.BusinessEntities.Assignations
{
    /// <summary>
    /// Types of assignation method
    /// </summary>
    public enum AssignationsMethodType
    {
        /// <summary>
        /// Assigned to everyone, taken by a user
        /// </summary>
        EveryoneTakenByUser = 1,

        /// <summary>
        /// Sequential assignation
        /// </summary>
        Secuential = 2,

        /// <summary>
        /// Assignation by load
        /// </summary>
        Load = 3,

        /// <summary>
        /// Manual assignation
        /// </summary>
        Manual = 4,

        /// <summary>
        /// Assigned to the first taker
        /// </summary>
        FirstTaker = 5,
    }
}
