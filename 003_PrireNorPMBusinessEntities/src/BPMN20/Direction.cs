namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Specifies the direction of a relationship.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// One.
        /// </summary>
        One,
        /// <summary>
        /// Both.
        /// </summary>
        Both
    }
}
