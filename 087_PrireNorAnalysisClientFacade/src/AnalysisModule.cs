/*
 * Registers with the binder the default interface implementations found in this module's own
 * assembly and namespace.
 */
#region Using statements
using Prirenor.Injection.Registration;
#endregion

namespace PrireNor.Analysis.ClientFacade
{
    public class AnalysisModule : IModule
    {
        public void Configure(IBinder binder)
        {
            var typeClass = typeof(AnalysisModule);
            binder.RegisterDefaultInterfaceImplementations(typeClass.Assembly, typeClass.Namespace);
        }
    }
}
