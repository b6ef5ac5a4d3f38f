using System;
using System.Collections.Generic;

namespace PrireNor.EntityManager.XpathQuery
{
    /// <summary>
    /// Parameters of one query of IXpathEvaluatorService, built fluently:
    /// XpathQueryParameterVO.Builder().addGuidClass(g).addIdSurrogateKey(k).Query(service.Method).
    /// </summary>
    public class XpathQueryParameterVO
    {
        public Guid GuidClass { get; private set; }

        public long IdSurrogateKey { get; private set; }

        public static XpathQueryParameterVO Builder()
        {
            return new XpathQueryParameterVO();
        }

        public XpathQueryParameterVO addGuidClass(Guid guidClass)
        {
            GuidClass = guidClass;
            return this;
        }

        public XpathQueryParameterVO addIdSurrogateKey(long idSurrogateKey)
        {
            IdSurrogateKey = idSurrogateKey;
            return this;
        }

        /// <summary>
        /// Runs the query with these parameters and returns its result as a one-item list.
        /// </summary>
        public List<T> Query<T>(Func<XpathQueryParameterVO, T> query)
        {
            return new List<T> { query(this) };
        }
    }
}
