/*
 * Holds the types that the injector tests scan, one namespace per scenario, so each scan sees only
 * its own case.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;

namespace Prirenor.DependencyInjector.Tests.Services
{
    public interface IClock { }

    public interface IStore { }

    // An internal constructor, as 001's facades have: only the container creates them.
    [DefaultInterfaceImplementation]
    public class Clock : IClock { internal Clock() { } }

    /// <summary>
    /// The interface is named and the scope is singleton, so every resolve of IStore returns the
    /// same Store.
    /// </summary>
    [DefaultInterfaceImplementation(typeof(IStore), LifetimeScopeType.Singleton)]
    public class Store : IStore { }

    public class TestApplication : IApplication
    {
        public TestApplication(IClock clock, IStore store)
        {
            Clock = clock;
            Store = store;
        }

        public IClock Clock { get; }
        public IStore Store { get; }
    }
}

namespace Prirenor.DependencyInjector.Tests.Conflicting
{
    public interface IService { }

    /// <summary>
    /// The default-implementation attribute together with a separate singleton scope attribute;
    /// scanning this namespace is expected to throw Exception.
    /// </summary>
    [DefaultInterfaceImplementation]
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class Service : IService { }
}

namespace Prirenor.DependencyInjector.Tests.TwoInterfaces
{
    public interface IFirst { }

    public interface ISecond { }

    /// <summary>
    /// Two interfaces and none named in the attribute; scanning this namespace is expected to throw
    /// ArgumentException.
    /// </summary>
    [DefaultInterfaceImplementation]
    public class Both : IFirst, ISecond { }
}

namespace Prirenor.DependencyInjector.Tests.Assisted
{
    public class Greeter
    {
        public string Name { get; set; }
    }
}
