/*
 * Registers default interface implementations from this module's assembly, passing only the
 * module's own namespace to the binder.
 */
using Prirenor.Injection.Registration;
using System;

namespace PrireNor.DocumentTemplates
{
    public class DocumentTemplatesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            // The module type supplies both the assembly and the namespace.
            Type source = typeof (DocumentTemplatesModule);
            binder.RegisterDefaultInterfaceImplementations(source.Assembly, new string[] { source.Namespace });
        }
    }
}
