using Prirenor.DA.Defs;

namespace PrireNor.PAL.historylog.Deserializer
{
    /// <summary>
    /// Class to deserialize the history log
    /// </summary>
    public interface IActionDeserializerGenerator
    {
        /// <summary>
        /// Deserialize the history log
        /// </summary>
        void DeserializeActions(byte[] historyLog, int version, LinkedHashtable<IScopeAction> actionsMap);
    }
}
