/*
 * File support states: supported, unsupported, unknown and encrypted.
 */
namespace PrireNor.PAL.XPath.FileManager
{
    public enum Status
    {
        SUPPORTED,
        UNSUPPORTED,
        UNKNOWN,
        ENCRYPTED,
    }
}
