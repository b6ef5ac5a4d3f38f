/*
 * Empty stream type that the content-type factory binds to the "*" key.
 */
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest
{
    public class AnyStream : AbstractBinaryStream, BinaryStream
    {
    }
}
