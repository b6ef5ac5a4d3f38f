/*
 * Keys for choosing between the on-premise and cloud error-log facades.
 */
namespace PrireNor.Commons.Logger.ErrorLogCore
{
    public enum ErrorLogType
    {
        OnPremise,
        Cloud
    }
}
