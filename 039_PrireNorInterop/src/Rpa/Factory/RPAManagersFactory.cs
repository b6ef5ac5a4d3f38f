/*
 * Maps each of three RPA instance kinds to the manager class that handles it: UiPath process
 * instances, BluePrism process instances and Automation Anywhere queue instances. The factory is
 * registered as a singleton default implementation and hands its injector to FactoryBase, which
 * works from the Types table.
 */
using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Interop.Rpa.AutomationAnywhere;
using PrireNor.Interop.Rpa.BluePrism;
using PrireNor.Web.Interfaces.Rpa.Code;
using System.Collections.Generic;

namespace PrireNor.Interop.Rpa.Factory
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RpaManagersFactory : FactoryBase<Objects, IRpaManager>, IRpaManagersFactory
    {
        public RpaManagersFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read, so callers never share or alter one table; a
        /// key not listed here has no binding.
        /// </summary>
        protected override Dictionary<Objects, TypeBinding<IRpaManager>> Types
        {
            get
            {
                return new Dictionary<Objects, TypeBinding<IRpaManager>>
                {
                    { Objects.InterfaceRpaUiPathProcessInstance, Bind.To<UIPathRpaManager>() },
                    { Objects.InterfaceBluePrismProcessInstance, Bind.To<RpaBluePrismManager>() },
                    { Objects.InterfaceRpaAAQueueInstance, Bind.To<RpaAutomationAnywhereManager>() }
                };
            }
        }
    }


}
