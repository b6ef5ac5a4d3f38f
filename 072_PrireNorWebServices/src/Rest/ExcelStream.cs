/*
 * Empty stream type bound to the spreadsheetml sheet content type.
 */
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest
{
    public class ExcelStream : AbstractBinaryStream, BinaryStream
    {
    }
}
