/*
 * Asks the binder to register default interface implementations from this assembly, limited to
 * this module's namespace.
 */
using Prirenor.Injection.Registration;

namespace PrireNor.Render.JQuery
{
    public class RenderJqueryModule : IModule
    {
        public void Configure(IBinder binder)
        {
            var asmType = typeof(RenderJqueryModule);
            binder.RegisterDefaultInterfaceImplementations(asmType.Assembly, new string[] { asmType.Namespace });
        }
    }
}
