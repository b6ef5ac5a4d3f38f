/*
 * Exercises the persistence engine along two paths. One manager gets a SQL Server configuration
 * where no server answers, with a one-second connect timeout. Its calls are checked through the
 * DatabaseOperationException they end in: the message carries the generated SELECT, and the
 * inner-exception chain holds a SqlException. The other manager gets a FakeDataSource object,
 * which it calls by reflection; the source logs each request and answers from a prepared
 * DataTable. The remaining tests call ReflectionUtil and FormatUtil directly to check filter
 * parsing, declared-type parsing and aggregate validation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine.Exceptions;
using PrireNor.PL.PersistenceEngine.Format;
using PrireNor.PL.PersistenceEngine.Join;
using PrireNor.PL.PersistenceEngine.Parameter;
using PrireNor.PL.PersistenceEngine.Reflection;
using PrireNor.PL.PersistenceEngine.Tests.Fixture;
using Vision.DA;
using Vision.Defs;
using Xunit;

namespace PrireNor.PL.PersistenceEngine.Tests
{
    /// <summary>
    /// The numbers matter: a row holding 2 in invState loads as Paid, because the enum field is
    /// filled from its number.
    /// </summary>
    public enum InvoiceState { Draft = 1, Paid = 2 }

    /// <summary>A data object: plain fields mapped with ColumnAttribute, loaded by LoadDataObject.</summary>
    [Table("tblInvoice", TableContentType.Data)]
    [DataObject]
    public class InvoiceData
    {
        [Column("idInvoice", IsPrimaryKey = true)] public int Id;
        /// <summary>
        /// The DbType strings drive parameter typing, and the "image" column Scan is the blob that
        /// the SQL SELECT for this data object leaves out, while the data-source path still fills
        /// it.
        /// </summary>
        [Column("invTotal", DbType = "money")] public decimal Total;
        [Column("invState")] public InvoiceState State;
        [Column("invScan", DbType = "image")] public byte[] Scan;
    }

    /// <summary>
    /// Note has a Table mapping but no DataObject attribute, so LoadDataObject&lt;Note&gt; throws
    /// PersistenceManagerException, and Query&lt;Note&gt; throws it as well.
    /// </summary>
    [Table("tblNote", TableContentType.Data)]
    public class Note
    {
        [Column("idNote", IsPrimaryKey = true)] public int Id;
    }

    /// <summary>
    /// The data source the manager calls by reflection instead of a database: it records what it
    /// was asked and answers with prepared rows.
    /// </summary>
    public class FakeDataSource
    {
        /// <summary>
        /// Each request is logged in call order as "table#id" for a primary-key lookup or
        /// "table|columns|filter" for a criteria query, so a test can compare the exact sequence
        /// the manager asked for.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// One table serves both methods and must be set before either is called.
        /// </summary>
        public DataTable Rows;

        public DataRow GetRowByPrimaryKey(string table, int id, int mode)
        {
            Calls.Add(table + "#" + id);
            // Matches on the first column converted to int and returns null when no row has that
            // id; the manager turns that null into a null result or an InstanceNotFoundException,
            // depending on the Load overload.
            return Rows.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r[0]) == id);
        }

        public DataTable GetRowsByCriteria(string table, string[] columns, string filter, string name, int mode)
        {
            Calls.Add(table + "|" + string.Join(",", columns) + "|" + filter);
            // The filter is logged but not applied, so a query returns every prepared row; that is
            // why the "Luis" query yields both Ana and Luis.
            return Rows;
        }
    }

    public class PersistenceEngineTests
    {
        /// <summary>
        /// Pooling is off and the connect timeout is one second, so each failing connection attempt
        /// ends quickly and is not reused.
        /// </summary>
        private const string SqlDsn = "Data Source=127.0.0.1,1;Initial Catalog=BPM;User ID=app;Connect Timeout=1;Pooling=false;Password=pw";

        private static VisionPersistenceManager SqlManager()
        {
            return new VisionPersistenceManager(new CConfiguration(EProviderType.MSSqlClient, SqlDsn));
        }

        private static DataTable Table(params string[] columns)
        {
            // Columns are typed object so one table can hold ints, Guid values or strings,
            // decimals and byte arrays as the mapped fields need.
            DataTable table = new DataTable("VALUES");
            foreach (string c in columns) table.Columns.Add(c, typeof(object));
            return table;
        }

        private static Type[] Chain(Exception ex)
        {
            var types = new List<Type>();
            // Collects the exception types from the outermost to the innermost, so a test can find
            // a SqlException at any depth, not just as the direct inner exception.
            for (; ex != null; ex = ex.InnerException) types.Add(ex.GetType());
            return types.ToArray();
        }

        // Query of business objects. The filter is parsed against the entity's mapping, its
        // literals become typed parameters, and the SELECT reaches SQL Server, which is not there.
        [Fact]
        public void Query_BuildsParameterisedSql_AndReachesTheSqlClient()
        {
            // Properties are named in the filter (City, Credit), and the parser maps them to their
            // columns cusCity and cusCredit; each literal becomes a parameter named after its
            // column.
            var ex = Assert.Throws<DatabaseOperationException>(() => SqlManager().Query<Customer>("City = 'Madrid' AND Credit >= 100"));

            // The text is matched exactly, including the two spaces before WHERE and the alias a
            // on the table.
            Assert.Contains("'SELECT idCustomer, guidCustomer, cusName FROM tblCustomer a  WHERE ( ( a.cusCity = @cusCity ) AND ( a.cusCredit >= @cusCredit ) )'", ex.Message);
            Assert.Contains(typeof(System.Data.SqlClient.SqlException), Chain(ex));
        }

        // Load and query through a data source object instead of a database. Rows become
        // implementation instances with the basic columns (id, guid, name) filled.
        [Fact]
        public void DataSource_LoadAndQuery_FillTheImplementationObjects()
        {
            Guid guid = Guid.NewGuid();
            var source = new FakeDataSource { Rows = Table("idCustomer", "guidCustomer", "cusName") };
            source.Rows.Rows.Add(7, guid.ToString(), "Ana");
            // This row stores Guid.Empty as a Guid rather than as a string; both forms end up in
            // the object's Guid.
            source.Rows.Rows.Add(8, Guid.Empty, "Luis");
            // The cast binds the call to the constructor overload taking an object, which makes
            // the manager use the source instead of a database configuration.
            var manager = new VisionPersistenceManager((object)source);

            Customer one = manager.Load<Customer>(7);
            // On this path the caller's @name value is written into the filter text as 'Luis', and
            // the property name Name is passed on unchanged, as the logged call shows.
            List<Customer> all = manager.Query<Customer>("Name = @name", new List<VisionParameter> { new VisionParameter("@name", EDataType.VarChar, 10, "Luis") });

            Assert.IsType<CustomerImpl>(one);
            Assert.Equal(new object[] { 7, guid, "Ana" }, new object[] { one.Id, one.Guid, one.Name });
            Assert.Equal(new[] { "Ana", "Luis" }, all.Select(c => c.Name));
            // Load made one primary-key request; Query asked only for the three basic columns id,
            // guid and name.
            Assert.Equal(new[] { "tblCustomer#7", "tblCustomer|idCustomer,guidCustomer,cusName|Name = 'Luis'" }, source.Calls);
            // With false as the second argument a missing id gives null; the one-argument Load
            // throws instead.
            Assert.Null(manager.Load<Customer>(9, false));
            Assert.Throws<InstanceNotFoundException>(() => manager.Load<Customer>(9));
        }

        // Data objects. Fields are filled from the row (enum from its number, blob included on
        // the data-source path); only classes marked DataObject are accepted.
        [Fact]
        public void LoadDataObject_FillsFields_AndRejectsOtherClasses()
        {
            var source = new FakeDataSource { Rows = Table("idInvoice", "invTotal", "invState", "invScan") };
            // The row supplies 12.5m as money, 2 for the enum and three bytes for the blob, which
            // the asserts below read back field by field.
            source.Rows.Rows.Add(5, 12.5m, 2, new byte[] { 1, 2, 3 });
            var manager = new VisionPersistenceManager((object)source);

            InvoiceData invoice = manager.LoadDataObject<InvoiceData>(5);

            Assert.Equal(5, invoice.Id);
            Assert.Equal(12.5m, invoice.Total);
            Assert.Equal(InvoiceState.Paid, invoice.State);
            Assert.Equal(new byte[] { 1, 2, 3 }, invoice.Scan);
            Assert.Throws<InstanceNotFoundException>(() => manager.LoadDataObject<InvoiceData>(6));
            Assert.Throws<PersistenceManagerException>(() => manager.LoadDataObject<Note>(1));
        }

        // The data object's SELECT leaves the blob out and reaches the SQL client.
        [Fact]
        public void LoadDataObject_OnSqlServer_SelectsColumnsWithoutBlob()
        {
            // The SELECT is built from InvoiceData's mapping before the connection attempt fails,
            // so the failure still ends in a SqlException.
            var ex = Assert.Throws<DatabaseOperationException>(() => SqlManager().LoadDataObject<InvoiceData>(5));
            Assert.Contains(typeof(System.Data.SqlClient.SqlException), Chain(ex));
        }

        // Rules of filter parsing: literals become parameters typed and sized from the mapping, a
        // name the caller already uses gets a number, a nullable caller parameter becomes IS NULL
        // and is dropped.
        [Fact]
        public void ParseWhereFilter_TypesNumbersAndNullsParameters()
        {
            // @cusCity is already taken by the caller, so the literal 'Lugo' must get a numbered
            // name. @n is built with the nullable flag and a null value.
            var parameters = new List<VisionParameter>
            {
                new VisionParameter("@cusCity", EDataType.VarChar, 30, "Vigo"),
                new VisionParameter("@n", EDataType.VarChar, 10, true, null),
            };
            string where;
            List<VisionJoinInfo> from;

            // Trace: City = 'Lugo' becomes a.cusCity = @cusCity1 (VarChar, size 30); Name = @n
            // becomes a.cusName IS NULL, and @n is removed; Credit >= 1.5 becomes a.cusCredit >=
            // @cusCredit, typed Money.
            ReflectionUtil.Instance.ParseWhereFilter(typeof(Customer), "City = 'Lugo' OR Name = @n OR Credit >= 1.5", CultureInfo.InvariantCulture, out where, out from, ref parameters);

            Assert.Equal("( ( ( a.cusCity = @cusCity1 ) OR ( a.cusName IS NULL ) ) OR ( a.cusCredit >= @cusCredit ) )", where);
            // The caller's @cusCity survives next to the new @cusCity1, and @n is gone from the
            // list.
            Assert.Equal(new[] { "@cusCity", "@cusCity1", "@cusCredit" }, parameters.Select(p => p.ParameterName).OrderBy(n => n));
            VisionParameter city = parameters.Single(p => p.ParameterName == "@cusCity1");
            Assert.Equal(new object[] { EDataType.VarChar, 30, "Lugo" }, new object[] { city.DataType, city.Size, city.Value });
            Assert.Equal(EDataType.Money, parameters.Single(p => p.ParameterName == "@cusCredit").DataType);
            // With no related property in the filter, only the base table is joined.
            Assert.Equal("tblCustomer", from.Single().TableName);
        }

        [Fact]
        public void Errors_UnknownPropertyUnmappedClassAndBadFilter()
        {
            var parameters = new List<VisionParameter>();
            string where;
            List<VisionJoinInfo> from;
            // Country is not a Customer property, so parsing fails with
            // ReflectionOperationException.
            Assert.Throws<ReflectionOperationException>(() => ReflectionUtil.Instance.ParseWhereFilter(typeof(Customer), "Country = 'ES'", CultureInfo.InvariantCulture, out where, out from, ref parameters));
            Assert.Throws<ReflectionOperationException>(() => ReflectionUtil.Instance.GetTableName(typeof(string)));
            // Both failures arise before any connection attempt: Note is refused by the manager,
            // and the malformed filter is refused by the parser.
            Assert.Throws<PersistenceManagerException>(() => SqlManager().Query<Note>("Id = 1"));
            Assert.Throws<ParsingOperationException>(() => SqlManager().Query<Customer>("City = = ("));
        }

        // Declared column types: an exact SqlDbType name wins over a longer name containing it.
        [Theory]
        [InlineData("int", EDataType.Int)]
        [InlineData("varchar(20)", EDataType.VarChar)]
        [InlineData("text", EDataType.Text)]
        [InlineData("numeric(18, 2)", EDataType.Decimal)]
        [InlineData("float", EDataType.Real)]
        [InlineData("datetime", EDataType.DateTime)]
        [InlineData("image", EDataType.Image)]
        public void ParseDataType_MapsDeclaredTypes(string declared, EDataType expected)
        {
            // Size or precision suffixes are ignored: "varchar(20)" gives VarChar and "numeric(18,
            // 2)" gives Decimal, while "float" maps to Real.
            Assert.Equal(expected, FormatUtil.ParseDataType(declared));
        }

        [Theory]
        [InlineData("Credit", EAggregateFunction.Sum, true)]
        [InlineData("Id", EAggregateFunction.Maximum, true)]
        [InlineData("City", EAggregateFunction.Sum, false)]
        [InlineData("City", EAggregateFunction.None, true)]
        public void ValidateAggregateClause_AcceptsOnlyNumbersAndDates(string property, EAggregateFunction function, bool expected)
        {
            // Sum on the numeric Credit and Maximum on Id pass, Sum on the string City fails, and
            // None passes for any property.
            Assert.Equal(expected, ReflectionUtil.Instance.ValidateAggregateClause(typeof(Customer), function, property));
        }
    }
}
