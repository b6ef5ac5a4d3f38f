using Prirenor.Injection.Factories;

namespace PrireNor.Resources.PrecompiledServices
{
    /// <summary>
    /// Gives the precompiled multilanguage store of a type (all, database record, files, global cache).
    /// </summary>
    public interface IPrecompiledMultilanguageFactory : IFactory<PrecompiledMultilanguageType, IPrecompiledMultilanguage>
    {
    }
}
