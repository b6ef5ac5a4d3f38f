/*
 * Tests the static name lookups of the data-access definitions. Provider type names are normalised
 * to one main name with a "NONE" fallback, and parsing a settings value is case-sensitive and
 * rejects bad input. Newer provider subtypes group under their main provider, and attribute type
 * codes map to parameter data types. Server information turns version and edition values into
 * display names.
 */
using System;
using Prirenor.DA.Defs;
using Xunit;

namespace Prirenor.DA.Defs.Tests
{
    /// <summary>
    /// The provider and data-type lookups the data-access layer runs when it reads PROVIDERTYPE
    /// from the settings and names or maps its providers and query parameters.
    /// </summary>
    public class ProviderNamesTests
    {
        // ProviderTypeName keys the script resources (Entity_Delete_MSSqlClient) and is compared
        // with "Oracle", so the other names SqlServer and Unknown must never come back.
        [Theory]
        [InlineData(EProviderType.MSSqlClient, "MSSqlClient")]
        [InlineData(EProviderType.SqlServer, "MSSqlClient")]
        [InlineData(EProviderType.Oracle, "Oracle")]
        [InlineData(EProviderType.Unknown, "NONE")]
        [InlineData((EProviderType)42, "NONE")]
        public void ProviderTypeName_IsTheMainName(EProviderType type, string expected)
        {
            Assert.Equal(expected, EProviderTypeNames.GetProviderTypeName(type));
        }

        [Fact]
        public void ProviderTypeByName_ReadsSettingsValue_AndRejectsBadNames()
        {
            // The settings value "SqlServer" resolves to MSSqlClient, not to
            // EProviderType.SqlServer.
            Assert.Equal(EProviderType.MSSqlClient, EProviderTypeNames.GetProviderTypeByName("SqlServer"));
            Assert.Equal(EProviderType.Oracle, EProviderTypeNames.GetProviderTypeByName("Oracle"));
            Assert.Throws<ArgumentException>(() => EProviderTypeNames.GetProviderTypeByName(""));
            // Parsing is case-sensitive: "oracle" is rejected, and the ArgumentException wraps the
            // underlying failure as InnerException.
            var e = Assert.Throws<ArgumentException>(() => EProviderTypeNames.GetProviderTypeByName("oracle"));
            Assert.NotNull(e.InnerException);
        }

        [Theory]
        [InlineData(EProviderSubType.MSSqlClient_2019, EProviderType.MSSqlClient)]
        [InlineData(EProviderSubType.Oracle_19c, EProviderType.Oracle)]
        [InlineData(EProviderSubType.UNDEFINED, EProviderType.NONE)]
        public void ProviderTypeFromSubType_GroupsTheNewerReleases(EProviderSubType subType, EProviderType expected)
        {
            Assert.Equal(expected, EProviderSubTypeNames.GetProviderTypeFromSubType(subType));
        }

        [Theory]
        [InlineData(29, EDataType.OracleNumber)]
        [InlineData(20, EDataType.Guid)]
        [InlineData(9, EDataType.VarChar)]
        [InlineData(-1, EDataType.VarChar)]
        public void AttributeTypeCode_MapsToParameterType(int code, EDataType expected)
        {
            Assert.Equal(expected, OperationEDataType.getEDataType(code));
        }

        [Fact]
        public void ServerInformation_DisplaysNewerVersions_AndThrowsOnUnlisted()
        {
            var info = new CServerDatabaseInformation(EServerVersion.SQLServer2019, EServerLevel.ServicePack2, EServerEdition.Standard);
            Assert.Equal("Sql Server 2019", info.ServerVersionDisplayName);
            Assert.Equal("Standard Edition", info.ServerEditionDisplayName);
            Assert.Equal(EServerVersion.Oracle_19c, EServerVersionNames.GetDBServerVersionByName("Oracle_19c"));
            // Version value 3 is not listed, so building the information or reading
            // ServerVersionDisplayName throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new CServerDatabaseInformation((EServerVersion)3, EServerLevel.RTM, EServerEdition.None).ServerVersionDisplayName);
        }
    }
}
