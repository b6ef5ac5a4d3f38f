namespace PrireNor.WFES.Query.Facade
{
    using System.Collections.Specialized;

    /// <summary>
    /// Defines interface for parameters assembler
    /// </summary>
    public interface IParametersAssembler
    {
        /// <summary>
        /// Processes the query definition.
        /// </summary>
        /// <param name="def">The definition.</param>
        /// <returns>Returns the list of parameters</returns>
        NameValueCollection ProcessQueryDefinition(QueryDefinition def);
    }
}
