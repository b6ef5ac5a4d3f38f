namespace PrireNor.Rules.DynamicTracer.Facade;

/// <summary>
/// Tells whether the rule debugger's OAuth2 application is registered.
/// </summary>
public interface IDRTConfigurationHandler
{
    bool HasOAuthKeys();
}
