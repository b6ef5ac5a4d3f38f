namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Specifies the participant type.
    /// </summary>
    public enum ParticipantType
    {
        /// <summary>
        /// Role participant type.
        /// </summary>
        Role,
        /// <summary>
        /// Entity participant type.
        /// </summary>
        Entity
    }
}
