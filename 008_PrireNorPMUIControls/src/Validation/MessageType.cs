/*
 * Byte-sized severity for a validation Message: Error, Warning or Info.
 */
namespace PrireNor.PM.UI.Controls.Validation
{
    public enum MessageType : byte
    {
        Error,
        Warning,
        Info
    }
}
