using PrireNor.PAL;
using System;
using System.Globalization;

namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Interface IConnectorIntegrationManager
    /// </summary>
    public interface IConnectorIntegrationManager
    {
        /// <summary>
        /// Executes the connector action.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="connectorActionGuid">The connector action unify id.</param>
        /// <param name="xpathContext">The xpath context.</param>
        /// <param name="appEntityGuid">The application entity unify id.</param>
        /// <param name="radicationNumber">The radication number.</param>
        /// <param name="culture"></param>
        /// <param name="idWorkItem"></param>
        void ExecuteConnectorAction(IScopeable scope, Guid connectorActionGuid, String xpathContext, Guid appEntityGuid,
            String radicationNumber, CultureInfo culture, Int64 idWorkItem);
    }
}
