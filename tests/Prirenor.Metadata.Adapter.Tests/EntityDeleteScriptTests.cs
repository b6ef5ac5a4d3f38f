using System;
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Xunit;

namespace Prirenor.Metadata.Adapter.Tests
{
    /// <summary>
    /// An entity deleted in the studio is deleted from the data model by the script keyed
    /// &lt;type&gt;_Delete_&lt;provider&gt;, the provider named by EProviderType.ToString().
    /// </summary>
    public class EntityDeleteScriptTests
    {
        // The provider comes from the PROVIDERTYPE setting; its SQL Server value may be the other name SqlServer, which
        // must still name the MSSqlClient script (on Mono as on .NET).
        [Theory]
        [InlineData("SqlServer", "DELETE FROM [ENTITY] WHERE guidEnt = '{0}'")]
        [InlineData("Oracle", "DELETE FROM ENTITY WHERE guidEnt = '{0}';")]
        public void AnEntityIsDeletedByItsProvidersScript(string providerSetting, string expected)
        {
            var provider = new Fake<IDataProvider>().On("get_ProviderType", args => EProviderTypeNames.GetProviderTypeByName(providerSetting)).Object;
            var factory = new Fake<IDataProviderFactory>().On("GetDataProvider", args => provider).Object;
            var id = Guid.NewGuid();
            var action = new AdapterAction
            {
                ScriptActionType = ScriptActionType.Delete,
                RelationalObject = new RelationalObjectForAdapter { Id = id, Type = Objects.Entity }
            };

            string script = new CreateRelationalScriptForAdapter(factory).GetScript(action);

            Assert.Equal(string.Format(expected, id), script);
        }
    }
}
