/*
 * Builds the query handler facade by type name over a Fake forms manager that records the
 * parameter list and query class it is handed. The tests then check what a search's JSON
 * parameters turn into and what the Excel export writes. Queries must run before any assertion
 * reads _sent or _class, because only the manager's answer sets them. Search and SearchExcel share
 * one answer, so both tests read the same two fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using PrireNor.Defs;
using PrireNor.WFES.Query;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Forms.QueryForms;
using PrireNor.Web.Services.Rest.QueryHandler.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// A search form's parameters (multiple choices, ranges) are turned into the query
    /// forms manager's conditions, and a search exported to Excel drops the View column and
    /// heads columns with the form's display headers.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeQueryTests
    {
        /// <summary>
        /// The caller handed to every facade call; its get_UserId getter always answers 7.
        /// </summary>
        private readonly ICredential _user = new Fake<ICredential>().On("get_UserId", a => 7).Object;
        /// <summary>
        /// Overwritten on each Search or SearchExcel call that reaches the manager, and null before
        /// the first.
        /// </summary>
        private List<ParameterVo> _sent;
        private EQueryClass _class;

        private IQueryHandlerFacade Queries(QueryFormResponse response)
        {
            WebServices.EnsureSettings();
            FacadeSeams.Unlicensed();
            // Arguments are picked by type rather than position, so one delegate serves both
            // manager methods. First throws if a call carries no List<ParameterVo> or no
            // EQueryClass.
            Func<object[], object> answer = a =>
            {
                _sent = (List<ParameterVo>)a.First(x => x is List<ParameterVo>);
                _class = (EQueryClass)a.First(x => x is EQueryClass);
                return response;
            };
            var manager = new Fake<IQueryFormsManager>().On("Search", answer).On("SearchExcel", answer);
            // IsJson is true only when JToken.Parse accepts the first argument; any exception from
            // the parse gives false.
            var utils = new Fake<IQueryFormsUtil>().On("IsJson", a => { try { JToken.Parse((string)a[0]); return true; } catch { return false; } });
            // The manager and utils are passed in this order to the constructor found through the
            // class name.
            return FacadeSeams.Create<IQueryHandlerFacade>("PrireNor.Web.Services.Rest.QueryHandler.Facade.QueryHandlerFacade", manager.Object, utils.Object);
        }

        [Fact]
        public void A_search_sends_chosen_ids_and_splits_ranges_into_from_and_to()
        {
            var response = new QueryFormResponse();
            // Four inputs: a multiple choice of ids 3 and 5 inside a "value" wrapper, an empty
            // choice, a closed range 10 to 20 marked Included, and a range with only an upper
            // bound.
            const string parameters = @"[
                { ""Xpath"": ""Priority"", ""SearchType"": ""Exact"", ""Value"": { ""value"": [ { ""id"": 3 }, { ""id"": 5 } ] } },
                { ""Xpath"": ""Tags"", ""SearchType"": ""Exact"", ""Value"": [] },
                { ""Xpath"": ""Amount"", ""SearchType"": ""Range"", ""Value"": [ 10, 20 ], ""Included"": true },
                { ""Xpath"": ""Opened"", ""SearchType"": ""Range"", ""Value"": [ null, ""2026-01-31"" ] } ]";

            // The facade must hand back the manager's own response object, and "cases" must reach
            // the manager as EQueryClass.CASES.
            Assert.Same(response, Queries(response).Search(_user, Guid.NewGuid(), 20, 1, Guid.NewGuid(), "cases", false, parameters, false));

            Assert.Equal(EQueryClass.CASES, _class);
            Assert.Equal(new long[] { 3, 5 }, _sent.Single(p => p.Xpath == "Priority").Value);
            // An empty choice array is sent with a null Value, not an empty list.
            Assert.Null(_sent.Single(p => p.Xpath == "Tags").Value);
            // Four inputs yield five parameters in order. Amount splits in place into From 10 then
            // To 20, while Opened's null lower bound is dropped, leaving only its To.
            Assert.Equal(new[] { "Priority Exact", "Tags Exact", "Amount From 10", "Amount To 20", "Opened To 2026-01-31" },
                _sent.Select(p => p.Xpath + " " + p.SearchType + (p.Xpath == "Amount" || p.Xpath == "Opened" ? " " + p.Value : "")));
            // Included is copied onto both halves of the split range.
            Assert.All(_sent.Where(p => p.Xpath == "Amount"), p => Assert.True(p.Included));
        }

        [Fact]
        public void A_search_exported_to_excel_drops_the_view_column_and_uses_the_display_headers()
        {
            // The View column sits between two data columns, so dropping it must shift Amount left
            // into column 1.
            var response = new QueryFormResponse
            {
                Header = new[]
                {
                    new CellVo { Name = "Case", Xpath = "radNumber", CustomValue = "Case" },
                    new CellVo { Name = "View", Xpath = "view", CustomValue = "View" },
                    new CellVo { Name = "Amount", Xpath = "Amount", CustomValue = "Amount" }
                },
                Rows = new CellVo[,]
                {
                    { new CellVo { Value = "C-1" }, new CellVo { Value = "open" }, new CellVo { Value = "12" } },
                    { new CellVo { Value = "C-2" }, new CellVo { Value = "open" }, new CellVo { Value = "30" } }
                }
            };
            // Only Amount carries a DisplayHeader, so Case keeps its own header name.
            const string parameters = @"[ { ""Xpath"": ""Amount"", ""SearchType"": ""Exact"", ""DisplayHeader"": ""Total amount"" } ]";

            var excel = Queries(response).SearchToExcel(_user, Guid.NewGuid(), "entities", true, parameters);

            Assert.Equal(EQueryClass.ENTITIES, _class);
            // The bytes in Content are read back as a workbook, and only its first sheet is
            // checked.
            var cells = new Aspose.Cells.Workbook(new MemoryStream(excel.Content)).Worksheets[0].Cells;
            // Row 0 holds the headers and rows 1 and 2 the cases. Column 1 holds Amount's values
            // under "Total amount", which shows the "view" column was removed.
            Assert.Equal(new[] { "Case", "Total amount", "C-1", "12", "C-2", "30" },
                new[] { cells[0, 0], cells[0, 1], cells[1, 0], cells[1, 1], cells[2, 0], cells[2, 1] }.Select(c => c.StringValue));
        }
    }
}
