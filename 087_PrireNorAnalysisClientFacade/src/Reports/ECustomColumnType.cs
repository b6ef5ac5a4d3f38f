namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Defines the type of the Customized Column
    /// </summary>
    public enum ECustomColumnType
    {
        /// <summary>
        /// Vocabulary type
        /// </summary>
        Vocabulary,

        /// <summary>
        /// Attribute type
        /// </summary>
        Attribute,

        /// <summary>
        /// Internal type
        /// </summary>
        Internal
    }
}
