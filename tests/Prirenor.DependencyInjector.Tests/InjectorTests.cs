/*
 * Tests the injector's registration rules: a module-driven application build, rejection of
 * ambiguous default implementations, and assisted property injection. The build test goes through
 * the process-wide ApplicationFactory and service locator. It disposes the application in finally
 * because that state outlives the test.
 */
using System;
using System.Collections.Generic;
using Prirenor.DependencyInjector.Tests.Assisted;
using Prirenor.DependencyInjector.Tests.Services;
using Prirenor.Injection.Applications;
using Prirenor.Injection.Registration;
using Prirenor.Injection.ServiceLocator;
using Xunit;

namespace Prirenor.DependencyInjector.Tests
{
    public class InjectorTests
    {
        private class ServicesModule : IModule
        {
            /// <summary>
            /// Scans only the Services namespace, so the Conflicting and TwoInterfaces types in the
            /// same assembly stay out.
            /// </summary>
            public void Configure(IBinder binder) =>
                binder.RegisterDefaultInterfaceImplementations(typeof(ServicesModule).Assembly, typeof(IClock).Namespace);
        }

        private class Builder : IApplicationBuilder<TestApplication>
        {
            public List<IModule> GetApplicationModules() => new List<IModule> { new ServicesModule() };
        }

        // The wiring job: modules register the attributed default implementations, the factory
        // builds the application from them and publishes the container to the service locator.
        [Fact]
        public void BuildsAnApplicationFromItsModules()
        {
            var application = ApplicationFactory.Instance.BuildApplication(new Builder(), verify: true);
            try
            {
                Assert.IsType<Clock>(application.Clock);
                Assert.IsType<Store>(application.Store);
                var injector = ServiceLocatorInstance.Instance.Injector;
                // Store is registered as a singleton, so the locator's container returns the same
                // object. Clock is given no scope, and the expected result is a new instance on
                // each resolve.
                Assert.Same(application.Store, injector.Resolve<IStore>());
                Assert.NotSame(application.Clock, injector.Resolve<IClock>());
            }
            finally
            {
                ApplicationFactory.Instance.DisposeApplication(application);
            }
        }

        [Theory]
        [InlineData("Prirenor.DependencyInjector.Tests.Conflicting", typeof(Exception))]
        [InlineData("Prirenor.DependencyInjector.Tests.TwoInterfaces", typeof(ArgumentException))]
        public void RejectsAmbiguousDefaultImplementations(string nameSpace, Type exceptionType)
        {
            using (var injector = new SimpleInjectorImplementation())
            {
                var error = Record.Exception(() => injector.RegisterDefaultInterfaceImplementations(typeof(InjectorTests).Assembly, nameSpace));
                Assert.IsType(exceptionType, error);
            }
        }

        [Fact]
        public void AssistedFieldsSetThePropertyNamedByTheParameter()
        {
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterType<Greeter>();
                // The lambda's parameter name, Name, picks the property to set, and its body gives
                // the value.
                var greeter = injector.Resolve<Greeter>(Name => "Ann");
                Assert.Equal("Ann", greeter.Name);
            }
        }
    }
}
