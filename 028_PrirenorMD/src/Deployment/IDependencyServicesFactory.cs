using Prirenor.Injection.Factories;

namespace Prirenor.MD.Deployment
{
    /// <summary>
    /// Gives the dependency services bound to each dependency services type.
    /// </summary>
    public interface IDependencyServicesFactory : IFactory<DependencyServicesType, IDependencyServices>
    {
    }
}
