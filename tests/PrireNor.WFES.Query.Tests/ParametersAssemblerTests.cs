/*
 * Checks how ParametersAssembler.ProcessQueryDefinition turns a query definition into string
 * values keyed by prefixed names. A case definition puts approximate filters under APPROX__, exact
 * filters under the bare path, output columns under U_ and sorts under T_ or S_. An entity
 * definition adds h_ settings and puts exact filters under EXACT__ and between filters under
 * FROM__ and TO__. A parameter subclass the assembler does not handle makes it throw.
 */
using System;
using PrireNor.WFES.Query.Facade;
using Xunit;

namespace PrireNor.WFES.Query.Tests
{
    /// <summary>
    /// The query facades (CaseQueryFacade, SmartFolderQueryFacade, AnalysisCasesQueryFacade, the entity
    /// facades) turn a query definition into the request values the query processors read.
    /// </summary>
    public class ParametersAssemblerTests
    {
        [Fact]
        public void Case_query_definition_becomes_processor_values()
        {
            var def = new CaseQueryDefinition();
            // The third argument is false here, and the value is stored as "Ann" with no wildcard.
            // The entity test passes true and gets "%ann".
            def.AddApproxSearchParameter("Customer.Name", "Ann", false);
            def.AddExactSearchParameter("RADNUMBER", "C-1");
            // An empty value is read back as null (asserted below), so a blank filter reaches the
            // processor as no value.
            def.AddExactSearchParameter("Amount", "");
            def.AddOutputXPaths("Customer.Name");
            // Both paths are outputs, yet only Customer.Name gets a U_ value of "1". processState
            // reads as null.
            def.AddOutputXPaths("processState");
            // A descending sort is written as "0" and an ascending one as "1". CASCREATIONDATE
            // lands under T_, while Customer.Name lands under S_.
            def.SortInfo.Add(new QuerySortInfo { Xpath = "CASCREATIONDATE", IsSortAscending = false });
            def.SortInfo.Add(new QuerySortInfo { Xpath = "Customer.Name", IsSortAscending = true });

            var values = new ParametersAssembler().ProcessQueryDefinition(def);

            Assert.Equal("Ann", values["APPROX__Customer.Name"]);
            Assert.Equal("C-1", values["RADNUMBER"]);
            Assert.Null(values["Amount"]);
            Assert.Equal("1", values["U_Customer.Name"]);
            Assert.Null(values["U_processState"]);
            Assert.Equal("0", values["T_CASCREATIONDATE"]);
            Assert.Equal("1", values["S_Customer.Name"]);
            // The definition sets no page, yet "pag" comes back as "1".
            Assert.Equal("1", values["pag"]);
        }

        [Fact]
        public void Entity_query_definition_becomes_processor_values()
        {
            // The entity id passed to the constructor comes back as the string "12" under h_idEnt.
            var def = new EntityQueryDefinition(12);
            def.AddApproxSearchParameter("Name", "ann", true);
            def.AddExactSearchParameter("P_Code", "X1");
            // The range 1..5 is split into two string values: FROM__Amount "1" and TO__Amount "5".
            def.AddBetweenParameter("Amount", 1, 5);
            def.AddOutputXPaths("Name");
            def.SortInfo.Add(new QuerySortInfo { Xpath = "Name", IsSortAscending = false });

            var values = new ParametersAssembler().ProcessQueryDefinition(def);

            Assert.Equal("12", values["h_idEnt"]);
            Assert.Equal("false", values["h_showDisableInstances"]);
            Assert.Null(values["h_additionalWhereClause"]);
            Assert.Equal("%ann", values["APPROX__Name"]);
            Assert.Equal("X1", values["EXACT__P_Code"]);
            Assert.Equal("1", values["FROM__Amount"]);
            Assert.Equal("5", values["TO__Amount"]);
            Assert.Equal("1", values["U_Name"]);
            Assert.Equal("0", values["S_Name"]);
        }

        /// <summary>
        /// It adds nothing to QueryParameter, so the assembler has no branch that matches it.
        /// </summary>
        private class OtherParameter : QueryParameter
        {
        }

        [Fact]
        public void Entity_query_with_an_unknown_parameter_kind_is_refused()
        {
            var def = new EntityQueryDefinition(12);
            def.Parameters.Add(new OtherParameter { XPath = "Name" });

            // Assert.Throws needs the exact type Exception, so a subclass such as
            // ArgumentException would fail this test.
            var ex = Assert.Throws<Exception>(() => new ParametersAssembler().ProcessQueryDefinition(def));
            Assert.Contains("Unsupported parameter type: OtherParameter", ex.Message);
        }
    }
}
