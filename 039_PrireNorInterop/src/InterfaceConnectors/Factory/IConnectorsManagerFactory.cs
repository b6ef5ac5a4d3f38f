using Prirenor.Injection.Factories;
using Prirenor.Metadata.Connectors;

namespace PrireNor.Interop.InterfaceConnectors.Factory
{
    /// <summary>
    /// Gives the connector integration manager of an action type.
    /// </summary>
    public interface IConnectorsManagerFactory : IFactory<ActionType, IConnectorIntegrationManager>
    {
    }
}
