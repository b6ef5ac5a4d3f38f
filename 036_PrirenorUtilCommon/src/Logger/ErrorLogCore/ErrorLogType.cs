namespace Prirenor.UtilCommon.Logger.ErrorLogCore
{
    /// <summary>
    /// Keys of ErrorLogKeyTypeMapping, one per deployment setup.
    /// </summary>
    public enum ErrorLogType
    {
        OnPremise,
        Cloud
    }
}
