/*
 * Value object that holds raw binary content in a settable byte array and has no behavior of its
 * own.
 */
namespace Prirenor.Web.RestServices.Framework.ValueObjects
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "must declare like that for multi language facades")]
    public class AbstractBinaryStream
    {
        public byte[] Content { get; set; }
    }
}
