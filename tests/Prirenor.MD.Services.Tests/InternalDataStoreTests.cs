/*
 * Tests InternalDataStore over an InternalInitializer whose sources come from a hand-built map
 * holding only the internal-function source. NewStore builds a fresh store for each use. The tests
 * cover loading one built-in function by id and all of them by type, the existence checks, and the
 * exceptions for an empty or unknown id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Injection.MapFactory;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Initialization;
using Prirenor.MD.Services.Persistence.Internal;
using Prirenor.MD.Services.Policies;
using Xunit;

namespace Prirenor.MD.Services.Tests
{
    public class InternalDataStoreTests
    {
        /// <summary>
        /// The id the built-in Sum function is expected to have in the store.
        /// </summary>
        static readonly Guid Sum = new Guid("5174ED87-93F5-4398-9A2B-B79A64765E86");

        // Stands in for the container's map of in-memory sources: one kind, one source.
        class SourceMap : IInternalMetadataSourceProvider
        {
            readonly Dictionary<Objects, IMetadataSource> _map = new Dictionary<Objects, IMetadataSource>
            {
                { Objects.InternalFunction, new InternalFunctionSource() }
            };
            /// <summary>
            /// This returns null; the dictionary answers every instance lookup below.
            /// </summary>
            public IKeyTypeMappingDefinition<Objects, IMetadataSource> KeyTypeMapping => null;
            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for any kind other than
            /// InternalFunction.
            /// </summary>
            public IMetadataSource GetInstance(Objects key) => _map[key];
            public bool TryGetInstance(Objects key, out IMetadataSource instance) => _map.TryGetValue(key, out instance);
            public Dictionary<Objects, IMetadataSource> GetAllInstances() => _map;
            public List<IMetadataSource> GetAllInstancesWithoutDuplicates() => _map.Values.ToList();
        }

        static InternalDataStore NewStore() => new InternalDataStore(new InternalInitializer(new SourceMap()));

        [Fact]
        public void Store_loads_and_finds_the_builtin_functions()
        {
            var store = NewStore();

            // EMetadataItem.All is passed on every load here.
            var sum = store.Load<InternalFunction>(Sum, EMetadataItem.All);
            Assert.Equal(InternalFunctionType.Sum, sum.FunctionType);
            Assert.Equal("Sum", sum.Name);
            // The source supplies six built-in functions in all.
            Assert.Equal(6, store.Load<InternalFunction>(EMetadataItem.All).Count);

            Assert.True(store.ExistsById<InternalFunction>(Sum));
            // The non-generic overload finds the id without being told its type.
            Assert.True(store.ExistsById(Sum));
            Assert.False(store.ExistsById<InternalFunction>(Guid.NewGuid()));
        }

        [Theory]
        [InlineData("00000000-0000-0000-0000-000000000000", typeof(ArgumentException))]
        [InlineData("11111111-2222-3333-4444-555555555555", typeof(KeyNotFoundException))]
        public void Load_by_empty_or_unknown_guid_throws(string guid, Type expected)
        {
            // Record.Exception captures the thrown exception, so Assert.IsType can check its exact
            // type.
            var ex = Record.Exception(() => NewStore().Load<InternalFunction>(new Guid(guid), EMetadataItem.All));
            Assert.IsType(expected, ex);
        }
    }
}
