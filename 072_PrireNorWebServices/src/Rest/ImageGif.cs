/*
 * Empty image stream type that the factory binds to image/gif.
 */
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest
{
    public class ImageGif : AbstractBinaryStream, ImageStream
    {
    }
}
