/*
 * Interface exposing a settable byte-array Content property for binary payloads.
 */
namespace Prirenor.Web.RestServices.Framework.ValueObjects
{
    public interface BinaryStream
    {
        byte[] Content { get; set; }
    }
}
