using System;
using Prirenor.Injection.Factories;
using Prirenor.Injection.MapFactory;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Registers the modeler's services in the legacy service locators, and resets them.
    /// </summary>
    internal interface IProcessModelerServiceLocators
    {
        void RegisterServices();

        void UnregisterServices();
    }

    /// <summary>
    /// Gives the lazy service of each service locator type (the map is
    /// ProcessModelerServiceLocatorsFactoryMapping).
    /// </summary>
    internal interface IProcessModelerServiceLocatorsFactory : MapObjectProvider<Type, ILazyObject>
    {
    }
}
