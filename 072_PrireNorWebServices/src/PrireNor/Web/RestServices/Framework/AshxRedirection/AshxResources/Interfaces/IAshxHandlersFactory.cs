using System;
using Prirenor.Injection.Factories;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;

namespace Prirenor.Web.RestServices.Framework.AshxRedirection.AshxResources.Interfaces
{
    /// <summary>
    /// Gives the ashx handler registered for a handler type.
    /// </summary>
    public interface IAshxHandlersFactory : IFactory<Type, IAshxHandler>
    {
    }
}
