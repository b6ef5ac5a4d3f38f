using Prirenor.Catalog;
using Prirenor.Injection.Factories;
using PrireNor.Interop.Rpa;

namespace PrireNor.Web.Interfaces.Rpa.Code
{
    /// <summary>
    /// Gives the RPA manager of a vendor's process instance type. It names PrireNor.Interop's
    /// IRpaManager, so it is declared here and not in PrireNor.Web.Interfaces.
    /// </summary>
    public interface IRpaManagersFactory : IFactory<Objects, IRpaManager>
    {
    }
}
