namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Specifies the Resource Participant type.
    /// </summary>
    public enum ResourceRoleType
    {
        /// <summary>
        /// Role participant type.
        /// </summary>
        Role,
        /// <summary>
        /// Entity participant type.
        /// </summary>
        Entity,
        Organizational,
        Person,
        QuantitativeRequired,
    }
}
