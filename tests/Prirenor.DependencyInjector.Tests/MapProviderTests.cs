/*
 * Defines a Shape-to-IDrawer key-type mapping and checks the provider that the namespace scan
 * builds from it. DrawerMapping's attribute names the key type, the base type and the provider
 * interface. From it, the scan registers one IDrawerFactory that resolves each key's class through
 * the container. Triangle is left unmapped to exercise the missing-key path.
 */
using System.Collections.Generic;
using Prirenor.DependencyInjector.Tests.Maps;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;
using Prirenor.Injection.Registration;
using Xunit;

namespace Prirenor.DependencyInjector.Tests.Maps
{
    public enum Shape { Circle, Oval, Square, Triangle }

    public interface IDrawer { }

    public class RoundDrawer : IDrawer { }

    /// <summary>
    /// Singleton scope makes the provider's instance for Square the same object the container
    /// resolves directly.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class SquareDrawer : IDrawer { }

    // As 001's IMetadataStoreFactory: the provider interface declares nothing of its own.
    public interface IDrawerFactory : MapObjectProvider<Shape, IDrawer> { }

    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(Shape), BaseType = typeof(IDrawer), MapProviderType = typeof(IDrawerFactory))]
    class DrawerMapping : IKeyTypeMapping<Shape, IDrawer>
    {
        /// <summary>
        /// Circle and Oval map to the same class, and Triangle has no entry.
        /// </summary>
        public KeyTypeMap<Shape, IDrawer> GetKeyTypeMapping() => new KeyTypeMap<Shape, IDrawer>()
            .Add(Shape.Circle, Bind.To<RoundDrawer>())
            .Add(Shape.Oval, Bind.To<RoundDrawer>())
            .Add(Shape.Square, Bind.To<SquareDrawer>());
    }

    public class Canvas
    {
        /// <summary>
        /// Takes the provider through the constructor, so the test can compare it with a direct
        /// resolve.
        /// </summary>
        public Canvas(IDrawerFactory drawers) => Drawers = drawers;

        public IDrawerFactory Drawers { get; }
    }
}

namespace Prirenor.DependencyInjector.Tests
{
    public class MapProviderTests
    {
        private class MapsModule : IModule
        {
            /// <summary>
            /// Registers every attributed type in the Maps namespace, DrawerMapping included.
            /// </summary>
            public void Configure(IBinder binder) =>
                binder.RegisterDefaultInterfaceImplementations(typeof(MapsModule).Assembly, typeof(IDrawerFactory).Namespace);
        }

        // A module's namespace scan registers the key-type mapping's provider: constructors receive
        // one shared provider that gives the mapped class per key, built by the container.
        [Fact]
        public void ScannedMappingProvidesTheMappedInstancePerKey()
        {
            using (var injector = new SimpleInjectorImplementation())
            {
                new MapsModule().Configure(injector);
                var drawers = injector.Resolve<Canvas>().Drawers;

                // The provider handed to Canvas and the one resolved directly are the same object.
                Assert.Same(drawers, injector.Resolve<IDrawerFactory>());
                Assert.IsType<RoundDrawer>(drawers.GetInstance(Shape.Oval));
                Assert.Same(injector.Resolve<SquareDrawer>(), drawers.GetInstance(Shape.Square));
                Assert.True(drawers.KeyTypeMapping.HasKey(Shape.Circle));
                var all = drawers.GetAllInstances();
                // Three mapped keys give three entries, and Triangle is not among them.
                Assert.Equal(3, all.Count);
                Assert.IsType<RoundDrawer>(all[Shape.Circle]);
                // Circle and Oval share RoundDrawer: one instance per distinct type.
                Assert.Equal(2, drawers.GetAllInstancesWithoutDuplicates().Count);
            }
        }

        // An unmapped key: TryGetInstance answers false with no instance, GetInstance throws.
        [Fact]
        public void UnmappedKeyIsNotFound()
        {
            using (var injector = new SimpleInjectorImplementation())
            {
                new MapsModule().Configure(injector);
                var drawers = injector.Resolve<IDrawerFactory>();

                // On a miss, TryGetInstance leaves the out value null instead of throwing.
                Assert.False(drawers.TryGetInstance(Shape.Triangle, out var drawer));
                Assert.Null(drawer);
                Assert.True(drawers.TryGetInstance(Shape.Circle, out drawer));
                Assert.IsType<RoundDrawer>(drawer);
                Assert.Throws<KeyNotFoundException>(() => drawers.GetInstance(Shape.Triangle));
            }
        }
    }
}
