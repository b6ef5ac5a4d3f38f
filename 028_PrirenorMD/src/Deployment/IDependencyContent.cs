using PrireNor.PL.Entities.Validations.Advise;

namespace Prirenor.MD.Deployment
{

    /// <summary>
    /// Explicit values start at 1, so a default zero value matches no member.
    /// </summary>
    public enum DependencyServicesType
    {
        Catalog = 1,
        Relational = 2
    }

    /// <summary>
    /// It is a workspace that contains all catalog elements
    /// and relational elements that will each deployment processes.
    /// </summary>
    public interface IDependencyContent
    {
        AdviseDictionary Advises { get; }
    }
}
