namespace PrireNor.WFES.Query.Facade
{
    using System.Collections.Specialized;

    /// <summary>
    /// Query Definition Interface
    /// </summary>
    public interface IQueryDefinition
    {
        /// <summary>
        /// Gets query configuration.
        /// </summary>
        /// <value>
        /// Query configuration.
        /// </value>
        QueryConfiguration Configuration { get; }

        /// <summary>
        /// Resolves parameters using assembler.
        /// </summary>
        /// <param name="assembler">The assembler.</param>
        /// <returns>Returns the list of parameters</returns>
        NameValueCollection ResolveParameters(IParametersAssembler assembler);
    }
}
