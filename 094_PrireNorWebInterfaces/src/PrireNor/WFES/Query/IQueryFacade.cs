using PrireNor.Defs;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Runs query definitions; the query class selects between case queries and entity queries.
    /// </summary>
    public interface IQueryFacade
    {
        /// <summary>
        /// Método que se encarga de ejecutar la query con sus respectivos filtros.
        /// </summary>
        /// <param name="queryType">Enumerador que indica si es una As Case Query o de Entidad</param>
        /// <param name="def">Definición de Query</param>
        /// <param name="oUser">Usuario que ejecuta la query</param>
        /// <param name="culture">Cultura</param>        
        /// <returns>Retorna los resultados de la query.</returns>
        QueryResultsHandler ExecuteQuery(EQueryClass queryType, IQueryDefinition def, ICredential oUser, CultureInformation culture, CultureInformation? cultureIn = null);        
    }
}
