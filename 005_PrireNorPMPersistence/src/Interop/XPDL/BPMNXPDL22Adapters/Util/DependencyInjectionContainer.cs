/*
 * Wraps a Unity container given at construction and exposes it through a property only this class
 * can set.
 */
using Microsoft.Practices.Unity;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util
{
    internal class DependencyInjectionContainer
    {
        public IUnityContainer Container { get; private set; }

        public DependencyInjectionContainer(IUnityContainer container)
        {
            this.Container = container;
        }
    }
}
