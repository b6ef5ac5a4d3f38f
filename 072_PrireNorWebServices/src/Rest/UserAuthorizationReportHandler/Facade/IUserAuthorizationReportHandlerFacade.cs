/*
 * Produces Excel streams of the user authorization report for the caller's credential. There is a
 * general report and one for disabled users.
 */
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.UserAuthorizationReportHandler.Facade
{
    public interface IUserAuthorizationReportHandlerFacade
    {
        ExcelStream DownloadXLSXUserAuthorizationReport(ICredential credential);
        ExcelStream DownloadXLSXDisabledUserAuthorizationReport(ICredential credential);
    }
}
