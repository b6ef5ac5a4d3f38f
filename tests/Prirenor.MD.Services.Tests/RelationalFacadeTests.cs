/*
 * Checks that the relational facade reads a dictionary table by name. A fake provider records the
 * SQL it is sent and returns two rows for the same table, one per localizable field. The facade
 * folds these into a single table object holding both fields.
 */
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Metadata.Relational;
using Xunit;

namespace Prirenor.MD.Services.Tests
{
    /// <summary>
    /// The relational facade's system-table queries (Metadata/Relational/RelationalResources): a table of the
    /// database dictionary with its localizable fields.
    /// </summary>
    public class RelationalFacadeTests
    {
        [Fact]
        public void ATablesLocalizableFieldsAreReadByItsName()
        {
            string sent = null;
            var rows = new DataTable();
            // The column names are the ones the facade reads from the query result.
            foreach (var column in "idPrireNorTables TableName displayNameTable guidColumnName pkColumnName idLgMetadata fieldName nameMetadata".Split(' '))
                rows.Columns.Add(column);
            // The table-level values repeat on both rows; only idLgMetadata, fieldName and
            // nameMetadata differ.
            rows.Rows.Add(12, "ENTITY", "Entity", "guidEnt", "idEnt", 3, "entDisplayName", "Display name");
            rows.Rows.Add(12, "ENTITY", "Entity", "guidEnt", "idEnt", 4, "entDescription", "Description");
            var provider = Fake<IDataProvider>.Create((name, args) =>
            {
                // Only the last SQL text is kept, since every call overwrites it.
                sent = (string)args[0];
                var data = new DataSet();
                data.Tables.Add(rows.Copy());
                return data;
            }, out _);
            var factory = new Fake<IDataProviderFactory>().On("GetDataProvider", a => provider).Object;

            var table = new RelationalFacade(factory, null).GetPrirenorObjectByPrirenorTableName("ENTITY");

            // The name is matched with LIKE and wrapped in '%', so any table name containing
            // "ENTITY" would also match.
            Assert.EndsWith("where a.TableName like '%ENTITY%'", sent);
            Assert.Equal(12, table.IdPrirenorTable);
            Assert.Equal("guidEnt idEnt", table.GuidColumnName + " " + table.PkColumnName);
            // The fields keep the order of their rows.
            Assert.Equal(new[] { "entDisplayName", "entDescription" }, table.LocalizableFields.Select(f => f.FieldName));
        }
    }
}
