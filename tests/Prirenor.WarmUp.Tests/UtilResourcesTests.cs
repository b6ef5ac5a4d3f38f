using System;
using System.Collections;
using PrireNor.Util;
using PrireNor.Util.FeatureManager;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.WarmUp.Tests
{
    /// <summary>
    /// 075's resources as the warm-up's feature flags and the rules' math helpers read them.
    /// </summary>
    [Collection("WarmUp")]
    public class UtilResourcesTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public UtilResourcesTests()
        {
            _db.Reset();
        }

        public void Dispose()
        {
            _db.Reset();
        }

        // A feature set in the settings is on unless its version is "0"; a feature with no database
        // script (none in SqlScripts/Scripts) touches no table.
        [Fact]
        public void FeaturesOfTheSettingsAreOnWithoutScripts()
        {
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost" }, { "feature.x", "3" }, { "featureOff", "0" } });

            var features = new FeatureManager();

            Assert.True(features.IsEnabled("feature.x"));
            Assert.False(features.IsEnabled("featureOff"));
            Assert.Empty(_db.Statements);
        }

        [Fact]
        public void ARuleDividingByZeroGetsTheHelpersMessage()
        {
            var ex = Assert.Throws<DivideByZeroException>(() => CHelper.Math.Quotient(7, 0));

            Assert.Equal("No se puede realizar la división del Cociente(Quotient), el divisor es cero. Revise las reglas de negocio", ex.Message);
        }
    }
}
