/*
 * Checks that ApplicationFactory builds an application from a builder's modules. GreetingModule
 * binds IGreeter to Greeter as a single instance and registers GreetingApplication, whose
 * constructor takes the greeter twice. Builder<T> lets the same module set drive both a resolvable
 * application and BrokenApplication, whose only dependency is never registered.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection.Applications;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.Modules;
using Prirenor.Injection.Attributes;
using IApplication = Prirenor.Injection.Registration.IApplication;
using Xunit;

namespace PrireNor.Commons.Tests
{
    public interface IGreeter { string Greet(string name); }

    public class Greeter : IGreeter
    {
        public string Greet(string name) { return "Hello " + name; }
    }

    public interface IUnregistered { }

    public class GreetingApplication : IApplication
    {
        /// <summary>
        /// Asking for IGreeter twice lets the test see whether the single-instance scope hands back
        /// one shared object.
        /// </summary>
        public GreetingApplication(IGreeter greeter, IGreeter again)
        {
            Greeter = greeter;
            Again = again;
        }

        public IGreeter Greeter { get; private set; }
        public IGreeter Again { get; private set; }
    }

    public class BrokenApplication : IApplication
    {
        /// <summary>
        /// GreetingModule has no binding for IUnregistered, so resolving this constructor has to
        /// fail.
        /// </summary>
        public BrokenApplication(IUnregistered missing) { }
    }

    public class GreetingModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterType<IGreeter, Greeter>(LifetimeScopeType.SingleInstance)
                  .RegisterType<GreetingApplication>();
        }
    }

    public class Builder<TApplication> : IApplicationBuilder<TApplication> where TApplication : IApplication
    {
        public List<IModule> GetApplicationModules() { return new List<IModule> { new GreetingModule() }; }
    }

    /// <summary>DI applications: a builder's modules are registered, then the application is resolved.</summary>
    public class DependencyInjectionTests
    {
        [Fact]
        public void BuildApplication_RegistersModulesAndResolvesTheApplicationWithItsSingletons()
        {
            var application = ApplicationFactory.Instance.BuildApplication(new Builder<GreetingApplication>());

            Assert.Equal("Hello Ann", application.Greeter.Greet("Ann"));
            // The same reference, not merely equal output, shows that SingleInstance was honoured.
            Assert.Same(application.Greeter, application.Again);
        }

        [Fact]
        public void BuildApplication_FailsWhenADependencyIsNotRegistered()
        {
            // ThrowsAny accepts whatever exception type the container raises for the missing
            // binding.
            Assert.ThrowsAny<Exception>(() => ApplicationFactory.Instance.BuildApplication(new Builder<BrokenApplication>()));
        }
    }
}
