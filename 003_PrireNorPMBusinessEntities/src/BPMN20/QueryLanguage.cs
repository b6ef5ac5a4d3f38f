namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Specifies the query language.
    /// </summary>
    public enum QueryLanguage
    {
        /// <summary>
        /// Default query language.
        /// </summary>
        Default
    }
}
