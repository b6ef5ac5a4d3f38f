using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Persistence.Exceptions;
using Prirenor.Persistence.Format;
using Prirenor.Persistence.Join;
using Prirenor.Persistence.Parameter;
using Prirenor.Persistence.Reflection;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.Persistence.Tests
{
    /// <summary>
    /// The persistence layer (033) as the program calls it: class-to-table mapping, filter to SQL
    /// with joins and parameters, the persistence manager up to the database provider (the Oracle
    /// stand-in, which refuses to connect) and block key generation over a scripted provider.
    /// </summary>
    public partial class PersistenceTests : IDisposable
    {
        private static readonly ReflectionUtil Mapping = ReflectionUtil.Instance;

        public PersistenceTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "Oracle" }, { "DSNDB", "Data Source=orcl;User ID=app;Password=pw" } });
            CConfiguration.Reset();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        // Mapping. A [Table]/[Column] class gives the table, key, row guid and column lists,
        // the insert parameters, and is filled back from a result row.
        [Fact]
        public void Mapping_ClassToTable_ColumnsParametersAndRowLoad()
        {
            Type t = typeof(Order);
            Assert.Equal("tblx_Order", Mapping.GetTableName(t));
            Assert.Equal("idOrder", Mapping.GetKeyColumn(t));
            Assert.True(Mapping.IsIdentity(t));
            Assert.Equal("GuidOrder", Mapping.GetGuidColumn(t));
            Assert.True(Mapping.HasBlobValues(t));
            Assert.Equal("GuidOrder, ordNumber, ordAmount, ordState, ordShipped, idCustomer ", Mapping.GetAllColumns(t, true, false));

            var order = new Order { Number = "A-1", Amount = 3.5m, State = OrderState.Closed };
            List<VisionParameter> ps = Mapping.GetParameters(t, order, true);
            Assert.DoesNotContain(ps, p => p.ColumnName == "idOrder");
            Assert.NotEqual(Guid.Empty, (Guid)ps.Single(p => p.ColumnName == "GuidOrder").Value);
            var number = ps.Single(p => p.ColumnName == "ordNumber");
            Assert.Equal(EDataType.VarChar, number.DataType);
            Assert.Equal(20, number.Size);
            Assert.True(ps.Single(p => p.ColumnName == "ordShipped").Nullable);
            Assert.Equal(EDataType.Decimal, ps.Single(p => p.ColumnName == "ordAmount").DataType);

            var table = new DataTable();
            foreach (var c in new[] { "IDORDER", "guidorder", "ordNumber", "ordAmount", "ordState", "ordShipped", "ordDocument", "idCustomer" })
                table.Columns.Add(c, typeof(object));
            Guid g = Guid.NewGuid();
            table.Rows.Add(7, g.ToString(), "A-2", 12.5m, 2, DBNull.Value, new byte[] { 1 }, 4);
            var loaded = (Order)Mapping.LoadObjectValues(t, table.Rows[0]);
            Assert.Equal(7, loaded.Id);
            Assert.Equal(g, loaded.GuidOrder);
            Assert.Equal(OrderState.Closed, loaded.State);
            Assert.Null(loaded.Shipped);
            Assert.Null(loaded.Document); // blobs are loaded separately
            Mapping.SetSurrogateKey(loaded, 9);
            Assert.Equal(9, Mapping.GetSurrogateKey(loaded));
        }

        // Mapping. A class without a declared key uses its "Id" property as the key, and has no
        // row guid column.
        [Fact]
        public void Mapping_ClassWithoutDeclaredKey_UsesTheIdProperty()
        {
            Assert.Null(Mapping.GetGuidColumn(typeof(Note)));
            Assert.Equal(EDataType.Int, Mapping.GetKeyDataType(new Note()));
        }

        // Query building. A filter over association paths becomes aliased columns, LEFT OUTER
        // JOINs and typed parameters named after the columns.
        [Fact]
        public void QueryBuilding_AssociationPathsBecomeJoinsAndParameters()
        {
            List<VisionParameter> ps = null;
            Mapping.ParseWhereFilter(typeof(Order), "Customer.Country.Name = 'Spain' AND Amount > 10", CultureInfo.InvariantCulture,
                out string where, out List<VisionJoinInfo> from, ref ps);

            Assert.Equal("tblx_Order a LEFT OUTER JOIN tblx_Customer b ON b.idCustomer = a.idCustomer LEFT OUTER JOIN tblx_Country c ON c.idCountry = b.idCountry ",
                FormatUtil.GetFromClause(from));
            Assert.Contains("c.ctyName", where);
            Assert.Contains("a.ordAmount", where);
            Assert.Contains("@ctyName", where);
            Assert.Equal("Spain", ps.Single(p => p.ParameterName == "@ctyName").Value);
            Assert.Equal(EDataType.Decimal, ps.Single(p => p.ParameterName == "@ordAmount").DataType);
        }

        // Load and query entities through the persistence manager. The SQL it builds reaches
        // the provider, which cannot connect here; the failure comes back as a database error.
        [Fact]
        public void PersistenceManager_QueryAndLoad_ReachTheProvider()
        {
            IPersistenceManager pm = PersistenceManagerFactory.CreatePersistenceManager();

            var ex = Assert.Throws<DatabaseOperationException>(() => pm.Query<Order>("Amount > 10"));
            Assert.Contains("SELECT a.idOrder FROM tblx_Order a  WHERE ( a.ordAmount > @ordAmount )", ex.Message);
            Assert.IsType<ProviderException>(ex.InnerException);

            ex = Assert.Throws<DatabaseOperationException>(() => pm.Load<Order>(5));
            Assert.Contains("Can't perform load operation in class Order", ex.Message);
        }

        // Rules: names and parameters the filter parser handles specially.
        [Fact]
        public void QueryBuilding_NullableParameterBecomesNullAndClashingNamesAreNumbered()
        {
            var ps = new List<VisionParameter> { new VisionParameter("@when", EDataType.DateTime, 0, true, null) };
            Mapping.ParseWhereFilter(typeof(Order), "Shipped = @when OR CustomerId = 3 OR Customer.Id = 4", CultureInfo.InvariantCulture,
                out string where, out List<VisionJoinInfo> from, ref ps);

            Assert.Contains("a.ordShipped IS NULL", where);
            Assert.DoesNotContain("@when", where);
            Assert.Equal(new[] { "@idCustomer", "@idCustomer1" }, ps.Select(p => p.ParameterName).OrderBy(n => n));
            Assert.Equal(2, from.Count);
        }

        [Theory]
        [InlineData("Nothing = 1")]            // unknown property
        [InlineData("Customer.CountryId2 = 1")] // unknown property behind an association
        public void QueryBuilding_UnknownPropertyIsAMappingError(string filter)
        {
            List<VisionParameter> ps = null;
            Assert.Throws<ReflectionOperationException>(() =>
                Mapping.ParseWhereFilter(typeof(Order), filter, CultureInfo.InvariantCulture, out string w, out List<VisionJoinInfo> f, ref ps));
        }

        [Fact]
        public void Mapping_UnmappedClassAndBadFilterAreReported()
        {
            Assert.Throws<ReflectionOperationException>(() => Mapping.GetTableName(typeof(NotMapped)));
            var pm = PersistenceManagerFactory.CreatePersistenceManager();
            Assert.Throws<ParsingOperationException>(() => pm.Query<Order>("Amount > > ("));
        }

        // Rules: database type declarations to data types and sizes.
        [Theory]
        [InlineData("nvarchar(50)", EDataType.NVarChar, 50)]
        [InlineData("numeric(18, 2)", EDataType.Decimal, 18)]
        [InlineData("int identity(1,1)", EDataType.Int, 0)]
        [InlineData("varbinary(max)", EDataType.VarBinary, -1)]
        [InlineData("bigint", EDataType.BigInt, 0)]
        [InlineData("image", EDataType.Image, 0)]
        [InlineData("Text", EDataType.Text, 0)]
        [InlineData("xml", EDataType.VarChar, 0)]
        public void ParseDataType_MapsDeclarationsToDataTypes(string declaration, EDataType expected, int size)
        {
            Assert.Equal(expected, FormatUtil.ParseDataType(declaration));
            Assert.Equal(size, FormatUtil.GetSize(declaration));
        }

        // Rules: key emptiness per key type, and aggregates only over numbers and dates.
        [Theory]
        [InlineData(0, true)]
        [InlineData(5, false)]
        [InlineData(0L, true)]
        [InlineData("", true)]
        [InlineData("k", false)]
        public void IsEmptyKeyValue_PerKeyType(object key, bool empty)
        {
            Assert.Equal(empty, Mapping.IsEmptykeyValue(key));
        }

        [Fact]
        public void KeyAndAggregateRules_RejectUnsupportedTypes()
        {
            Assert.True(Mapping.IsEmptykeyValue(Guid.Empty));
            Assert.Throws<Exception>(() => Mapping.IsEmptykeyValue(1.5m));
            Assert.True(Mapping.ValidateAggregateClause(typeof(Order), EAggregateFunction.Count, "Number"));
            Assert.False(Mapping.ValidateAggregateClause(typeof(Order), EAggregateFunction.Sum, "Number"));
            Assert.True(Mapping.ValidateAggregateClause(typeof(Order), EAggregateFunction.Maximum, "Shipped"));
            Assert.Throws<ReflectionOperationException>(() => Mapping.ValidateAggregateClause(typeof(Order), EAggregateFunction.Sum, "Missing"));
        }
    }
}
