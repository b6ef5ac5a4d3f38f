/*
 * Runs several Defs helpers and checks their results: decoding of encoded term parameters,
 * DataTable filtering, XML serialization of LString, a PropertyCollection built from a list,
 * paging in QueryResultsHandler, the JSON output of OAuth2 property classes, and
 * CAuthenticationInfo equality. Each test builds its own inputs, so none depends on another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Defs.Authentication.OAuth2.ADFS4;
using PrireNor.Defs.EntityManager;
using PrireNor.Defs.Extensions;
using PrireNor.Defs.Metadata;
using PrireNor.WFES.Query;
using Xunit;

namespace PrireNor.Defs.Tests
{
    // Faults of 070 that a run shows (a crash, a wrong result, lost data).
    public class DefsFaultTests
    {
        [Fact]
        public void TwoEncodedTermsOnOneLineAreDecodedEachOnItsOwn()
        {
            // Two separately encoded values sit in one string, and decoding has to restore each of
            // them, giving back the plain filter text.
            var filter = "a = " + "x".EncodeTermParameterValue() + " and b = " + "y".EncodeTermParameterValue();
            Assert.Equal("a = x and b = y", filter.DecodeTermParameterValue());
        }

        [Fact]
        public void FilteringWithNoMatchKeepsTheSourceRows()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("ab");
            // Filtering on a value no row holds gives an empty result and leaves the single row of
            // the source table in place.
            var filtered = table.FilterBy(new Dictionary<string, string> { { "Name", "zz" } });
            Assert.Empty(filtered.Rows);
            Assert.Single(table.Rows);
        }

        [Fact]
        public void AnLStringSurvivesAnXmlRoundTrip()
        {
            // GuidObject is set as well as the constructor values, but only Key is compared after
            // the round trip.
            var source = new LString(Guid.NewGuid(), "title") { GuidObject = Guid.NewGuid() };
            var serializer = new XmlSerializer(typeof(LString));
            var writer = new StringWriter();
            serializer.Serialize(writer, source);
            var read = (LString)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(source.Key, read.Key);
        }

        [Fact]
        public void APropertyCollectionBuiltFromAListIsIndexedAndRemovesUnknownKeysQuietly()
        {
            var item = new FormPropertyDefinition { Name = "p" };
            // The list constructor has to make the item reachable at index 0, and removing a key
            // that is not there returns false instead of throwing.
            var properties = new PropertyCollection<FormPropertyDefinition>(new List<FormPropertyDefinition> { item });
            Assert.Same(item, properties[0]);
            Assert.False(properties.Remove("missing"));
        }

        [Fact]
        public void AQueryResultWithNoColumnMetadataGivesItsPage()
        {
            var table = new DataTable();
            table.Columns.Add("idCase", typeof(int));
            table.Rows.Add(1);
            table.Rows.Add(2);
            // Passing null for both other constructor arguments means there is no column metadata.
            // Page 1 of the two rows is expected to hold both of them.
            var handler = new QueryResultsHandler(table, null, null) { CurrentPageNumber = 1 };
            Assert.Equal(2, handler.GetCurrentPageData().Count);
        }

        [Fact]
        public void TheDetailedErrorsFlagIsWrittenWithoutALogoutUrl()
        {
            // Each of the three property classes is checked the same way: the JSON key read as a
            // string has to be "true".
            Assert.Equal("true", (string)new PrirenorOAuth2Properties { ShowDetailedAuthenticationErrorMessages = true }.ToJson()["showDetailedAuthenticationErrorMessages"]);
            Assert.Equal("true", (string)new ADAzureOAuth2Properties { ShowDetailedAuthenticationErrorMessages = true }.ToJson()["showDetailedAuthenticationErrorMessages"]);
            Assert.Equal("true", (string)new ADFS4OAuth2Properties { ShowDetailedAuthenticationErrorMessages = true }.ToJson()["showDetailedAuthenticationErrorMessages"]);
        }

        [Fact]
        public void AuthenticationInfoWithANullPasswordComparesWithoutThrowing()
        {
            // One side has a null Password, and Equals against a default instance has to return
            // false rather than throw.
            var info = new CAuthenticationInfo { Password = null };
            Assert.False(info.Equals(new CAuthenticationInfo()));
        }
    }
}
