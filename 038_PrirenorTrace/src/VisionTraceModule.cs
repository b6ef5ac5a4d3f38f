using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.Trace
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Prirenor.Trace
    /// namespace.
    /// </summary>
    public class VisionTraceModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(VisionTraceModule)), typeof(VisionTraceModule).Namespace);
        }
    }
}
