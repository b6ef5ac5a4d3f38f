using Prirenor.Injection.Registration;

namespace PrireNor.Commons.DependencyInjection.Applications
{
    /// <summary>
    /// Builds an application: registers the modules its builder gives and resolves it.
    /// </summary>
    public interface IApplicationFactory
    {
        TApplication BuildApplication<TApplication>(IApplicationBuilder<TApplication> applicationBuilder)
            where TApplication : IApplication;
    }
}
