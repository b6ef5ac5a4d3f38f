/*
 * Enumerates seven utility-handler action names; with no explicit values they map to 0 through 6.
 */
namespace PrireNor.Web.Services.Rest.UtilHandler.Controller
{
    public enum UtilHandlerActions
    {
        encryptPassword,
        getUserPendindRequests,
        generateRandomPassword,
        sendEmail,
        getPrirenorInfo,
        getOverrides,
        getMobileUpdates
    }
}
