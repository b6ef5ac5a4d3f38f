/*
 * Registers the default interface implementations found in this module's assembly and namespace.
 */
using System;
using Prirenor.Injection.Registration;

namespace PrireNor.Web.Services.Rest.StakeholderHandler.Util
{
    public class UtilModule : IModule
    {
        public void Configure(IBinder binder)
        {
            Type t = typeof(UtilModule);
            binder.RegisterDefaultInterfaceImplementations(t.Assembly, t.Namespace);
        }
    }
}
