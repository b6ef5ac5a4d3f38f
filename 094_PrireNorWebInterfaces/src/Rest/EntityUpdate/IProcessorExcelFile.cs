/*
 * Reads EntityData from an HttpContext, and generates Excel file bytes from EntityData for a
 * credential.
 */
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using System.Web;

namespace PrireNor.Web.Interfaces.Rest.EntityUpdate
{
    public interface IProcessorExcelFile
    {
        EntityData ReadExcelFile(HttpContext httpContext);
        byte[] GenerateExcelFile(EntityData entityData, PrireNor.Defs.ICredential credential);
    }
}
