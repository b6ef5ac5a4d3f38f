namespace Prirenor.Web.RestServices.Framework.ValueObjects
{
    /// <summary>
    /// Binary payload that holds an image (gif, jpeg or png).
    /// </summary>
    public interface ImageStream : BinaryStream
    {
    }
}
