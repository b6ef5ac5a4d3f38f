/*
 * Sends a table to the browser as a downloadable spreadsheet. configResponse clears the response
 * and sets the attachment headers, the CExcelExport helper turns the data into text, and
 * writeResponse writes that text and ends the response. Each public export runs these three steps
 * in that order.
 */
using System.Data;
using System.Text;
using PrireNor.Defs;
using PrireNor.Render.Util;
using Prirenor.Settings;

namespace PrireNor.Render.Old.Util {
    public class ExcelReportWriter {

        private ISite m_PageContext;
        public CExcelExport _excelReport;

        public ExcelReportWriter(ISite PageContext) {
            m_PageContext = PageContext;
            _excelReport = new CExcelExport(m_PageContext);
        }

        private void writeResponse(string sText) {

            // Write the information set as HTML
            m_PageContext.RespWrite(sText);

            // Ending the response keeps later page output from being appended to the downloaded
            // file.
            m_PageContext.Response.End();
        }

        private void configResponse() {
            m_PageContext.Response.Clear();
            m_PageContext.Response.ClearHeaders();

            // The file name comes from the QueryExportFileName setting and falls back to
            // Export.xls when the setting is missing or empty.
            string sFileName = CSettingsFactory.Settings["QueryExportFileName"];
            if (sFileName == null || sFileName.Length == 0) {
                sFileName = "Export.xls";
            }

            m_PageContext.Response.AddHeader("content-disposition", "attachment;filename=" + sFileName);

            m_PageContext.Response.ContentType = "application/vnd.ms-excel";

            // The extension is everything from the last dot onward. Only an exact lower-case .ods
            // switches to the OpenDocument type. A name with no dot, or with its only dot at
            // position 0, keeps the Excel type set above. For example, Report.ods gets the
            // OpenDocument type and Report.xls gets the Excel type.
            if (sFileName.LastIndexOf(".") > 0) {
                string sExtension = sFileName.Substring(sFileName.LastIndexOf("."), sFileName.Length - sFileName.LastIndexOf("."));

                if (sExtension != null && sExtension == ".ods") {
                    m_PageContext.Response.ContentType = "application/vnd.oasis.opendocument.spreadsheet";
                }
                else {
                    m_PageContext.Response.ContentType = "application/vnd.ms-excel";
                }
            }
            m_PageContext.Response.Charset = "";
            m_PageContext.Response.ContentEncoding = Encoding.UTF8;

            // The UTF-8 byte order mark is written ahead of the content, once the encoding is set.
            m_PageContext.Response.BinaryWrite(Encoding.UTF8.GetPreamble());
            m_PageContext.EnableViewState = false;
        }
        #region Excel Export
        /// <summary> 
        /// Renderiza un conjunto de datos en una tabla HTML
        /// </summary>
        /// <param name="dtTable">Tabla con la datos a mostrar en el HTML</param>
        public void exportToExcel(DataTable dtTable) {
            configResponse();
            string sTableDOIWY = _excelReport.exportToExcel(dtTable);

            //	Adiciona toda la información HTML
            writeResponse(sTableDOIWY);

        }

        /// <summary> 
        /// Renderiza un conjunto de datos en una tabla HTML
        /// </summary>
        /// <param name="grid">Grid con la información de columnas a mostrar en el Excel</param>
        /// <param name="dvData">Vista de datos a mostrar en el HTML</param>
        public void exportToExcel(CGrid grid, DataView dvData) {
            configResponse();

            // Add the information set as HTML
            string sTableDOIWY = _excelReport.exportToExcel(grid, dvData);

            // Write the information set as HTML
            writeResponse(sTableDOIWY);
        }
        #endregion
    }
}
