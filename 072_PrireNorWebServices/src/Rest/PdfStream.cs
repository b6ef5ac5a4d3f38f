/*
 * Empty binary stream type that the factory binds to application/pdf.
 */
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest
{
    public class PdfStream : AbstractBinaryStream, BinaryStream
    {
    }
}
