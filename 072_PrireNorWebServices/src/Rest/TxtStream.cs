/*
 * Empty binary stream type that the factory binds to text/plain.
 */
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest
{
    public class TxtStream : AbstractBinaryStream, BinaryStream
    {
    }
}
