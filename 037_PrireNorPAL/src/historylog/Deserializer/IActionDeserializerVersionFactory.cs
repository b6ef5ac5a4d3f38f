using Prirenor.Injection.Factories;

namespace PrireNor.PAL.historylog.Deserializer
{
    /// <summary>
    /// Gives the history log reader for a stored log version.
    /// </summary>
    public interface IActionDeserializerVersionFactory : IFactory<HistoryLogVersion, IActionDeserializerGenerator>
    {
    }
}
