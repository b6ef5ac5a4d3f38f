/*
 * Pairs a built business key with an IsIncomplete flag; it is what the IExternalDataSource
 * overload of BuildFrom returns.
 */
namespace PrireNor.EntityManager
{
    using PrireNor.Util;
    using PrireNor.Configuration;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.EntityManager.DA;

    internal struct BusinessKeyResult
    {
        public BusinessKeyValue BusinessKey;
        public bool IsIncomplete;
    }
}
