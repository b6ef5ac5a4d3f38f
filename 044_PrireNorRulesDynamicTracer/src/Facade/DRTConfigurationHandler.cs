/*
 * Reports whether an OAuth2 server application is registered under one fixed GUID, by asking the
 * metadata manager through the global lazy locator. The two empty locator classes expose the
 * configuration handler and the interaction-server handler through that same locator.
 */
using Prirenor.Debugger;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Metadata.Interfaces;
using System;
using System.Security.Cryptography;

namespace PrireNor.Rules.DynamicTracer.Facade;

[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
public class DRTConfigurationHandler : IDRTConfigurationHandler
{
    private readonly Guid guidDRTOAuth2 = new Guid("4a3b6c4a-e5c5-47a1-8db1-15f92882b5ff");
    
    /// <summary>
    /// Returns true when the lookup returns any object, and false when it returns null, meaning
    /// nothing is registered under that GUID.
    /// </summary>
    public bool HasOAuthKeys()
    {
        var res = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetOAuth2ServerApplication(guidDRTOAuth2);
        return res != null;
    }
}

public class DRTConfigurationHandlerServicesLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IDRTConfigurationHandler>
{
}

public class InteractionServerHandlerServicesLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IInteractionServerHandler>
{
}
