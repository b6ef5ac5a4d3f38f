using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    /// <summary>
    /// This class is supposed to be used by legacy code
    /// Must be avoided to the maximum
    /// </summary>
    public class AssignationManagerServiceLocator : GlobalLazyComponentForLegacyCode<IAssignationManager>
    {
    }
}
