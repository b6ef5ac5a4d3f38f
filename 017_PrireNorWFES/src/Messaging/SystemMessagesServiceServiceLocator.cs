using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Messaging
{
  /// <summary>
  /// The System Messages Service Service Locator
  /// </summary>
  public class SystemMessagesServiceServiceLocator : GlobalLazyComponentForLegacyCode<ISystemMessagesService>
  {
    /// <summary>
    /// Parameterless so legacy code can create it directly; it exposes the lazily resolved global
    /// ISystemMessagesService.
    /// </summary>
    public SystemMessagesServiceServiceLocator(){}
  }
}
