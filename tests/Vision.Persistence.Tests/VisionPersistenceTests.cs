/*
 * Checks the attribute-driven persistence layer. Tests cover how the mapping attributes on Order
 * and Customer become table, key and column names, insert parameters, and WHERE clauses with
 * joins, and how a query reaches the SQL client. No server listens at the configured address, so
 * Query and Load fail fast with DatabaseOperationException wrapping SqlException, and the built
 * SELECT is read from the exception message. Mapping and filter tests call ReflectionUtil.Instance
 * directly and open no connection. Unmapped, a broken filter and a Sum over a string column supply
 * the error cases.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.Linq;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Exceptions;
using Vision.Persistence.Format;
using Vision.Persistence.Join;
using Vision.Persistence.Parameter;
using Vision.Persistence.Reflection;
using Xunit;

namespace Vision.Persistence.Tests
{
    [Table(Name = "tblx_Order")]
    public class Order
    {
        /// <summary>
        /// Identity key; the insert parameters built below leave it out.
        /// </summary>
        [Column(Name = "idOrder", IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        /// <summary>
        /// Row guid column; an empty Guid here is replaced by a new one in the insert parameters.
        /// </summary>
        [Column(Name = "guidtblx_Order")] public Guid RowGuid { get; set; }
        [Column(Name = "ordAmount", DbType = "decimal(18,2)")] public decimal Amount { get; set; }
        /// <summary>
        /// varchar(20) gives the parameter type VarChar and size 20, and CanBeNull becomes its
        /// Nullable flag.
        /// </summary>
        [Column(Name = "ordCode", DbType = "varchar(20)", CanBeNull = true)] public string Code { get; set; }
        [Column(Name = "ordCustomer")] public int CustomerId { get; set; }
        /// <summary>
        /// ThisKey CustomerId and OtherKey Id produce the join condition b.idCustomer =
        /// a.ordCustomer when a filter goes through Customer.
        /// </summary>
        [Association(ThisKey = "CustomerId", OtherKey = "Id")] public Customer Customer { get; set; }
    }

    [Table(Name = "tblx_Customer")]
    public class Customer
    {
        [Column(Name = "idCustomer", IsPrimaryKey = true)] public int Id { get; set; }
        [Column(Name = "ctyName", DbType = "varchar(30)")] public string Country { get; set; }
        /// <summary>
        /// varbinary(max) makes this a blob column, so HasBlobValues is true for Customer.
        /// </summary>
        [Column(Name = "cusPhoto", DbType = "varbinary(max)")] public byte[] Photo { get; set; }
    }

    /// <summary>
    /// Has no Table attribute, so GetTableName rejects it.
    /// </summary>
    public class Unmapped
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// No database here: SQL Server is a closed local port with a one-second timeout, so the built
    /// statements reach the client, which fails fast.
    /// </summary>
    public class VisionPersistenceTests
    {
        /// <summary>
        /// Port 1 on the loopback address with Connect Timeout=1 and pooling off, so every
        /// connection attempt fails within about a second.
        /// </summary>
        private const string SqlDsn = "Data Source=127.0.0.1,1;Initial Catalog=BPM;User ID=app;Connect Timeout=1;Pooling=false;Password=pw";

        private static IPersistenceManager SqlManager()
        {
            return PersistenceManagerFactory.CreatePersistenceManager(new CConfiguration(EProviderType.MSSqlClient, SqlDsn));
        }

        /// <summary>
        /// Walks the InnerException links from the outer exception inward and lists each type, so a
        /// test can find SqlException at any depth.
        /// </summary>
        private static Type[] Chain(Exception ex)
        {
            var types = new List<Type>();
            for (; ex != null; ex = ex.InnerException) types.Add(ex.GetType());
            return types.ToArray();
        }

        // Query through an association. The path becomes a LEFT OUTER JOIN, the literals typed
        // parameters, and the SELECT reaches SQL Server, which is not there. Load goes the same way.
        [Fact]
        public void Query_JoinsAssociations_AndReachesTheSqlClient()
        {
            IPersistenceManager manager = SqlManager();

            var ex = Assert.Throws<DatabaseOperationException>(() => manager.Query<Order>("Customer.Country = 'Spain' AND Amount >= 10"));

            // The root table is aliased a and joined tables b onward, and each literal became a
            // parameter named after its column. The double space before WHERE is part of the
            // generated text.
            Assert.Contains("'SELECT a.* FROM tblx_Order a LEFT OUTER JOIN tblx_Customer b ON b.idCustomer = a.ordCustomer  WHERE ( ( b.ctyName = @ctyName ) AND ( a.ordAmount >= @ordAmount ) )'", ex.Message);
            Assert.Contains(typeof(System.Data.SqlClient.SqlException), Chain(ex));
            Assert.Contains(typeof(System.Data.SqlClient.SqlException), Chain(Assert.Throws<DatabaseOperationException>(() => manager.Load<Customer>(5))));
        }

        // Mapping of a class to its table: key, identity, row guid, blob columns, and the
        // insert parameters (key skipped, empty row guid replaced, declared size, nullable flag).
        [Fact]
        public void Mapping_ReadsTheAttributes_AndBuildsInsertParameters()
        {
            ReflectionUtil util = ReflectionUtil.Instance;
            var order = new Order { Amount = 3.5m, Code = null, CustomerId = 4 };

            // With the third argument true, the list starts at the row guid, so parameters[0] is
            // the replaced guid and parameters[2] is ordCode.
            List<VisionParameter> parameters = util.GetParameters(typeof(Order), order, true);

            Assert.Equal(new object[] { "tblx_Order", "idOrder", true, "guidtblx_Order" }, new object[] { util.GetTableName(typeof(Order)), util.GetKeyColumn(typeof(Order)), util.IsIdentity(typeof(Order)), util.GetGuidColumn(typeof(Order)) });
            Assert.True(util.HasBlobValues(typeof(Customer)));
            // Neither the key nor the blob column appears, and the expected text keeps a trailing
            // space.
            Assert.Equal("ctyName ", util.GetAllColumns(typeof(Customer), true, false));
            Assert.Equal(new[] { "@guidtblx_Order", "@ordAmount", "@ordCode", "@ordCustomer" }, parameters.Select(p => p.ParameterName));
            Assert.NotEqual(Guid.Empty, parameters[0].Value);
            VisionParameter code = parameters[2];
            Assert.Equal(new object[] { EDataType.VarChar, 20, true }, new object[] { code.DataType, code.Size, code.Nullable });
        }

        // Rules of filter parsing: a name the caller already uses gets a number, a nullable caller
        // parameter becomes IS NULL and is dropped.
        [Fact]
        public void ParseWhereFilter_NumbersClashingNames_AndNullsNullableParameters()
        {
            // @ordCode is already taken by the caller, and @c is a nullable parameter holding
            // null.
            var parameters = new List<VisionParameter>
            {
                new VisionParameter("@ordCode", EDataType.VarChar, 20, "A1"),
                new VisionParameter("@c", EDataType.VarChar, 20, true, null),
            };
            string where;
            List<VisionJoinInfo> from;

            // The literal 'B2' would become @ordCode, which the caller already uses, so it is
            // named @ordCode1. CustomerId = @c becomes IS NULL, and @c is dropped from the list
            // passed by ref.
            ReflectionUtil.Instance.ParseWhereFilter(typeof(Order), "Code = 'B2' OR CustomerId = @c", CultureInfo.InvariantCulture, out where, out from, ref parameters);

            Assert.Equal("( ( a.ordCode = @ordCode1 ) OR ( a.ordCustomer IS NULL ) )", where);
            // Names are sorted because only the set of names is checked, not their order in the
            // list.
            Assert.Equal(new[] { "@ordCode", "@ordCode1" }, parameters.Select(p => p.ParameterName).OrderBy(n => n));
        }

        [Fact]
        public void Errors_UnknownPropertyUnmappedClassBadFilterAndAggregate()
        {
            var parameters = new List<VisionParameter>();
            string where;
            List<VisionJoinInfo> from;
            // Customer has no Phone property, so resolving the path fails.
            Assert.Throws<ReflectionOperationException>(() => ReflectionUtil.Instance.ParseWhereFilter(typeof(Order), "Customer.Phone = '1'", CultureInfo.InvariantCulture, out where, out from, ref parameters));
            Assert.Throws<ReflectionOperationException>(() => ReflectionUtil.Instance.GetTableName(typeof(Unmapped)));
            // A malformed filter raises the parsing exception rather than a database one.
            Assert.Throws<ParsingOperationException>(() => SqlManager().Query<Order>("Amount = = ("));
            // Sum over the string Code is refused by the manager with a message saying the types
            // are not compatible.
            var ex = Assert.Throws<PersistenceManagerException>(() => SqlManager().Aggregate<Order>(EAggregateFunction.Sum, "Code", ""));
            Assert.Contains("not compatible", ex.Message);
        }

        // Declared column types: an exact SqlDbType name wins over a longer name containing it.
        [Theory]
        [InlineData("int", EDataType.Int)]
        [InlineData("int identity(1,1)", EDataType.Int)]
        [InlineData("varchar(20)", EDataType.VarChar)]
        [InlineData("text", EDataType.Text)]
        [InlineData("numeric(18, 2)", EDataType.Decimal)]
        [InlineData("float", EDataType.Real)]
        [InlineData("smalldatetime", EDataType.SmallDateTime)]
        [InlineData("money", EDataType.Money)]
        public void ParseDataType_MapsDeclaredTypes(string declared, EDataType expected)
        {
            Assert.Equal(expected, FormatUtil.ParseDataType(declared));
        }

        /// <summary>
        /// Count accepts any column, while Sum and Maximum need a numeric property such as Amount
        /// or Id.
        /// </summary>
        [Theory]
        [InlineData(EAggregateFunction.Count, "Code", true)]
        [InlineData(EAggregateFunction.Sum, "Code", false)]
        [InlineData(EAggregateFunction.Sum, "Amount", true)]
        [InlineData(EAggregateFunction.Maximum, "Id", true)]
        public void ValidateAggregateClause_CountAnyColumn_OthersOnlyNumbers(EAggregateFunction function, string property, bool expected)
        {
            Assert.Equal(expected, ReflectionUtil.Instance.ValidateAggregateClause(typeof(Order), function, property));
        }

        /// <summary>
        /// Pairs a key of each type with whether it counts as empty: 0, Guid.Empty and "" are
        /// expected empty, while 5, a new Guid and k1 are not.
        /// </summary>
        public static IEnumerable<object[]> Keys()
        {
            yield return new object[] { 0, true };
            yield return new object[] { 5, false };
            yield return new object[] { Guid.Empty, true };
            yield return new object[] { Guid.NewGuid(), false };
            yield return new object[] { "", true };
            yield return new object[] { "k1", false };
        }

        [Theory]
        [MemberData(nameof(Keys))]
        public void IsEmptykeyValue_PerKeyType(object key, bool expected)
        {
            Assert.Equal(expected, ReflectionUtil.Instance.IsEmptykeyValue(key));
        }
    }
}
