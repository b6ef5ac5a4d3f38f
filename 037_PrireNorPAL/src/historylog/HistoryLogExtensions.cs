/*
 * Reads cached fact children: scope 5, class Order, fact Lines and id 9 use region
 * APPLYFACTCHANGES@5 and key Order-Lines-9. A null log yields null.
 */
using System.Collections;
using PrireNor.Cache;
using PrireNor.PAL.Util;

namespace PrireNor.PAL.historylog
{
    public static class HistoryLogExtensions
    {
        public static ArrayList GetFactChildsFromCache(this IHistoryLog historyLog, IBaseEntity entity, string factName)
        {
            return (historyLog != null) ? (ArrayList)CCacheManager.OperationCache.GetData($"APPLYFACTCHANGES@{historyLog.getIdScope()}", $"{entity.getClassName()}-{factName}-{entity.getId()}") : null;
        }
    }
}
