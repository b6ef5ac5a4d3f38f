/*
 * Severity levels for upgrade messages; SetMessage defaults to Info.
 */
namespace Prirenor.MD.Upgrade
{
    public enum UpgraderLogLevel
    {
        Info,
        Warning,
        Error
    }
}
