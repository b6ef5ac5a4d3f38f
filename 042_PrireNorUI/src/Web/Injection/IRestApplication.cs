using Prirenor.Injection.Registration;

namespace PrireNor.Web.Injection
{
    /// <summary>
    /// The web application's dependency container, as CGlobalAsax builds (BuildInjector) and disposes it.
    /// </summary>
    public interface IRestApplication : IApplication
    {
    }
}
