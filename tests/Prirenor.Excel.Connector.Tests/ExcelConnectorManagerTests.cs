/*
 * Runs ExcelConnectorManager.ExecuteExcelActions with a JSON template of write and read actions
 * and a JSON inputs document that carries the workbook as Base64. Inputs builds that workbook with
 * ClosedXML, so the formula in Calc!B3 must be recalculated after the writes for the read to see
 * the product. The third argument chooses between stopping at the first failing action and
 * collecting failures under errors in the output.
 */
using System;
using System.IO;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;
using Prirenor.Excel.Connector;
using Xunit;

namespace Prirenor.Excel.Connector.Tests
{
    /// <summary>A JSON template of spreadsheet actions run against JSON inputs.</summary>
    public class ExcelConnectorManagerTests
    {
        /// <summary>
        /// Adds file and fileName next to the given values and wraps them as
        /// {"inputs":{"input":{...}}}; for example, new { price = 2.5 } gives price, file and
        /// fileName under input.
        /// </summary>
        private static string Inputs(object values)
        {
            // The workbook the engine attaches: Calc!B3 = B1 * B2.
            using (var workbook = new XLWorkbook())
            using (var stream = new MemoryStream())
            {
                workbook.AddWorksheet("Calc").Cell("B3").FormulaA1 = "B1*B2";
                // The saved workbook bytes become the Base64 file the engine opens.
                workbook.SaveAs(stream);
                var input = JObject.FromObject(values);
                input["file"] = Convert.ToBase64String(stream.ToArray());
                input["fileName"] = "calc.xlsx";
                return new JObject(new JProperty("inputs", new JObject(new JProperty("input", input)))).ToString();
            }
        }

        /// <summary>
        /// The writes take their values from the named inputs, and the read stores B3 under the
        /// output name "total".
        /// </summary>
        private const string Template = @"{ ""actions"": [
            { ""action"": ""write"", ""sheet"": ""Calc"", ""cell"": ""B1"", ""input"": ""price"" },
            { ""action"": ""write"", ""sheet"": ""Calc"", ""cell"": ""B2"", ""input"": ""quantity"" },
            { ""action"": ""read"", ""sheet"": ""Calc"", ""cell"": ""B3"", ""output"": ""total"" } ] }";

        [Fact]
        public void ExecuteExcelActions_WritesInputsAndReadsTheRecalculatedFormula()
        {
            var result = JObject.Parse(new ExcelConnectorManager().ExecuteExcelActions(Template, Inputs(new { price = 2.5, quantity = 4 }), false));

            // 2.5 in B1 times 4 in B2 gives 10 in B3.
            Assert.Equal(10.0, (double)result["outputs"]["output"]["total"]);
            // With no failure, the output has no errors property at all.
            Assert.Null(result["outputs"]["output"]["errors"]);
        }

        [Fact]
        public void ExecuteExcelActions_WithoutContinueOnError_StopsAtTheFirstFailingAction()
        {
            // "quantity" is missing from the inputs.
            var ex = Assert.Throws<ApplicationException>(() => new ExcelConnectorManager().ExecuteExcelActions(Template, Inputs(new { price = 2.5 }), false));

            // The exception message names the missing input.
            Assert.Contains("Input 'quantity' not found", ex.Message);
        }

        [Fact]
        public void ExecuteExcelActions_WithContinueOnError_RecordsTheErrorAndRunsTheRest()
        {
            // The first action reads from a sheet that does not exist, and the writes use literal
            // values instead of inputs.
            var template = @"{ ""actions"": [
                { ""action"": ""read"", ""sheet"": ""Missing"", ""cell"": ""A1"", ""output"": ""x"" },
                { ""action"": ""write"", ""sheet"": ""Calc"", ""cell"": ""B1"", ""value"": 3 },
                { ""action"": ""write"", ""sheet"": ""Calc"", ""cell"": ""B2"", ""value"": 5 },
                { ""action"": ""read"", ""sheet"": ""Calc"", ""cell"": ""B3"", ""output"": ""total"" } ] }";

            var output = JObject.Parse(new ExcelConnectorManager().ExecuteExcelActions(template, Inputs(new { }), true))["outputs"]["output"];

            // 3 times 5 gives 15, so every action after the failing one still ran.
            Assert.Equal(15.0, (double)output["total"]);
            Assert.Single(output["errors"]);
            // errors holds one message per failed action, here only the one for the missing sheet.
            Assert.Contains("Sheet 'Missing' not found", (string)output["errors"][0]);
        }
    }
}
