using Prirenor.DA.Defs;
using PrireNor.PAL.historylog;

namespace PrireNor.PAL.Deserializer
{
    /// <summary>
    /// Rebuilds the scope actions of a stored history log, by the version it was written in.
    /// </summary>
    public interface IActionDeserializerFacade
    {
        void DeserializeActions(byte[] historyLog, int version, LinkedHashtable<IScopeAction> actionsMap);
    }
}
