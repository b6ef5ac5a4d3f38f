using Prirenor.Injection.Factories;

namespace PrireNor.Resources.Multilanguage
{
    /// <summary>
    /// Gives the multilanguage manager of a type (default or precalculated).
    /// </summary>
    internal interface IMultilanguageManagerFactory : IFactory<MultilanguageManagerType, IMultilanguageManager>
    {
    }
}
