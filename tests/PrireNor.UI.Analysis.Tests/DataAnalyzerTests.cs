/*
 * Tests the data analyzer on one small in-memory case table.
 * DataAnalyzerFacade.ExtractQueryInformation sorts the table's columns into dimensions and
 * measures, and AnalyzeData and CDataAnalyzer.BindData group and aggregate by the chosen
 * dimensions. QueryParameterProcessor turns posted page values into the dimensions, measures and
 * filters that BindData takes. DataAnalyzerVOAssembler builds dimension and measure info from cube
 * objects and reads the selections back out. Smaller helpers cover fixing column types and names,
 * parsing a cache key into values, and the UIAnalysisException errors for refused filters and
 * group-by lists.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.UI.Analysis.DataAnalyzer;
using PrireNor.UI.Analysis.DataAnalyzer.VO;
using PrireNor.UI.Analysis.ExceptionManagement;
using PrireNor.WFES.Query.GraphicAnalysis;
using Xunit;

namespace PrireNor.UI.Analysis.Tests
{
    /// <summary>
    /// Analysis pages: the data analyzer's query information, parameters and grouping over a
    /// small query result, as CDataAnalyzerControl and the analysis handlers call them.
    /// </summary>
    public class DataAnalyzerTests
    {
        // A query result as the query engine returns it: case columns, one header caption, a
        // measure and a date.
        private static DataTable Cases()
        {
            // COLUMNHEADER gives a column's caption. Dimensions show it, as Region shows "Sales
            // region", measures keep their raw name, and page values may name a column by its
            // caption.
            var t = new DataTable("CASETABLE");
            t.Columns.Add("idCase", typeof(int));
            t.Columns.Add("Region", typeof(string)).ExtendedProperties.Add("COLUMNHEADER", "Sales region");
            t.Columns.Add("Amount", typeof(decimal)).ExtendedProperties.Add("COLUMNHEADER", "Sales amount");
            t.Columns.Add("Opened", typeof(DateTime));
            t.Columns.Add("idPlan", typeof(string));
            // North has three rows with amounts 10, 30 and 20 (sum 60, average 20) and South one
            // row of 5. Opened has a null, two dates in one year and one in the next.
            t.Rows.Add(1, "North", 10m, new DateTime(2020, 3, 5, 14, 0, 0), "p");
            t.Rows.Add(2, "South", 5m, new DateTime(2020, 1, 9), "p");
            t.Rows.Add(3, "North", 30m, DBNull.Value, "p");
            t.Rows.Add(4, "North", 20m, new DateTime(2021, 7, 1), "p");
            return t;
        }

        [Fact]
        public void ExtractQueryInformation_lists_dimensions_and_measures_of_the_result()
        {
            DataAnalyzerQueryInformation info = new DataAnalyzerFacade().ExtractQueryInformation(Cases());

            // idCase is an excluded column, idPlan is not displayable, numbers are measures.
            Assert.Equal(new[] { "Region", "Opened" }, info.Dimensions.Select(d => d.Dimension).ToArray());
            Assert.Equal("Sales region", info.Dimensions[0].DisplayName);
            // Date columns come back as DateDimensionInfo holding the range of their non-null
            // values; the null in row three plays no part.
            var opened = Assert.IsType<DateDimensionInfo>(info.Dimensions[1]);
            Assert.Equal(new DateTime(2020, 1, 9), opened.MinDate);
            Assert.Equal(new DateTime(2021, 7, 1), opened.MaxDate);

            // A synthetic Counter measure of type int comes first and is not a table column.
            // idCase does not appear as a measure although it is numeric.
            Assert.Equal(new[] { "Counter", "Amount" }, info.Measures.Select(m => m.Measure).ToArray());
            Assert.False(info.Measures[0].IsTableColumn);
            Assert.Equal(typeof(int), info.Measures[0].DataType);
            Assert.True(info.Measures[1].IsTableColumn);
            Assert.Equal("Amount", info.Measures[1].DisplayName); // numeric columns keep their raw name
        }

        [Fact]
        public void AnalyzeData_groups_by_the_last_dimension_with_the_chosen_functions()
        {
            var facade = new DataAnalyzerFacade();
            DataTable table = Cases();
            DataAnalyzerQueryInformation info = facade.ExtractQueryInformation(table);
            // Removing every dimension except Region leaves one grouping column. The functions
            // added next choose which aggregate columns appear, each named function(measure).
            info.Dimensions.RemoveAll(d => d.Dimension != "Region");
            info.Measures[0].Functions.Add(AggregationFunction.count);
            info.Measures[1].Functions.Add(AggregationFunction.sum);
            info.Measures[1].Functions.Add(AggregationFunction.avg);

            DataTable result = facade.AnalyzeData(table, info);

            // The result table is named after its grouping dimension.
            Assert.Equal("Region", result.TableName);
            Assert.Equal(2, result.Rows.Count);
            DataRow north = result.Select("Region = 'North'").Single();
            // North gives a count of 3, a sum of 10 + 30 + 20 = 60 and an average of 60 / 3 = 20;
            // South's average is its single 5.
            Assert.Equal(3, Convert.ToInt32(north["count(Counter)"]));
            Assert.Equal(60d, Convert.ToDouble(north["sum(Amount)"]));
            Assert.Equal(20d, Convert.ToDouble(north["avg(Amount)"]));
            DataRow south = result.Select("Region = 'South'").Single();
            Assert.Equal(5d, Convert.ToDouble(south["avg(Amount)"]));
        }

        [Fact]
        public void Page_parameters_become_dimensions_measures_and_filters()
        {
            var qpp = new QueryParameterProcessor();
            DataTable table = Cases();
            // The empty entry between the commas in h_Dimensions is dropped. Measures come as
            // caption__Function or Function(column), and an empty dimension filter is not kept.
            var values = new NameValueCollection
            {
                { "h_Dimensions", "Region,,Opened" },
                { "h_Measures", "Sales amount__Sum,Count(Counter)" },
                { "h_dimensionfilter_Region", "North" },
                { "h_dimensionfilter_Opened", "" },
            };

            ArrayList dimensions = qpp.ExtractSelectedDimensions(values);
            NameValueCollection measures = qpp.ExtractSelectedMeasures(table, values);
            Hashtable filters = qpp.ExtractDimensionsFilters(dimensions, values);

            // Dimensions keep the order in which they were posted.
            Assert.Equal(new object[] { "Region", "Opened" }, dimensions.ToArray());
            Assert.Equal("Sum", measures["Amount"]);   // the header caption is mapped to its column
            Assert.Equal("Count", measures["Counter"]);
            Assert.Single(filters);
            Assert.Equal("North", filters["Region"]);
        }

        [Fact]
        public void BindData_keeps_only_rows_of_the_filtered_dimension_value()
        {
            var measures = new NameValueCollection { { "Amount", "Sum" } };
            var filters = new Hashtable { { "Region", "North,East" } };

            // A filter lists allowed values separated by commas. East matches no row, so only the
            // North group is left.
            DataTable result = new CDataAnalyzer().BindData(Cases(), new ArrayList { "Region" }, measures, filters);

            DataRow row = Assert.Single(result.Rows.Cast<DataRow>());
            Assert.Equal("North", row["Region"]);
            // The sum runs over the three North rows: 10 + 30 + 20 = 60.
            Assert.Equal(60d, Convert.ToDouble(row["Sum(Amount)"]));
        }

        [Fact]
        public void BindData_maps_measures_given_by_their_header_captions()
        {
            DataTable table = Cases();
            table.Columns.Add("Cost", typeof(decimal)).ExtendedProperties.Add("COLUMNHEADER", "Unit cost");
            table.Columns.Add("Tax", typeof(decimal)).ExtendedProperties.Add("COLUMNHEADER", "Tax paid");
            foreach (DataRow r in table.Rows) { r["Cost"] = 1m; r["Tax"] = 2m; }
            // The dimension and all measures are named by caption. Each is mapped back to its
            // column, so the result columns use raw names such as Sum(Cost).
            var measures = new NameValueCollection { { "Sales amount", "Sum" }, { "Unit cost", "Sum" }, { "Tax paid", "Sum" } };

            DataTable result = new CDataAnalyzer().BindData(table, new ArrayList { "Sales region" }, measures, new Hashtable());

            DataRow north = result.Select("Region = 'North'").Single();
            Assert.Equal(60d, Convert.ToDouble(north["Sum(Amount)"]));
            // Each of the three North rows has Cost 1 and Tax 2, which gives sums of 3 and 6.
            Assert.Equal(3d, Convert.ToDouble(north["Sum(Cost)"]));
            Assert.Equal(6d, Convert.ToDouble(north["Sum(Tax)"]));
        }

        [Fact]
        public void A_date_dimension_is_grouped_by_year_and_month_and_filtered_by_year()
        {
            var measures = new NameValueCollection { { "Amount", "Sum" } };

            var analyzer = new CDataAnalyzer();
            // The first analyzer is kept so that its final dimensions can be read afterwards; a
            // date dimension is split into a year column and a month column.
            DataTable all = analyzer.BindData(Cases(), new ArrayList { "Opened" }, measures, new Hashtable());
            DataTable in2020 = new CDataAnalyzer().BindData(Cases(), new ArrayList { "Opened" }, measures, new Hashtable { { "Opened", "2020" } });

            Assert.Equal(new object[] { "Opened_Y", "Opened_M" }, analyzer.GetFinalSelectedDimensions().ToArray());
            // Year * 100 + month gives one comparable number per group; year 2020, month 3 becomes
            // 202003.
            var months = in2020.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["Opened_Y"]) * 100 + Convert.ToInt32(r["Opened_M"])).ToArray();
            // The year filter keeps only the two 2020 groups, January and March, and drops the row
            // without a date.
            Assert.Equal(new[] { 202001, 202003 }, months);
            Assert.Equal(4, all.Rows.Count); // the case without a date makes a group of its own
        }

        [Fact]
        public void VOAssembler_joins_cube_dimension_filters_and_collects_the_cube_setup()
        {
            var voa = new DataAnalyzerVOAssembler();
            var dimension = new CDimension("Region");
            // Filter values added to a cube dimension are joined with commas into
            // DimensionInfo.DimensionFilter.
            dimension.AddFilters(new CDimensionFilter { FilterValue = "North" });
            dimension.AddFilters(new CDimensionFilter { FilterValue = "South" });

            DimensionInfo dim = voa.GetDimensionInfo(Cases(), dimension);
            var info = new DataAnalyzerQueryInformation();
            info.Dimensions.Add(dim);
            info.Dimensions.Add(voa.GetDimensionInfo(Cases(), "Opened"));
            MeasureInfo measure = voa.GetMeasureInfo(Cases(), "Amount");
            measure.Functions.Add(AggregationFunction.max);
            info.Measures.Add(measure);

            Assert.Equal("North,South", dim.DimensionFilter);
            Assert.Equal(new[] { "Region", "Opened" }, voa.GetDimensions(info).ToArray());
            Assert.Equal("North,South", voa.GetDimensionFilters(info).Single(kv => kv.Key == "Region").Value);
            Assert.Single(voa.GetDimensionFilters(info)); // Opened has no filter
            // GetMeasures maps each measure column to the name of its chosen function.
            Assert.Equal("max", voa.GetMeasures(info)["Amount"]);
        }

        [Fact]
        public void FixDataTable_turns_bit_columns_into_booleans_and_cleans_names()
        {
            var t = new DataTable();
            t.Columns.Add("Client's", typeof(string));
            // ATTRIBDATATYPE marks the decimal column as a boolean attribute, so FixDataTable
            // turns its 1 and 0 into true and false and leaves the null as it is.
            t.Columns.Add("Active", typeof(decimal)).ExtendedProperties.Add("ATTRIBDATATYPE", Prirenor.DA.Defs.EDataType.Boolean);
            t.Columns.Add("CASEPATH", typeof(int));
            t.Rows.Add("a", 1m, 7);
            t.Rows.Add("b", 0m, 8);
            t.Rows.Add("c", DBNull.Value, 9);

            DataTable fixedTable = new DataAnalyzerFacade().FixDataTable(t, new ArrayList { "Client\u00b4s" });

            Assert.True(fixedTable.Columns.Contains("Client\u00b4s"));
            Assert.Equal(typeof(bool), fixedTable.Columns["Active"].DataType);
            Assert.Equal(new object[] { true, false, DBNull.Value }, fixedTable.Rows.Cast<DataRow>().Select(r => r["Active"]).ToArray());
            // An unselected case path column stays, emptied, as text.
            Assert.Equal(typeof(string), fixedTable.Columns["CASEPATH"].DataType);
            Assert.All(fixedTable.Rows.Cast<DataRow>(), r => Assert.Equal(DBNull.Value, r["CASEPATH"]));
        }

        [Fact]
        public void Cache_key_keeps_a_query_definition_whole()
        {
            // The braces keep the & and = inside h_queryDefinition from splitting it. A pair
            // without = gets an empty value, and the leading ? is skipped.
            NameValueCollection values = new DataAnalyzerUtil().GetNameValueCollectionFromKey("?h_queryDefinition={a=1&b=2}&idQuery=5&flag");

            Assert.Equal("{a=1&b=2}", values["h_queryDefinition"]);
            Assert.Equal("5", values["idQuery"]);
            Assert.Equal("", values["flag"]);
            // A key with nothing after the ? yields null rather than an empty collection.
            Assert.Null(new DataAnalyzerUtil().GetNameValueCollectionFromKey("?"));
        }

        [Fact]
        public void Cache_key_of_only_a_query_definition_is_read()
        {
            // Without a leading ? or other pairs, the whole text is read as the single query
            // definition.
            NameValueCollection values = new DataAnalyzerUtil().GetNameValueCollectionFromKey("h_queryDefinition={a=1&b=2}");

            Assert.Equal("{a=1&b=2}", values["h_queryDefinition"]);
            Assert.Single(values);
        }

        [Fact]
        public void A_date_filter_of_a_quarter_is_refused_when_quarters_are_off()
        {
            // The value is a year followed by _Q2, a quarter; BindData refuses it with a
            // UIAnalysisException while quarters are off.
            var filters = new Hashtable { { "Opened", "2020_Q2" } };
            var measures = new NameValueCollection { { "Amount", "Sum" } };

            var ex = Assert.Throws<UIAnalysisException>(() =>
                new CDataAnalyzer().BindData(Cases(), new ArrayList { "Opened" }, measures, filters));

            Assert.Equal(BaseApplicationException.EPrefix.UIAnalysis, ex.Prefix);
        }

        [Theory]
        [InlineData("Rel.Region", "DATAANALYZER_FIELDLIST_RELATION_NOT_PERMITTED")]
        [InlineData("a.b.Region", "DATAANALYZER_FIELDLIST_INVALID")]
        public void Group_by_lists_with_relations_are_refused(string groupBy, string error)
        {
            // A group-by field with one dot names a relation and is refused as not permitted; with
            // two dots the whole field list is invalid. The error is checked through the name of
            // its ENumberError code.
            var ex = Assert.Throws<UIAnalysisException>(() =>
                new CDataTableAnalyzer().SelectGroupByInto("T", Cases(), "Region, sum(Amount)", "", groupBy));

            Assert.Equal(error, ((BaseApplicationException.ENumberError)ex.codError).ToString());
        }

        [Fact]
        public void Without_rows_or_measures_the_analyzer_returns_an_empty_copy()
        {
            // Clone copies the columns but none of the rows.
            DataTable empty = Cases().Clone();
            DataTable a = new CDataAnalyzer().BindData(empty, new ArrayList { "Region" }, new NameValueCollection { { "Amount", "Sum" } }, new Hashtable());
            DataTable b = new CDataAnalyzer().BindData(Cases(), new ArrayList { "Region" }, new NameValueCollection(), new Hashtable());

            Assert.Equal(0, a.Rows.Count);
            Assert.Equal(0, b.Rows.Count);
            // Without measures the result still has every input column, just no rows.
            Assert.Equal(Cases().Columns.Count, b.Columns.Count);
        }
    }
}
