/*
 * Registers this assembly's default interface implementations with the binder, limited to types in
 * this module's namespace.
 */
using System;
using Prirenor.Injection;
using Prirenor.Injection.Registration;

namespace PrireNor.ContentManager
{
    public class ContentManagerModule : IModule
    {
        public void Configure(IBinder binder)
        {
            Type type = typeof(ContentManagerModule);
            binder.RegisterDefaultInterfaceImplementations(type.Assembly, new string[] { type.Namespace });
        }
    }
}
