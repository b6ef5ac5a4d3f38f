using System;
using Prirenor.Injection.Factories;

namespace PrireNor.OAuth2.DA.Provisioning
{
    /// <summary>
    /// Gives the web.config loader of a built-in (native) application by the application's id.
    /// </summary>
    public interface IWebConfigLoaderFactory : IFactory<Guid, IWebConfigLoader>
    {
    }
}
