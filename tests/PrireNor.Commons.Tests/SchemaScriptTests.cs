using System.Collections.Generic;
using PrireNor.Commons.DataBase.Model.SchemaScriptGenerator;
using PrireNor.Commons.DataBase.SchemaScriptGenerator;
using Prirenor.DA.Defs;
using Xunit;

namespace PrireNor.Commons.Tests
{
    /// <summary>
    /// The schema script generator renders a table description through the provider's templates
    /// (DBSqlServer/DBOracle Resources) and the column types of ResourcesDefinition.
    /// </summary>
    public class SchemaScriptTests
    {
        private static STable Orders(SchemaActionType action)
        {
            var table = new STable("ORDERS", action);
            var id = new SColumn("idOrder", "Int", SchemaActionType.Add) { Required = true };
            table.Columns.Add(id);
            table.Columns.Add(new SColumn("customer", "VarChar", SchemaActionType.Add) { Size = 50 });
            table.Primarykey = new SIndex("PK_ORDERS", SIndexType.Pk, new List<SColumn> { id }, SchemaActionType.Add);
            return table;
        }

        [Fact]
        public void ANewTableIsCreatedWithItsColumnsAndPrimaryKey()
        {
            Assert.Equal("CREATE TABLE [ORDERS] ([idOrder] int NOT NULL, [customer] varchar(50) NULL, CONSTRAINT [PK_ORDERS] PRIMARY KEY ([idOrder]))",
                new SGeneratorScriptSchema(EProviderType.SqlServer).GenerateScriptForTable(Orders(SchemaActionType.Add)));
        }

        // Oracle alters a column with MODIFY; the alter script holds one line per action.
        [Fact]
        public void AnAlteredOracleTableModifiesItsColumn()
        {
            var table = Orders(SchemaActionType.Alter);
            table.AlterActions.Add(new SColumn("customer", "VarChar", SchemaActionType.Alter) { Size = 80, Required = true });

            Assert.Equal("ALTER TABLE \"ORDERS\" MODIFY (\"customer\" VARCHAR2(80) NOT NULL)",
                new SGeneratorScriptSchema(EProviderType.Oracle).GenerateScriptForTable(table).Trim());
        }
    }
}
