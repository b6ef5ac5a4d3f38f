/*
 * Declares a factory contract that builds an IParser from a Schema supplied at call time.
 */
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Injection.MapAssistedFactory;

namespace Prirenor.Catalog.Serialization.Interfaces
{
    public interface IJsonParsersAssistedFactory : IAssistedInjectionFactory<IParser>
    {
        IParser Create(Schema schema);
    }
}
