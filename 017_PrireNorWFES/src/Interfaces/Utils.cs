/*
 * Finds a process transition by its GUID in the data context and returns its numeric id, for the
 * metadata converter's error handlers.
 */
using Prirenor.Injection.Attributes;
using Prirenor.DataServices;

namespace PrireNor.WFES.Interfaces
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class Utils : IUtils
    {
        public int GetTransitionIdFromDataContextService(System.Guid transitionGuid)
        {
            return DataContext.Processes.GetTransition(transitionGuid).Id;
        }
    }
}
