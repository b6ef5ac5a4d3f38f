using Prirenor.Injection.Factories;
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest
{
    /// <summary>
    /// Gives the binary stream type of a MIME content type.
    /// </summary>
    public interface IBinaryStreamContentTypeFactory : IFactory<string, BinaryStream>
    {
    }
}
