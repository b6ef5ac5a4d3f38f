/*
 * Covers several query-engine pieces. Blank simple parameters yield no value; a name that looks
 * like a range marker is parsed; a table filter is rewritten onto its alias; a pattern stays text
 * on a numeric column. It also covers float parsing under a comma-decimal culture, column order in
 * entity results, and how measures and dimensions are read from the request. Each test calls its
 * component directly with hand-built input.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Threading;
using Prirenor.DA.Defs;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.WFES.Query.Engine;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.Facade.Services;
using PrireNor.WFES.Query.GraphicAnalysis;
using PrireNor.WFES.Query.Processor;
using PrireNor.WFES.Query.SqlParser;
using Xunit;

namespace PrireNor.WFES.Query.Tests
{
    /// <summary>
    /// The query engine: parameter names and values, table filters, entity results and
    /// the graphic analysis measures.
    /// </summary>
    public class QueryEngineTests
    {
        [Fact]
        public void Blank_simple_parameter_adds_no_filter_to_entity_or_case_query()
        {
            var entityQuery = new EntityQueryDefinition(12);
            entityQuery.AddExactSearchParameter("P_Code", null);
            var caseQuery = new CaseQueryDefinition();
            caseQuery.AddExactSearchParameter("RADNUMBER", null);

            // A null exact value reads as null for the entity key (EXACT__P_Code) and the case key
            // (bare RADNUMBER) alike.
            Assert.Null(new ParametersAssembler().ProcessQueryDefinition(entityQuery)["EXACT__P_Code"]);
            Assert.Null(new ParametersAssembler().ProcessQueryDefinition(caseQuery)["RADNUMBER"]);
        }

        [Fact]
        public void Attribute_named_like_a_range_marker_keeps_its_path()
        {
            // The trailing ".From" is not taken as a range part: the full path is kept and the
            // range type is "NONE".
            var info = new ParameterUtilServices().GetQueryParamInfoFromName("E_", "Contract.From");

            Assert.Equal("Contract.From", info.sPath);
            Assert.Equal("NONE", info.sRangeType);
        }

        [Fact]
        public void Parenthesized_table_filter_gets_the_table_alias_inside_the_group()
        {
            // The map sends table name CUSTOMER to alias T1, both for bare columns and for
            // "CUSTOMER." prefixes.
            var filter = new SqlParserImpl().TransformWhereExpression("(disabled = 0 or CUSTOMER.state is null) and code = 1",
                new Dictionary<string, string> { { "CUSTOMER", "T1" } });

            // The alias is applied inside the parentheses as well as outside them, and the
            // keywords come back in upper case.
            Assert.Equal("(T1.disabled = 0 OR T1.state IS NULL) AND T1.code = 1", filter);
        }

        [Fact]
        public void Not_like_pattern_on_a_number_column_stays_text()
        {
            // A NOT LIKE on an Int column returns the pattern "1%" as text instead of converting
            // it to a number.
            Assert.Equal("1%", QueryFilterParser.BuildParamValue(EItemType.Attribute, "1%", "NOT LIKE", new IntType()));
        }

        [Fact]
        public void Float_filter_value_is_read_the_same_under_a_comma_decimal_culture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The thread culture is switched to de-DE, where the comma is the decimal separator.
            // This shows that parsing follows the culture passed to the builder, not the thread's
            // culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var builder = new CQueryParamBuilder(CultureInformation.InvariantCulture());

                Assert.Equal(1.5, builder.GetTypedValue(new CQueryParam { DataType = EDataType.Float }, "1.5"));
                // The value "2,25" with range type "NONE" is read as 2.25.
                Assert.Equal(2.25, builder.GetTypedValue(new CQueryParam { DataType = EDataType.Float }, "2,25", "NONE"));
            }
            finally
            {
                // The thread culture is restored in finally, because later tests on the same
                // thread would otherwise run under de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Entity_result_columns_start_with_the_key_as_its_rows_do()
        {
            var table = new DataTable();
            table.Columns.Add("idCustomer", typeof(int));
            table.Columns.Add("custName");
            table.Rows.Add(7, "Ann");
            var metadata = new NewEntityQueryResultMetadata { PrimaryKeyColumn = "idCustomer" };
            // The metadata lists only custName, at OutputOrder 101. The key column idCustomer
            // comes from PrimaryKeyColumn.
            metadata.Columns.Add(new QueryColumnResultMetadata("custName", "Name") { OutputOrder = 101 });

            var handler = new NewEntityQueryResultsHandler(table, null, metadata, false);
            // Page 1 is selected before GetCurrentPageData, which reads rows from the current
            // page.
            handler.CurrentPageNumber = 1;

            // The key column comes first in the output columns, matching the order of the row
            // values read on the next line: 7, then "Ann".
            Assert.Equal(new[] { "idCustomer", "custName" }, handler.GetAllOutputColumns().ConvertAll(c => c.ColumnName).ToArray());
            Assert.Equal(new object[] { 7, "Ann" }, handler.GetCurrentPageData()[0].ToArray());
        }

        [Fact]
        public void Measures_with_a_factor_or_without_an_aggregate_are_read_as_column_and_aggregate()
        {
            // Measures are separated by commas. "sum(salary)__2" carries an aggregate and a "__2"
            // suffix, while "bonus" has neither.
            var request = new NameValueCollection { { "h_Measures", "sum(salary)__2,bonus" } };

            var measures = new CGraphicAnalysisManager().ExtractSelectedMeasures(request);

            // The "__2" suffix is dropped from the column name, and "sum" is kept as the aggregate
            // for salary.
            Assert.Equal(new[] { "salary", "bonus" }, measures.AllKeys);
            Assert.Equal(new[] { "sum" }, measures.GetValues("salary"));
            // A measure with no aggregate is still listed as a key, but with no values.
            Assert.Null(measures.GetValues("bonus"));
        }

        [Fact]
        public void Empty_dimension_entry_leaves_its_neighbours_apart()
        {
            var request = new NameValueCollection { { "h_Dimensions", "city,,state" } };

            // The empty entry between the two commas is skipped, so the list has two dimensions,
            // not three.
            Assert.Equal(new object[] { "city", "state" }, new CGraphicAnalysisManager().ExtractSelectedDimensions(request).ToArray());
        }

        /// <summary>An integer attribute type, as an Int column's metadata gives it.</summary>
        private class IntType : IAttributeTypeMD
        {
            public IAttributeTypeMD BasicAttributeType => this;
            public IAttributeTypeMD EncryptedAttributeType => null;
            public EAttributeType AttributeType => EAttributeType.Int;
            public EDataType DataType => EDataType.Int;
            public bool IsBasicType => true;
            public bool IsText => false;
            public bool IsNumeric => true;
            public bool IsBoolean => false;
            public bool IsDateTime => false;
            public bool IsFileUpload => false;
            public bool IsImageUpload => false;
            public bool IsSizable => false;
            public int MaxSize => 4;
            public bool CanHaveDefaultValue => false;
            public object DefaultValue => null;
            public bool IsEncrypted => false;
            public bool IsLocalizable => false;
            /// <summary>
            /// The length is a fixed 4 bytes, whatever maxLength is passed.
            /// </summary>
            public int CalculateMaxLengthBytes(int maxLength) => 4;
        }
    }
}
