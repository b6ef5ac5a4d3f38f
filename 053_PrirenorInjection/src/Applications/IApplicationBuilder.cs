/*
 * Contracts for building an application: a builder supplies its modules, and the factory takes
 * that builder, with an optional verify flag, to return and later dispose the application
 * instance.
 */
using Prirenor.Injection.Registration;
using System.Collections.Generic;

namespace Prirenor.Injection.Applications
{
    public interface IApplicationBuilder<TApplication> where TApplication : IApplication
    {
        List<IModule> GetApplicationModules();
    }

    public interface IApplicationFactory
    {
        TApplication BuildApplication<TApplication>(
            IApplicationBuilder<TApplication> applicationBuilder, bool verify = false) where TApplication : IApplication;

        void DisposeApplication<TApplication>(TApplication application) where TApplication : Registration.IApplication;
    }
}
