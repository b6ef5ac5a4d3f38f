/*
 * Evaluates XPath query parameter objects into typed results: base entities, the first or nth
 * element, plain values, rule outcomes, and checks for whether data exists.
 */
using System.Collections.Generic;
using PrireNor.EntityManager.DataQuery;
using PrireNor.EntityManager.XpathQuery;

namespace PrireNor.EntityManager.XpathQuery
{
    public interface IXpathEvaluatorService
    {
        T GetBaseEntity<T>(XpathQueryParameterVO xpathQueryVO);
        /// <summary>
        /// Each method with a ByGuid suffix pairs with a plain counterpart that takes the same
        /// parameter object.
        /// </summary>
        T GetBaseEntityByGuid<T>(XpathQueryParameterVO xpathQueryVO);
        T GetFirstResult<T>(XpathQueryParameterVO xpathQueryVO);
        T GetNElement<T>(XpathQueryParameterVO xpathQueryVO);
        T GetXpathValue<T>(XpathQueryParameterVO xpathQueryVO);
        T GetXpathValueByGuid<T>(XpathQueryParameterVO xpathQueryVO);
        /// <summary>
        /// The batch form takes a list of query parameters and returns a list of results of one
        /// type.
        /// </summary>
        List<T> GetXpathValueBatch<T>(List<XpathQueryParameterVO> xpathQueryVOs);
        bool HasData(XpathQueryParameterVO xpathQueryVO);
        bool HasDataByGuid(XpathQueryParameterVO xpathQueryVO);
        T ExecuteRule<T>(XpathQueryParameterVO xpathQueryVO);
    }
}
