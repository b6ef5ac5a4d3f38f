/*
 * Builds QueryBuilder from its real collaborators and compares the exact SELECT text and
 * parameters it produces. The helpers build table metadata in memory: each column is added to its
 * table's Columns list, and each filter is a ParameterArgument that points at a column, joined by
 * an operator to a literal. Most tests use the SQL Server constants. The last one uses the Oracle
 * constants to show how case-insensitive text comparison is written.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.WFES.Query.Engine;
using PrireNor.WFES.Query.Facade.Services;
using PrireNor.WFES.Query.SqlParser;
using Xunit;

namespace PrireNor.WFES.Query.Tests
{
    /// <summary>
    /// The entity query engine's last step before the database: QueryBuilder turns the resolved table
    /// tree and search filters into the SELECT text and its parameters (QueryRunner then runs them).
    /// </summary>
    public class QueryBuilderTests
    {
        /// <summary>
        /// These are the SQL Server constants. Only the NOT IN test swaps in the Oracle ones.
        /// </summary>
        private static readonly IDatabaseConstants Sql = CSqlDatabaseConstants.Instance;

        private static QueryBuilder Builder()
        {
            // A new builder is made for each test, so no test sees state left by another.
            return new QueryBuilder(new SearchCriteriaQueryBuilder(), new AliasColumnBuilder(new AliasColumnBuilderFactory()), new SqlParserImpl());
        }

        private static ColumnMetadata Column(TableMetadata table, string name, int outputOrder)
        {
            // Adding the column to table.Columns is what lets the builder find it. OutputOrder
            // sets its place in the select list.
            var column = new ColumnMetadata { ColumnName = name, ParentTable = table, ColumnType = new TextType(), OutputOrder = outputOrder };
            table.Columns.Add(column);
            return column;
        }

        private static TableMetadata Table(string name, string alias)
        {
            // SelectQueryFromEK is the bare table name, so the FROM clause reads "CUSTOMER T1".
            return new TableMetadata { TableName = name, SelectQueryFromEK = name, Alias = alias, Columns = new List<ColumnMetadata>(), Type = EntityType.Master };
        }

        private static IExpression Compare(ColumnMetadata column, EOperatorType op, object value)
        {
            // The left side reaches the column through ColumnRelation. The right side is the
            // literal that becomes an @paramN parameter.
            return new BinaryExpression
            {
                LeftArgument = new ParameterArgument { Parameter = new QueryMDParameter { OutRelation = new ColumnRelation { Column = column } }, ExpectedType = EDataType.VarChar },
                Operator = new Operator { Type = op },
                RightArgument = new DataArgument { Value = value, Type = EDataType.VarChar, Size = 50 }
            };
        }

        [Fact]
        public void Entity_query_is_built_with_join_filter_parameters_and_order()
        {
            var customer = Table("CUSTOMER", "T1");
            var city = Table("CITY", "T2");
            var name = Column(customer, "custName", 2);
            // SortOrder 1 with SortAscending false becomes "ORDER BY [t1_custname] DESC". The
            // ORDER BY uses the column alias, not T1.custName.
            name.Sorted = new SortConfiguration { SortOrder = 1, SortAscending = false };
            Column(city, "cityName", 1);
            var root = new TableNode
            {
                Table = customer,
                Relations = new List<RelationNode>
                {
                    new RelationNode
                    {
                        // With IsFromFkToPk set and the FK columns on customer, the child is
                        // joined as "LEFT OUTER JOIN CITY T2 ON T1.idCity = T2.idCity".
                        IsFromFkToPk = true,
                        Relation = new TableRelation { FKTable = customer, FKColumns = new[] { "idCity" }, PKTable = city, PKColumns = new[] { "idCity" } },
                        ChildNode = new TableNode { Table = city }
                    }
                }
            };
            // The value "An%" is passed through unchanged. The builder adds "ESCAPE '\\'" after
            // the LIKE, so a backslash in the value escapes a wildcard.
            var parameters = new List<QueryMDParameter> { new QueryMDParameter { SearchFilter = Compare(name, EOperatorType.Like, "An%") } };

            // There is no external filter (null) and no extra entity settings, so the WHERE clause
            // holds only the one search filter.
            var result = Builder().BuildQuery(Sql, new QueryMetadata { TreeNode = root }, parameters, null, new EntityQueryParameters());

            // cityName (OutputOrder 1) comes before custName (OutputOrder 2) even though CUSTOMER
            // is the root. Each alias is the table alias and column name, lowercased, in brackets:
            // T1 + custName gives [t1_custname]. The join is followed by two spaces before WHERE.
            Assert.Equal("SELECT T2.cityName AS [t2_cityname], T1.custName AS [t1_custname] FROM CUSTOMER T1 "
                + "LEFT OUTER JOIN CITY T2 ON T1.idCity = T2.idCity  WHERE T1.custName LIKE @param0 ESCAPE '\\' ORDER BY [t1_custname] DESC",
                result.Query);
            Assert.Equal("@param0", result.Parameters[0].ParamName);
            Assert.Equal("An%", result.Parameters[0].Value);
        }

        [Fact]
        public void Not_equals_or_null_keeps_rows_without_a_value()
        {
            var customer = Table("CUSTOMER", "T1");
            var state = Column(customer, "state", 1);
            var parameters = new List<QueryMDParameter> { new QueryMDParameter { SearchFilter = Compare(state, EOperatorType.NotEqualsOrNull, "X") } };

            var result = Builder().BuildQuery(Sql, new QueryMetadata { TreeNode = new TableNode { Table = customer } }, parameters, null, new EntityQueryParameters());

            // The OR is wrapped in parentheses, so "<> X" also keeps rows whose state is null
            // without loosening any condition ANDed with it.
            Assert.EndsWith("WHERE (T1.state <> @param0 or T1.state is null)", result.Query);
        }

        [Fact]
        public void Table_filter_is_put_on_the_table_alias_and_kept_apart_from_other_filters()
        {
            var customer = Table("CUSTOMER", "T1");
            // The filter mixes a bare column with a table-qualified one. Both must be rewritten
            // onto the alias T1.
            customer.Filter = "disabled = 0 or CUSTOMER.state is null";
            Column(customer, "custName", 1);
            // The external filter is already written against T1, and it brings its own @city
            // parameter.
            var external = new QueryFilterReturn { Filter = "T1.idCity = @city OR T1.idCity = 3", Parameters = new List<SearchQueryParam> { new SearchQueryParam { ParamName = "@city", Value = 7 } } };

            var result = Builder().BuildQuery(Sql, new QueryMetadata { TreeNode = new TableNode { Table = customer } }, null, external, new EntityQueryParameters());

            // The table filter comes back with uppercased keywords and every column on T1, inside
            // its own parentheses. It is ANDed with the parenthesized external filter, so neither
            // OR can bind across the AND.
            Assert.EndsWith("WHERE (T1.disabled = 0 OR T1.state IS NULL) AND (T1.idCity = @city OR T1.idCity = 3)", result.Query);
            // The table filter uses only literals. The sole parameter is the external @city,
            // passed through under its own name.
            Assert.Equal("@city", Assert.Single(result.Parameters).ParamName);
        }

        [Fact]
        public void Case_sensitive_database_compares_text_in_upper_case_and_keeps_null_rows_of_not_in()
        {
            var customer = Table("CUSTOMER", "T1");
            var state = Column(customer, "state", 1);
            var notIn = new InExpression
            {
                LeftArgument = new ParameterArgument { Parameter = new QueryMDParameter { OutRelation = new ColumnRelation { Column = state } }, ExpectedType = EDataType.Text },
                Operator = new Operator { Type = EOperatorType.NotInOrNull },
                RightArgument = new DataGroupArgument { Values = new object[] { "open", "New" }, Type = EDataType.Text, Size = 20 }
            };
            var parameters = new List<QueryMDParameter> { new QueryMDParameter { SearchFilter = notIn } };

            // With the Oracle constants, text comparison is written in upper case on both sides.
            var result = Builder().BuildQuery(COracleDatabaseConstants.Instance, new QueryMetadata { TreeNode = new TableNode { Table = customer } }, parameters, null, new EntityQueryParameters());

            // Each of the two values gets its own parameter. UPPER wraps the column in the NOT IN,
            // but the null check tests the raw column.
            Assert.EndsWith("WHERE (UPPER(T1.state) NOT IN (@param0, @param1) or T1.state is null)", result.Query);
            // The values are uppercased before binding: "open" becomes "OPEN" and "New" becomes
            // "NEW".
            Assert.Equal(new object[] { "OPEN", "NEW" }, result.Parameters.ConvertAll(p => p.Value).ToArray());
        }

        /// <summary>A plain text attribute type (not encrypted, not NText): the default column builder.</summary>
        private class TextType : IAttributeTypeMD
        {
            public IAttributeTypeMD BasicAttributeType => this;
            public IAttributeTypeMD EncryptedAttributeType => null;
            public EAttributeType AttributeType => EAttributeType.NVarChar;
            public EDataType DataType => EDataType.NVarChar;
            public bool IsBasicType => true;
            public bool IsText => true;
            public bool IsNumeric => false;
            public bool IsBoolean => false;
            public bool IsDateTime => false;
            public bool IsFileUpload => false;
            public bool IsImageUpload => false;
            public bool IsSizable => true;
            public int MaxSize => 50;
            public bool CanHaveDefaultValue => false;
            public object DefaultValue => null;
            public bool IsEncrypted => false;
            public bool IsLocalizable => false;
            /// <summary>
            /// The byte length is twice the character length, so the MaxSize of 50 gives 100.
            /// </summary>
            public int CalculateMaxLengthBytes(int maxLength) => maxLength * 2;
        }
    }
}
