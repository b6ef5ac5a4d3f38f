using Prirenor.Injection.Factories;

namespace Prirenor.Catalog.Serialization.Interfaces
{
    /// <summary>
    /// Gives the json parser of each JsonParserType.
    /// </summary>
    public interface IJsonParsersFactory : IFactory<JsonParserType, IParser>
    {
    }
}
