/*
 * Checks that a namespace scan registers a non-generic class, marked as default implementation,
 * for the closed generic interface it implements (IRepository<int>), so resolving that interface
 * yields the class.
 */
using System.Collections.Generic;
using Prirenor.DependencyInjector.Tests.ClosedGeneric;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Xunit;

namespace Prirenor.DependencyInjector.Tests
{
    /// <summary>
    /// A non-generic default implementation of a closed generic interface, here a
    /// key-type factory, is registered for that closed interface.
    /// </summary>
    public class ClosedGenericDefaultTests
    {
        [Fact]
        public void DefaultImplementation_OfAClosedGenericInterface_ResolvesForThatInterface()
        {
            using (var injector = new SimpleInjectorImplementation())
            {
                // The namespace of IRepository<> selects only the ClosedGeneric types below.
                injector.RegisterDefaultInterfaceImplementations(typeof(ClosedGenericDefaultTests).Assembly, typeof(IRepository<>).Namespace);

                Assert.IsType<NumberRepositoryFactory>(injector.Resolve<IRepository<int>>());
            }
        }
    }
}

namespace Prirenor.DependencyInjector.Tests.ClosedGeneric
{
    public interface IRepository<T> { }

    [DefaultInterfaceImplementation]
    public class NumberRepositoryFactory : FactoryBase<int, object>, IRepository<int>
    {
        /// <summary>
        /// The container supplies the injector argument when it builds the factory.
        /// </summary>
        public NumberRepositoryFactory(IDependencyInjector injector) : base(injector) { }

        /// <summary>
        /// An empty map, so the factory has no keys; the test looks only at which type resolves.
        /// </summary>
        protected override Dictionary<int, Bind.TypeBinding<object>> Types => new Dictionary<int, Bind.TypeBinding<object>>();
    }
}
