/*
 * Executes a spreadsheet-action template against JSON inputs. ExecuteExcelActions parses both and
 * opens the workbook through OpenWorkbook. It then passes each action in order to ExecuteAction,
 * which writes or reads cells or saves the workbook into the shared output object. ToCellValue
 * turns JSON values into cell values. The workbook lives only for one call, so reads and getFile
 * see the writes made by earlier actions of the same template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;

namespace Prirenor.Excel.Connector.DA
{
    /// <summary>
    /// Runs a JSON template of spreadsheet actions against the JSON inputs of a connector call.
    /// The template is {"actions":[...]} (or the bare array); each action is one of
    ///   {"action":"write","sheet":"Data","cell":"B2","input":"amount"}  (or "value":literal)
    ///   {"action":"read","sheet":"Data","cell":"B4","output":"total"}
    ///   {"action":"getFile","output":"file"}
    /// The inputs are {"inputs":{"input":{...}}}; input.file (base64 xlsx) is the workbook to work
    /// on, as the engine attaches it, else a new workbook is used. Formulas are recalculated when
    /// a cell is read. The result is {"outputs":{"output":{...}}}.
    /// </summary>
    internal class ExcelConnectorManagerDA
    {
        /// <summary>
        /// With continueOnError, a failing action is recorded in output.errors and the next one
        /// runs; without it, the first failure throws. Null or empty inputs count as no inputs.
        /// </summary>
        public string ExecuteExcelActions(string jsonActionsTemplate, string jsonDataInputs, bool continueOnError)
        {
            if (string.IsNullOrEmpty(jsonActionsTemplate))
            {
                throw new ArgumentNullException("jsonActionsTemplate");
            }

            var template = JToken.Parse(jsonActionsTemplate);
            // A bare array is the action list. An object without "actions" gives no actions, and
            // an "actions" value that is not an array fails the cast.
            var actions = template as JArray ?? (JArray)template["actions"] ?? new JArray();
            var data = string.IsNullOrEmpty(jsonDataInputs) ? new JObject() : JObject.Parse(jsonDataInputs);
            // With {"inputs":{"input":{"amount":5}}} the inputs are {"amount":5}; when that path
            // is not an object, the whole data object is taken as the inputs.
            var inputs = data.SelectToken("inputs.input") as JObject ?? data;

            var output = new JObject();
            var errors = new JArray();
            // The workbook is opened before the loop, so a bad base64 file fails the call whatever
            // continueOnError says; the using disposes the workbook even when an action throws.
            using (var workbook = OpenWorkbook(inputs))
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    try
                    {
                        ExecuteAction(workbook, (JObject)actions[i], inputs, output);
                    }
                    catch (Exception ex)
                    {
                        // The index is zero-based, e.g. "Error executing the excel action 2
                        // (read): Sheet 'Calc' not found".
                        string message = string.Format("Error executing the excel action {0} ({1}): {2}", i, actions[i]["action"], ex.Message);
                        if (!continueOnError)
                        {
                            throw new ApplicationException(message, ex);
                        }

                        errors.Add(message);
                    }
                }
            }

            if (errors.Count > 0)
            {
                // Added only when something failed, and it replaces any read output that was also
                // named "errors".
                output["errors"] = errors;
            }

            return new JObject(new JProperty("outputs", new JObject(new JProperty("output", output)))).ToString();
        }

        private static XLWorkbook OpenWorkbook(JObject inputs)
        {
            var file = (string)inputs["file"];
            if (string.IsNullOrEmpty(file))
            {
                return new XLWorkbook();
            }

            return new XLWorkbook(new MemoryStream(Convert.FromBase64String(file)));
        }

        private static void ExecuteAction(XLWorkbook workbook, JObject action, JObject inputs, JObject output)
        {
            // A missing "action" gives a null type, which falls to the default case.
            var type = (string)action["action"];
            switch (type)
            {
                case "write":
                    IXLWorksheet sheet;
                    // Writes create a missing sheet; reads below refuse one.
                    if (!workbook.TryGetWorksheet((string)action["sheet"], out sheet))
                    {
                        sheet = workbook.AddWorksheet((string)action["sheet"]);
                    }

                    JToken value = action["value"];
                    if (action["input"] != null)
                    {
                        // "input" wins over a literal "value" and is a SelectToken path, so
                        // "customer.name" reaches a nested input.
                        value = inputs.SelectToken((string)action["input"]);
                        if (value == null)
                        {
                            throw new KeyNotFoundException(string.Format("Input '{0}' not found", action["input"]));
                        }
                    }

                    // With neither "value" nor "input" the value is null and the cell gets an
                    // empty string.
                    sheet.Cell((string)action["cell"]).Value = ToCellValue(value);
                    break;
                case "read":
                    if (!workbook.TryGetWorksheet((string)action["sheet"], out sheet))
                    {
                        throw new KeyNotFoundException(string.Format("Sheet '{0}' not found", action["sheet"]));
                    }

                    var cellValue = sheet.Cell((string)action["cell"]).Value;
                    // The result goes under the action's "output" name; a later action with the
                    // same name overwrites it.
                    output[(string)action["output"]] = cellValue == null ? JValue.CreateNull() : JToken.FromObject(cellValue);
                    break;
                case "getFile":
                    using (var stream = new MemoryStream())
                    {
                        // Saves the workbook as it stands after the preceding actions; later
                        // writes do not reach this copy.
                        workbook.SaveAs(stream);
                        output[(string)action["output"]] = Convert.ToBase64String(stream.ToArray());
                    }
                    break;
                default:
                    throw new NotSupportedException(string.Format("Unknown action '{0}'", type));
            }
        }

        private static object ToCellValue(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null)
            {
                return string.Empty;
            }

            switch (value.Type)
            {
                case JTokenType.Integer:
                case JTokenType.Float:
                    // Integers and floats both become doubles, so 5 is written as 5.0.
                    return (double)value;
                case JTokenType.Boolean:
                    return (bool)value;
                case JTokenType.Date:
                    return (DateTime)value;
                default:
                    // Every other token type is cast to string.
                    return (string)value;
            }
        }
    }
}
