namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Specifies the type of sub-process used.
    /// </summary>
    public enum SubProcessType
    {
        /// <summary>
        /// Integrate sub-process
        /// </summary>
        Integrated = 1,

        /// <summary>
        /// Stand alone sub-process
        /// </summary>
        StandAlone = 2,

        /// <summary>
        /// None 
        /// </summary>
        None = 3
    }
}
