/*
 * Hands the binder this module's own assembly and namespace so it can register default interface
 * implementations from them.
 */
using Prirenor.Injection.Registration;

namespace Prirenor.Catalog.XPath
{
    using System.Reflection;

    public class GlobalXPathParserModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(GlobalXPathParserModule)), typeof(GlobalXPathParserModule).Namespace);
        }
    }
}
