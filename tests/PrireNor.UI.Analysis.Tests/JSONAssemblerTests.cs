/*
 * Checks that the JSON assembler reads a data set from the global cache by a key and turns one of
 * its columns into a dimension. The constructor hands a fresh injector to the shared service
 * locator and caches a four-row table under region "QDS". Dispose removes that entry and detaches
 * the injector, so each test instance has its own key and container. The "ServiceLocator"
 * collection keeps xUnit from running these tests in parallel with other classes that set the same
 * static locator.
 */
using System;
using System.Data;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.JSON;
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Organization.UserDelegate;
using PrireNor.UI.Analysis.DataAnalyzer;
using Xunit;

namespace PrireNor.UI.Analysis.Tests
{
    /// <summary>
    /// Graphic-analysis data as JSON for the analysis page: the query result of the page's
    /// cache key (region "QDS" of the global cache, where the analysis pages keep it) read
    /// through the page context.
    /// </summary>
    [Collection("ServiceLocator")]
    public class JSONAssemblerTests : IDisposable
    {
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        /// <summary>
        /// The Guid suffix makes every instance's key different, so one instance cannot read or
        /// remove another instance's cache entry.
        /// </summary>
        private readonly string _key = "h_idStoredQuery=7&I_ALLRESULTS=1&test=" + Guid.NewGuid();

        public JSONAssemblerTests()
        {
            _injector.RegisterInstance<IUserDelegationManager>(new Fake<IUserDelegationManager>().Object);
            ServiceLocatorInstance.Instance.Injector = _injector;

            var cases = new DataTable("CASETABLE");
            // The header "Sales region" is stored as an extended property. The first test asks for
            // the dimension by that header, not by the column name "Region". The second test asks
            // for "Owner", which matches neither.
            cases.Columns.Add("Region", typeof(string)).ExtendedProperties.Add("COLUMNHEADER", "Sales region");
            cases.Columns.Add("Amount", typeof(decimal));
            cases.Rows.Add("South", 5m);
            // The null region is kept so that the dimension shows how a missing value is reported.
            // North appears twice, in rows 10 and 30, to show that duplicates are collapsed.
            cases.Rows.Add(DBNull.Value, 1m);
            cases.Rows.Add("North", 10m);
            cases.Rows.Add("North", 30m);
            // The data set's name "QueryResults" is the key under which GetDataSetAsJSON is
            // expected to expose the tables, and there is one table here.
            var data = new DataSet("QueryResults");
            data.Tables.Add(cases);
            CCacheManager.GlobalCache.Add("QDS", _key, data);
        }

        public void Dispose()
        {
            // These three steps undo the constructor's changes to static state. The injector is
            // disposed last, once the locator no longer points to it.
            CCacheManager.GlobalCache.Remove("QDS", _key);
            ServiceLocatorInstance.Instance.Injector = null;
            _injector.Dispose();
        }

        [Fact]
        public void Dimension_values_come_sorted_and_distinct_with_one_empty_value_for_nulls()
        {
            JSONObject json = new JSONAssembler(new DataAnalyzerUtil()).GetDataDimensionAsJSON("Sales region", _key, new AnalysisPage());

            // Worked example: the region column holds South, null, North and North. The expected
            // result is three values: "", then "North", then "South". The null becomes one empty
            // string sorted first, and the two North rows become one.
            JSONArray values = json.getJSONArray("dimensionValues");
            Assert.Equal(3, values.length());
            Assert.Equal("", values.getString(0));
            Assert.Equal("North", values.getString(1));
            Assert.Equal("South", values.getString(2));
        }

        [Fact]
        public void An_unknown_dimension_gives_no_values_and_the_data_set_is_given_whole()
        {
            JSONObject none = new JSONAssembler(new DataAnalyzerUtil()).GetDataDimensionAsJSON("Owner", _key, new AnalysisPage());
            // GetDataSetAsJSON is static and needs no analyzer; it reads the same cached entry
            // through the page.
            JSONObject all = JSONAssembler.GetDataSetAsJSON(_key, new AnalysisPage());

            // An unknown dimension is expected to leave the key out altogether, not to give an
            // empty array.
            Assert.False(none.has("dimensionValues"));
            Assert.Equal(1, all.getJSONArray("QueryResults").length());
        }

        /// <summary>
        /// The analysis page as the portal runs it, with its user and authentication service
        /// answered by the test.
        /// </summary>
        private sealed class AnalysisPage : PrireNor.UI.WFBase.CSite
        {
            /// <summary>
            /// The credential answer is null, and both the UI and currency cultures are invariant,
            /// so the page formats values the same way on every machine.
            /// </summary>
            private readonly IAuthenticationService _authentication = new Fake<IAuthenticationService>()
                .On("GetCurrentCredential", args => null)
                .On("GetCurrentUICulture", args => System.Globalization.CultureInfo.InvariantCulture)
                .On("GetCurrencyCulture", args => System.Globalization.CultureInfo.InvariantCulture)
                .Object;

            /// <summary>
            /// User validation always passes. There is no magic form and no authorization object,
            /// and each read of oUser returns a new empty user.
            /// </summary>
            public override bool ValidateUser() => true;
            public override object GetMagicFormInstance() => null;
            public override PrireNor.BL.User.CUser oUser => new PrireNor.BL.User.CUser();
            public override IBLAuthorization oBLAuthorization => null;
            public override IAuthenticationService AuthenticationService => _authentication;
        }
    }
}
