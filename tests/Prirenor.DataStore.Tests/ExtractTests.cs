using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataStore;
using Prirenor.DataStore.Extract;
using Prirenor.DependencyInjector;
using Prirenor.Injection;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.DataStore.Tests
{
    [Collection("Settings")]
    public class ExtractTests : IDisposable
    {
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public ExtractTests()
        {
            // As the scheduler wires the data store: the module registers the default implementations.
            new DatastoreModule().Configure(_injector);
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
        }

        public void Dispose()
        {
            _injector.Dispose();
            CSettingsFactory.Clean();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        // The refresh asks ExtractManager for the facade of the target's provider; each facade
        // runs dates and processes before transition history and closed cases.
        [Theory]
        [InlineData(EProviderType.MSSqlClient, typeof(ExtractFacadeSqlServer), "BaDsDateSqlServer,BaDsProcessSqlServer,BaDsTransitionHistorySqlServer,BaDsClosedCasesSqlServer")]
        [InlineData(EProviderType.Oracle, typeof(ExtractFacadeOracle), "BaDsDateOracle,BaDsProcessOracle,BaDsTransitionHistoryOracle,BaDsClosedCasesOracle")]
        public void RefreshGetsTheFacadeOfTheProvider(EProviderType provider, Type facadeType, string extractors)
        {
            var manager = _injector.Resolve<IExtractManager>();

            var facade = manager.GetExtractFacade(new CConfiguration(provider, string.Empty));

            Assert.IsType(facadeType, facade);
            var list = (List<IExtractData>)facadeType.GetProperty("Extractors").GetValue(facade);
            Assert.Equal(extractors, string.Join(",", list.Select(e => e.GetType().Name)));
        }

        [Theory]
        [InlineData(EProviderType.PostgreSQL)]
        [InlineData(EProviderType.MSOleDb)]
        public void ProviderWithoutFacadeIsRefused(EProviderType provider)
        {
            var manager = _injector.Resolve<IExtractManager>();

            Assert.Throws<KeyNotFoundException>(() => manager.GetExtractFacade(new CConfiguration(provider, string.Empty)));
        }

        // The business-key extraction is built only when IsDatamartEnabled is "true" or "1" (any case).
        [Theory]
        [InlineData("TRUE", true)]
        [InlineData("1", true)]
        [InlineData("yes", false)]
        [InlineData(" ", false)]
        [InlineData(null, false)]
        public void DatamartKeyFollowsTheSetting(string setting, bool built)
        {
            CSettingsFactory.Initialize(setting == null ? new Hashtable() : new Hashtable { { "IsDatamartEnabled", setting } });

            var key = new DatamartExtractKey(_injector.Resolve<IExtractFacadeFactory>(), new CConfiguration(EProviderType.Oracle, string.Empty));

            Assert.Equal(built, key.ExtractFacade != null);
        }

        // With no reachable database the run fails at its first extractor (the date dimension) in
        // the provider. The rollback of the never-opened transaction raises its own ProviderException.
        [Fact]
        public void RunWithoutDatabaseFailsInTheProvider()
        {
            var target = new CConfiguration(EProviderType.Oracle, "Data Source=nowhere;User Id=u;Password=p;");
            var facade = _injector.Resolve<IExtractManager>().GetExtractFacade(target);

            var error = Record.Exception(() => facade.ExtractData(target, target));

            Assert.IsType<Prirenor.DA.Exceptions.ProviderException>(error);
            Assert.Contains("BaDsDateOracle.ExtractData", error.StackTrace);
        }
    }
}
