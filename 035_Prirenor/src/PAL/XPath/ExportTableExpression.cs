/*
 * Turns grid rows into a downloadable XLSX, XLS or PDF file. The constructor splits the incoming
 * header list at a "dataTypesTag" marker into display headers and per-column type codes, removes
 * the row cells whose header is null and blanks null cells. eval then resolves the headers,
 * inserts them as the first row, converts the codes to EDataType values, names the file from the
 * grid's display name and hands everything to ExcelCreator, or to ExcelCreator and then PDFCreator
 * for PDF. The result is an ArrayList holding one [fileName, bytes] pair, and eval edits _data and
 * both header lists in place.
 */
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.PAL.XPath
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    using PrireNor.PAL.Util;
    using PrireNor.PAL.XPath.FileManager;
    using PrireNor.WFES.Query;
    using PrireNor.Defs.AppDomains.Interfaces;
    using Prirenor.Injection;
    using Prirenor.DA.Defs;
    using Prirenor.UtilCommon.JSON;
    using Prirenor.UtilCommon;
    using Prirenor.MD.BusinessLogic;

    public class ExportTableExpression : AbstractXPathExpression
    {
        private const string FORMAT_PDF = "PDF";
        private PDFCreator pdfCreator = new PDFCreator();
        private const string FORMAT_XLSX = "XLSX";
        private const string FORMAT_XLS = "XLS";

        /// <summary>
        /// Null when the scope object passed in is not an IScopeable; it is used for every XPath
        /// evaluation and for the ad hoc case check.
        /// </summary>
        private IScopeable _scope;

        private string _xpathContext;

        private string _gridXpath;

        private System.Collections.ArrayList _data;

        /// <summary>
        /// Display headers, the entries before "dataTypesTag"; a null entry marks a column to leave
        /// out, and null entries are removed once the rows have been trimmed.
        /// </summary>
        private System.Collections.Generic.List<string> _headers;

        /// <summary>
        /// Type codes as text, the entries after "dataTypesTag", one per exported column; they must
        /// stay integer text so buildDataTypes can parse them.
        /// </summary>
        private System.Collections.Generic.List<string> datatypesNumbers;

        private System.Collections.Generic.List<Prirenor.DA.Defs.EDataType> eDatatypes;

        private string _format;

        public ExportTableExpression(object scope, string gridXpath, string xpathContext, string format, System.Collections.ArrayList records, IEnumerable<object> headers)
            : this(scope, gridXpath, xpathContext, format, records, headers.Cast<string>().ToList())
        {
        }

        public ExportTableExpression(object scope, string gridXpath, string xpathContext, string format, System.Collections.ArrayList records, System.Collections.Generic.List<string> headers)
        {
            constructor(scope, gridXpath, xpathContext, format, records, headers);
        }

        public void constructor(object scope, string gridXpath, string xpathContext, string format, System.Collections.ArrayList records, System.Collections.Generic.List<string> headers)
        {
            _scope = scope as IScopeable;
            this._xpathContext = xpathContext;

            _gridXpath = gridXpath;
            _format = format;
            // Example: ["Name", "Age", "dataTypesTag", "1", "2"] gives index 2, headers ["Name",
            // "Age"] and codes ["1", "2"]. If the marker is missing, IndexOf returns -1, so
            // Take(-1) leaves no headers and Skip(0) puts the whole list into the codes.
            int indexAux = headers.IndexOf("dataTypesTag");
            _headers = headers.Take(indexAux).ToList();
            datatypesNumbers = headers.Skip(indexAux + 1).Take(headers.Count - indexAux).ToList();
            this._data = records;
            //replace null cells on results by String.Empty
            foreach (object value in this._data)
            {
                // i tracks the header position while j tracks the position in the shrinking row,
                // so removing a cell does not change which header the following cells are matched
                // against.
                int i = 0;
                if (value is System.Collections.ArrayList)
                {
                    for (int j = 0; (j < ((System.Collections.ArrayList)value).Count); j++)
                    {
                        
                        // A cell under a null header is removed and j stepped back, so after j++
                        // the cell that slid into this slot is checked against the next header.
                        if (i < _headers.Count && _headers[i] == null)
                        {
                            ((System.Collections.ArrayList)value).RemoveAt(j);
                            j--;
                        }
                       
                        // After a removal j can be -1 (skipped by this guard) or point at a cell
                        // already handled; a null cell is replaced by String.Empty at the same
                        // index.
                        if (j >= 0 && ((System.Collections.ArrayList)value)[j] == null)
                        {
                            ((System.Collections.ArrayList)value).RemoveAt(j);
                            ((System.Collections.ArrayList)value).Insert(j, String.Empty);
                           
                        }
                        i++;
                    }
                }
            }

            // Null headers are removed only after the rows were trimmed, because the row loop
            // needs their original positions; i-- keeps the header that slides down from being
            // skipped.
            for (int i = 0; i < _headers.Count; i++)
            {
                if (_headers[i] == null)
                {
                    _headers.RemoveAt(i);
                    i--;
                }
            }

            foreach (var row in _data)
            {
                if (row is System.Collections.ArrayList)
                {
                    foreach (var value in (System.Collections.ArrayList)row)
                    {
                        // For a cell that is itself a list whose first item is also a list, only
                        // the first value of that inner list is cleared to an empty string; other
                        // cells are untouched.
                        if (value is System.Collections.ArrayList
                            && ((System.Collections.ArrayList)value).Count > 0
                            && ((System.Collections.ArrayList)value)[0] is System.Collections.ArrayList)
                        {

                            ((System.Collections.ArrayList)((System.Collections.ArrayList)value)[0])[0] = string.Empty;
                        }
                    }
                }
            }

            if (_data == null)
            {
                throw new System.ArgumentNullException("Illegal Argument");
            }
        }

        public override object eval()
        {
            // remove quotes and double quotes from _xpath and _format
            _gridXpath = XPathUtil.removeQuotes(_gridXpath);
            // Quotes are stripped here, before the format is compared with the constants and the
            // grid XPath is used in the display-name lookup.
            _format = XPathUtil.removeQuotes(_format);

            //Insert headers
            if (_headers != null)
            {
                // Headers are resolved at evaluation time and the resolved list becomes row 0 of
                // _data, ahead of every record.
                _data.Insert(0, processXpath(_headers));
            }

            if (datatypesNumbers != null)
            {
                // processXpath edits the list in place, so its return value is not needed; integer
                // codes pass through it unchanged.
                this.processXpath(datatypesNumbers);
            }

            // Needs the codes left by the call above; the resulting eDatatypes feed both the Excel
            // and the PDF paths.
            buildDataTypes();

            // For the file name, we will get display name in the system language
            string fileNameRaw = ProcessXPathValue(_scope, "{ \"xpath\": \"xpath-metavalue(" + _gridXpath + ", 'displayName')\" }", this._xpathContext, "") as string;
            // A null or empty display name falls back to the unquoted grid XPath.
            if (string.IsNullOrEmpty(fileNameRaw))
            {
                fileNameRaw = _gridXpath;
            }
            // Example: display name "Orders" and format "xlsx" give "Orders.xlsx"; characters not
            // allowed in file names are turned into "_".
            string fileName = MakeValidFileName(fileNameRaw + "." + _format);
            
            byte[] spreadsheet = null;
           
            // Crear el archivo de Excel
            if (string.Equals(_format, FORMAT_XLSX, StringComparison.OrdinalIgnoreCase))
            {
                // The format check ignores case, so "xlsx" also matches, but the upper-case
                // constant is what is passed on.
                spreadsheet = ExcelCreator.CreateExcelFile(eDatatypes, _data, false, FORMAT_XLSX);
            }
            else if (string.Equals(_format, FORMAT_XLS, StringComparison.OrdinalIgnoreCase))
            {
                spreadsheet = ExcelCreator.CreateExcelFile(eDatatypes, _data, false, FORMAT_XLS);
            }
            else if (string.Equals(_format, FORMAT_PDF, StringComparison.OrdinalIgnoreCase))
            {
                spreadsheet = CreatePdfFile();
            }
            else
            {
                // Any other format, an empty one included, fails the whole export.
                throw new System.ArgumentException("Table export format not supported.");
            }
           
            // The file name and the bytes are wrapped in an inner list, and that list is the only
            // item of the returned ArrayList.
            ArrayList encapsulation = new ArrayList(), result = new System.Collections.ArrayList();
            encapsulation.Add(fileName);
            encapsulation.Add(spreadsheet);
            result.Add(encapsulation);
           
            return result;
        }

        // Process the values from the grid to check if they are XPaths or constants
        private System.Collections.Generic.List<string> processXpath(System.Collections.Generic.List<string> _xpath)
        {
            for (int index = 0; (index < _xpath.Count); index++)
            {
                try
                {
                    string xpathColumn = System.Convert.ToString(_xpath[index]);
                    // Text containing "{" is taken as a JSON value definition and evaluated
                    // relative to the grid XPath.
                    if (xpathColumn.Contains("{"))
                    {
                        _xpath[index] = System.Convert.ToString(ProcessXPathValue(_scope, xpathColumn, _xpathContext, _gridXpath));
                    }
                    else
                    {
                        int num = 0;
                        // Integer text is left as it is, which is how the type codes survive this
                        // method.
                        if (!int.TryParse(xpathColumn, out num))
                        {
                            // In an ad hoc case scope the text is kept literally; elsewhere it is
                            // used as a resource key, giving an empty string when no resource
                            // exists.
                            if (_scope is IAdhocCaseScope)
                            {
                                _xpath[index] = xpathColumn;
                            }
                            else
                            {
                                _xpath[index] = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrEmpty(xpathColumn);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while resolving an entry, JSON parsing included, turns that
                    // entry into "-".
                    _xpath[index] = "-";
                }
            }

            return _xpath;
        }

        // Create the list of the datatypes
        private void buildDataTypes()
        {
            eDatatypes = new System.Collections.Generic.List<EDataType>();
            for (int i = 0; i < datatypesNumbers.Count; i++)
            {
                // Each code goes through int.Parse, so text that is not an integer throws
                // FormatException; ConvertUtil.parseEnum maps the number to EDataType.
                eDatatypes.Add((EDataType)ConvertUtil.parseEnum(int.Parse(datatypesNumbers[i]), typeof(EDataType)));
            }
        }

        private byte[] CreatePdfFile()
        {
            byte[] spreadsheet;
            Status status;
            // Get the excelFile Stream to convert to PDF
            byte[] excelFileByte = ExcelCreator.CreateExcelFile(eDatatypes, _data, true, FORMAT_XLSX);

            // Convert the Excell file to PDF
            MemoryStream documentStream = pdfCreator.ConvertSpreadsheetsToPDF(FORMAT_XLSX, excelFileByte, out status, true);

            // Get it into a byte array
            try
            {
                spreadsheet = documentStream.ToArray();
            }
            finally
            {
                // Closing in finally releases the stream even when ToArray throws.
                documentStream.Close();
                documentStream.Dispose();
            }

            return spreadsheet;
        }

        private object ProcessXPathValue(IScopeable Scope, string metaValue, string xPathContext, string containerXPath)
        {
            // metaValue is JSON with an "xpath" entry and an optional "default" object that may
            // carry a "fixed" value.
            JSONObject ValueDefinition = new JSONObject((string)metaValue);
            object valueCell = null;

            // If it has a xPath, calculates it
            string xpath = ValueDefinition.@get("xpath").ToString();

            if (xpath != null)
            {
                // containerXPath is joined onto the context; for the file name lookup it is empty,
                // so only the context is used.
                string newxPathContext = XPathUtil.ConcatXPath(xPathContext, containerXPath);

                valueCell = XPathUtil.evaluateXPath((IXPathable)Scope, xpath, newxPathContext);

                if (valueCell == null)
                {
                    object defaultValue = null;

                    // When the XPath yields null, the "default.fixed" value is used if present;
                    // otherwise the result stays null.
                    if (ValueDefinition.has("default"))
                    {
                        JSONObject Default = new JSONObject(ValueDefinition.@get("default").ToString());

                        if (Default.has("fixed"))
                        {
                            defaultValue = Default.@get("fixed");
                        }
                    }

                    valueCell = defaultValue;
                }
            }

            PrireNor.EntityManager.Entities.BaseEntity entity = valueCell as PrireNor.EntityManager.Entities.BaseEntity;

            if (entity != null)
            {
                // An entity result is reduced to its id, so callers get a plain value.
                valueCell = entity.getId();
            }

            return valueCell;
        }

        private string MakeValidFileName(string name)
        {
            string invalidChars = Regex.Escape(new String(Path.GetInvalidFileNameChars()));
            // Example: "a/b.xlsx" becomes "a_b.xlsx"; each run of invalid characters becomes a
            // single "_", and trailing dots, with any invalid characters just before them, become
            // one "_", so "name..." becomes "name_".
            string invalidReStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);
            return Regex.Replace(name, invalidReStr, "_");
        }
    }
}
