/*
 * Declares the Excel entity-update calls: uploading data from the HTTP request, downloading
 * entities as a workbook, and reading the update state and log.
 */
using System;
using System.Web;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using Newtonsoft.Json.Linq;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade
{
    public interface IEntityUpdateHandlerFacade
    {
        EntityUpdateResponse UploadExcelData(HttpContext current, string cultureName);
        /// <summary>
        /// Like GetLogExcel, this hands back the file name through the out parameter.
        /// </summary>
        ExcelStream DownloadXLSEntities(Guid guidEntity, out string fileName);
        JObject GetStateExcel(Guid guidEntity);
        TxtStream GetLogExcel(Guid guidEntity, out string fileName);
        JObject GetLogExistsExcel(Guid guidEntity);
    }
}
