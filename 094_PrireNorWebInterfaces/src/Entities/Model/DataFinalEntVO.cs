/*
 * Extends CollectionsDataFiltered with FinalEnt, a list of rows in which each maps a field name to
 * a value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class DataFinalEntVO : CollectionsDataFiltered
    {
        public List<Dictionary<string,object>> FinalEnt { get; set; }

        /// <summary>
        /// The base's parameterless constructor leaves PagInf null, and the inherited paging
        /// getters read it, so PagInf must be set before serializing.
        /// </summary>
        public DataFinalEntVO(List<Dictionary<string,object>> finalEnt)
        {
            FinalEnt = finalEnt;
        }
    }
}
