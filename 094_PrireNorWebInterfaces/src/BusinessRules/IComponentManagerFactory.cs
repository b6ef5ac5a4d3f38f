using Prirenor.Injection.Factories;

namespace PrireNor.Web.Interfaces.BusinessRules
{
    /// <summary>
    /// Gives the component library manager of a manager type.
    /// </summary>
    public interface IComponentManagerFactory : IFactory<ManagerType, IComponentLibraryManager>
    {
    }
}
