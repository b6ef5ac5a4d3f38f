/*
 * Declares one call that runs a connector action against a scope, radication number, culture and
 * work item.
 */
using System;
using System.Globalization;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.Connectors
{
    public interface IConnectorsActionsFacade
    {    
        void ExecuteConnectorAction(IScopeable scope, Guid connectorActionGuid, String xpathContext, Guid appEntityGuid, String radicationNumber, CultureInfo culture, Int64 workitemId);
    }
}
