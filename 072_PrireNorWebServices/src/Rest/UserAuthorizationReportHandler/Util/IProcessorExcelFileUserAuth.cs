/*
 * Renders UserAuthorizationMetadata into raw Excel file bytes. Both methods take the same
 * metadata: one builds the general file and the other the disabled-user file.
 */
using PrireNor.Authorization.Model;

namespace PrireNor.Web.Services.Rest.UserAuthorizationReportHandler.Util
{
    public interface IProcessorExcelFileUserAuth
    {
        byte[] GenerateExcelFile(UserAuthorizationMetadata entityData);
        byte[] GenerateDisableExcelFile(UserAuthorizationMetadata entityData);
    }
}
