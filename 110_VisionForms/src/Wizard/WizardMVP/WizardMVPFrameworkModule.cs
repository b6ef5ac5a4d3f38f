/*
 * Dependency injection module for the wizard framework. Configure asks the binder to register
 * default interface implementations from the assembly that contains this module. The filter is a
 * one-entry array holding this module's namespace.
 */
using System.Windows.Forms;
using System.Reflection;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection.Modules;
using PrireNor.Commons.DependencyInjection.DependencyInjector;

namespace Vision.Forms.Wizard.WizardMVP
{
    public class WizardMVPFrameworkModule : IModule
    {
        public void Configure(IBinder binder)
        {            
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(WizardMVPFrameworkModule)), new string[] { typeof(WizardMVPFrameworkModule).Namespace });            
        }
    }
}
